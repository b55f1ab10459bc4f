/*
 * Random helpers on UnityEngine.Random, so the engine's seed decides every draw.
 */
using System.Collections.Generic;
using UnityEngine;

public static class RandomExt
{
    // [0, 1]
    public static float Float()
    {
        return Random.Range(0f, 1f);
    }

    // [0, max]
    public static float Float(float max)
    {
        return Random.Range(0f, max);
    }

    // [min, max]
    public static float Float(float min, float max)
    {
        return Random.Range(min, max);
    }

    // [0, max)
    public static int Int(int max)
    {
        return Random.Range(0, max);
    }

    // [min, max)
    public static int Int(int min, int max)
    {
        return Random.Range(min, max);
    }

    // [min, max]
    public static int IntRange(int min, int max)
    {
        return Random.Range(min, max + 1);
    }

    // An index drawn with the given weights; -1 when no weight is above 0.
    public static int chances(params float[] chances)
    {
        float sum = 0;
        foreach (float chance in chances)
        {
            if (chance > 0)
                sum += chance;
        }
        if (sum <= 0)
            return -1;

        float value = Float(sum);
        int last = -1;
        float reached = 0;
        for (int i = 0; i < chances.Length; i++)
        {
            if (chances[i] <= 0)
                continue;
            reached += chances[i];
            last = i;
            if (value < reached)
                return i;
        }
        return last;
    }

    public static T element<T>(this IList<T> list)
    {
        return list[Int(list.Count)];
    }

    public static void shuffle<T>(this IList<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = Int(i + 1);
            T temp = list[i];
            list[i] = list[j];
            list[j] = temp;
        }
    }

    // The value moved up or down by at most the given fraction of itself.
    public static float variation(this float value, float percentage)
    {
        return value * (1 + Float(-percentage, percentage));
    }

    public static float variation(this int value, float percentage)
    {
        return variation((float)value, percentage);
    }
}

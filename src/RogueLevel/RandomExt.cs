/*
 * Random numbers for the level generator (files in namespace RogueLevel reach this class as RandomExt,
 * and the builders and level types alias it as Random). All draws come from UnityEngine.Random, so a
 * seeded run builds the same floors.
 */
using System.Collections.Generic;

namespace RogueLevel
{
    public static class RandomExt
    {
        /// <summary>
        /// A float in [0, 1).
        /// </summary>
        public static float Float()
        {
            float v = UnityEngine.Random.value;
            return v >= 1f ? 0f : v;
        }

        /// <summary>
        /// A float in [min, max).
        /// </summary>
        public static float Float(float min, float max)
        {
            return min + Float() * (max - min);
        }

        /// <summary>
        /// An int in [0, max); 0 when max is not positive.
        /// </summary>
        public static int Int(int max)
        {
            return max > 0 ? (int)(Float() * max) : 0;
        }

        /// <summary>
        /// An int in [min, max); min when the range is empty.
        /// </summary>
        public static int Int(int min, int max)
        {
            return min + Int(max - min);
        }

        /// <summary>
        /// An int in [min, max], both ends included.
        /// </summary>
        public static int IntRange(int min, int max)
        {
            return min + Int(max - min + 1);
        }

        /// <summary>
        /// An int in [min, max], both ends included, that falls near the middle more often than at the
        /// ends: the mean of two even draws.
        /// </summary>
        public static int NormalIntRange(int min, int max)
        {
            return min + (int)((Float() + Float()) / 2f * (max - min + 1));
        }

        /// <summary>
        /// Picks an index with a probability proportional to its weight. Weights that are not positive
        /// are never picked; when none is positive the result is -1. The game's RandomExt draws it.
        /// </summary>
        public static int chances(params float[] chances)
        {
            return global::RandomExt.chances(chances);
        }

        /// <summary>
        /// A random element of the list, or the default value when the list is empty.
        /// </summary>
        public static T element<T>(IList<T> list)
        {
            return list.Count > 0 ? list[Int(list.Count)] : default(T);
        }

        /// <summary>
        /// Shuffles the list in place.
        /// </summary>
        public static void shuffle<T>(IList<T> list)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = Int(i + 1);
                T tmp = list[i];
                list[i] = list[j];
                list[j] = tmp;
            }
        }
    }
}

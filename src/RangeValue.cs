/*
 * Holds a float range that can be sampled, used to clamp values, combined in place with another
 * range, and saved as two floats.
 */
using UnityEngine;

public class RangeValue
{
    float min;
    float max;

    public RangeValue()
    {

    }

    public float RandomValue => RandomExt.Float(min, max);
    /// <summary>
    /// Changes this range and returns it, so calls can chain; endpoints combine pairwise, e.g.
    /// [1,2] plus [3,5] gives [4,7].
    /// </summary>
    public RangeValue Add(RangeValue other)
    {
        min += other.min;
        max += other.max;
        return this;
    }
    public RangeValue Multiply(RangeValue other)
    {
        min *= other.min;
        max *= other.max;
        return this;
    }

    //数值检查
    public float Clamp(float value)
    {
        return Mathf.Clamp(value, min, max);
    }

    #region Save & Load
    /// <summary>
    /// Writes min then max; load reads them back in that same order.
    /// </summary>
    public void save(ES2Writer writer)
    {
        writer.Write(min);
        writer.Write(max);
    }

    public void load(ES2Reader reader)
    {
        min = reader.Read<float>();
        max = reader.Read<float>();
    }
    #endregion
}

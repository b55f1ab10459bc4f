using UnityEngine;

public class RangeValue
{
    float min;
    float max;

    public RangeValue()
    {

    }

    public float RandomValue => RandomExt.Float(min, max);
    public RangeValue Add(RangeValue var)
    {
        min += var.min;
        max += var.max;
        return this;
    }
    public RangeValue Multiply(RangeValue var)
    {
        min *= var.min;
        max *= var.max;
        return this;
    }

    //数值检查
    public float Clamp(float var)
    {
        return Mathf.Clamp(var, min, max);
    }

    #region Save & Load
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

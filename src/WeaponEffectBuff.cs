using UnityEngine;

//weapon effect which change the status of a character for a time
public class WeaponEffectBuff : WeaponEffect
{
    [SerializeField]
    protected int duration;

    #region save and load

    public override void save(ES2Writer writer)
    {
        base.save(writer);
        writer.Write(duration);
    }

    public override void load(ES2Reader reader)
    {
        base.load(reader);
        duration = reader.Read<int>();
    }
    #endregion
}

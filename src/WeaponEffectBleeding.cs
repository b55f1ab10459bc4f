/*
 * Bleeding effect: when the chance roll passes, the struck character gets an HP buff that lasts
 * the inherited duration and uses bleedingPerSecond as its HP change.
 */
using UnityEngine;

public class WeaponEffectBleeding : WeaponEffectBuff
{
    [SerializeField]
    protected float bleedingPerSecond;


    protected override bool OnAttackApply(Character src, Character dest, Damage damage)
    {
        if (base.OnAttackApply(src, dest, damage))
        {
            BuffHP hp = dest.addBuff(Buff.BuffType.HP) as BuffHP;
            hp.duration = duration;
            hp.deltaHP = bleedingPerSecond;
            hp.apply();
            return true;
        }
        return false;
    }

    public override string getFullDesc()
    {
        return base.getFullDesc() + FormatDescText("Chance to cause bleeding.");
    }

    #region save and load

    public override void save(ES2Writer writer)
    {
        base.save(writer);
        // Written after the base's chance and duration, and read back in the same order.
        writer.Write(bleedingPerSecond);
    }

    public override void load(ES2Reader reader)
    {
        base.load(reader);
        bleedingPerSecond = reader.Read<float>();
    }
    #endregion
}

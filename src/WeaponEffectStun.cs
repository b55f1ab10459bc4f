/*
 * Stun effect: when the chance roll passes, the struck character is stunned for the duration
 * inherited from WeaponEffectBuff.
 */
using UnityEngine;

public class WeaponEffectStun : WeaponEffectBuff 
{
    protected override bool OnAttackApply(Character src, Character dest, Damage damage)
    {
        if (base.OnAttackApply(src, dest, damage))
        {
            var eff = dest.addBuff(Buff.BuffType.Stun) as BuffStun;
            eff.duration = duration;
            eff.apply();
            return true;
        }
        return false;
    }

    public override string getFullDesc()
    {
        return base.getFullDesc() + FormatDescText("Chance to stun target.");
    }
}

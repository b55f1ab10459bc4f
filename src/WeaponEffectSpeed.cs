/*
 * Speed effect: when the chance roll passes, the struck character gets a speed buff for the
 * inherited duration, with speedRate as its rate change.
 */
using UnityEngine;

//add/sub the speed
public class WeaponEffectSpeed : WeaponEffectBuff
{
    [SerializeField]
    protected float speedRate;

    protected override bool OnAttackApply(Character src, Character dest, Damage damage)
    {
        if (base.OnAttackApply(src, dest, damage))
        {
            BuffSpeed eff = dest.addBuff(Buff.BuffType.Speed) as BuffSpeed;
            eff.duration = duration;
            eff.deltaSpeedRate = speedRate;
            eff.apply();
            return true;
        }
        return false;
    }

    public override string getFullDesc()
    {
        // A speedRate of zero is described as "decrease".
        string changeDesc = speedRate > 0 ? "increase" : "decrease";
        return base.getFullDesc() + FormatDescText("Chance to " + changeDesc + " target speed by " + speedRate.ToString("+0.0%;-#.#%"));
    }

    #region save and load

    public override void save(ES2Writer writer)
    {
        base.save(writer);
        // Written after chance and duration, matching the read order in load.
        writer.Write(speedRate);
    }

    public override void load(ES2Reader reader)
    {
        base.load(reader);
        speedRate = reader.Read<float>();
    }
    #endregion
}

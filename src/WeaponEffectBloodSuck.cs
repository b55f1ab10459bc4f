/*
 * Life-steal effect: when the chance roll passes, the attacker regains suckPercentagePerDamage
 * times the hit's damage points. For example, 0.1 with 30 damage returns 3 HP.
 */
using UnityEngine;

//塞进这玩意攻击以后可吸血
public class WeaponEffectBloodSuck : WeaponEffect
{
    //callback value from 0-1
    [SerializeField]
    protected float suckPercentagePerDamage;

    protected override bool OnAttackApply(Character src, Character dest, Damage damage)
    {
        if (base.OnAttackApply(src, dest, damage))
        {
            // Uses the damage points as they are when OnAttack fires.
            float hpReturn = suckPercentagePerDamage*damage.points;
            src.addHP(hpReturn);
            return true;
        }
        return false;
    }

    public override string getFullDesc()
    {
        return base.getFullDesc() + FormatDescText("Life steal:" + suckPercentagePerDamage.ToString("+0.0%;-#.#%"));
    }

    #region save and load

    public override void save(ES2Writer writer)
    {
        base.save(writer);
        writer.Write(suckPercentagePerDamage);
    }

    public override void load(ES2Reader reader)
    {
        base.load(reader);
        suckPercentagePerDamage = reader.Read<float>();
    }

    #endregion
}

/*
 * Infection effect: when the chance roll passes and the attacker is a Hero, the attacker's
 * infection changes by infectionChangePerDamage times the hit's damage points. For example, 0.5
 * with 20 damage gives 10. A non-hero attacker gets nothing.
 */
using UnityEngine;

public class WeaponEffectInfection : WeaponEffect
{
    [SerializeField]
    protected float infectionChangePerDamage;

    protected override bool OnAttackApply(Character src, Character dest, Damage damage)
    {
        // The chance is rolled before the Hero check, so a non-hero attacker still consumes a
        // roll.
        if (base.OnAttackApply(src, dest, damage) && src is Hero)
        {
            float infectionChange = infectionChangePerDamage*damage.points;
            (src as Hero).changeInfection(infectionChange);
            return true;
        }
        return false;
    }

    public override string getFullDesc()
    {
        return base.getFullDesc() + FormatDescText("Infection: " + infectionChangePerDamage.ToString("+0.0%;-#.#%"));
    }

    #region save and load

    public override void save(ES2Writer writer)
    {
        base.save(writer);
        writer.Write(infectionChangePerDamage);
    }

    public override void load(ES2Reader reader)
    {
        base.load(reader);
        infectionChangePerDamage = reader.Read<float>();
    }

    #endregion
}

/*
 * A skill that, on cast, restarts its cooldown and plays a sound. It then sets off a square
 * explosion of size 2 at centerPos with the Bloodlust effect, with damage scaled from the owner's
 * attack bonus. For a Hero owner, one of two skill effects is shown depending on zombie infection;
 * other owners get no visual effect.
 */
using UnityEngine;

public class SkillBloodlust : Skill
{
    const int duration = 150;
    const int bonus = 10;

    /// <summary>
    /// Must be set by the caller before cast, since it is used as the explosion center.
    /// </summary>
    public int centerPos;

    public override void setup(Character owner)
    {
        base.setup(owner);

        displayName = "Bloodlust";
        // 150 * 1000 gives a cooldown of 150000 in the units that cooldown() subtracts.
        setDuration(duration * 1000);
    }

    public override void cast()
    {
        base.cast();

        AudioManager.Instance.PlaySE("fireBall", false);


        // For example, an attack bonus of 1.26 times 10 is 12.6, which rounds to 13 damage.
        World.instance.onExplosion(owner, centerPos, 2, Bomb.ExplodeShape.Square,
            Mathf.RoundToInt(owner.getAttackBonus() * bonus), Bomb.EffectType.Bloodlust);


        if (owner is Hero) {
            if ((owner as Hero).isZombieInfection()) {
                World.instance.effects.skillEffect(owner.transform, owner.dirFlippedX());
            } else {
                World.instance.effects.skillEffect2(owner.transform, owner.dirFlippedX());
            }
        }
    }

    public bool isZombieMode()
    {
        if (owner is Hero && (owner as Hero).isZombieInfection()) {
            return true;
        }

        return false;
    }
}

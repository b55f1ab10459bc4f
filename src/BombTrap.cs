/*
 * Bomb whose explosion is resolved locally. It spawns the chosen visual effect on each affected
 * cell, then rolls separate damage for every Character in the area and applies a debuff before the
 * damage. Subclasses change only addDebuffToChar; the default bleeds 3–5% of max HP and stuns for
 * half the design time.
 */
using DG.Tweening;
using UnityEngine;

public class BombTrap : Bomb
{
	const float MinBleedingRate = 0.03f; // Damage per second
	const float MaxBleedingRate = 0.05f;

	protected override void doExplosion(EffectType effectType)
	{
        // Cells and objects are both found from the same position, design range and shape, so
        // visuals and hits cover the same area.
        var affectedIndexes = world.findCellsInArea(pos, (design as BombDesign).range, getShape());
        foreach (int i in affectedIndexes)
        {
			// An effect type with no branch here shows no visual, but characters are still
			// damaged.
			if (effectType == EffectType.Explosion)
			{
                world.effects.explosion(world.getLevel().map[i].transform.position);

			}
            else if (effectType == EffectType.Hit)
            {
                world.effects.hit(world.getLevel().map[i].transform.position);
            }
            else if (effectType == EffectType.Fire)
            {
                world.effects.fire(world.getLevel().map[i].transform.position);
            }
            else if (effectType == EffectType.Liquid)
            {
                world.effects.liquidExplode(world.getLevel().map[i].transform.position);
            }
        }


		var chars =  world.findObjsInArea(pos, (design as BombDesign).range, getShape());
        for (int i = chars.Count - 1; i >= 0; i--)
        {
            BaseObject obj = chars[i];
            // The bomb can fall inside its own area and is skipped.
            if (obj == this)
                continue;
            if (obj is Character)
            {
                Character ch = obj as Character;
                // Each character gets its own roll, unlike the base Bomb, which rolls once for the
                // whole explosion.
                int damageVal = damageFormular.rollDamage();

                GLog.i("The " + displayName + " caused " + ch.displayName + " " + damageVal + " damage points.");

                if (ch is Mob)
                {
                    (ch as Mob).alertByAttack();
                }
                // Mobs are alerted and every character is debuffed before the damage call.
                addDebuffToChar(ch);
                ch.damage(new Damage(damageVal, false, Damage.DamageType.Attack), this);
            }
        }
    }

    protected virtual void addDebuffToChar(Character ch)
    {
        BuffHP buff = ch.addBuff(Buff.BuffType.HP) as BuffHP;
        if (buff != null)
        {
            float deltaHP = RandomExt.Float(MinBleedingRate, MaxBleedingRate);
            
            buff.duration = bombDesign.time;
            // e.g. MaxHP 150 with a rate of 0.04 gives deltaHP -6.
            buff.deltaHP = -Mathf.RoundToInt(ch.MaxHP * deltaHP);
            

            buff.apply();
        }

        BuffStun stunBuff = ch.addBuff(Buff.BuffType.Stun) as BuffStun;
        if (stunBuff != null)
        {
            // Half the design time, rounded; e.g. 3000 becomes 1500.
            stunBuff.duration = Mathf.RoundToInt(bombDesign.time * 0.5f);

            stunBuff.apply();
        }
		
		SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("debuff");
	}
}

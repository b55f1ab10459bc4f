/*
 * BombTrap variant that burns and slows: a fire HP debuff of 3–5% of max HP plus a 30% speed cut
 * for the design time, and after the base explosion it leaves a "Beer Bottle" item in its own
 * cell.
 */
using DG.Tweening;
using UnityEngine;

public class BombMolotov : BombTrap
{
	const float MinFireDPS = 0.03f; // Damage per second
	const float MaxFireDPS = 0.05f;
	const float speedRate = .3f; // 30% decrease in speed 

	protected override void doExplosion(EffectType effectType)
    {
        base.doExplosion(effectType);

        world.createItemInCell("Beer Bottle", getPos(), 1);
    }

	protected override void addDebuffToChar(Character ch)
	{
		BuffHP buff = ch.addBuff(Buff.BuffType.FireDebuff) as BuffHP;
		if (buff != null)
		{
            float deltaHP = RandomExt.Float(MinFireDPS, MaxFireDPS);
			buff.duration = bombDesign.time;
			// e.g. MaxHP 200 with a roll of 0.04 gives deltaHP -8.
			buff.deltaHP = -Mathf.RoundToInt(ch.MaxHP * deltaHP);

			buff.apply();
		}
		
		BuffSpeed speedBuff = ch.addBuff(Buff.BuffType.Speed) as BuffSpeed;
		if (speedBuff != null)
		{
			speedBuff.duration = bombDesign.time;
			speedBuff.deltaSpeedRate = -speedRate;

			speedBuff.apply();
		}

		SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("debuff");
	}


}

/*
 * BombTrap variant whose debuff, in place of the base bleed and stun, cuts armor class by half its
 * current value for the design time; e.g. AC 15 gives 7.5, which RoundToInt turns into deltaAC -8.
 */
using DG.Tweening;
using UnityEngine;

public class BombAcidBottle : BombTrap {
	const float acRate = 0.5f; // 50% decrease in AC
    protected override void addDebuffToChar(Character ch)
    {
        BuffAC buff = ch.addBuff(Buff.BuffType.AC) as BuffAC;
        if (buff != null)
        {
            buff.duration = bombDesign.time;
			buff.deltaAC = -Mathf.RoundToInt(ch.getArmorClass() * acRate);

			buff.apply();
			
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("debuff");
		}
    }
}

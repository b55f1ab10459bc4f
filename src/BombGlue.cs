/*
 * BombTrap variant that, in place of the base bleed and stun, lowers a character's attack rate by
 * 30% and speed by 50% for the design time, then plays the debuff sound.
 */
using DG.Tweening;
using UnityEngine;

public class BombGlue : BombTrap {
    const float attackRate = -.3f; // 30% decrease in attack damage
    const float speedRate = -.5f; // 50% decrease in speed 
    protected override void addDebuffToChar(Character ch)
    {
        BuffAttack buff = ch.addBuff(Buff.BuffType.Attack) as BuffAttack;
        if (buff != null)
        {
            buff.duration = bombDesign.time;
            buff.deltaAttackRate = attackRate;

            buff.apply();
        }
       
        // Each buff is checked separately, so a failed attack buff does not block the speed buff.
        BuffSpeed speedBuff = ch.addBuff(Buff.BuffType.Speed) as BuffSpeed;
        if (speedBuff != null)
        {
            speedBuff.duration = bombDesign.time;
            speedBuff.deltaSpeedRate = speedRate;

            speedBuff.apply();
        }
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("debuff");
    }
}

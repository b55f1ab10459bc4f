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
       
        BuffSpeed buff1 = ch.addBuff(Buff.BuffType.Speed) as BuffSpeed;
        if (buff1 != null)
        {
            buff1.duration = bombDesign.time;
            buff1.deltaSpeedRate = speedRate;

            buff1.apply();
        }
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("debuff");
    }
}

/*
 * BombTrap variant whose only debuff is a stun lasting the full design time, in place of the base
 * bleed and half-length stun.
 */
using DG.Tweening;
using UnityEngine;

public class BombAnesthetic : BombTrap
{
    const float DPS = 10f;
    protected override void addDebuffToChar(Character ch)
    {
         BuffStun buff = ch.addBuff(Buff.BuffType.Stun) as BuffStun;
        if (buff != null)
        {
            buff.duration = bombDesign.time;

            buff.apply();

			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("debuff");
		}
    }
}

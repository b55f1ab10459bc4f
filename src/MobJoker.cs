/*
 * Ranged boss that starts its own music on first sighting. On 15% of its hits it gives the target
 * both a -1 armor class buff and a -0.3 attack rate buff.
 */
using UnityEngine;

public class MobJoker : RangedMobBoss {
	// Use this for initialization
	protected override void Start () {
        base.Start();

    }
    protected override void OnFirstTimeSeeHero() {
        base.OnFirstTimeSeeHero();
        SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM("boss joker", true);
    }

    // Update is called once per frame
    protected override void Update () {
        base.Update();
	}
    protected override void applyAttackDebuff(Character enemy, Damage damage) {
        base.applyAttackDebuff(enemy, damage);
        // A single roll covers both debuffs, so they are applied together or not at all.
        if (RandomExt.Float() < 0.15f) {
            BuffAC buff = enemy.addBuff(Buff.BuffType.AC) as BuffAC;
            buff.deltaAC = -1;
            buff.apply();

            BuffAttack buffAtk = enemy.addBuff(Buff.BuffType.Attack) as BuffAttack;
            buffAtk.deltaAttackRate = -0.3f;
            buffAtk.apply();
        }

    }
}

/*
 * Mob whose hits can stun a target that is not already stunned, for two time units.
 */
using UnityEngine;

public class MobMRa : Mob {
	// Use this for initialization
	protected override void Start () {
        base.Start();
	}
	
	// Update is called once per frame
	protected override void Update () {
        base.Update();
	}
    protected override void applyAttackDebuff(Character enemy, Damage damage) {
        base.applyAttackDebuff(enemy, damage);
        // Chance is 0.85 times design level over 25; for example level 10 gives 34%, and from
        // level 30 it exceeds 1, so every eligible hit stuns.
        if (RandomExt.Float() < 0.85f * ((design as CharDesign).lvl / 25f) && enemy.findBuff(Buff.BuffType.Stun) == null) {
            Buff buff = enemy.addBuff(Buff.BuffType.Stun);
            (buff as BuffStun).duration = R.TIME_UNIT * 2;
            buff.apply();
        }

    }
}

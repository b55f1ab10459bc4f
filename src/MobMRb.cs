/*
 * Mob whose hits can lower the target's armor class by one.
 */
using UnityEngine;

public class MobMRb : Mob {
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
        // Chance is 0.85 times design level over 25; for example level 20 gives 68%.
        if (RandomExt.Float() < 0.85f * ((design as CharDesign).lvl / 25f)) {
            BuffAC buff = enemy.addBuff(Buff.BuffType.AC) as BuffAC;
            buff.deltaAC = -1;
            buff.apply();
        }
    }
}

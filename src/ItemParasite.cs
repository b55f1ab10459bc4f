/*
 * Thrown item that, on landing on another character, damages it by a share of the thrower's MaxHP
 * and is consumed.
 */
using UnityEngine;

public class ItemParasite : MiscItem {
	protected override void onThrowComplete(Actor who, bool interact){
		base.onThrowComplete (who, interact);
		if (interact) {
			Actor ch = world.findActor (this.pos);
			if (ch != null && ch is Character && ch != who) {
				float damageRate = 0.5f;
				if (ch is MobBoss) {
					damageRate = 0.01f;
				}

				(ch as Character).damage (new Damage ((who as Character).MaxHP * damageRate, false, Damage.DamageType.Attack), who);
				world.removeItem (this);
				use (who, null);
				AudioManager.Instance.PlaySE ("hit_bullet");
			}
		}
	}
}

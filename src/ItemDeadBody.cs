/*
 * Body item that, when thrown with interaction, becomes a mob of the same name at its landing cell
 * and uses up one unit.
 */
using UnityEngine;

public class ItemDeadBody : MiscItem {

	protected override void onThrowComplete(Actor who, bool interact){
		base.onThrowComplete (who, interact);
		if (interact) {
			world.removeItem (this);
			world.createMob (this.name, this.pos, true);
			use (who, null);
			AudioManager.Instance.PlaySE ("Squish_ZombieEmerge2");
		}
	}
}

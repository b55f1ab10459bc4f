/*
 * Item that, thrown with interaction, is consumed and replaced by a mob of the same name set as
 * the thrower's pet.
 */
using UnityEngine;

public class ItemGunTurret : MiscItem {
	protected override void onThrowComplete(Actor who, bool interact){
		base.onThrowComplete (who, interact);
		if (interact) {
			use (who, null);
			world.removeItem (this);
			Mob mob = world.createMob (this.name, this.pos, true);
			mob.pet (who as Character);
		}
	}
}

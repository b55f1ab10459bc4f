/*
 * Wand whose piercing bolt deals more damage the lower the target's HP is, and costs its wielder
 * half that amount.
 */
using UnityEngine;

public class DeathRay : Wand {
	protected override void Awake () {
		base.Awake ();
		bulletKeepFlying = true;
		bulletHitChar = true;
		bulletHitObjs = false;
	}
		
	protected override void bulletHit(int cell) {
		Actor ch = world.findActor (cell);
		if (ch && ch is Character) {
			Character chr = ch as Character;
			// Damage is MaxHP minus twice HP, floored at 0: MaxHP 100 and HP 30 gives 40, with 20
			// back to the owner; HP 60 gives 0 to both.
			int dmgValue = chr.MaxHP - chr.HP - chr.HP;
			if (dmgValue < 0)
				dmgValue = 0;
			chr.damage (new Damage (dmgValue, false, Damage.DamageType.Attack), this);
			int dmgOwner = Mathf.RoundToInt (dmgValue * 0.5f);
			owner.damage (new Damage (dmgOwner, false, Damage.DamageType.Attack), this);
			GLog.i (displayName + " hits " + ch.displayName + " deals " + GLog.format ("" + dmgValue, GLog.TextStyle.Important) + " points damage and " + GLog.format ("" + dmgOwner, GLog.TextStyle.Negetive) + " points of damage to " + owner.displayName);
		}
	}
}

/*
 * Wand whose bolt stops at the first character it hits and applies a freeze buff to it.
 */
using UnityEngine;

public class IceRay : Wand {
	protected override void Awake () {
		base.Awake ();
		bulletKeepFlying = false;
		bulletHitChar = true;
		bulletHitObjs = false;
	}

	protected override void bulletHit(int cell) {
		Actor ch = world.findActor (cell);
		if (ch != null && ch is Character) {
			Character chr = ch as Character;
			BuffFreeze bf = chr.addBuff (Buff.BuffType.Freeze) as BuffFreeze;
			bf.apply ();
		}
	}
}

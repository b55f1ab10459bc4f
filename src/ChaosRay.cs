/*
 * Wand whose bolt keeps flying past targets and moves any character it hits into the Human camp.
 */
using UnityEngine;

public class ChaosRay : Wand {
	protected override void Awake () {
		base.Awake ();
		bulletKeepFlying = true;
		bulletHitChar = true;
		bulletHitObjs = false;
	}

	protected override void bulletHit (int cell)
	{
		Actor ch = world.findActor (cell);
		if (ch && ch is Character) {
			(ch as Character).setCamp (Camp.Human);
		}
	}
}

/*
 * Wand whose piercing bolt copies a struck mob into a hologram spawned on an empty cell beside it.
 */
using UnityEngine;

public class Hologram : Wand {

	protected override void Awake () {
		base.Awake ();
		bulletKeepFlying = true;
		bulletHitChar = true;
		bulletHitObjs = false;
	}

	protected override void bulletHit(int cell) {
		Actor ch = world.findActor (cell);
		// Mobs already marked as holograms are skipped, so copies cannot be copied again.
		if (ch && ch is Mob && !(ch as Character).IsHologram) {
			int aroundPos = world.getLevel ().findEmptyCellAround (cell, null);
			Mob creation = world.createMob (ch.name, aroundPos);
			creation.state = MobAiState.Hunting;
			creation.makeHologramFrom (ch as Character);
		}
	}
}

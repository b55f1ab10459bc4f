/*
 * Weapon subclass whose overrides all defer to the base behavior, including throwing and landing.
 */
using UnityEngine;
using ES2Types;

public class MeleeWeapon : Weapon {
	protected override void Start () {
		base.Start ();
	}
		
	protected override void Update () {
		base.Update ();
	}
		
	public override void throwMe (int from, int to) {
		base.throwMe (from, to);
	}
		
	protected override void onThrowComplete(Actor who, bool interact){
		if (interact) {
		}

		base.onThrowComplete (who, interact);
	}
}

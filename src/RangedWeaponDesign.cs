/*
 * Serializable ranged weapon design adding range, bullet name and fire sound.
 */
using UnityEngine;

[System.Serializable]
public class RangedWeaponDesign : WeaponDesign {
	public int range;
	public string bullet;
	public string fireSound;
}

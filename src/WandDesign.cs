/*
 * Serializable wand design with charge capacity, charge time, damage, speed, bullet and sound.
 */
using UnityEngine;
using System;

[Serializable]
public class WandDesign : EquipmentDesign {
	public int capacity;
	public int chargeTime;
	public string damage;
	public float speed;
	public string bullet;
	public string sound;
}

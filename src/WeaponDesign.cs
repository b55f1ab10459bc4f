/*
 * Serializable weapon design adding damage, speed, critical chance and a sound material.
 */
using UnityEngine;
using System;

[Serializable]
public class WeaponDesign : EquipmentDesign {
	public string damage;
	public float speed;
	public float critical;
	public string soundMaterial;
}

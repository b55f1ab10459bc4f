/*
 * Serializable data record of an armor piece's flat stat values, layered on the shared equipment
 * design fields.
 */
using UnityEngine;
using ES2Types;
using System;

[System.Serializable]
public class ArmorDesign : EquipmentDesign {
	public int HP;
	public int STR;
	public int ACC;
	public int CRI;
	public int AC;
	public int SPEED;
	public int ATK_SPD;
	public int INF_SPD;
}

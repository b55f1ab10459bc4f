/*
 * Serializable equipment design holding the same flat stat fields as armor.
 */
using UnityEngine;
using System;

[Serializable]
public class ChipDesign : EquipmentDesign {
	public int HP;
	public int STR;
	public int ACC;
	public int CRI;
	public int AC;
	public int SPEED;
	public int ATK_SPD;
	public int INF_SPD;
}

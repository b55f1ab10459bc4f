/*
 * Serializable power-up design holding a type name and an integer effect value.
 */
using UnityEngine;
using System;

[Serializable]
public class PowerupDesign : ItemDesign {
	public string type;
	public int effect;
}

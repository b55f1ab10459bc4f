/*
 * Serializable design data for bombs, holding damage, area, shape, timing, trigger, effect and
 * sound as plain fields.
 */
using UnityEngine;
using ES2Types;
using System;

[Serializable]
public class BombDesign : ItemDesign {
	public string damage;
	public int range;
	public string shape;
	public int time;
	public string trigger;
	public string effect;
	public string sound;
}

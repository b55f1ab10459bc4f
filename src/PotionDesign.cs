/*
 * Serializable potion design naming an effect with two numeric parameters and a sound.
 */
using UnityEngine;
using ES2Types;
using System;

[Serializable]
public class PotionDesign : ItemDesign {
	public string effect;
	public float param1;
	public float param2;
	public string sound;
}

/*
 * Serializable base item design adding a tier, default -1, and a cost.
 */
using UnityEngine;
using ES2Types;
using System;

[Serializable]
public class ItemDesign : ActorDesign {
	public int tire = -1;
	public int cost;
}

/*
 * Applies value * rate + delta; Integrate adds each listed modifier's delta and multiplies in its
 * rate, so Reset first to rebuild from scratch.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CharAttributeModifier : MonoBehaviour {
	float delta = 0;
	float rate = 1.0f;
	public float Modify(float var) {
		return var * rate + delta;
	}
	public void Reset() {
		delta = 0;
		rate = 1;
	}
	public CharAttributeModifier Integrate(List<CharAttributeModifier> list)
	{
		foreach (var m in list)
		{
			delta += m.delta;
			rate *= m.rate;
		}
		return this;
	}
}

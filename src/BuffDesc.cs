/*
 * A designer-edited component naming a buff type, its duration and two float parameters that buffs
 * read in setupFromBuffDesc.
 */
using UnityEngine;

public class BuffDesc : MonoBehaviour 
{
	[SerializeField]	public Buff.BuffType buffType;
	[SerializeField]	public int 	 duration;
	/// <summary>
	/// BuffAC, BuffAttack, BuffSpeed and BuffHP read this as their amount.
	/// </summary>
	[SerializeField]	public float param1;
	[SerializeField]	public float param2;

	public BuffDesc()
	{
		
	}

}

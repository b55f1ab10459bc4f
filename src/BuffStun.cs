/*
 * A timed stun that shows an icon and shortens its duration by the owner's debuff resistance.
 */
using UnityEngine;

public class BuffStun : Buff
{
	public BuffStun(Character _owner):base(_owner)
	{
		this.duration = 3000;
		this.buffType = BuffType.Stun;
	}
	
	public override void apply()
	{
		base.apply ();
		owner.getHUD().showBuffIcon(this.buffType,true);
		// Scaled after setup, so a resistance of 0.5 turns 3000 into 1500.
		this.duration = Mathf.RoundToInt((1- owner.getDebuffResistance()) * duration);
	}
	
	public override bool check()
	{
		if(base.check())
		{
			owner.getHUD().hideBuffIcon(this.buffType);
			return true;
		}
		
		return false;
	}
}

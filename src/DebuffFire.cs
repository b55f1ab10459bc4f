/*
 * A BuffHP with its own type that spawns a fire effect on the owner on every check that does not
 * expire it.
 */
using UnityEngine;

public class DebuffFire : BuffHP
{
	public DebuffFire(Character _owner):base(_owner)
	{
		buffType = BuffType.FireDebuff;
	}

	public override void onDestroy()
	{
		destroyFireEffect();
	}

	void destroyFireEffect()
	{
	}
	
	public override void apply()
	{
		base.apply ();
		
	}
	
	public override bool check()
	{
		if(base.check())
		{
			destroyFireEffect();
			return true;
		}
		// Runs once for each non-expiring check, so the effect repeats while the debuff lasts.
		World.instance.effects.fire2(owner.transform);
		
		return false;
	}
}

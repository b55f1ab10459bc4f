/*
 * A BuffHP with its own type that spawns the acid effect on the owner on every check that does not
 * expire it.
 */
using UnityEngine;

public class DebuffPoison : BuffHP
{
	public DebuffPoison(Character _owner):base(_owner)
	{
		buffType = BuffType.PoisonDebuff;
	}

	public override void onDestroy()
	{
		destroyEffect();
	}

	void destroyEffect()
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
			destroyEffect();
			return true;
		}
		// Runs once for each non-expiring check, so the effect repeats while the debuff lasts.
		World.instance.effects.acidDamage(owner.transform);
		return false;
	}
}

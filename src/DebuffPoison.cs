using UnityEngine;

public class DebuffPoison : BuffHP
{
	public DebuffPoison(Character _owner):base(_owner)
	{
		buffType = BuffType.PoisonDebuff;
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
		World.instance.effects.acidDamage(owner.transform);
		return false;
	}
}

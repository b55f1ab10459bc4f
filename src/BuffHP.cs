/*
 * A timed health change whose amount is the BuffDesc param1, rounded to a whole number. Each
 * effect() call damages the owner for a negative amount or heals for a positive one. The icon
 * variant depends on the sign. The debuff subclasses inherit this tick.
 */
using UnityEngine;

public class BuffHP : Buff
{
	public	float deltaHP;

	public BuffHP(Character _owner):base(_owner)
	{
		this.duration = 10000;
		this.buffType = BuffType.HP;
	}
	
	public override void setupFromBuffDesc(BuffDesc desc)
	{
		base.setupFromBuffDesc (desc);
		// Rounded to a whole number but stored in a float, so -3.4 becomes -3.
		this.deltaHP = Mathf.RoundToInt(desc.param1);
	}
	
	public override void apply()
	{
		base.apply ();
		owner.getHUD().showBuffIcon(this.buffType, (deltaHP>0));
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

	public override void effect()
	{
		base.effect();

		// An amount of zero does nothing.
		if (deltaHP < 0)
		{
			// The negative amount is turned into positive Attack damage with no source; -3 deals
			// 3.
			owner.damage(new Damage(-deltaHP, false, Damage.DamageType.Attack), null);
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("hit_byMob", false);
		}
		else if( deltaHP > 0)
		{
			owner.addHP(deltaHP);
		}
	}

	public override void save(ES2Writer writer)
	{
		base.save(writer);
		
		writer.Write(deltaHP);
	}
	
	public override void load(ES2Reader reader)
	{
		base.load(reader);
			
		// Read as a float, matching the float that save wrote.
		this.deltaHP = reader.Read<float>();
		// apply() showed the icon before the delta was read back
		owner.getHUD().showBuffIcon(this.buffType, (deltaHP>0));
	}
}

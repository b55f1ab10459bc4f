/*
 * A timed attack-rate change whose amount is the BuffDesc param1, kept as a float without
 * rounding. The HUD icon shows a positive or negative variant on apply and load, and is hidden
 * when check reports expiry.
 */
using UnityEngine;

public class BuffAttack : Buff
{
	public	float deltaAttackRate;
	
	public BuffAttack(Character _owner):base(_owner)
	{
		this.duration = 5000;
		this.buffType = BuffType.Attack;
	}
	
	public override void setupFromBuffDesc(BuffDesc desc)
	{
		base.setupFromBuffDesc (desc);
		// Unlike BuffAC, the value is not rounded, so fractions such as 0.25 survive.
		this.deltaAttackRate = desc.param1;
	}
	
	public override void apply()
	{
		base.apply ();
		owner.getHUD().showBuffIcon(this.buffType, (deltaAttackRate>0));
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

	public override void save(ES2Writer writer)
	{
		base.save(writer);
		
		writer.Write(deltaAttackRate);
	}
	
	public override void load(ES2Reader reader)
	{
		base.load(reader);
		
		// Read as a float, matching the float that save wrote.
		deltaAttackRate = reader.Read<float>();
		// apply() showed the icon before the delta was read back
		owner.getHUD().showBuffIcon(this.buffType, (deltaAttackRate>0));
	}
}

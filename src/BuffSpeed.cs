/*
 * A timed movement-speed change whose rate is the BuffDesc param1. The HUD icon variant follows
 * the sign of the rate, and the icon is hidden when check reports expiry.
 */
using UnityEngine;

public class BuffSpeed : Buff
{
	/// <summary>
	/// Without setupFromBuffDesc, this default slow applies, and the icon shows the negative
	/// variant.
	/// </summary>
	public	float deltaSpeedRate = -0.4f;

	public BuffSpeed(Character _owner):base(_owner)
	{
		this.duration = 5000;
		this.buffType = BuffType.Speed;
	}

	public override void setupFromBuffDesc(BuffDesc desc)
	{
		base.setupFromBuffDesc (desc);
		this.deltaSpeedRate = desc.param1;
	}
	
	public override void apply()
	{
		base.apply ();
		owner.getHUD().showBuffIcon(this.buffType, (deltaSpeedRate>0));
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
		
		writer.Write(deltaSpeedRate);
	}
	
	public override void load(ES2Reader reader)
	{
		base.load(reader);
		
		// Read as a float, matching the float that save wrote.
		deltaSpeedRate = reader.Read<float>();
		// apply() showed the icon before the delta was read back
		owner.getHUD().showBuffIcon(this.buffType, (deltaSpeedRate>0));
	}
}

/*
 * A timed armour-class change whose amount comes from the BuffDesc param1, rounded to an int. The
 * HUD icon shows a positive or negative variant on apply and load, and is hidden when check
 * reports expiry.
 */
using UnityEngine;

public class BuffAC : Buff
{
	public	int deltaAC;

	public BuffAC(Character _owner):base(_owner)
	{
		// This default applies only if setupFromBuffDesc is never called.
		this.duration = 5000;
		this.desc = " is stunned.";
		this.buffType = BuffType.AC;
	}
	
	public override void setupFromBuffDesc(BuffDesc desc)
	{
		base.setupFromBuffDesc (desc);
		this.deltaAC = Mathf.RoundToInt(desc.param1);
	}
	
	public override void apply()
	{
		base.apply ();
		owner.getHUD().showBuffIcon(this.buffType, (deltaAC>0));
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

		writer.Write(deltaAC);
	}
	
	public override void load(ES2Reader reader)
	{
		base.load(reader);

		// Read after the base fields, in the same order save wrote them.
		deltaAC = reader.Read<int>();
		// apply() showed the icon before the delta was read back
		owner.getHUD().showBuffIcon(this.buffType, (deltaAC>0));
	}
}

/*
 * A timed infected state that shows its HUD icon while active and hides it on expiry. It saves and
 * loads a reference to a source character after the base timing fields.
 */
using UnityEngine;

public class BuffInfected : Buff
{
		public	ObjRef srcCharRef = new ObjRef();

		public BuffInfected(Character _owner):base(_owner)
		{
				this.duration = 6000;
				this.buffType = BuffType.Infect;
		}
		
		public override void apply()
		{
				base.apply ();
				owner.getHUD().showBuffIcon(this.buffType,true);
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
				
				srcCharRef.save(writer);
		
		}
		
		public override void load(ES2Reader reader)
		{
				
				base.load (reader);
				
				// Read after the base fields, in the same order save wrote them.
				srcCharRef.load(reader);
				

		}
}

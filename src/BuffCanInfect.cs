/*
 * A timed buff that marks its owner as able to infect. It shows an icon on apply and notifies the
 * UI of bloodlust when the owner is the hero. On expiry it hides the icon and reports the hero's
 * current form. It also saves and loads a reference to a source character.
 */
using UnityEngine;

public class BuffCanInfect : Buff
{
		public	ObjRef srcCharRef = new ObjRef();

		public BuffCanInfect(Character _owner):base(_owner)
		{
				this.duration = 6000;
				this.buffType = BuffType.CanInfect;
		}
		
		public override void apply()
		{
				base.apply ();
				owner.getHUD().showBuffIcon(this.buffType,true);
				// The UI hook fires only for the hero; for other characters only the icon is
				// shown.
				if(owner==World.instance.getHero()) {
					World.instance.ui.onHeroBloodlust();
				}
		}
		
		public override bool check()
		{
				if(base.check())
				{
						owner.getHUD().hideBuffIcon(this.buffType);

						if(owner == World.instance.getHero())
						{
								// The cast to Hero holds because the owner was just matched
								// against the hero.
								World.instance.ui.onHeroFormChanged((owner as Hero).getHeroForm());
						}
						return true;
				}
				
				return false;
		}
		
		public override void save(ES2Writer writer)
		{
	
				base.save(writer);
				
				// Written after the base duration and startTime; load reads it back in that
				// position.
				this.srcCharRef.save(writer);
	
		}
		
		public override void load(ES2Reader reader)
		{
				
				base.load (reader);
				
				this.srcCharRef.load(reader);
		

		}
}

/*
 * Event that repairs the hero's Hand1 weapon for its fix gold. It fails without spending anything
 * when there is no weapon or the gold falls short, for example 40 gold against a price of 50.
 */
using UnityEngine;

public class EventFixHand1Weapon : GameEvent
{
		public EventFixHand1Weapon (JSONObject json) : base (json)
		{
		}

		public override bool trigger (Mob mob)
		{
				if (!base.trigger (mob)) {
						return false;
				}

				//在這裡進行成果檢查
				Hero hero = World.instance.getHero ();
				Equipment weapon = hero.GetEquipment (Character.BodyPart.Hand1);
				if (weapon) {
						int gold = weapon.getFixGold ();
						if (hero.Gold >= gold) {
								hero.spendGold (gold);
								weapon.fix ();
								return true;
						}
				}

				return false;
		}
}

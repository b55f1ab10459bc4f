/*
 * Event that, once the base trigger passes, succeeds only if turning the mob's form returns a mob.
 */
using UnityEngine;

public class EventChangeToZombie : GameEvent
{
		public EventChangeToZombie (JSONObject json) : base (json)
		{
		}

		public override bool trigger (Mob npc)
		{
				if (!base.trigger (npc)) {
						return false;
				}

				//turn form			
				Mob z = npc.turnForm (false);
				return z != null;
		}
}

/*
 * Turns the exit room into a boss room. It raises the minimum size, paints the exit room first,
 * and then places the tire's boss mob, marked Special rarity, on a cell that is not the exit cell.
 */
using UnityEngine;
using RL_RectUtils;

namespace RogueLevel
{

	public class BossExitRoom : ExitRoom
	{

		public override int minWidth()
		{
			// On a boss level ExitRoom.minWidth already returns at least 9, so the result is 9 or
			// more there and 8 or more elsewhere.
			return Mathf.Max(base.minWidth(), 8);
		}

        public override int maxWidth()
        {
            return 12;
        }

        public override int minHeight()
        {
			return Mathf.Max(base.minHeight(), 8);
		}

        public override int maxHeight()
        {
            return 12;
        }

        public override void paint(ILevelTheme level)
        {
            base.paint(level);
            int pos;
            // This must follow base.paint, which stores the exit. The loop draws new cells from
            // random(2) until one differs from that stored exit.
            do
            {
                pos = level.point2Cell(random(2));
            }
            while (pos == level.getExit());
            int tire = Design.CurrentTire();
            Mob boss = World.instance.createMob(Design.BossNamePerTire[tire], pos, false);
            boss.rarity = Mob.Rarity.Special;
        }
    }
}

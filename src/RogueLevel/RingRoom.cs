/*
 * Paints a room at least 7 by 7 as a floor ring. It fills WALL, then EMPTY from inset 1, then WALL
 * again from inset m+1, leaving a floor band m cells wide around a solid core, with regular doors.
 */
using UnityEngine;
using RL_RectUtils;

namespace RogueLevel
{

	public class RingRoom : StandardRoom
	{

		public override int minWidth()
		{
			return Mathf.Max(base.minWidth(), 7);
		}

		public override int minHeight()
		{
			return Mathf.Max(base.minHeight(), 7);
		}

        public override float[] sizeCatProbs()
        {
            return new float[] { 9, 3, 1 };
        }

        public override void paint(ILevelTheme level)
		{
			Painter.fill(level, this, Tiles.WALL);
			Painter.fill(level, this, 1, Tiles.EMPTY);
			int s = Mathf.Min(width(), height());
			// m = floor((s+1)/4): s 7 gives 2, so the core starts at inset 3, and s 11 gives 3.
			int m = (int)Mathf.Floor(0.25f * (s + 1));
			Painter.fill(level, this, m+1, Tiles.WALL);
			foreach (Door d in connected.Values)
			{
				d.set(Door.DoorType.REGULAR);
			}
		}
	}
}

/*
 * Paints a walled room at least 7 by 7 with regular doors and adds wall pillars. The layout is
 * either two square pillars mirrored through the room centre, or four pillars, each slid along a
 * different wall by one shared random fraction.
 */
using UnityEngine;
using RL_RectUtils;

namespace RogueLevel
{

	public class PillarsRoom : StandardRoom
	{

		public override int minWidth()
		{
			return Mathf.Max(base.minWidth(), 7);
		}

		public override int minHeight()
		{
			return Mathf.Max(base.minHeight(), 7);
		}

        /// <summary>
        /// Relative weights for the three size categories, favouring the first nine to one over the
        /// last.
        /// </summary>
        public override float[] sizeCatProbs()
        {
            return new float[] { 9, 3, 1 };
        }

        public override void paint(ILevelTheme level)
		{
			Painter.fill(level, this, Tiles.WALL);
			Painter.fill(level, this, 1, Tiles.EMPTY);
			foreach (Door d in connected.Values)
			{
				d.set(Door.DoorType.REGULAR);
			}
			int s = Mathf.Min(width(), height());
			// A room whose shorter side is 7 always takes the two-pillar layout; larger rooms take
			// it on a coin flip.
			if (s == 7 || RandomExt.Int(2) == 0)
			{
				int m = (s >= 11 ? 2 : 1);
				// Example: s 7 gives m 1 and pillar size (7-3)/2-1 = 1, while s 11 gives m 2 and
				// size (11-3)/2-2 = 2.
				int pillarSize = (s - 3) / 2 - m;
				int x, y;
				if (RandomExt.Int(2) == 0)
				{
					x = RandomExt.IntRange(left + 1 + m, right - pillarSize - m);
					y = top + 1 + m;
				}
				else
				{
					x = left + 1 + m;
					y = RandomExt.IntRange(top + 1 + m, bottom - pillarSize - m);
				}
				Painter.fill(level, x, y, pillarSize, pillarSize, Tiles.WALL);
				// Mirrors the first pillar through the centre: with left 0, right 6, x 2 and size
				// 1, the new x is 6-(2+0) = 4.
				x = right - (x - left + pillarSize - 1);
				y = bottom - (y - top + pillarSize - 1);
				Painter.fill(level, x, y, pillarSize, pillarSize, Tiles.WALL);
			}
			else
			{
				int m = (s >= 12 ? 2 : 1);
				// Example: s 9 gives m 1 and size (9-6)/2 = 1, while s 12 gives m 2 and size 6/3 =
				// 2.
				int pillarSize = (s - 6) / (m + 1);
				float p1 = width() - 2 * m - pillarSize - 2;
				float p2 = height() - 2 * m - pillarSize - 2;
				float pos = Mathf.Min(p1, p2);
				// skewness is a multiple of 1/pos between 0 and 1. Each of the four fills below
				// scales it by p1 or p2 to offset its pillar from a different corner.
				float skewness = Mathf.Round(RandomExt.Float() * pos) / pos;
				Painter.fill(level, left + 1 + m + Mathf.RoundToInt(skewness * p1), top + 1 + m, pillarSize, pillarSize, Tiles.WALL);
				Painter.fill(level, right - pillarSize - m, top + 1 + m + Mathf.RoundToInt(skewness * p2), pillarSize, pillarSize, Tiles.WALL);
				Painter.fill(level, right - pillarSize - m - Mathf.RoundToInt(skewness * p1), bottom - pillarSize - m, pillarSize, pillarSize, Tiles.WALL);
				Painter.fill(level, left + 1 + m, bottom - pillarSize - m - Mathf.RoundToInt(skewness * p2), pillarSize, pillarSize, Tiles.WALL);
			}
		}
	}
}

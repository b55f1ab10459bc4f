/*
 * A fixed 13 by 11 predefined room patterned with HIGH_GRASS and GRASS that reports no water or
 * grass spots. After painting it places one Commando and a vertical line of Police Officer mobs
 * whose count grows with the tire.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RogueLevel
{

	public class PreSOSRoom : PreDefinedRoom
	{
		const int fixedWidth = 13;
		const int fixedHeight = 11;

        private List<char> data;

        public override int minWidth()
        {
            return fixedWidth;
        }

        public override int maxWidth()
        {
            return fixedWidth;
        }

        public override int minHeight()
        {
            return fixedHeight;
        }

        public override int maxHeight()
        {
            return fixedHeight;
        }

        public override List<Vector2INT> waterPlaceablePoints()
        {
            // An empty list means any caller asking this room for water spots gets none;
            // grassPlaceablePoints below does the same for grass.
            return new List<Vector2INT>(0);
        }

        public override List<Vector2INT> grassPlaceablePoints()
        {
            return new List<Vector2INT>(0);
        }

        protected override List<char> getData()
		{
			if (data == null)
			{
				// The grid has 11 rows of 13 chars; with whitespace removed that is 143 entries,
				// one per cell.
				char[] raw = (@"
					#############
					#...........#
					#.H...G...H.#
					#H.H.G.G.H.H#
					#H...G.G.H..#
					#.H..G.G..H.#
					#..H.G.G...H#
					#H.H.G.G.H.H#
					#.H...G...H.#
					#...........#
					#############
				").ToCharArray();
                data = new List<char>(raw);
                //remove whitespace characters
                for (int i = data.Count - 1; i >= 0; i--)
                {
                    if (data[i] == '\n' || data[i] == '\t' || data[i] == ' ')
                    {
                        data.RemoveAt(i);
                    }
                }
            }
			return data;
		}

        protected override void placeMobs(ILevelTheme level)
        {
            base.placeMobs(level);

            // The cell four right of left in the middle row is a '.' in the grid, so the Commando
            // stands on floor.
            Vector2INT c1 = new Vector2INT(left + 4, top + 5);
            World.instance.createMob("Commando", level.point2Cell(c1), false);

            int tire = Design.CurrentTire();
            // Officers are 1 + tire + IntRange(0, 2), so at tire 0 with a draw of 0 there is a
            // single officer.
            int officers = 1 + tire + RandomExt.IntRange(0, 2);
            for (int i = 0; i < officers; i++)
            {
                // The line sits at x = left+8, centred on the middle row: with top 0, bottom 10
                // and 3 officers, y runs 4, 5, 6.
                Vector2INT c = new Vector2INT(left + 8, ((top + bottom) / 2) - officers / 2 + i);
                World.instance.createMob("Police Officer", level.point2Cell(c), false);
            }
        }
    }
}

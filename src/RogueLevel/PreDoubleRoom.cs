/*
 * A fixed 13 by 7 predefined room split by a wall column that has a gap in its middle row.
 * placeMobs puts Man mobs in the left half and Zombie mobs at mirrored spots in the right half,
 * one pair per step.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RogueLevel
{

    public class PreDoubleRoom : PreDefinedRoom
    {
        const int fixedWidth = 13;
        const int fixedHeight = 7;

        /// <summary>
        /// The grid is built on the first getData call and reused for later paints of this
        /// instance.
        /// </summary>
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

        protected override List<char> getData()
        {
            if (data == null)
            {
                char []raw = (@"
				#############
				#.....#.....#
				#.....#.....#   
				#...........#
				#.....#.....#
				#.....#.....#
				#############
				").ToCharArray();
                // Stripping newlines, tabs and spaces leaves 7 rows of 13 chars, 91 entries,
                // matching the fixed size.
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
            int tire = Design.CurrentTire();
            float[] weights = { 2.0f, 6.0f, 2.0f };
            // RandomExt.chances picks from the weights 2, 6, 2, and its result is added to the
            // tire.
            int pairs = tire + RandomExt.chances(weights);
            if (pairs <= 0) pairs = 1;
            // Kept between 1 and 4 because c1 and c2 hold four spots each; a sum of 5 becomes 4.
            pairs = Mathf.Clamp(pairs, 1, 4);
            Vector2INT[] c1 = new Vector2INT[] { new Vector2INT(left + 1, top + 1), new Vector2INT(left + 5, top + 1), new Vector2INT(left + 1, top + 5), new Vector2INT(left + 5, top + 5) };
            // Each c2 spot mirrors the c1 spot at the same index about column left+6, the grid's
            // middle wall: left+1 pairs with left+11 and left+5 with left+7.
            Vector2INT[] c2 = new Vector2INT[] { new Vector2INT(left + 11, top + 1), new Vector2INT(left + 7, top + 1), new Vector2INT(left + 11, top + 5), new Vector2INT(left + 7, top + 5) };

            for (int i = 0; i < pairs; i++)
            {
                int pos = level.point2Cell(c1[i]);
                int pos2 = level.point2Cell(c2[i]);
                // Each mob is created only if isCellValid accepts its cell.
                if (World.instance.getLevel().isCellValid(pos))
                {
                    World.instance.createMob("Man", pos, false);
                }
                if (World.instance.getLevel().isCellValid(pos2))
                {
                    World.instance.createMob("Zombie", pos2, false);
                }
            }
        }
    }
}

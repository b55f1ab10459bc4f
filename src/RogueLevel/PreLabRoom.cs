/*
 * A fixed 8 by 7 predefined room whose grid is floor inside its walls except for two DECO_01 cells
 * at opposite inside corners. It adds no mobs, since placeMobs keeps the empty base hook.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RogueLevel
{

	public class PreLabRoom : PreDefinedRoom
	{
		const int fixedWidth = 8;
		const int fixedHeight = 7;

		/// <summary>
		/// This cached grid is filled on the first getData call.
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
				char[] raw = (@"
				########
				#D.....#
				#......#
				#......#
				#......#
				#.....D#
				########
				").ToCharArray();
                // Removing whitespace leaves 7 rows of 8 chars, 56 entries, one per cell of the
                // fixed size.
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
	}
}

/*
 * Paints a room whose inside is CHASM and lays EMPTY_SP strips starting from the wall that holds
 * the single regular door. There is one strip per row or column along that wall, each with its own
 * random length.
 */
using UnityEngine;
using RL_RectUtils;

namespace RogueLevel
{

	public class WeakFloorRoom : SpecialRoom
	{
        public override void paint(ILevelTheme level)
        {
            
            Painter.fill(level, this, Tiles.WALL);
            Painter.fill(level, this, 1, Tiles.CHASM);

            Door entrance = this.entrance();
            entrance.set(Door.DoorType.REGULAR);
            if (entrance.x == left)
            {
                for (int i = top + 1; i < bottom; i++)
                {
                    // drawInside starts at the wall cell on row i, and each row draws a new length
                    // from IntRange(1, width()-3).
                    Painter.drawInside(level, this, new Vector2INT(left, i), RandomExt.IntRange(1, width() - 3), Tiles.EMPTY_SP);
                }
            }
            else if (entrance.x == right)
            {
                for (int i = top + 1; i < bottom; i++)
                {
                    Painter.drawInside(level, this, new Vector2INT(right, i), RandomExt.IntRange(1, width() - 3), Tiles.EMPTY_SP);
                }
            }
            else if (entrance.y == top)
            {
                // For a top or bottom door the strips run per column and take their lengths from
                // height() instead.
                for (int i = left + 1; i < right; i++)
                {
                    Painter.drawInside(level, this, new Vector2INT(i, top), RandomExt.IntRange(1, height() - 3), Tiles.EMPTY_SP);
                }
            }
            else if (entrance.y == bottom)
            {
                for (int i = left + 1; i < right; i++)
                {
                    Painter.drawInside(level, this, new Vector2INT(i, bottom), RandomExt.IntRange(1, height() - 3), Tiles.EMPTY_SP);
                }
            }
        }
    }
}

/*
 * Paints a tutorial room with one regular door. A sign with the brain tip stands on the first cell
 * inside the door, a Brain item one cell further in, and a Special-rarity Man on the inside of the
 * opposite wall, mirrored through the centre. The wall that holds the door picks which of four
 * layouts is used.
 */
using UnityEngine;
using RL_RectUtils;

namespace RogueLevel
{

	public class TutorialInfectionHumanRoom : SpecialRoom
	{

		public override void paint(ILevelTheme level)
		{
			Painter.fill(level, this, Tiles.WALL);
            Painter.fill(level, this, 1, Tiles.EMPTY);
            Door entrance = this.entrance();
            entrance.set(Door.DoorType.REGULAR);
            MyRect mobArea = null;
            Vector2INT itemPos = null;
            Vector2INT signPos = null;
            // The centre comes from integer division and is used to mirror the door's offset onto
            // the far wall.
            int cx = (left + right) / 2;
            int cy = (top + bottom) / 2;
            if (entrance.x == left)
            {
                signPos = new Vector2INT(left + 1, entrance.y);
                itemPos = new Vector2INT(left + 2, entrance.y);
                // 2*cy - entrance.y mirrors the door row: with top 0, bottom 6 (cy 3) and a door
                // at y 2, the Man goes to y 4. Both corners of the MyRect are equal, so it covers
                // one cell.
                mobArea = new MyRect(right - 1, 2 * cy - entrance.y, right - 1, 2 * cy - entrance.y);
            } else if (entrance.x == right)
            {
                signPos = new Vector2INT(right - 1, entrance.y);
                itemPos = new Vector2INT(right - 2, entrance.y);
                mobArea = new MyRect(left + 1, 2 * cy - entrance.y, left + 1, 2 * cy - entrance.y);
            } else if (entrance.y == top)
            {
                signPos = new Vector2INT(entrance.x, top + 1);
                itemPos = new Vector2INT(entrance.x, top + 2);
                mobArea = new MyRect(2 * cx - entrance.x, bottom - 1, 2 * cx - entrance.x, bottom - 1);
            } else if (entrance.y == bottom)
            {
                signPos = new Vector2INT(entrance.x, bottom - 1);
                itemPos = new Vector2INT(entrance.x, bottom - 2);
                mobArea = new MyRect(2 * cx - entrance.x, top + 1, 2 * cx - entrance.x, top + 1);
            }
            World.instance.createItemInCell("Brain", World.instance.getLevel().point2Cell(itemPos), 1);
            // mobArea spans a single cell, so the nested loops create one Man.
            for (int i = mobArea.left; i <= mobArea.right; i++)
            {
                for (int j = mobArea.top; j <= mobArea.bottom; j++)
                {
                    Mob m = World.instance.createMob("Man", level.point2Cell(new Vector2INT(i, j)), false);
                    m.rarity = Mob.Rarity.Special;
                }
            }
            string text = "Throwing a Brain to a human can infect & turn him.";
            World.instance.createSignECS(World.instance.getLevel().point2Cell(signPos), text);
        }
	}
}

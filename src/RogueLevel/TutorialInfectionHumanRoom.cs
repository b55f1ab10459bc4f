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
            MyRect right_ = null;
            Vector2INT human_ = null;
            Vector2INT sign_ = null;
            int cx = (left + right) / 2;
            int cy = (top + bottom) / 2;
            if (entrance.x == left)
            {
                sign_ = new Vector2INT(left + 1, entrance.y);
                human_ = new Vector2INT(left + 2, entrance.y);
                right_ = new MyRect(right - 1, 2 * cy - entrance.y, right - 1, 2 * cy - entrance.y);
            } else if (entrance.x == right)
            {
                sign_ = new Vector2INT(right - 1, entrance.y);
                human_ = new Vector2INT(right - 2, entrance.y);
                right_ = new MyRect(left + 1, 2 * cy - entrance.y, left + 1, 2 * cy - entrance.y);
            } else if (entrance.y == top)
            {
                sign_ = new Vector2INT(entrance.x, top + 1);
                human_ = new Vector2INT(entrance.x, top + 2);
                right_ = new MyRect(2 * cx - entrance.x, bottom - 1, 2 * cx - entrance.x, bottom - 1);
            } else if (entrance.y == bottom)
            {
                sign_ = new Vector2INT(entrance.x, bottom - 1);
                human_ = new Vector2INT(entrance.x, bottom - 2);
                right_ = new MyRect(2 * cx - entrance.x, top + 1, 2 * cx - entrance.x, top + 1);
            }
            World.instance.createItemInCell("Brain", World.instance.getLevel().point2Cell(human_), 1);
            for (int i = right_.left; i <= right_.right; i++)
            {
                for (int j = right_.top; j <= right_.bottom; j++)
                {
                    Mob m = World.instance.createMob("Man", level.point2Cell(new Vector2INT(i, j)), false);
                    m.rarity = Mob.Rarity.Special;
                }
            }
            string text = "Throwing a Brain to a human can infect & turn him.";
            World.instance.createSignECS(World.instance.getLevel().point2Cell(sign_), text);
        }
	}
}

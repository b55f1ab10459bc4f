/*
 * Paints a walled, empty room with a Satoru Zata mob on its centre cell, then locks the single
 * entrance door and adds a Key to the level's special spawns.
 */
using UnityEngine;
using RL_RectUtils;

namespace RogueLevel
{

	public class SatoruZataRoom : SpecialRoom
	{

		public override void paint(ILevelTheme level)
		{
			Painter.fill(level, this, Tiles.WALL);
            Painter.fill(level, this, 1, Tiles.EMPTY);
            Vector2INT c = new Vector2INT((left + right) / 2, (top + bottom) / 2);
            int pos = level.point2Cell(c);
            World.instance.createMob("Satoru Zata", pos, false);
            Door entrance = this.entrance();
            entrance.set(Door.DoorType.LOCKED);
            level.addSpecialItemToSpawn("Key");
        }
	}
}

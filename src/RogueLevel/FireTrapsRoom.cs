/*
 * Paints a walled room with an EMPTY interior at inset 1 and sets every connected door to REGULAR.
 */
using UnityEngine;
using RL_RectUtils;

namespace RogueLevel
{

	public class FireTrapsRoom : StandardRoom
	{

		public override void paint(ILevelTheme level)
		{
			
			// The whole-room WALL fill must come first, because the inset EMPTY fill then
			// overwrites it everywhere inside.
			Painter.fill(level, this, Tiles.WALL);
			Painter.fill(level, this, 1, Tiles.EMPTY);
			foreach (Door d in connected.Values)
			{
				d.set(Door.DoorType.REGULAR);
			}
			int nTraps = Mathf.RoundToInt(Mathf.Sqrt(square()));
			if (sizeCat.roomValue == RoomSizeCategory.NORMAL.roomValue)
			{
				nTraps -= 3;
			}
			else if (sizeCat.roomValue == RoomSizeCategory.LARGE.roomValue)
			{
				nTraps += 3;
			}
			else if (sizeCat.roomValue == RoomSizeCategory.GIANT.roomValue)
			{
				nTraps += 9;
			}
		}
	}
}

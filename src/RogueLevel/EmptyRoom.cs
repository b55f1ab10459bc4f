/*
 * Paints a plain room: WALL over the whole rectangle, then EMPTY painted over it at inset 1, and
 * every connected door set to REGULAR.
 */
using UnityEngine;
using RL_RectUtils;

namespace RogueLevel
{
    public class EmptyRoom : StandardRoom
    {

        public override void paint(ILevelTheme level)
        {
            Painter.fill(level, this, Tiles.WALL);
            Painter.fill(level, this, 1, Tiles.EMPTY);
            foreach (Door d in connected.Values)
            {
                d.set(Door.DoorType.REGULAR);
            }
        }
    }
}

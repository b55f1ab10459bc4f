/*
 * Paints a walled, empty room at least 5 by 5 with regular doors, and makes a cell drawn from
 * random(2) the level entrance, marked with the ENTRANCE tile.
 */
using UnityEngine;
using RL_RectUtils;

namespace RogueLevel
{

    public class EntranceRoom : StandardRoom
    {
        
        public override int minWidth()
        {
            return Mathf.Max(base.minWidth(), 5);
        }

        public override int minHeight()
        {
            return Mathf.Max(base.minHeight(), 5);
        }

        public override void paint(ILevelTheme level)
        {

            Painter.fill(level, this, Tiles.WALL);
            Painter.fill(level, this, 1, Tiles.EMPTY);
            foreach (Door d in connected.Values)
            {
                d.set(Door.DoorType.REGULAR);
            }
            // setEntrance must run before getEntrance is read on the next line, because that line
            // paints the stored cell.
            level.setEntrance(level.point2Cell(random(2)));
            Painter.set(level, level.getEntrance(), Tiles.ENTRANCE);
        }
    }
}

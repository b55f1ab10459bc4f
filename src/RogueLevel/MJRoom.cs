using UnityEngine;
using RL_RectUtils;

namespace RogueLevel
{

    // A dance floor: the Thriller lies in the middle of a troupe of zombies lined up in rows, behind a locked door.
    public class MJRoom : SpecialRoom
    {

        public override int minWidth()
        {
            return Mathf.Max(base.minWidth(), 7);
        }

        public override int minHeight()
        {
            return Mathf.Max(base.minHeight(), 7);
        }

        public override void paint(ILevelTheme level)
        {
            Painter.fill(level, this, Tiles.WALL);
            Painter.fill(level, this, 1, Tiles.EMPTY_SP);

            Vector2INT center = new Vector2INT((left + right) / 2, (top + bottom) / 2);
            level.createItemInCell("Thriller", level.point2Cell(center), 1);

            // dancers on every other cell of every other row, keeping the row by the walls free
            for (int x = left + 2; x <= right - 2; x += 2)
            {
                for (int y = top + 2; y <= bottom - 2; y += 2)
                {
                    Vector2INT p = new Vector2INT(x, y);
                    if (!p.equals(center))
                    {
                        World.instance.createMob("Zombie", level.point2Cell(p), false);
                    }
                }
            }

            Door entranceDoor = entrance();
            entranceDoor.set(Door.DoorType.LOCKED);
            level.addSpecialItemToSpawn("Key");
        }
    }
}

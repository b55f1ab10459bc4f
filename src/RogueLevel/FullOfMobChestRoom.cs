/*
 * Paints a crowded treasure room: a wall ring around plain floor, a regular entrance, a big chest
 * in the centre cell, and the floor's mobs of one camp on free cells.
 */
using UnityEngine;
using RL_RectUtils;

namespace RogueLevel
{

    // A big chest in the middle of a room crowded with the floor's mobs.
    public class FullOfMobChestRoom : SpecialRoom
    {

        public override int minWidth()
        {
            return Mathf.Max(base.minWidth(), 6);
        }

        public override int minHeight()
        {
            return Mathf.Max(base.minHeight(), 6);
        }

        public override void paint(ILevelTheme level)
        {
            Painter.fill(level, this, Tiles.WALL);
            Painter.fill(level, this, 1, Tiles.EMPTY);
            entrance().set(Door.DoorType.REGULAR);

            Vector2INT c = new Vector2INT((left + right) / 2, (top + bottom) / 2);
            World.instance.createChestECS(level.point2Cell(c), ChestSize.Big);

            // Int(100) gives 0 to 99, so zombieCampChance works as a percent.
            Camp camp = RandomExt.Int(100) < World.instance.zombieCampChance() ? Camp.Zombie : Camp.Human;
            // One mob per four inner cells: a 6 by 6 room has 16 inner cells, so 4 spawn attempts.
            int mobs = (width() - 2) * (height() - 2) / 4;
            for (int i = 0; i < mobs; i++)
            {
                int cell = randomFreeCell(level);
                // A -1 means 100 tries found no free cell, so that mob is skipped and the room may
                // hold fewer.
                if (cell != -1)
                {
                    World.instance.spawnMob(cell, camp);
                }
            }
        }
    }
}

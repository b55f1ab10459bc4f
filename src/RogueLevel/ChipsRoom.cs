using UnityEngine;
using RL_RectUtils;

namespace RogueLevel
{

    // A robot store: a Robot stands by a wall beside a few chips that can activate it.
    public class ChipsRoom : SpecialRoom
    {

        public override void paint(ILevelTheme level)
        {
            Painter.fill(level, this, Tiles.WALL);
            Painter.fill(level, this, 1, Tiles.EMPTY);
            Door entranceDoor = entrance();
            entranceDoor.set(Door.DoorType.REGULAR);

            int tire = Design.CurrentTire();
            int chips = RandomExt.IntRange(1, 3);
            for (int i = 0; i < chips; i++)
            {
                string chip = LevelItemGenerator.dropChip(tire);
                int cell = randomFreeCell(level);
                if (chip != null && cell != -1)
                {
                    level.createItemInCell(chip, cell, 1);
                }
            }

            // the robot stays by a wall, away from the door
            int maxTry = 100;
            Vector2INT pos = randomBesideWall();
            while ((Mathf.Abs(pos.x - entranceDoor.x) <= 1 && Mathf.Abs(pos.y - entranceDoor.y) <= 1 || level.hasBaseObj(level.point2Cell(pos))) && maxTry-- > 0)
            {
                pos = randomBesideWall();
            }
            if (maxTry > 0)
            {
                World.instance.createMob("Robot", level.point2Cell(pos), false);
            }
        }
    }
}

/*
 * Paints a kennel room: a wall ring around plain floor, a regular entrance door, a mid-size chest
 * in the centre cell, and a pack of Dogs or Cerberi dropped on free floor cells.
 */
using UnityEngine;
using RL_RectUtils;

namespace RogueLevel
{

    // A kennel: a pack of dogs, or of Cerberi on zombie floors, around a chest.
    public class FullOfDogRoom : SpecialRoom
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
            World.instance.createChestECS(level.point2Cell(c), ChestSize.Mid);

            string dog = RandomExt.Int(100) < World.instance.zombieCampChance() ? "Cerberus" : "Dog";
            // Pack size grows with the interior: a 6 by 6 room has 4 by 4 = 16 inner cells, 16 / 8
            // = 2, so 3 to 5 are requested.
            spawnGroup(level, dog, RandomExt.IntRange(3, 3 + (width() - 2) * (height() - 2) / 8));
        }
    }
}

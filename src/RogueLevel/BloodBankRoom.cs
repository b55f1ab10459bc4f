/*
 * Paints the blood bank: walls around a special floor, a regular entrance and a Nurse on the
 * centre cell. It also places two to four potion stacks of one or two from the current tier's list
 * on random free cells, and with half odds one antiserum, large or small at even odds. A null
 * potion drop or no free cell skips that item.
 */
using UnityEngine;
using RL_RectUtils;

namespace RogueLevel
{

    // Health potions and serums kept by a Nurse.
    public class BloodBankRoom : SpecialRoom
    {

        public override int maxWidth()
        {
            return Mathf.Min(base.maxWidth(), 8);
        }

        public override int maxHeight()
        {
            return Mathf.Min(base.maxHeight(), 8);
        }

        public override void paint(ILevelTheme level)
        {
            Painter.fill(level, this, Tiles.WALL);
            Painter.fill(level, this, 1, Tiles.EMPTY_SP);
            entrance().set(Door.DoorType.REGULAR);

            // Integer halves round down; for example, left 2 and right 7 give x 4.
            Vector2INT c = new Vector2INT((left + right) / 2, (top + bottom) / 2);
            World.instance.createMob("Nurse", level.point2Cell(c), false);

            int tire = Design.CurrentTire();
            int potions = RandomExt.IntRange(2, 4);
            for (int i = 0; i < potions; i++)
            {
                string name = LevelItemGenerator.healthPotionsPerTire[tire].dropOne(1f);
                int cell = randomFreeCell(level);
                if (name != null && cell != -1)
                {
                    level.createItemInCell(name, cell, RandomExt.IntRange(1, 2));
                }
            }
            if (RandomExt.Float() < 0.5f)
            {
                int cell = randomFreeCell(level);
                if (cell != -1)
                {
                    level.createItemInCell(RandomExt.Float() < 0.5f ? "Antiserum" : "Small Antiserum", cell, 1);
                }
            }
        }
    }
}

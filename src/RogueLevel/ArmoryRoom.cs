/*
 * Paints the armory: walls with a special floor one cell in, two to four items on random free
 * cells, then a locked entrance and a Key queued for the level. Each item is armour one time in
 * three, otherwise a weapon for the current tier. A null drop or no free cell skips that item.
 */
using UnityEngine;
using RL_RectUtils;

namespace RogueLevel
{

    // Weapons and armour of the current tier on the floor, behind a locked door.
    public class ArmoryRoom : SpecialRoom
    {

        public override int maxWidth()
        {
            // Never wider than 8 cells, and narrower if the base limit is smaller.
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

            int tire = Design.CurrentTire();
            int n = RandomExt.IntRange(2, 4);
            for (int i = 0; i < n; i++)
            {
                string name = RandomExt.Int(3) == 0
                    ? LevelItemGenerator.getArmorDropList(tire).dropOne(1f)
                    : LevelItemGenerator.dropWeapon(tire, tire, tire + 1);
                int cell = randomFreeCell(level);
                if (name != null && cell != -1)
                {
                    level.createItemInCell(name, cell, 1);
                }
            }

            Door entranceDoor = entrance();
            entranceDoor.set(Door.DoorType.LOCKED);
            level.addSpecialItemToSpawn("Key");
        }
    }
}

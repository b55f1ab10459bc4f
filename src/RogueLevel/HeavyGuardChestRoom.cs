/*
 * Paints a guarded treasure room: walls around special floor, a regular entrance, a big chest in
 * the centre cell, the current tier's guardian, and one or two mobs of one camp.
 */
using UnityEngine;
using RL_RectUtils;

namespace RogueLevel
{

    // A big chest watched by the tier's guardian and a few of the floor's mobs.
    public class HeavyGuardChestRoom : SpecialRoom
    {

        public override void paint(ILevelTheme level)
        {
            Painter.fill(level, this, Tiles.WALL);
            // EMPTY_SP rather than EMPTY keeps the painter's water, grass and floor variants off
            // this floor, since those only touch EMPTY cells.
            Painter.fill(level, this, 1, Tiles.EMPTY_SP);
            entrance().set(Door.DoorType.REGULAR);

            Vector2INT c = new Vector2INT((left + right) / 2, (top + bottom) / 2);
            World.instance.createChestECS(level.point2Cell(c), ChestSize.Big);

            int cell = randomFreeCell(level);
            if (cell != -1)
            {
                // The guardian's name is looked up by the current tier, and it is marked Special
                // rarity.
                Mob guardian = World.instance.createMob(Design.GuardianMobForEachTire[Design.CurrentTire()], cell, false);
                guardian.rarity = Mob.Rarity.Special;
            }

            Camp camp = RandomExt.Int(100) < World.instance.zombieCampChance() ? Camp.Zombie : Camp.Human;
            // IntRange includes both ends, so 1 or 2 extra mobs.
            int guards = RandomExt.IntRange(1, 2);
            for (int i = 0; i < guards; i++)
            {
                cell = randomFreeCell(level);
                if (cell != -1)
                {
                    World.instance.spawnMob(cell, camp);
                }
            }
        }
    }
}

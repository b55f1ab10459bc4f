/*
 * Paints a walled, empty room holding a Rocker mob of Regular rarity and a random number of
 * powerup potions for the current tire. It then locks the single door and queues a Key for the
 * level.
 */
using UnityEngine;
using RL_RectUtils;

namespace RogueLevel
{
    public class RockAndRollRoom : SpecialRoom
    {

        public override void paint(ILevelTheme level)
        {
            Painter.fill(level, this, Tiles.WALL);
            Painter.fill(level, this, 1, Tiles.EMPTY);
            Door entrance = this.entrance();
            Mob rocker = World.instance.createMob("Rocker", level.point2Cell(random(1)), false);
            rocker.rarity = Mob.Rarity.Regular;
            int maxPowerups = RandomExt.IntRange(5, 8);
            for (int i = 0; i < maxPowerups; i++)
            {
                int cell;
                // Redraws until the cell is EMPTY and holds no item, so potions never share a cell
                // or land on a wall.
                do
                {
                    cell = level.point2Cell(random());
                } while (level.getCellType(cell) != Tiles.EMPTY || level.hasItem(cell));
                level.createItemInCell(LevelItemGenerator.dropPowerupPotion(Design.CurrentTire()), cell, 1);
            }
            entrance.set(Door.DoorType.LOCKED);
            level.addSpecialItemToSpawn("Key");
        }

    }
}

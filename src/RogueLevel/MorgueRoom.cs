/*
 * Builds a corpse room of at most 8 by 8: walls, EMPTY floor, and an entrance that is locked 60%
 * of the time with a Key queued for the level. It then adds real and fake corpses, each on a cell
 * from random(1) where no BaseObject is found.
 */
using UnityEngine;
using RL_RectUtils;

namespace RogueLevel
{

    public class MorgueRoom : SpecialRoom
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
            Painter.fill(level, this, 1, Tiles.EMPTY);
            Door entrance = this.entrance();
            // Below 0.6 the door is locked and a Key is added to the level's special items to
            // spawn; otherwise the door is regular.
            if (RandomExt.Float() < 0.6f)
            {
                entrance.set(Door.DoorType.LOCKED);
                level.addSpecialItemToSpawn("Key");
            } else
            {
                entrance.set(Door.DoorType.REGULAR);
            }
            // randomChoose gets the weights 20,40,30,10 for real corpses, with 2 always added, and
            // 45,40,10,5 for fake ones.
            int corpses = 2 + Utils.randomChoose(20, 40, 30, 10);
            int fakeCorpses = Utils.randomChoose(45, 40, 10, 5);

            for (int i = 0; i < corpses; i++)
            {
                // The randomChoose result over the weights 75,20,5 is cast to ChestSize, so the
                // weights follow that enum's order.
                ChestSize size = (ChestSize)Utils.randomChoose(75, 20, 5);
                int cell = 0;
                int maxTry = 100;
                // Up to 100 draws look for a cell with no BaseObject; cell keeps the last draw
                // when the loop ends.
                while (maxTry-- > 0)
                {
                    cell = level.point2Cell(random(1));
                    if (World.instance.findInCell<BaseObject>(cell) == null)
                    {
                        break;
                    }
                }
                World.instance.createCorpseECS(cell, size);
            }

            for (int i = 0; i < fakeCorpses; i++)
            {
                int cell = 0;
                int maxTry = 100;
                while (maxTry-- > 0)
                {
                    cell = level.point2Cell(random(1));
                    if (World.instance.findInCell<BaseObject>(cell) == null)
                    {
                        break;
                    }
                }
                World.instance.createFakeCorpseECS(cell);
            }
        }
    }
}

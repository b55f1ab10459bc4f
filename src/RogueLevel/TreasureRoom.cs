/*
 * Paints a locked treasure room of at most 8 by 8 with EMPTY_SP floor and scatters Gold items over
 * distinct points from getPoints(1). One time in five it also puts the tire's guardian mob, of
 * Special rarity, on the centre cell and raises the gold count.
 */
using UnityEngine;
using RL_RectUtils;

namespace RogueLevel
{

    public class TreasureRoom : SpecialRoom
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

            Door entrance = this.entrance();

            Vector2INT center = new Vector2INT((left + right) / 2, (top + bottom) / 2);
            int n = level.point2Cell(center);
            // Example: left 0, right 7, top 0, bottom 7 gives 6*6-1 = 35, so gold normally falls
            // between 10.5 and 24.5 before rounding, and between 17.5 and 31.5 with a guardian.
            int nGoldMax = (right - left - 1) * (bottom - top - 1) - 1;
            int nGold = Mathf.RoundToInt(RandomExt.Float(nGoldMax * 0.3f, nGoldMax * 0.7f));

            if (RandomExt.Float() < 0.2f)
            {
                nGold = Mathf.RoundToInt(RandomExt.Float(nGoldMax * 0.5f, nGoldMax * 0.9f));
                Mob guardian = World.instance.createMob(Design.GuardianMobForEachTire[Design.CurrentTire()], n, false);
                guardian.rarity = Mob.Rarity.Special;
            }

            System.Collections.Generic.List<Vector2INT> points = getPoints(1);
            for (int i = 0; i < nGold; i++)
            {
                int pos = RandomExt.Int(points.Count);
                // When the centre is drawn it is removed for good and a new index is drawn in its
                // place.
                if (points[pos].equals(center))
                {
                    points.RemoveAt(pos);
                    pos = RandomExt.Int(points.Count);
                }
                Gold item = level.createItemInCell("Gold", level.point2Cell(points[pos]), 1) as Gold;
                item.setRandomAmountType();
                // Each used point is removed so no cell gets two Gold items, and the shuffle then
                // reorders the points that remain.
                points.RemoveAt(pos);
                RandomExt.shuffle(points);
            }
            // The door is locked last and a Key is queued for the level.
            entrance.set(Door.DoorType.LOCKED);
            level.addSpecialItemToSpawn("Key");
        }
    }
}

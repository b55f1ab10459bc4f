/*
 * Decorates a sewer level on top of the regular painting. With a 20% chance it first places one
 * vendor beside a wall of a random standard or special room. It then rolls independently for each
 * standard room for grass, for trash cans or a chest, and for wooden boxes. Every object placement
 * checks the cell type, doors in the 8-neighbourhood and existing base objects, and retries random
 * cells a bounded number of times.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RogueLevel
{
	/*
		A painter specifically setup for SewerLevel. This is also the painter
		that I wrote THE MOST stupid code in :)
	*/
    public class SewerPainter : RegularPainter
    {
		private const bool enableDestroyableObjs = true;

        public SewerPainter()
            : base()
        {
        }

        protected override void decorate(ILevelTheme level, List<Room> rooms)
        {
            if (RandomExt.Float() < Design.VendorChancePerLevel)
            {
                Room pickedRoom = null;
                // Keeps drawing until it hits a StandardRoom or SpecialRoom, so the room list must
                // contain at least one of them.
                while (true)
                {
                    pickedRoom = RandomExt.element(rooms);
                    if (pickedRoom is StandardRoom || pickedRoom is SpecialRoom)
                        break;
                }
                int maxTry = 100;
                Vector2INT pos;
                int cell = -1;
                while (maxTry-- > 0)
                {
                    pos = pickedRoom.randomBesideWall();
                    cell = level.point2Cell(pos);
                    if (    level.getCellType(cell) == (int)RogueBaseLevel.cellBaseSewer.floor 
                        && !level.hasDoorAtNeighbour8(pos) 
                        && !level.hasBaseObj(cell))
                            break;
                }
					World.instance.createVendorECS(cell);
            }

            /* decorate standard rooms */
            foreach (Room r in rooms)
            {
                // Grass only overwrites floor cells. Tall grass (grass_1) uses a cell from
                // room.random(2) and covered grass (grass_2) a cell from room.random(1), with even
                // odds between them.
                if (r is StandardRoom && RandomExt.Float() < 0.2f)
                {
                    int nGrassPatch = RandomExt.Int(1, 1);
                    for (int i = 0; i < nGrassPatch; i++)
                    {
                        if (RandomExt.IntRange(1, 2) == 1)
                        {
                            /* it is a tall grass */
                            Vector2INT pos = r.random(2);
                            int cell = level.point2Cell(pos);
                            if (level.getCellType(cell) == (int)RogueBaseLevel.cellBaseSewer.floor)
                                level.setCellType(cell, (int)RogueBaseLevel.cellBaseSewer.grass_1, false);
                        }
                        else
                        {
                            /* it is a grass with cover from above */
                            Vector2INT pos = r.random(1);
                            int cell = level.point2Cell(pos);
                            if (level.getCellType(cell) == (int)RogueBaseLevel.cellBaseSewer.floor)
                                level.setCellType(cell, (int)RogueBaseLevel.cellBaseSewer.grass_2, false);
                        }
                    }
                } //end of if
                if (r is StandardRoom && RandomExt.Float() < 0.15f)
                {
                    // chances returns a weighted index, so the count is 1, 2 or 3 with weights
                    // 70:20:10.
                    int nTrashCan = 1 + RandomExt.chances(70, 20, 10); //0:1:2 = 70:20:10
                    bool createChest = false;
                    // A chest can only replace a single trash can, which gives 0.15 × 0.7 × 0.2,
                    // about a 2% chest chance per standard room.
                    if (nTrashCan == 1 && RandomExt.Float() < 0.2f)
                    {
                        createChest = true;
                    }
                    for (int i = 0; i < nTrashCan; i++)
                    {
                        int maxTry = 100;
                        Vector2INT pos = r.randomBesideWall();
                        int cell = level.point2Cell(pos);
                        // Besides the door, floor and object checks, a can also needs at least
                        // three empty cells among its 8 neighbours.
                        while (
                               (level.hasDoorAtNeighbour8(pos) || level.getCellType(cell) != (int)RogueBaseLevel.cellBaseSewer.floor || level.hasBaseObj(cell) || level.neighbour8EmptyCellCount(pos) < 3)
                            && maxTry-- > 0)
                        {
                            pos = r.randomBesideWall();
                            cell = level.point2Cell(pos);
                        }
						if (createChest)
						{
							World.instance.createChestECS(cell, ChestSize.Mid);
						} else
						{
							World.instance.createTrashCanECS(cell);
						}
                    }
                }
                if (r is StandardRoom && RandomExt.Float() < 0.15f)
                {
                    // One box has weight 7 and two boxes weight 3. Boxes use interior cells from
                    // random(1) instead of wall-side ones, and they skip the empty-neighbour
                    // check.
                    int nBox = 1 + RandomExt.chances(7, 3); //0:1 = 7:3
                    for (int i = 0; i < nBox; i++)
                    {
                        int maxTry = 100;
                        Vector2INT pos = r.random(1);
                        int cell = level.point2Cell(pos);
                        while (
                              (level.hasDoorAtNeighbour8(pos) || level.getCellType(cell) != (int)RogueBaseLevel.cellBaseSewer.floor || level.hasBaseObj(cell) )
                            && maxTry-- > 0)
                        {
                            pos = r.random(1);
                            cell = level.point2Cell(pos);
                        }
                        World.instance.createDamageableObjWoodBoxECS(level.point2Cell(pos));
                    }
                }
            }
        }
    }
}

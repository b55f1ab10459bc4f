/*
 * Base for rooms laid out from a character grid. Subclasses supply one char per cell through
 * getData, and paint maps each char to a tile with parseData and writes it into the level. It then
 * sets every connected door to REGULAR and finally calls the placeMobs hook, which does nothing
 * unless overridden.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RogueLevel
{
    public abstract class PreDefinedRoom : SpecialRoom
    {
        protected abstract List<char> getData();

        protected PreDefinedRoom()
        {

        }

        protected int parseData(char d)
        {
            // Unknown characters fall back to EMPTY, the same as '.'.
            switch (d)
            {
                default:
                    return Tiles.EMPTY;
                case '.':
                    return Tiles.EMPTY;
                case '#':
                    return Tiles.WALL;
                case 'H':
                    return Tiles.HIGH_GRASS;
                case 'D':
                    return Tiles.DECO_01;
                case 'G':
                    return Tiles.GRASS;
            }
        }

        protected virtual void placeMobs(ILevelTheme level)
        {
            
        }

        public override void paint(ILevelTheme level)
        {
            List<char> specialData = getData();
            // With null data no tiles are written, but doors and mobs are still handled.
            if (specialData != null)
            {
                int counter = 0;
                // The first chars land on the bottom row and later ones move toward top, with x
                // running left to right. The list therefore needs one char per cell of the
                // inclusive rectangle, or indexing runs past its end.
                for (int y = bottom; y >= top; y--)
                {
                    for (int x = left; x <= right; x++)
                    {
                        // Cells are indexed row-major, as x + y * level width.
                        int n = y * level.width();
                        level.setCellType(x + n, parseData(specialData[counter]), false);
                        counter++;
                    }
                }
                Debug.Log("PreDefinedRoom tiles: " + counter);
            }
            
            foreach (Door d in connected.Values)
            {
                d.set(Door.DoorType.REGULAR);
            }
            placeMobs(level);
        }
    }
}

/*
 * Paints a floor from the rooms a builder laid out. It keeps the rooms joined to the entrance (a room
 * the builder could not place or link is left out; without a way to the exit the floor cannot be
 * painted), sizes the level to the rooms with a wall all round, puts a door on the shared wall of each
 * pair of linked rooms, lets every room paint itself, paints the doors as each room asked and hands
 * them to the level, then lays patches of water and grass over room floors, varies some floor tiles
 * and leaves the rest to decorate.
 */
using System.Collections.Generic;

namespace RogueLevel
{
    public abstract class RegularPainter : Painter
    {
        private float waterFill = 0f;
        private int waterSmoothness = 0;
        private float grassFill = 0f;
        private int grassSmoothness = 0;
        private float floorDecoFill = 0f;

        /// <summary>
        /// Share of room floor covered by water; smoothness is how many passes gather it into pools.
        /// </summary>
        public RegularPainter setWater(float fill, int smoothness)
        {
            waterFill = fill;
            waterSmoothness = smoothness;
            return this;
        }

        public RegularPainter setGrass(float fill, int smoothness)
        {
            grassFill = fill;
            grassSmoothness = smoothness;
            return this;
        }

        /// <summary>
        /// Share of floor tiles drawn with a random variant.
        /// </summary>
        public RegularPainter setFloorDeco(float fill)
        {
            floorDecoFill = fill;
            return this;
        }

        protected abstract void decorate(ILevelTheme level, List<Room> rooms);

        public override bool paint(ILevelTheme level, List<Room> rooms)
        {
            if (!keepRoomsJoinedToEntrance(rooms))
                return false;

            // The map covers every room plus a ring of wall.
            int minX = int.MaxValue, minY = int.MaxValue, maxX = int.MinValue, maxY = int.MinValue;
            foreach (Room r in rooms)
            {
                if (r.left < minX) minX = r.left;
                if (r.top < minY) minY = r.top;
                if (r.right > maxX) maxX = r.right;
                if (r.bottom > maxY) maxY = r.bottom;
            }
            foreach (Room r in rooms)
            {
                r.shift(1 - minX, 1 - minY);
            }
            int w = maxX - minX + 3;
            int h = maxY - minY + 3;
            level.setSize(w, h);
            fill(level, 0, 0, w, h, Tiles.WALL);

            for (int i = 0; i < rooms.Count; i++)
            {
                rooms[i].Id = i;
            }

            placeDoors(rooms);
            foreach (Room r in rooms)
            {
                r.paint(level);
            }
            paintDoors(level, rooms);

            if (waterFill > 0)
                paintPatches(level, rooms, Patch.generate(w, h, waterFill, waterSmoothness, true), Tiles.WATER, true);
            if (grassFill > 0)
                paintPatches(level, rooms, Patch.generate(w, h, grassFill, grassSmoothness, true), Tiles.GRASS, false);

            if (floorDecoFill > 0)
            {
                for (int cell = 0; cell < w * h; cell++)
                {
                    if (level.getCellType(cell) == Tiles.EMPTY && RandomExt.Float() < floorDecoFill)
                        level.setCellType(cell, Tiles.EMPTY, true);
                }
            }

            decorate(level, rooms);
            return true;
        }

        /// <summary>
        /// Drops from rooms every room that cannot be reached from the entrance through links. False
        /// when there is no entrance or the exit is not reached.
        /// </summary>
        private static bool keepRoomsJoinedToEntrance(List<Room> rooms)
        {
            Room entrance = rooms.Find(r => r is EntranceRoom);
            if (entrance == null)
                return false;

            List<Room> reached = new List<Room> { entrance };
            for (int i = 0; i < reached.Count; i++)
            {
                foreach (Room n in reached[i].connected.Keys)
                {
                    if (!reached.Contains(n))
                        reached.Add(n);
                }
            }
            if (!reached.Exists(r => r is ExitRoom))
                return false;

            rooms.RemoveAll(r => !reached.Contains(r));
            foreach (Room r in rooms)
            {
                r.neigbours.RemoveAll(n => !reached.Contains(n));
            }
            return true;
        }

        /// <summary>
        /// Gives each pair of linked rooms a door on a cell of their shared wall that is a corner of
        /// neither room.
        /// </summary>
        private static void placeDoors(List<Room> rooms)
        {
            foreach (Room r in rooms)
            {
                foreach (Room n in new List<Room>(r.connected.Keys))
                {
                    if (r.connected[n] != null)
                        continue;

                    int left = UnityEngine.Mathf.Max(r.left, n.left);
                    int right = UnityEngine.Mathf.Min(r.right, n.right);
                    int top = UnityEngine.Mathf.Max(r.top, n.top);
                    int bottom = UnityEngine.Mathf.Min(r.bottom, n.bottom);

                    Door door;
                    if (left == right)
                        door = new Door(left, RandomExt.IntRange(top + 1, bottom - 1));
                    else
                        door = new Door(RandomExt.IntRange(left + 1, right - 1), top);

                    r.connected[n] = door;
                    n.connected[r] = door;
                }
            }
        }

        /// <summary>
        /// Writes each door once: an open doorway, a door or a locked door, as its rooms asked.
        /// </summary>
        private static void paintDoors(ILevelTheme level, List<Room> rooms)
        {
            HashSet<Door> painted = new HashSet<Door>();
            foreach (Room r in rooms)
            {
                foreach (Door d in r.connected.Values)
                {
                    if (!painted.Add(d))
                        continue;

                    switch (d.type)
                    {
                        case Door.DoorType.REGULAR:
                            set(level, d, Tiles.DOOR);
                            break;
                        case Door.DoorType.LOCKED:
                            set(level, d, Tiles.LOCKED_DOOR);
                            break;
                        default:
                            set(level, d, Tiles.EMPTY);
                            break;
                    }
                    level.addDoor(d);
                }
            }
        }

        /// <summary>
        /// Turns the plain floor cells among each room's water (or grass) placeable points into
        /// value where the patch map is set.
        /// </summary>
        private static void paintPatches(ILevelTheme level, List<Room> rooms, bool[] patch, int value, bool water)
        {
            foreach (Room r in rooms)
            {
                foreach (Vector2INT p in water ? r.waterPlaceablePoints() : r.grassPlaceablePoints())
                {
                    int cell = level.point2Cell(p);
                    if (patch[cell] && level.getCellType(cell) == Tiles.EMPTY)
                        level.setCellType(cell, value, false);
                }
            }
        }
    }
}

/*
 * A room of a floor: a rectangle whose edges are its walls, so right and bottom are wall cells and
 * width() and height() count both walls. Rooms that share a stretch of wall are neighbours; two
 * neighbours may be connected, and the painter then puts the door that joins them on that shared
 * wall. The builders size and place rooms through setSize, setSizeWithLimit and connect; every
 * subclass paints its own cells. Connection counts are asked per side: ALL for the whole room,
 * LEFT, TOP, RIGHT and BOTTOM for one wall (the wall numbers Builder.placeRoom uses).
 */
using System.Collections.Generic;
using UnityEngine;

namespace RogueLevel
{
    public abstract class Room : MyRect
    {
        public const int ALL = 0;
        public const int LEFT = 1;
        public const int TOP = 2;
        public const int RIGHT = 3;
        public const int BOTTOM = 4;

        public int Id;
        public List<Room> neigbours = new List<Room>();
        public Dictionary<Room, Door> connected = new Dictionary<Room, Door>();

        // Links read by load, resolved into rooms and doors by loadUpdateReferences.
        private List<int> loadedNeigbourIds;
        private List<int> loadedConnectedIds;
        private List<Vector2INT> loadedDoorPoints;

        public override int width()
        {
            return right - left + 1;
        }

        public override int height()
        {
            return bottom - top + 1;
        }

        public abstract int minWidth();
        public abstract int maxWidth();
        public abstract int minHeight();
        public abstract int maxHeight();

        /// <summary>
        /// Every room is joined to at least one other.
        /// </summary>
        public virtual int minConnections(int direction)
        {
            return direction == ALL ? 1 : 0;
        }

        public virtual int maxConnections(int direction)
        {
            return direction == ALL ? 16 : 4;
        }

        public abstract void paint(ILevelTheme level);

        public virtual List<Vector2INT> waterPlaceablePoints()
        {
            return getPoints(1);
        }

        public virtual List<Vector2INT> grassPlaceablePoints()
        {
            return getPoints(1);
        }

        /// <summary>
        /// Gives the room a random size within its limits; the top left corner stays where it is.
        /// </summary>
        public bool setSize()
        {
            return setSize(minWidth(), maxWidth(), minHeight(), maxHeight());
        }

        /// <summary>
        /// Like setSize, but no wider than w and no higher than h. False when the room cannot be that
        /// small.
        /// </summary>
        public bool setSizeWithLimit(int w, int h)
        {
            if (w < minWidth() || h < minHeight())
                return false;
            return setSize(minWidth(), Mathf.Min(w, maxWidth()), minHeight(), Mathf.Min(h, maxHeight()));
        }

        protected bool setSize(int minW, int maxW, int minH, int maxH)
        {
            if (minW > maxW || minH > maxH)
                return false;
            resize(RandomExt.NormalIntRange(minW, maxW) - 1, RandomExt.NormalIntRange(minH, maxH) - 1);
            return true;
        }

        /// <summary>
        /// Makes other a neighbour (both ways) when the two rooms share a wall with at least one cell
        /// that is a corner of neither, which is where a door can go.
        /// </summary>
        public bool addNeigbour(Room other)
        {
            if (neigbours.Contains(other))
                return true;

            int l = Mathf.Max(left, other.left);
            int r = Mathf.Min(right, other.right);
            int t = Mathf.Max(top, other.top);
            int b = Mathf.Min(bottom, other.bottom);
            if ((l == r && b - t >= 2) || (t == b && r - l >= 2))
            {
                neigbours.Add(other);
                other.neigbours.Add(this);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Links this room and room both ways, with no door yet (the painter places it). Fails when
        /// they are not neighbours, are linked already, or either has no connection left on that side.
        /// </summary>
        public bool connect(Room room)
        {
            if ((neigbours.Contains(room) || addNeigbour(room))
                && !connected.ContainsKey(room)
                && canConnect(room)
                && room.canConnect(this))
            {
                connected.Add(room, null);
                room.connected.Add(this, null);
                return true;
            }
            return false;
        }

        private bool canConnect(Room room)
        {
            int direction = sideOf(room);
            if (connected.Count >= maxConnections(ALL) || direction == ALL)
                return false;

            int count = 0;
            foreach (Room r in connected.Keys)
            {
                if (sideOf(r) == direction)
                    count++;
            }
            return count < maxConnections(direction);
        }

        // The wall of this room that room lies beyond, or ALL when they share no wall line.
        private int sideOf(Room room)
        {
            if (room.right == left) return LEFT;
            if (room.bottom == top) return TOP;
            if (room.left == right) return RIGHT;
            if (room.top == bottom) return BOTTOM;
            return ALL;
        }

        /// <summary>
        /// A random point inside the walls.
        /// </summary>
        public Vector2INT random()
        {
            return random(1);
        }

        /// <summary>
        /// A random point at least margin cells in from the room's edges.
        /// </summary>
        public Vector2INT random(int margin)
        {
            return new Vector2INT(RandomExt.IntRange(left + margin, right - margin), RandomExt.IntRange(top + margin, bottom - margin));
        }

        /// <summary>
        /// A random point inside the walls that touches one of them.
        /// </summary>
        public Vector2INT randomBesideWall()
        {
            switch (RandomExt.Int(4))
            {
                case 0:
                    return new Vector2INT(left + 1, RandomExt.IntRange(top + 1, bottom - 1));
                case 1:
                    return new Vector2INT(right - 1, RandomExt.IntRange(top + 1, bottom - 1));
                case 2:
                    return new Vector2INT(RandomExt.IntRange(left + 1, right - 1), top + 1);
                default:
                    return new Vector2INT(RandomExt.IntRange(left + 1, right - 1), bottom - 1);
            }
        }

        /// <summary>
        /// A room is locked when one of its doors is.
        /// </summary>
        public bool isLocked()
        {
            foreach (Door d in connected.Values)
            {
                if (d != null && d.type == Door.DoorType.LOCKED)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Only the cells inside the walls belong to the room; a wall or a door may be shared.
        /// </summary>
        public override bool inside(Vector2INT p)
        {
            return p.x > left && p.x < right && p.y > top && p.y < bottom;
        }

        /// <summary>
        /// A random cell at least one in from the walls that can be walked on and holds no object, or
        /// -1 when 100 tries find none.
        /// </summary>
        protected int randomFreeCell(ILevelTheme level)
        {
            for (int tries = 0; tries < 100; tries++)
            {
                int cell = level.point2Cell(random(1));
                if ((Tiles.flags[level.getCellType(cell)] & Tiles.PASSABLE) != 0 && !level.hasBaseObj(cell))
                    return cell;
            }
            return -1;
        }

        // Puts n mobs called mobName on free cells of the room; true when at least one was placed.
        protected bool spawnGroup(ILevelTheme level, string mobName, int n)
        {
            bool placed = false;
            for (int i = 0; i < n; i++)
            {
                int cell = randomFreeCell(level);
                if (cell != -1 && World.instance.createMob(mobName, cell, false) != null)
                    placed = true;
            }
            return placed;
        }

        /// <summary>
        /// Lays a few eggs on the room's floor.
        /// </summary>
        public void fillAsEggsRoom(ILevelTheme level)
        {
            int eggs = RandomExt.IntRange(1, 3);
            for (int i = 0; i < eggs; i++)
            {
                int cell = randomFreeCell(level);
                if (cell != -1)
                    level.createItemInCell(Design.ItemEggName, cell, 1);
            }
        }

        /// <summary>
        /// Writes the rectangle, the Id, the neighbours' Ids and, for each connection, the other room's
        /// Id and its door's cell. The level saves the doors themselves.
        /// </summary>
        public override void save(ES2Writer writer)
        {
            base.save(writer);
            writer.Write(Id);
            writer.Write(neigbours.Count);
            foreach (Room r in neigbours)
            {
                writer.Write(r.Id);
            }
            writer.Write(connected.Count);
            foreach (KeyValuePair<Room, Door> c in connected)
            {
                writer.Write(c.Key.Id);
                writer.Write(c.Value.x);
                writer.Write(c.Value.y);
            }
        }

        public override void load(ES2Reader reader)
        {
            base.load(reader);
            Id = reader.Read<int>();
            int n = reader.Read<int>();
            loadedNeigbourIds = new List<int>(n);
            for (int i = 0; i < n; i++)
            {
                loadedNeigbourIds.Add(reader.Read<int>());
            }
            n = reader.Read<int>();
            loadedConnectedIds = new List<int>(n);
            loadedDoorPoints = new List<Vector2INT>(n);
            for (int i = 0; i < n; i++)
            {
                loadedConnectedIds.Add(reader.Read<int>());
                int x = reader.Read<int>();
                int y = reader.Read<int>();
                loadedDoorPoints.Add(new Vector2INT(x, y));
            }
        }

        /// <summary>
        /// After every room and door of the level is loaded, turns the Ids and door cells load read
        /// back into the neighbour and connection links.
        /// </summary>
        public void loadUpdateReferences(List<Room> rooms, List<Door> doors)
        {
            neigbours.Clear();
            connected.Clear();
            foreach (int id in loadedNeigbourIds)
            {
                neigbours.Add(rooms.Find(r => r.Id == id));
            }
            for (int i = 0; i < loadedConnectedIds.Count; i++)
            {
                Room room = rooms.Find(r => r.Id == loadedConnectedIds[i]);
                Vector2INT p = loadedDoorPoints[i];
                connected[room] = doors.Find(d => d.x == p.x && d.y == p.y);
            }
        }
    }
}

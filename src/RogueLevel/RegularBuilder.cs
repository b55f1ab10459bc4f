/*
 * Shared steps of the builders that lay out a floor as a main path with branches. setupRooms sorts the
 * rooms by role: the entrance, the exit, the shop, rooms that take several connections (path and
 * branch material) and rooms that take one (always branches). createBranches then hangs every
 * branch room, behind 0 or more tunnels, off a random room of the path. The fields are the layout's
 * tuning: how much of the multi-connection rooms goes on the path and how many tunnels go where.
 */
using System.Collections.Generic;

using Random = RogueLevel.RandomExt;

namespace RogueLevel
{
    public abstract class RegularBuilder : Builder
    {
        protected Room entrance;
        protected Room exit;
        protected Room shop;

        protected List<Room> multiConnections = new List<Room>();
        protected List<Room> singleConnections = new List<Room>();

        // Share of the multi-connection rooms that goes on the path, and weights of 0, 1 or 2 more.
        protected float pathLength = 0.5f;
        protected float[] pathLenJitterChances = { 0, 1, 0 };

        // Degrees by which each step of the path may turn away from the path's direction.
        protected float pathVariance = 45f;

        // Weights of 0, 1 or 2 tunnels before a path room and before a branch room.
        protected float[] pathTunnelChances = { 2, 2, 1 };
        protected float[] branchTunnelChances = { 1, 1, 0 };

        // Chance that two neighbouring rooms that are not yet linked get linked.
        protected float extraConnectionChance = 0.2f;

        // A branch room that cannot be placed after this many tries fails createBranches.
        private const int maxBranchTries = 100;

        public RegularBuilder(IGenerator g) : base(g)
        {
        }

        /// <summary>
        /// Clears every room's position and sorts the rooms by role. A shop that takes one connection
        /// is kept apart; other rooms go by how many connections they take.
        /// </summary>
        protected void setupRooms(List<Room> rooms)
        {
            entrance = exit = shop = null;
            multiConnections.Clear();
            singleConnections.Clear();

            foreach (Room r in rooms)
            {
                r.setEmpty();
                if (r is EntranceRoom)
                    entrance = r;
                else if (r is ExitRoom)
                    exit = r;
                else if (r is ShopRoom && r.maxConnections(Room.ALL) == 1)
                    shop = r;
                else if (r.maxConnections(Room.ALL) > 1)
                    multiConnections.Add(r);
                else if (r.maxConnections(Room.ALL) == 1)
                    singleConnections.Add(r);
            }
        }

        /// <summary>
        /// Lists large standard rooms again, once more per size class above NORMAL, so that branches
        /// are drawn to them more often.
        /// </summary>
        protected void weightRooms(List<Room> rooms)
        {
            foreach (Room r in rooms.ToArray())
            {
                if (r is StandardRoom)
                {
                    for (int i = RoomSizeCategory.NORMAL.roomValue; i < ((StandardRoom)r).sizeCat.roomValue; i++)
                        rooms.Add(r);
                }
            }
        }

        /// <summary>
        /// Places each branch room beside a random room of path, behind a number of new tunnels drawn
        /// from connChances (each drawn number grows rarer until the weights are used up and
        /// refilled). A failed try is undone and repeated from another room. Placed tunnels are added
        /// to rooms and, like placed branch rooms that take more connections, to path, so later
        /// branches can grow from them. False when a branch room cannot be placed.
        /// </summary>
        protected bool createBranches(List<Room> rooms, List<Room> path, List<Room> branches, float[] connChances)
        {
            float[] tunnelChances = (float[]) connChances.Clone();
            int i = 0;
            int tries = 0;
            while (i < branches.Count)
            {
                Room branch = branches[i];
                Room prev = Random.element(path);

                int tunnels = Random.chances(tunnelChances);
                if (tunnels == -1)
                {
                    tunnelChances = (float[]) connChances.Clone();
                    tunnels = Random.chances(tunnelChances);
                }
                tunnelChances[tunnels]--;

                List<Room> placed = new List<Room>();
                bool ok = true;
                for (int j = 0; j < tunnels && ok; j++)
                {
                    var tunnel = ConnectionRoom.createRoom(generator);
                    if (placeRoom(rooms, prev, tunnel, Random.Float(0f, 360f)) == -1)
                    {
                        unplace(tunnel);
                        ok = false;
                    }
                    else
                    {
                        placed.Add(tunnel);
                        rooms.Add(tunnel);
                        prev = tunnel;
                    }
                }
                if (ok && placeRoom(rooms, prev, branch, Random.Float(0f, 360f)) == -1)
                {
                    unplace(branch);
                    ok = false;
                }

                if (!ok)
                {
                    foreach (Room t in placed)
                    {
                        unplace(t);
                        rooms.Remove(t);
                    }
                    if (++tries >= maxBranchTries)
                        return false;
                    continue;
                }

                path.AddRange(placed);
                if (branch.maxConnections(Room.ALL) > 1)
                    path.Add(branch);
                i++;
                tries = 0;
            }
            return true;
        }

        /// <summary>
        /// Takes a room back out of the layout: drops its links both ways and its position.
        /// </summary>
        protected static void unplace(Room room)
        {
            foreach (Room n in room.neigbours)
                n.neigbours.Remove(room);
            foreach (Room n in room.connected.Keys)
                n.connected.Remove(room);
            room.neigbours.Clear();
            room.connected.Clear();
            room.setEmpty();
        }
    }
}

/*
 * Lays out a floor as a loop. The entrance, a share of the multi-connection rooms and, halfway round,
 * the exit are placed one after another with tunnels between them, each step heading a little further
 * round a full turn, and tunnels then close the loop back to the entrance. The loop shape bends that
 * turn: with intensity 0 the heading turns evenly (a round loop); higher intensities gather the turning
 * into `exponent` bends with straighter stretches between them, and offset moves the bends along the
 * loop. The other rooms become branches off the loop, then neighbouring rooms get extra links.
 * build returns null when a room cannot be placed or the loop does not close, so the caller tries again.
 */
using System.Collections.Generic;

using UnityEngine;

using Random = RogueLevel.RandomExt;

namespace RogueLevel
{
    public class LoopBuilder : RegularBuilder
    {
        private int curveExponent = 0;
        private float curveIntensity = 0f;
        private float curveOffset = 0f;

        // Tunnels allowed to close the loop before the try is given up.
        private const int maxClosingTunnels = 12;

        public LoopBuilder(IGenerator g) : base(g)
        {
        }

        public LoopBuilder setLoopShape(int exponent, float intensity, float offset)
        {
            curveExponent = Mathf.Max(1, exponent);
            curveIntensity = Mathf.Clamp01(intensity);
            curveOffset = offset;
            return this;
        }

        /// <summary>
        /// The heading, in degrees past the loop's starting direction, at a point percent (0 to 1) of
        /// the way round. It grows from 0 to 360 and never turns back while intensity is below 1.
        /// </summary>
        private float loopAngle(float percent)
        {
            float wave = 2f * Mathf.PI * curveExponent;
            return 360f * (percent + curveIntensity * Mathf.Sin(wave * (percent + curveOffset)) / wave);
        }

        public override List<Room> build(List<Room> rooms)
        {
            setupRooms(rooms);
            if (entrance == null) return null;

            entrance.setSize();
            entrance.setPos(0, 0);

            float startAngle = Random.Float(0f, 360f);

            int roomsOnLoop = (int) (multiConnections.Count * pathLength) + Random.chances(pathLenJitterChances);
            roomsOnLoop = Mathf.Min(roomsOnLoop, multiConnections.Count);

            List<Room> loopRooms = new List<Room>();
            loopRooms.Add(entrance);
            for (int i = 0; i < roomsOnLoop; i++)
                loopRooms.Add(multiConnections[i]);
            if (exit != null)
                loopRooms.Insert((loopRooms.Count + 1) / 2, exit);

            // The loop in order, with the tunnels after each room (the last ones lead back to the
            // entrance).
            List<Room> loop = new List<Room>();
            float[] tunnelChances = (float[]) pathTunnelChances.Clone();
            foreach (Room r in loopRooms)
            {
                loop.Add(r);
                int tunnels = Random.chances(tunnelChances);
                if (tunnels == -1)
                {
                    tunnelChances = (float[]) pathTunnelChances.Clone();
                    tunnels = Random.chances(tunnelChances);
                }
                tunnelChances[tunnels]--;
                for (int j = 0; j < tunnels; j++)
                {
                    var tunnel = ConnectionRoom.createRoom(generator);
                    loop.Add(tunnel);
                    rooms.Add(tunnel);
                }
            }

            Room prev = entrance;
            for (int i = 1; i < loop.Count; i++)
            {
                float angle = startAngle + loopAngle(i / (float) loop.Count) + Random.Float(-pathVariance, pathVariance) / 3f;
                if (placeRoom(rooms, prev, loop[i], angle) == -1) return null;
                prev = loop[i];
            }

            // Close the loop: tunnels toward the entrance until the last room reaches it.
            int closing = 0;
            while (!prev.connect(entrance))
            {
                if (++closing > maxClosingTunnels) return null;
                var tunnel = ConnectionRoom.createRoom(generator);
                if (placeRoom(rooms, prev, tunnel, angleBetweenRooms(prev, entrance)) == -1) return null;
                rooms.Add(tunnel);
                loop.Add(tunnel);
                prev = tunnel;
            }

            List<Room> branches = new List<Room>();
            for (int i = roomsOnLoop; i < multiConnections.Count; i++)
                branches.Add(multiConnections[i]);
            branches.AddRange(singleConnections);
            if (shop != null)
                branches.Add(shop);

            weightRooms(loop);
            if (!createBranches(rooms, loop, branches, branchTunnelChances)) return null;

            //---extra connections
            findNeighbours(rooms);

            foreach (var room in rooms)
            {
                foreach (var neighbour in room.neigbours)
                {
                    if (!neighbour.connected.ContainsKey(room) && Random.Float() < extraConnectionChance)
                        room.connect(neighbour);
                }
            }

            return rooms;
        }
    }
}

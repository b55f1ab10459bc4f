/*
 * Lays out a linear floor. The entrance goes at the origin and the shop in the opposite direction.
 * A chain of tunnel rooms and multi-connection rooms then runs along one random angle and ends in
 * the exit. Unused multi-connection rooms and all single-connection rooms become branches off that
 * path, and random extra links then join neighbouring rooms. Room roles come from setupRooms, and
 * placed tunnels are appended to rooms so later placements avoid them.
 */
using System.Collections.Generic;

using UnityEngine;

using Random = RogueLevel.RandomExt;

namespace RogueLevel
{
    public class LinearBuilder : RegularBuilder
    {
        public LinearBuilder(IGenerator g) : base(g)
        {
        }
        
        public override List<Room> build(List<Room> rooms)
        {
            setupRooms(rooms);
            // Without an entrance no path can start, so null is returned instead of a layout.
            if (entrance == null) return null;
            //---
            
            var linearAngle = Random.Float(0f, 360f);
            List<Room> pathRooms = new List<Room>();
            
            entrance.setSize();
            entrance.setPos(0, 0);
            pathRooms.Add(entrance);
            
            if (shop != null) placeRoom(rooms, entrance, shop, linearAngle + 180f);
            
            // Path length is a fraction of the multi-connection rooms plus a jitter pick, capped
            // at their count; the loop runs one extra time to place the exit.
            int pathLength = (int) (multiConnections.Count * this.pathLength) + Random.chances(pathLenJitterChances);
            pathLength = Mathf.Min(pathLength, multiConnections.Count);
            
            Room prev = entrance;
            // Working copy of the tunnel-length weights: each length picked is decremented so
            // repeats grow rarer. When chances returns -1, the copy is refilled and a new pick is
            // made from the original weights.
            float[] tempTunnelChances = (float[]) pathTunnelChances.Clone();
            for (int i = 0; i <= pathLength; i++)
            {
                // The final iteration only places the exit, so without an exit it is skipped.
                if (i == pathLength && exit == null) continue;
                //---
                
                int tunnelLength = Random.chances(tempTunnelChances);
                if (tunnelLength == -1)
                {
                    tempTunnelChances = (float[]) pathTunnelChances.Clone();
                    tunnelLength = Random.chances(pathTunnelChances);
                }
                
                tempTunnelChances[tunnelLength]--;
                //---
                
                for (int j = 0; j < tunnelLength; j++)
                {
                    var tunnel = ConnectionRoom.createRoom(generator);
                    placeRoom(rooms, prev, tunnel, linearAngle + Random.Float(-pathVariance, pathVariance));
                    
                    pathRooms.Add(tunnel);
                    rooms.Add(tunnel);
                    prev = tunnel;
                }
                
                //---
                var connect = i == pathLength ? exit : multiConnections[i];
                placeRoom(rooms, prev, connect, linearAngle + Random.Float(-pathVariance, pathVariance));
                
                pathRooms.Add(connect);
                prev = connect;
            }
            
            List<Room> branchRooms = new List<Room>();
            // Multi-connection rooms from index pathLength onward were not used on the path and
            // become branches.
            for (int i = pathLength; i < multiConnections.Count; i++)
                branchRooms.Add(multiConnections[i]);
            
            branchRooms.AddRange(singleConnections);
            
            //---
            weightRooms(pathRooms);
            createBranches(rooms, pathRooms, branchRooms, branchTunnelChances);
            
            //---extra connections
            findNeighbours(rooms);
            
            // Each listed neighbour gets one roll for an extra connection, skipped when the
            // neighbour already lists room as connected.
            foreach (var room in rooms)
            {
                foreach (var neighbour in room.neigbours)
                {
                    if (!neighbour.connected.ContainsKey(room) && Random.Float() < extraConnectionChance)
                        room.connect(neighbour);
                }
            }
            
            Debug.Log("--->all rooms:" + rooms.Count + " branchRooms:" + branchRooms.Count);
            return rooms;
        }
    }
}

/*
 * Shared geometry for floor builders: subclasses implement build and call placeRoom to put a new
 * room beside an existing one in a given direction. placeRoom finds where the angled line from
 * prev's centre leaves one of prev's walls. It asks findFreeSpace for a clear box around that
 * point among the collision rooms, then sizes and positions next on the far side of that wall and
 * connects the two rooms. Angles are in degrees: 0 points toward smaller y (the top), 90 toward
 * larger x, 180 toward the bottom and 270 toward smaller x. angleBetweenRooms reports results in
 * the same scheme.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Random = RogueLevel.RandomExt;

namespace RogueLevel
{
    
    public abstract class Builder
    {
        
        /// <summary>
        /// Room factory passed to subclasses, for example to create tunnel rooms.
        /// </summary>
        protected IGenerator generator;
        
        /// <summary>
        /// Degrees per radian; placeRoom divides by it to turn its degree angle into radians.
        /// </summary>
        private const float RAD_TO_DEG = 57.295776f;
        
        public Builder(IGenerator g)
        {
            generator = g;
        }
        
        public abstract List<Room> build(List<Room> rooms);
        
        /// <summary>
        /// Passes every unordered pair of rooms to addNeigbour once, with the lower-index room as
        /// receiver; addNeigbour decides whether the pair counts. Cost grows with the square of the
        /// room count.
        /// </summary>
        protected static void findNeighbours(List<Room> rooms)
        {
            for (int i = 0; i < rooms.Count - 1; i++)
            {
                
                for (int j = i + 1; j < rooms.Count; j++)
                {
                    var r1 = rooms[i];
                    var r2 = rooms[j];
                    
                    r1.addNeigbour(r2);
                }
            }
        }
        
        /// <summary>
        /// Returns a box around start that overlaps no non-empty collision room, starting from a
        /// square that reaches maxSize out on every side. Each pass drops rooms that no longer
        /// overlap the box, takes the room nearest start, and cuts the box at that room's near edge
        /// on the axis that loses less area. It repeats until nothing overlaps. If start lies
        /// strictly inside a room, a zero-size box at start is returned.
        /// </summary>
        protected static MyRect findFreeSpace(Vector2INT start, List<Room> collision, int maxSize)
        {
            var freeSpace = new MyRect(start.x - maxSize, start.y - maxSize, start.x + maxSize, start.y + maxSize);
            var tempCollisions = new List<Room>(collision);
            do
            {
                for (int i = tempCollisions.Count - 1; i >= 0; i--)
                {
                    var collisionRoom = tempCollisions[i];
                    
                    // Overlap test on half-open extents: edges that only touch don't count, so a
                    // room may share a wall line with the box.
                    if (collisionRoom.isEmpty()
                        || Mathf.Max(freeSpace.left, collisionRoom.left) >= Mathf.Min(freeSpace.right, collisionRoom.right)
                        || Mathf.Max(freeSpace.top, collisionRoom.top) >= Mathf.Min(freeSpace.bottom, collisionRoom.bottom)
                        )
                    {
                        tempCollisions.RemoveAt(i);
                    }
                }
                //---
                
                Room closestCollisionRoom = null;
                int closestDist = int.MaxValue;
                bool inside = true;
                
                int pDist;
                foreach (var collisionRoom in tempCollisions)
                {
                    // Distance from start to the room's rectangle, summed per axis; a start lying
                    // on an edge counts as outside, with zero distance on that axis.
                    pDist = 0;
                    inside = true;
                    if (start.x <= collisionRoom.left)
                    {
                        inside = false;
                        pDist += collisionRoom.left - start.x;
                    }
                    else if (start.x >= collisionRoom.right)
                    {
                        inside = false;
                        pDist += start.x - collisionRoom.right;
                    }
                    
                    if (start.y <= collisionRoom.top)
                    {
                        inside = false;
                        pDist += collisionRoom.top - start.y;
                    }
                    else if (start.y >= collisionRoom.bottom)
                    {
                        inside = false;
                        pDist += start.y - collisionRoom.bottom;
                    }
                    
                    // start is strictly inside this room, so no box can be grown around it.
                    if (inside)
                    {
                        freeSpace.set(start.x, start.y, start.x, start.y);
                        
                        return freeSpace;
                    }
                    
                    if (pDist < closestDist)
                    {
                        closestDist = pDist;
                        closestCollisionRoom = collisionRoom;
                    }
                }
                
                if (closestCollisionRoom != null)
                {
                    
                    // find sides by borders
                    int vBorderDif = int.MaxValue;
                    // Area lost if the box is trimmed at the room's vertical edge: the width
                    // removed times the box height plus one. Example: box (-5,-5,5,5), start
                    // (0,0), room (2,-10,8,10) gives vBorderDif = (5-2)*11 = 33. hBorderDif stays
                    // MaxValue because start's y lies within the room, so the right edge is cut to
                    // 2, giving (-5,-5,2,5).
                    if (closestCollisionRoom.left >= start.x) vBorderDif = (freeSpace.right - closestCollisionRoom.left) * (freeSpace.height() + 1);
                    else if (closestCollisionRoom.right <= start.x) vBorderDif = (closestCollisionRoom.right - freeSpace.left) * (freeSpace.height() + 1);
                    
                    int hBorderDif = int.MaxValue;
                    if (closestCollisionRoom.top >= start.y) hBorderDif = (freeSpace.bottom - closestCollisionRoom.top) * (freeSpace.width() + 1);
                    else if (closestCollisionRoom.bottom <= start.y) hBorderDif = (closestCollisionRoom.bottom - freeSpace.top) * (freeSpace.width() + 1);
                    
                    // Cut along the axis that loses less area; a tie is settled at random.
                    if (vBorderDif < hBorderDif || (vBorderDif == hBorderDif && Random.Int(2) == 0))
                    {
                        // These guards make sure a cut only ever shrinks the box.
                        if (closestCollisionRoom.left >= start.x && closestCollisionRoom.left < freeSpace.right)
                            freeSpace.right = closestCollisionRoom.left;
                        if (closestCollisionRoom.right <= start.x && closestCollisionRoom.right > freeSpace.left)
                            freeSpace.left = closestCollisionRoom.right;
                    }
                    else
                    {
                        if (closestCollisionRoom.top >= start.y && closestCollisionRoom.top < freeSpace.bottom)
                            freeSpace.bottom = closestCollisionRoom.top;
                        if (closestCollisionRoom.bottom <= start.y && closestCollisionRoom.bottom > freeSpace.top)
                            freeSpace.top = closestCollisionRoom.bottom;
                    }
                    
                    // Each room is handled once; after the cut it meets the box at most along an
                    // edge, and the next pass re-filters the rest against the smaller box.
                    tempCollisions.Remove(closestCollisionRoom);
                }
                else
                {
                    // No overlapping room is left, so the loop ends with the current box.
                    tempCollisions.Clear();
                }
            } while (tempCollisions.Count > 0);
            
            return freeSpace;
        }
        
        protected static float angleBetweenRooms(Room from, Room to)
        {
            var p1 = new Vector2((from.left + from.right) / 2f, (from.top + from.bottom) / 2f);
            var p2 = new Vector2((to.left + to.right) / 2f, (to.top + to.bottom) / 2f);
            
            return angleBetweenPoints(p1, p2);
        }
        
        /// <summary>
        /// Turns the slope between two points into the degree scheme. atan gives -90..90 around the
        /// x axis, and adding 90 maps straight toward smaller y to 0 and rightward to 90.
        /// Subtracting 180 for leftward targets puts the left half in -180..0. Example: (0,0) to
        /// (1,-1) gives k=-1, so -45+90 = 45. (0,0) to (-1,1) gives -135, which is 225 once
        /// normalised.
        /// </summary>
        protected static float angleBetweenPoints(Vector2 from, Vector2 to)
        {
            var k = (to.y - from.y) / (to.x - from.x);
            var angle = (float) (RAD_TO_DEG * (Mathf.Atan(k) + 1.5707963705062866));
            if (from.x > to.x) angle -= 180;
            
            return angle;
        }
        
        /// <summary>
        /// Places next beside prev in direction angle and connects them. Returns the angle between
        /// their centres on success, or -1 if the free space is too small for next or connect
        /// fails. In the connect-failure case next has already been moved.
        /// </summary>
        protected static float placeRoom(List<Room> collision, Room prev, Room next, float angle)
        {
            // Normalise to [0,360); C# % keeps the sign of the dividend, hence the fix-up for
            // negative angles.
            angle %= 360;
            if (angle < 0) angle += 360;
            
            var p = new Vector2((prev.left + prev.right) / 2f, (prev.top + prev.bottom) / 2f);
            // Slope of the direction line through prev's centre; adding 90 degrees undoes the
            // scheme's shift. Example: angle 90 gives tan(180°)≈0, a horizontal line toward the
            // right wall, while angle 0 gives a near-vertical line.
            var k = Mathf.Tan(angle / RAD_TO_DEG + 1.5707963705062866f);
            var b = p.y - k * p.x;
            
            //---
            Vector2INT pPoint;
            
            //---
            int wallIndex;
            // |k| >= 1 means the line is at least 45° steep, so it leaves through the top or
            // bottom wall; otherwise it leaves through the right or left wall.
            if (Mathf.Abs(k) >= 1f)
            {
                if (angle < 90f || angle > 270f)
                {
                    wallIndex = 2; // top wall
                    pPoint = new Vector2INT(Mathf.RoundToInt((prev.top - b) / k), prev.top);
                }
                else
                {
                    wallIndex = 4; // bottom wall
                    pPoint = new Vector2INT(Mathf.RoundToInt((prev.bottom - b) / k), prev.bottom);
                }
            }
            else if (angle < 180)
            {
                wallIndex = 3; // right wall
                pPoint = new Vector2INT(prev.right, Mathf.RoundToInt(k * prev.right + b));
            }
            else
            {
                wallIndex = 1; // left wall
                pPoint = new Vector2INT(prev.left, Mathf.RoundToInt(k * prev.left + b));
            }
            //---
            
            if (wallIndex == 2 || wallIndex == 4)
            {
                // Keep the wall point off prev's corners so it lies on the wall's interior.
                pPoint.x = Mathf.Clamp(pPoint.x, prev.left + 1, prev.right - 1);
            }
            else
            {
                pPoint.y = Mathf.Clamp(pPoint.y, prev.top + 1, prev.bottom - 1);
            }
            
            // The search radius is next's largest allowed size, so the box can hold next at full
            // size when there is room.
            var freeSpace = Builder.findFreeSpace(pPoint, collision, Mathf.Max(next.maxWidth(), next.maxHeight()));
            // The box's width()+1 and height()+1 are passed as the space available, counting both
            // of its edges.
            if (!next.setSizeWithLimit(freeSpace.width() + 1, freeSpace.height() + 1)) return -1; // free space - too small
            
            //---
            var c = new Vector2();
            // next's centre is taken on the direction line half a room beyond the wall, then
            // turned into a corner position, so next's near edge sits on prev's wall row or
            // column.
            if (wallIndex == 2) // top wall
            {
                c.y = prev.top - (next.height() - 1) / 2f;
                c.x = (c.y - b) / k;
                
                next.setPos(Mathf.RoundToInt(c.x - (next.width() - 1) / 2f), prev.top - (next.height() - 1));
            }
            else if (wallIndex == 4) // bottom wall
            {
                c.y = prev.bottom + (next.height() - 1) / 2f;
                c.x = (c.y - b) / k;
                
                next.setPos(Mathf.RoundToInt(c.x - (next.width() - 1) / 2f), prev.bottom);
            }
            else if (wallIndex == 3) // right wall
            {
                c.x = prev.right + (next.width() - 1) / 2f;
                c.y = k * c.x + b;
                
                next.setPos(prev.right, Mathf.RoundToInt(c.y - (next.height() - 1) / 2f));
            }
            else if (wallIndex == 1) // left wall
            {
                c.x = prev.left - (next.width() - 1) / 2f;
                c.y = k * c.x + b;
                
                next.setPos(prev.left - (next.width() - 1), Mathf.RoundToInt(c.y - (next.height() - 1) / 2f));
            }
            
            if (wallIndex == 2 || wallIndex == 4)
            {
                // Force next to overlap prev along the shared wall at least two cells in from
                // prev's corners. The freeSpace clamp runs afterwards, so it wins if the two
                // conflict.
                if (next.right < prev.left + 2) next.shift(prev.left + 2 - next.right, 0);
                else if (next.left > prev.right - 2) next.shift(prev.right - 2 - next.left, 0);
                
                if (next.right > freeSpace.right) next.shift(freeSpace.right - next.right, 0);
                else if (next.left < freeSpace.left) next.shift(freeSpace.left - next.left, 0);
            }
            else
            {
                if (next.bottom < prev.top + 2) next.shift(0, prev.top + 2 - next.bottom);
                else if (next.top > prev.bottom - 2) next.shift(0, prev.bottom - 2 - next.top);
                
                if (next.bottom > freeSpace.bottom) next.shift(0, freeSpace.bottom - next.bottom);
                else if (next.top < freeSpace.top) next.shift(0, freeSpace.top - next.top);
            }
            
            //---
            if (next.connect(prev)) // create tunnel between rooms
                return Builder.angleBetweenRooms(prev, next);
            else
                return -1;
        }
    }
}

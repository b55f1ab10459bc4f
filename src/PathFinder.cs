/*
 * Breadth-first path finding over a flat grid, where each cell has eight neighbours given as index
 * offsets. All methods share static buffers sized by init, which must run first and reallocates
 * only when the area changes. Distance maps are built outward from the goal, so a mover steps to
 * whichever neighbour has the smallest distance. getStep moves toward a target and getStepBack
 * moves away from one.
 */
using System;
using UnityEngine;

// Breadth-first pathfinding on a grid
public class PathFinder {
	public static int[] distance = null;

	private static bool[] goals;
	private static int[] queue;
	private static int size;

	private static int[] dir;

	public static void init(int width, int height) {
        int area = width * height;
		if (PathFinder.size != area) {
            PathFinder.size = area;
            
            distance = new int[area];
            goals = new bool[area];
            queue = new int[area];
		}
        // The offsets are left, right, up, down and the four diagonals, using the width given.
        PathFinder.dir = new int[] { -1, +1, -width, +width, -width - 1, -width + 1, width - 1, width + 1 };
	}

	/// <summary>
	/// Returns the next cell toward to, or -1 when from equals to or to cannot be reached. For
	/// example, if from is 2 steps away, the neighbour at distance 1 is picked.
	/// </summary>
	public static int getStep(int from, int to, bool[] passable) {
		if (!buildDistanceMap(from, to, passable)) {
			return -1;
		}

		int step = distance[from];
		int retPos = from;
		for (int i = 0; i < PathFinder.dir.Length; ++i) {
			int pos = from + PathFinder.dir[i];
            if (pos >= 0 & pos < distance.Length) {
                int d = distance[pos];
                if (d < step) {
                    step = d;
                    retPos = pos;
                }
            }
		}
		return retPos;
	}
	
	public static int getStepBack(int cur, int from, bool[] passable) {
		// The goals are the cells at twice cur's distance from the threat, plus one; if cur is 3
		// steps from from, every cell at distance 7 becomes a goal.
		int d = buildEscapeDistanceMap(cur, from, 2f, passable);
		for (int i = 0; i < size; i++) {
			goals[i] = distance[i] == d;
		}
		if (!buildDistanceMap(cur, goals, passable)) {
			return -1;
		}
			
		int pos = cur;
		int dis = distance[pos];
		int retPos = pos;
		for (int i = 0; i < PathFinder.dir.Length; i++) {
			int nPos = pos + PathFinder.dir[i];
			if (nPos < 0 || nPos >= distance.Length) {
				continue;
			}
			int nDis = distance[nPos];
			if (nDis < dis) {
				dis = nDis;
				retPos = nPos;
			}
		}
		return retPos;
	}

	private static bool buildDistanceMap(int from, int to, bool[] passable) {
		if (from == to) {
			return false;
		}

		distance.Fill(System.Int32.MaxValue);
		bool found = false;

		
		int head = 0;
		int tail = 0;
		
		// The search starts at to, so distance ends up counting the steps to the target.
		queue[tail++] = to;
		distance[to] = 0;
		
		while (head < tail) {
			
			int pos = queue[head++];
			
			if (pos == from) {
				found = true;
				break;
			}
			
			int nextDistance = distance[pos] + 1;

			for (int i = 0; i < PathFinder.dir.Length; ++i) {
				
				int neighbour = pos + PathFinder.dir[i];
				// from is enqueued even when passable marks it false, so an occupied start cell
				// can still be reached.
				if (neighbour == from || neighbour >= 0 && neighbour < PathFinder.size && passable[neighbour] && 
					distance[neighbour] > nextDistance) {
					
					queue[tail++] = neighbour;
					distance[neighbour] = nextDistance;
				}
			}
		}
		
		return found;
	}

	/// <summary>
	/// Fills distances outward from to, up to limit steps only; cells farther away keep
	/// Int32.MaxValue.
	/// </summary>
	public static void buildDistanceMap(int to, bool[] passable, int limit) {
		distance.Fill(System.Int32.MaxValue);

		int head = 0;
		int tail = 0;
		
		queue[tail++] = to;
		distance[to] = 0;
		
		while (head < tail) {
			
			int pos = queue[head++];
			
			int nextDistance = distance[pos] + 1;
			if (nextDistance > limit) {
				return;
			} 
			
			for (int i = 0; i < PathFinder.dir.Length; ++i) {
				
				int neighbour = pos + PathFinder.dir[i];
				if (neighbour >= 0 && neighbour < PathFinder.size && passable[neighbour] &&
				    distance[neighbour] > nextDistance) {
					
					queue[tail++] = neighbour;
					distance[neighbour] = nextDistance;
				}
			}
		}
    }

	private static bool buildDistanceMap(int from, bool[] to, bool[] passable) {
		// Runs the same search from every goal cell at once; returns false when from is itself a
		// goal.
		if (to[from]) {
			return false;
		}

		distance.Fill(System.Int32.MaxValue);
		
		bool found = false;
		
		int head = 0;
		int tail = 0;
		
		for (int i = 0; i < PathFinder.size; ++i) {
			if (to[i]) {
				queue[tail++] = i;
				distance[i] = 0;
			}
		}
		
		while (head < tail) {
			
			int pos = queue[head++];
			
			if (pos == from) {
				found = true;
				break;
			}
			
			int nextDistance = distance[pos] + 1;
			
			for (int i = 0; i < PathFinder.dir.Length; ++i) {
				
				int neighbour = pos + PathFinder.dir[i];
				if (neighbour == from || neighbour >= 0 && neighbour < PathFinder.size && passable[neighbour] && 
				    distance[neighbour] > nextDistance) {
					
					queue[tail++] = neighbour;
					distance[neighbour] = nextDistance;
				}
			}
		}
		
		return found;
	}
	
	private static int buildEscapeDistanceMap(int cur, int from, float factor, bool[] passable) {
		distance.Fill(Int32.MaxValue);
		
		int found = Int32.MaxValue;
		
		int head = 0;
		int tail = 0;
		
		queue[tail++] = from;
		distance[from] = 0;
		
		int dis = 0;
		while (head < tail) {
			
			int pos = queue[head++];
			
			dis = distance[pos];
			// After cur is found, the search runs on until the goal ring is finished and then
			// returns that ring's distance. If cur is never reached, it returns the distance of
			// the last cell dequeued.
			if (dis > found) {
				return found;
			}
			
			if (pos == cur) {
				found = (int)(dis * factor) + 1;
			}
			
			int nextDistance = dis + 1;
			
			for (int i = 0; i < PathFinder.dir.Length; ++i) {
				
				int neighbour = pos + PathFinder.dir[i];
				if (neighbour >= 0 && neighbour < PathFinder.size && passable[neighbour] && 
					distance[neighbour] > nextDistance) {
					
					queue[tail++] = neighbour;
					distance[neighbour] = nextDistance;
				}
			}
		}

		return dis;
    }
}

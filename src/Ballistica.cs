/// <summary>
/// Walks the straight line of map cells from one cell index to another with a Bresenham-style
/// integer stepper. Each visited index goes into the shared static trace array, and distance holds
/// the count. The walk stops early at a wall, at a sight-blocking cell, at an actor when hitChars
/// is set, at an object when blockByObjs is set, or after targetDistance cells.
/// </summary>
public class Ballistica {
	public static int[] trace;
	public static int distance;

	public static int cast(int from, int to, int targetDistance, bool keepFlying, bool hitChars, bool blockByObjs = false)
	{
		if (trace == null || trace.Length != World.instance.getLevel().length())
			trace = new int[UnityEngine.Mathf.Max(World.instance.getLevel().width(), World.instance.getLevel().height())];

		int w = World.instance.getLevel().width();

		// Indices are row-major (index = y * w + x), so with w = 10, index 23 is x = 3, y = 2.
		int x0 = from % w;
		int x1 = to % w;
		int y0 = from / w;
		int y1 = to / w;
		
		int dx = x1 - x0;
		int dy = y1 - y0;

		int stepX = dx > 0 ? +1 : -1;
		int stepY = dy > 0 ? +1 : -1;

		dx = UnityEngine.Mathf.Abs(dx);
		dy = UnityEngine.Mathf.Abs(dy);

		int stepA;
		int stepB;
		int da;
		int db;

		// The longer axis is stepped on every iteration; the shorter one is stepped when err
		// reaches da. For dx = 4 and dy = 2 the steps alternate diagonal, straight, diagonal,
		// straight.
		if (dx > dy) {
			stepA = stepX;
			stepB = stepY * w;
			da = dx;
			db = dy;
		} else {
			stepA = stepY * w;
			stepB = stepX;
			da = dy;
			db = dx;
		}

		distance = 1;
		trace[0] = from;

		int currentCell = from;
		
		int err = da / 2;

		while (currentCell != to || keepFlying) {
			currentCell += stepA;
			err += db;
			if (err >= da) {
				err -= da;
				currentCell += stepB;
			}
			trace[distance++] = currentCell;

			LevelCell cell = World.instance.getLevel().map[currentCell];

			if (!cell.passable && !cell.avoid) {
				// Drops the blocked cell from trace and returns the cell before it, which is the
				// last open cell.
				return trace[--distance-1];
			}

			if (cell.losBlocking || (hitChars && World.instance.findActor(currentCell) != null)) {
				return currentCell;
			}

			if (blockByObjs && World.instance.findInCell<BaseObject>(currentCell)) {
				return trace[--distance-1];
			}

			if (targetDistance > 0 && distance >= targetDistance) {
				// Returns the cell just reached, and lowers distance by one so that cell is no
				// longer counted.
				return trace[--distance];
			}
		}

		trace[distance++] = currentCell;

		return to;

	}
}

/*
 * Marks which cells of a grid map an observer can see by setting their fieldOfView flag, scanning
 * eight octants row by row outward. castShadow stores the distance, the matching rounding row and
 * the map in static fields that scanSector then reads, so two casts must not run interleaved. The
 * single shared Obstacles instance is reset at the start of each octant. Each cell is tested
 * against the slope ranges blocked on earlier rows, and blockers found on a row only start to cast
 * shadow from the next row.
 */
using UnityEngine;

/**
 * A recursive shadow-casting implementation for Unity.
 *
 * Shadows are cast from the center of cells to the center of
 * other cells. Calculations are limited to a circle of a given radius, and
 * inaccuracies caused by rounding are countered with a precomputed table.
 *
 * Pseudocode
 * ----------
 *
 * ::
 *     compute the line-of-sight from observer to every cell within range:
 *     for each of the eight octants:
 *         scan the octant
 *
 *     scan octant:
 *         for each row:
 *             mark cells that are not hidden by obstacles of previous rows
 *             add obstacles on current row
 *
 * Methods
 * ~~~~~~~
 * ``castShadow(x, y, map, distance, level, isAdd)``
 *      Casts shadow from ``(x, y)``'s perspective.
 *      x, y
 *          Observer position.
 *      map
 *          The list of level cells whose field of view is updated.
 *      distance
 *          A limit on how far a shadow may be cast, at most 12.
 *      isAdd
 *          If true, the previous field of view is kept and extended.
 */
public class ShadowCaster
{
    // The maximum distance allowed by the longest line of sight
    // the rounding table is made to accommodate.
    private static int MAX_DISTANCE = 12;
    /// <summary>
    /// Per-call state, written by castShadow and read by every scanSector call it makes.
    /// </summary>
    private static int distance = 0;
    private static int[] limits = null;
    private static System.Collections.Generic.List<LevelCell> map = null;

    /// <summary>
    /// rounding[d][y] is how many cells sideways row y reaches for radius d, capped at y so the
    /// scan stays inside its octant. Index 0 of each row, and row 0 itself, are never filled. For
    /// example, with d=12 and y=12, asin(12/12.5) has a cosine of 0.28, and 12*0.28=3.36 rounds to
    /// 3. With d=12 and y=1 the value is 11.96, which rounds to 12 and is then capped to 1.
    /// </summary>
    private static int[][] rounding = null;

    private static Obstacles obs = new Obstacles();

    static ShadowCaster()
    {
        // The rounding table computes every possible line of sight essentially
        // instead of relying on the float value.
        // WARNING: LOOP GOES FROM 1 TO 12, NOT 0 TO 12!
        rounding = new int[MAX_DISTANCE + 1][];

        for (int distance = 1; distance <= MAX_DISTANCE; distance++) {
            rounding[distance] = new int[distance + 1];

            for (int offset = 1; offset <= distance; offset++) {
                rounding[distance][offset] = Mathf.Min(offset,
                    Mathf.RoundToInt(distance * Mathf.Cos(Mathf.Asin(offset / (distance + 0.5f)))));
            }
        }
    }

    public static void castShadow(int x, int y, System.Collections.Generic.List<LevelCell> map,
                                  int distance, Level level, bool isAdd = false)
    {
        // Cells are addressed row-major as y * width + x using the World's current level width, so
        // map must be laid out that way.
        int width = World.instance.getLevel().width();

        // distance must be from 0 to MAX_DISTANCE, since rounding has no row beyond that. Distance
        // 0 scans no rows.
        ShadowCaster.distance = distance;
        ShadowCaster.limits = rounding[distance];
        ShadowCaster.map = map;

        // Without isAdd every cell is cleared first. With isAdd, cells already visible stay set,
        // so several casts combine into one field of view.
        if (!isAdd) {
            for (int i = 0; i < map.Count; i++) {
                map[i].fieldOfView = false;
            }
        }

        map[y * width + x].fieldOfView = true;

        // The first four calls walk rows along y with x as the sideways offset. The last four swap
        // the axes, and the sign flips give all eight octants. Cells on octant borders are visited
        // twice, which only sets the same flag again.
        scanSector(x, y, 1, 1, 0, 0);
        scanSector(x, y, -1, 1, 0, 0);
        scanSector(x, y, 1, -1, 0, 0);
        scanSector(x, y, -1, -1, 0, 0);
        scanSector(x, y, 0, 0, 1, 1);
        scanSector(x, y, 0, 0, -1, 1);
        scanSector(x, y, 0, 0, 1, -1);
        scanSector(x, y, 0, 0, -1, -1);
    }

    /// <summary>
    /// Row y and offset x map to the grid as dx = cx + x*m1 + y*m3 and dy = cy + y*m2 + x*m4.
    /// </summary>
    private static void scanSector(int cx, int cy, int m1, int m2, int m3, int m4)
    {
        int width = World.instance.getLevel().width();
        int height = World.instance.getLevel().height();

        obs.reset();

        for (int y = 1; y <= distance; y++) {
            // ahalf is half a cell's width measured in slope at row y. For example, at y=2 the
            // cell x=1 spans slopes 0.25 to 0.75 around its center 0.5.
            float ahalf = 0.5f / y;

            /* Limit is the amount of X iteration to do, based on the distance. It is
             * rounded to the closest value in the rounding table.
             */
            for (int limit = limits[y], x = 0; x <= limit; x++) {
                int dx = cx + x * m1 + y * m3;
                int dy = cy + y * m2 + x * m4;

                // Cells outside the grid are skipped entirely, so they neither become visible nor
                // add obstacles.
                if ((dy < 0) || (dy >= height) ||
                    (dx < 0) || (dx >= width)) {
                    continue;
                }

                float r = (float) x / (float) y;
                float a1 = r - ahalf;
                float a2 = r + ahalf;

                int index = dy * width + dx;

                // A cell stays hidden only when its center and both edges all fall inside blocked
                // ranges. If any one of them is open, the cell is visible.
                if (obs.isBlocked(r) && obs.isBlocked(a1) && obs.isBlocked(a2)) {
                } else {
                    map[index].fieldOfView = true;
                }

                // A blocking cell can itself be seen, and its full slope span is then added.
                // Because isBlocked reads only ranges below limit, the new range shadows cells
                // from the next row on.
                if (map[index].losBlocking) {
                    obs.add(a1, a2);
                }
            }

            // Makes this row's obstacles count for the following rows.
            obs.nextRow();
        }
    }

    /// <summary>
    /// Holds blocked slope ranges as parallel start and end arrays. These are static, so every
    /// instance would share them; SIZE is (13*13)/2 = 84 entries.
    /// </summary>
    private class Obstacles
    {
        private static int SIZE = ((MAX_DISTANCE + 1) * (MAX_DISTANCE + 1)) / 2;
        private static float[] a1 = new float[SIZE];
        private static float[] a2 = new float[SIZE];
        private int length = 0;
        private int limit = 0;

        public void reset()
        {
            length = 0;
            limit = 0;
        }

        public void add(float o1, float o2)
        {
            /* If an area is hidden by last obstruction, and the next one is the same,
             * just merge the adjacent areas.
             */
            if (length > limit && o1 <= a2[length - 1]) {
                a2[length - 1] = o2;
            }
                /* Common case -- new obstruction */
            else {
                a1[length] = o1;
                a2[length++] = o2;
            }
        }

        /// <summary>
        /// Only ranges from finished rows are checked. Ranges stay in the list, so shadows build up
        /// as the rows move outward.
        /// </summary>
        public bool isBlocked(float a)
        {
            for (int i = 0; i < limit; i++) {
                if (a >= a1[i] && a <= a2[i]) {
                    return true;
                }
            }

            return false;
        }

        /* Limit becomes the results of the previous row.
         */
        public void nextRow()
        {
            this.limit = this.length;
        }
    }
}

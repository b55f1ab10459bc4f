/*
 * Generates cave-like boolean maps with cellular automata, stored row by row so that cell (x, y)
 * is at x + y * w. Both methods seed the cells at random, then run smoothing generations. Each
 * generation reads one buffer, writes the other and swaps them afterwards. generate can also bring
 * the count of true cells back to the requested fill rate by stamping 3x3 blocks.
 */
using UnityEngine;

public class Patch {

    /// <summary>
    /// Seeds each cell true with probability seed using UnityEngine.Random, then runs nGen passes;
    /// with nGen 0 the raw noise is returned.
    /// </summary>
    public static bool[] generate_legacy(int levelW, int levelH, float seed, int nGen) {
        int length = levelW * levelH;
        bool[] newMap = new bool[length];
        bool[] cells = new bool[length];

        int w = levelW;
        int h = levelH;

        for (int i = 0; i < length; i++) {
            cells[i] = (Random.Range(0f, 1f) < seed);
        }
        // both buffers hold the seeded outer ring, which no generation writes
        System.Array.Copy(cells, newMap, length);

        for (int i = 0; i < nGen; i++) {
            // The loops skip the outer ring so that all eight neighbour offsets stay inside the
            // array.
            for (int y = 1; y < h - 1; y++) {
                for (int x = 1; x < w - 1; x++) {
                    int p = x + y * w;
                    int count = 0;

                    if (cells[p - w - 1]) {
                        count++;
                    }
                    if (cells[p - w]) {
                        count++;
                    }
                    if (cells[p - w + 1]) {
                        count++;
                    }
                    if (cells[p - 1]) {
                        count++;
                    }
                    if (cells[p + 1]) {
                        count++;
                    }
                    if (cells[p + w - 1]) {
                        count++;
                    }
                    if (cells[p + w]) {
                        count++;
                    }
                    if (cells[p + w + 1]) {
                        count++;
                    }

                    // A false cell turns true with at least five of eight true neighbours; a true
                    // cell stays true with at least four.
                    if (!cells[p] && count >= 5) {
                        newMap[p] = true;
                    } else if (cells[p] && count >= 4) {
                        newMap[p] = true;
                    } else {
                        newMap[p] = false;
                    }
                }
            }

            bool[] swap = newMap;
            newMap = cells;
            cells = swap;
        }

        return cells;
    }

    public static bool[] generate(int w, int h, float fill, int clustering, bool forceFillRate) {
        int length = w * h;
        bool[] newMap = new bool[length];
        bool[] cells = new bool[length];

        // Holds the number of true cells minus the target count, taken from the unadjusted fill.
        // For a 10x10 map at fill 0.3 it starts at -30, and it ends the seeding at 4 if 34 cells
        // come up true.
        int targetCellNum = -Mathf.RoundToInt(length * fill);

        if (forceFillRate && clustering > 0) {
            // Moves the seeding rate halfway toward 0.5, so 0.3 becomes 0.4; the target count
            // keeps the original rate.
            fill += (0.5f - fill) * 0.5f;
        }

        for (int i = 0; i < length; i++) {
            cells[i] = (RandomExt.Float() < fill);
            if (cells[i]) {
                targetCellNum++;
            }
        }

        // Edge and corner cells count only the neighbours that exist, and every cell also counts
        // itself.
        for (int g = 0; g < clustering; g++) {
            for (int j = 0; j < h; j++) {
                for (int k = 0; k < w; k++) {
                    int position = k + j * w;
                    int aliveNeighbors = 0;
                    int totalNeighbors = 0;

                    if (j > 0) {
                        if (k > 0) {
                            if (cells[position - w - 1]) {
                                aliveNeighbors++;
                            }
                            totalNeighbors++;
                        }
                        if (cells[position - w]) {
                            aliveNeighbors++;
                        }
                        totalNeighbors++;
                        if (k < w - 1) {
                            if (cells[position - w + 1]) {
                                aliveNeighbors++;
                            }
                            totalNeighbors++;
                        }
                    }

                    if (k > 0) {
                        if (cells[position - 1]) {
                            aliveNeighbors++;
                        }
                        totalNeighbors++;
                    }
                    if (cells[position]) {
                        aliveNeighbors++;
                    }
                    totalNeighbors++;
                    if (k < w - 1) {
                        if (cells[position + 1]) {
                            aliveNeighbors++;
                        }
                        totalNeighbors++;
                    }

                    if (j < h - 1) {
                        if (k > 0) {
                            if (cells[position + w - 1]) {
                                aliveNeighbors++;
                            }
                            totalNeighbors++;
                        }
                        if (cells[position + w]) {
                            aliveNeighbors++;
                        }
                        totalNeighbors++;
                        if (k < w - 1) {
                            if (cells[position + w + 1]) {
                                aliveNeighbors++;
                            }
                            totalNeighbors++;
                        }
                    }

                    // Majority rule with ties going true: an interior cell needs 5 of 9, an edge
                    // cell 3 of 6 and a corner cell 2 of 4.
                    newMap[position] = (2 * aliveNeighbors >= totalNeighbors);
                    if (newMap[position] != cells[position]) {
                        // Keeps targetCellNum equal to true cells minus the target through every
                        // generation.
                        targetCellNum += newMap[position] ? 1 : -1;
                    }
                }
            }
            bool[] swap = newMap;
            newMap = cells;
            cells = swap;
        }

        // fix the fill rate
        if (forceFillRate && Mathf.Min(w, h) > 2) {
            int[] dirs = { -w - 1, -w, -w + 1, -1, 0, 1, w - 1, w, w + 1 };
            // Negative means too few true cells, so blocks are set true; positive means blocks are
            // cleared.
            bool clearPatch = targetCellNum < 0;
            while (targetCellNum != 0) {
                int pos;
                int tryTimes = 0;
                // Draws cells from index 1 on each axis, looking for one already in the wanted
                // state so that blocks grow existing areas. It stops once tryTimes * 10 reaches
                // length and then uses its last pick.
                do {
                    pos = RandomExt.Int(1, w - 1) + RandomExt.Int(1, h - 1) * w;
                    tryTimes++;
                } while (cells[pos] != clearPatch && tryTimes * 10 < length);

                foreach (int dir in dirs) {
                    // Each changed cell moves the count one step toward zero, and the check stops
                    // partway through a block when the count reaches zero, so the final count is
                    // exact.
                    if (targetCellNum != 0 && cells[pos + dir] != clearPatch) {
                        cells[pos + dir] = clearPatch;
                        targetCellNum += clearPatch ? 1 : -1;
                    }
                }
            }
        }

        return cells;
    }
}

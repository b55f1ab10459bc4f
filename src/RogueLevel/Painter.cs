/*
 * Static helpers that write cell types into an ILevelTheme, which is addressed by a row-major cell
 * index (x + y * width). They paint single cells, filled rectangles with optional margins,
 * straight lines, ellipses and short runs stepping inward from a room wall. Subclasses implement
 * paint to lay out a whole level from its room list, and every helper passes false as the third
 * setCellType argument.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RogueLevel
{
    public abstract class Painter
    {
        /// <summary>
        /// Returns false when the map cannot be painted, and RegularLevel.build hands this result
        /// back to its own caller.
        /// </summary>
        public abstract bool paint(ILevelTheme level, List<Room> rooms); //build a map for the level

        public static void set(ILevelTheme level, int cell, int val) { level.setCellType(cell, val, false); }

        public static void set(ILevelTheme level, int x, int y, int value) { set(level, x + y * level.width(), value); }

        public static void set(ILevelTheme level, Vector2INT p, int value) { set(level, p.x, p.y, value); }


        /// <summary>
        /// Bounds are inclusive. For example, x=2, y=3, w=4, h=2 on a 10-wide level writes cells
        /// 32-35 and 42-45. A zero or negative w or h writes nothing.
        /// </summary>
        public static void fill(ILevelTheme level, int x, int y, int w, int h, int val)
        {
            int right = x + w - 1;      //max X is width-1
            int bottom = y + h - 1;     //max Y is height-1

            for (int i = y; i <= bottom; i++)
            {
                for (int j = x; j <= right; j++)
                {
                    int cell = i * level.width();
                    level.setCellType(cell + j, val, false);
                }
            }
        }

        public static void fill(ILevelTheme level, MyRect rect, int value) { fill(level, rect.left, rect.top, rect.width(), rect.height(), value); }
        /// <summary>
        /// The margin shrinks every side, so the width and the height each lose twice the margin.
        /// </summary>
        public static void fill(ILevelTheme level, MyRect rect, int margin, int value) { fill(level, rect.left + margin, rect.top + margin, rect.width() - margin * 2, rect.height() - margin * 2, value); }
        public static void fill(ILevelTheme level, MyRect rect, int l, int t, int r, int b, int value) { fill(level, rect.left + l, rect.top + t, rect.width() - (l + r), rect.height() - (t + b), value); }

        /// <summary>
        /// Moves one unit per step along the longer axis and a fraction along the other, rounding
        /// each point to a cell. From (0,0) to (3,1) the y step is 1/3, so cells (0,0), (1,0),
        /// (2,1) and (3,1) are set. The loop ends on an exact float match, which holds because the
        /// long-axis coordinate starts as an integer and moves by exactly 1.
        /// </summary>
        public static void drawLine(ILevelTheme level, Vector2INT from, Vector2INT to, int value)
        {
            float x = from.x;
            float y = from.y;

            float dx = to.x - from.x;
            float dy = to.y - from.y;

            bool longX = Mathf.Abs(dx) >= Mathf.Abs(dy);

            if (longX)
            {
                dy /= Mathf.Abs(dx);
                dx /= Mathf.Abs(dx);
            }
            else
            {
                dx /= Mathf.Abs(dy);
                dy /= Mathf.Abs(dy);
            }

            set(level, Mathf.RoundToInt(x), Mathf.RoundToInt(y), value);
            while ((longX && to.x != x) || (!longX && to.y != y))
            {
                x += dx;
                y += dy;
                set(level, Mathf.RoundToInt(x), Mathf.RoundToInt(y), value);
            }
        }

        public static void fillEllipse(ILevelTheme level, MyRect rect, int value) { fillEllipse(level, rect.left, rect.top, rect.width(), rect.height(), value); }
        public static void fillEllipse(ILevelTheme level, MyRect rect, int m, int value) { fillEllipse(level, rect.left + m, rect.top + m, rect.width() - m * 2, rect.height() - m * 2, value); }
        public static void fillEllipse(ILevelTheme level, int x, int y, int w, int h, int val)
        {
            // For each row i, vy is the row's centre height relative to the ellipse centre and hx
            // is the chord width at that height. The chord is rounded to an even width for an even
            // w, or an odd width for an odd w, so that extra centres the row. With w=h=4, row 0
            // gives a chord of about 2.65, rounded to 2 with extra 1, and row 1 gives about 3.87,
            // rounded to 4 with extra 0.
            float vr = h / 2.0f;
            float hr = w / 2.0f;
            for (int i = 0; i < h; ++i)
            {
                float vy = -vr + 0.5f + i;
                float hx = 2 * Mathf.Sqrt(hr * hr * (1.0f - (vy * vy / (vr * vr))));
                if (w % 2 == 0)
                    hx = Mathf.RoundToInt(hx / 2) * 2;
                else
                {
                    hx = Mathf.Floor(hx / 2) * 2;
                    ++hx;
                }
                int extra = (w - (int)hx) / 2;
                int cellTarget = (x + extra) + (y + i) * level.width();
                for (int cell = cellTarget; cell < cellTarget + Mathf.RoundToInt(hx); cell++)
                {
                    level.setCellType(cell, val, false);
                }
            }
        }

        /// <summary>
        /// Chooses the inward step from whichever wall from lies on, testing left, right, top and
        /// bottom in that order, so a corner steps horizontally. It sets n cells starting one step
        /// inside and returns the cell one step past the last. A value of -1 skips painting and
        /// only computes that position.
        /// </summary>
        public static Vector2INT drawInside(ILevelTheme level, Room room, Vector2INT from, int n, int value)
        {
            Vector2INT step = new Vector2INT();

            if (from.x == room.left) step.set(+1, 0);
            else if (from.x == room.right) step.set(-1, 0);
            else if (from.y == room.top) step.set(0, +1);
            else if (from.y == room.bottom) step.set(0, -1);

            Vector2INT p = new Vector2INT(from).offset(step);
            for (int i = 0; i < n; i++)
            {
                if (value != -1)
                    set(level, p, value);
                p.offset(step);
            }

            return p;
        }
    }
}

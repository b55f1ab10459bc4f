/*
 * Integer rectangle whose right and bottom edges are exclusive for width, height, isEmpty, inside
 * and union; it serves as room bounds and free-space boxes. Mutators change it in place and return
 * it for chaining, while intersect and shrink return new rectangles. save and load write and read
 * the four edges in the same order through Easy Save 2, so the two must stay in step.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RogueLevel
{
    public class MyRect
    {
        public int left;
        public int top;
        public int right;
        public int bottom;

        public MyRect():this(0,0,0,0) {
        }

        public MyRect( MyRect other ) : this(other.left, other.top, other.right, other.bottom) {
        }

        public MyRect( int left, int top, int right, int bottom ) {
            this.left = left;
            this.top = top;
            this.right = right;
            this.bottom = bottom;
        }

        public virtual int width() {
            return right - left;
        }

        public virtual int height() {
            return bottom - top;
        }

        public int square() {
            return width() * height();
        }

        public virtual MyRect set( int left, int top, int right, int bottom ) {
            this.left = left;
            this.top = top;
            this.right = right;
            this.bottom = bottom;
            return this;
        }

        public virtual MyRect set( MyRect other ) {
            return set(other.left, other.top, other.right, other.bottom);
        }

        /// <summary>
        /// Moves the corner to (x,y) and keeps width and height.
        /// </summary>
        public MyRect setPos( int x, int y ) {
            return set(x, y, x + (right - left), y + (bottom - top));
        }

        public MyRect shift( int x, int y ) {
            return set(left + x, top + y, right + x, bottom + y);
        }

        public MyRect resize( int w, int h ) {
            return set(left, top, left + w, top + h);
        }

        public bool isEmpty() {
            // Zero or negative extent counts as empty, such as the result of intersect on disjoint
            // rectangles.
            return right <= left || bottom <= top;
        }

        public MyRect setEmpty() {
            left = right = top = bottom = 0;
            return this;
        }

        /// <summary>
        /// The result is not normalised: disjoint inputs give right&lt;=left or bottom&lt;=top,
        /// which isEmpty reports.
        /// </summary>
        public MyRect intersect( MyRect other ) {
            MyRect result = new MyRect();
            result.left = Mathf.Max(left, other.left);
            result.right = Mathf.Min(right, other.right);
            result.top = Mathf.Max(top, other.top);
            result.bottom = Mathf.Min(bottom, other.bottom);
            return result;
        }

        /// <summary>
        /// Grows to take in cell (x,y) as a 1x1 cell, and an empty rectangle becomes exactly that
        /// cell. Example: (0,0,2,2) united with (5,1) gives (0,0,6,2).
        /// </summary>
        public MyRect union( int x, int y ) {
            if (isEmpty()) return set(x, y, x + 1, y + 1);

            if (x < left)
                left = x;
            else if (x >= right)
                right = x + 1;

            if (y < top)
                top = y;
            else if (y >= bottom)
                bottom = y + 1;
            return this;
        }

        public MyRect union( Vector2INT p ) {
            return union(p.x, p.y);
        }

        public virtual bool inside( Vector2INT p ) {
            return p.x >= left && p.x < right && p.y >= top && p.y < bottom;
        }

        public MyRect shrink( int d ) {
            return new MyRect(left + d, top + d, right - d, bottom - d);
        }

        public MyRect shrink() {
            return shrink(1);
        }

        /// <summary>
        /// Unlike inside, this includes the right and bottom edges: (0,0,2,2) with margin 0 yields
        /// 9 points. The margin trims every side.
        /// </summary>
        public List<Vector2INT> getPoints( int margin = 0 ) {
            List<Vector2INT> rectPoints = new List<Vector2INT>();
            for ( int i = left + margin; i <= right - margin; i++ ) {
                for ( int j = top + margin; j <= bottom - margin; j++ ) {
                    rectPoints.Add(new Vector2INT(i, j));
                }
            }
            return rectPoints;
        }

        /// <summary>
        /// Field order must match load.
        /// </summary>
        public virtual void save( ES2Writer writer ) {
            writer.Write(left);
            writer.Write(top);
            writer.Write(right);
            writer.Write(bottom);
        }

        public virtual void load( ES2Reader reader ) {
            left = reader.Read<int>();
            top = reader.Read<int>();
            right = reader.Read<int>();
            bottom = reader.Read<int>();
        }
    }
}

/*
 * A mutable integer point on the level grid (x to the right, y downward, as cells are x + y * width).
 * It is a class: callers keep references to it, change x and y in place and compare it with null.
 */
namespace RogueLevel
{
    public class Vector2INT
    {
        public int x;
        public int y;

        public Vector2INT()
        {
        }

        public Vector2INT(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public Vector2INT(Vector2INT copy) : this(copy.x, copy.y)
        {
        }

        public Vector2INT set(int x, int y)
        {
            this.x = x;
            this.y = y;
            return this;
        }

        /// <summary>
        /// Moves this point by d and returns it, so steps can be chained.
        /// </summary>
        public Vector2INT offset(Vector2INT d)
        {
            x += d.x;
            y += d.y;
            return this;
        }

        public bool equals(Vector2INT other)
        {
            return other != null && x == other.x && y == other.y;
        }
    }
}

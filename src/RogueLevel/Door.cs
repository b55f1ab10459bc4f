/*
 * A door on the wall two connected rooms share. The painter creates it at a point of that wall, both
 * rooms keep it in their connected map, and each room's paint says what kind of door it wants. The
 * strongest wish wins: a room that locks its entrance keeps it locked whatever its neighbour asks.
 */
namespace RogueLevel
{
    public class Door : Vector2INT
    {
        // Ordered by strength: EMPTY is a plain opening, REGULAR a door that opens when walked
        // through, LOCKED a door that needs a Key.
        public enum DoorType
        {
            EMPTY,
            REGULAR,
            LOCKED
        }

        public DoorType type = DoorType.EMPTY;

        public Door()
        {
        }

        public Door(int x, int y) : base(x, y)
        {
        }

        public void set(DoorType type)
        {
            if (type > this.type)
            {
                this.type = type;
            }
        }

        public void save(ES2Writer writer)
        {
            writer.Write(x);
            writer.Write(y);
            writer.Write((int)type);
        }

        public void load(ES2Reader reader)
        {
            x = reader.Read<int>();
            y = reader.Read<int>();
            type = (DoorType)reader.Read<int>();
        }
    }
}

/*
 * A tunnel: a small room the builders put between two rooms. It is painted as corridors that run from
 * each of its doors to its middle; a door between two tunnels stays an open doorway.
 */
using UnityEngine;

namespace RogueLevel
{
    public class ConnectionRoom : Room
    {
        public override int minWidth()
        {
            return 3;
        }

        public override int maxWidth()
        {
            return 5;
        }

        public override int minHeight()
        {
            return 3;
        }

        public override int maxHeight()
        {
            return 5;
        }

        /// <summary>
        /// A new tunnel of a kind drawn by the generator's weights; there is one kind, this one.
        /// </summary>
        public static ConnectionRoom createRoom(IGenerator g)
        {
            switch (RandomExt.chances(g.connectionRoomChances()))
            {
                default:
                    return new ConnectionRoom();
            }
        }

        public override void paint(ILevelTheme level)
        {
            Painter.fill(level, this, Tiles.WALL);

            Vector2INT c = new Vector2INT((left + right) / 2, (top + bottom) / 2);
            Painter.set(level, c, Tiles.EMPTY);
            foreach (Door d in connected.Values)
            {
                // From the cell inside the door straight in, then along to the middle.
                Vector2INT inside = Painter.drawInside(level, this, d, 0, -1);
                Vector2INT turn = (d.x == left || d.x == right) ? new Vector2INT(c.x, inside.y) : new Vector2INT(inside.x, c.y);
                Painter.drawLine(level, inside, turn, Tiles.EMPTY);
                Painter.drawLine(level, turn, c, Tiles.EMPTY);
            }
        }
    }
}

/*
 * Paints a walled room with EMPTY_SP floor and puts an Assassin mob on the centre cell. The centre
 * comes from integer division, so a span from 2 to 7 gives 4. Doors are left untouched.
 */
using UnityEngine;
using RL_RectUtils;

namespace RogueLevel
{

    public class NinjaRoom : SpecialRoom
    {

        public override void paint(ILevelTheme level)
        {
            Painter.fill(level, this, Tiles.WALL);
            Painter.fill(level, this, 1, Tiles.EMPTY_SP);

            Vector2INT c = new Vector2INT((left + right) / 2, (top + bottom) / 2);
            int pos = level.point2Cell(c);
            World.instance.createMob("Assassin", pos, false);
        }
    }
}

using UnityEngine;
using RL_RectUtils;

namespace RogueLevel
{

    // Climan waits behind a locked door; once let out he asks to be taken to another room (quest 1007).
    public class ClimanRoom : SpecialRoom
    {

        public override void paint(ILevelTheme level)
        {
            Painter.fill(level, this, Tiles.WALL);
            Painter.fill(level, this, 1, Tiles.EMPTY);
            Vector2INT c = new Vector2INT((left + right) / 2, (top + bottom) / 2);
            int pos = level.point2Cell(c);
            World.instance.createMob("Climan", pos, false);
            Door entranceDoor = entrance();
            entranceDoor.set(Door.DoorType.LOCKED);
            level.addSpecialItemToSpawn("Key");
        }
    }
}

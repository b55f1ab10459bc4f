using UnityEngine;
using RL_RectUtils;

namespace RogueLevel
{

    // A workshop of Workers looking for a job: each offers to fix a weapon or to be hired (dialogue 1008).
    public class JobsRoom : SpecialRoom
    {

        public override void paint(ILevelTheme level)
        {
            Painter.fill(level, this, Tiles.WALL);
            Painter.fill(level, this, 1, Tiles.EMPTY_SP);
            entrance().set(Door.DoorType.REGULAR);

            spawnGroup(level, "Worker", RandomExt.IntRange(2, 3));
        }
    }
}

using UnityEngine;
using RL_RectUtils;

namespace RogueLevel
{
    public class EmptyRoom : StandardRoom
    {

        public override void paint(ILevelTheme level)
        {
            Painter.fill(level, this, 4);
            Painter.fill(level, this, 1, 1);
            foreach (Door d in connected.Values)
            {
                d.set(Door.DoorType.REGULAR);
            }
        }
    }
}

/*
 * Size classes of standard rooms. minDim and maxDim bound the width and the height (walls included);
 * roomValue is what a room of the class is worth: RegularLevel spends roomValue - 1 of its standard
 * room budget on it and weights its mobs by it.
 */
namespace RogueLevel
{
    public class RoomSizeCategory
    {
        public static readonly RoomSizeCategory NORMAL = new RoomSizeCategory(4, 10, 2);
        public static readonly RoomSizeCategory LARGE = new RoomSizeCategory(10, 14, 3);
        public static readonly RoomSizeCategory GIANT = new RoomSizeCategory(14, 18, 4);

        // In the order of StandardRoom.sizeCatProbs.
        public static readonly RoomSizeCategory[] values = { NORMAL, LARGE, GIANT };

        public readonly int minDim;
        public readonly int maxDim;
        public readonly int roomValue;

        private RoomSizeCategory(int min, int max, int value)
        {
            minDim = min;
            maxDim = max;
            roomValue = value;
        }
    }
}

/*
 * Cell types the sewer painter and RegularLevel test and write, under their sewer names. They are the
 * tile ids of Tiles: floor is the plain floor, grass_1 the tall grass, grass_2 the low grass.
 */
namespace RogueLevel
{
    public static class RogueBaseLevel
    {
        public enum cellBaseSewer
        {
            floor = Tiles.EMPTY,
            grass_1 = Tiles.HIGH_GRASS,
            grass_2 = Tiles.GRASS
        }
    }
}

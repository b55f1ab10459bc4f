/*
 * The Tiles ids of the cells a Level itself reads and writes.
 */
public static class LevelCellType
{
    // solid rock: the walls
    public const int HOLE = Tiles.WALL;
    public const int ROAD_HOLE = Tiles.WALL_DECO;
    // floor dug between rooms
    public const int ROAD = Tiles.EMPTY;
    public const int DOORWAY = Tiles.OPEN_DOOR;
    public const int LOCKED_DOOR = Tiles.LOCKED_DOOR;
    public const int CLOSED_DOOR = Tiles.DOOR;
    public const int LOCKED_EXIT = Tiles.LOCKED_EXIT;
    // the exit as it is once unsealed: stairs down to the next level
    public const int LEVEL_UP = Tiles.EXIT;
}

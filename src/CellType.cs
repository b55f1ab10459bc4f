/*
 * The Tiles ids of the cells the hero handles when he walks: doors he unlocks and stairs.
 */
public static class CellType
{
    public const int LOCKED_DOOR = Tiles.LOCKED_DOOR;
    // the level exit sealed by a boss, opened with a Zombie Key
    public const int LOCKED_ZOMBIE_DOOR = Tiles.LOCKED_EXIT;
    // an unlocked door, closed until someone steps in
    public const int EMPTY_DOOR = Tiles.DOOR;
    public const int STAIRS_DOWN = Tiles.EXIT;
    public const int STAIRS_UP = Tiles.ENTRANCE;
}

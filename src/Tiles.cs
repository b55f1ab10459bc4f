/*
 * Holds tile id constants, a table of behaviour flags per id and the rules that turn a map cell
 * into sprite names. The map is a flat list read row by row: index - width is the cell below,
 * index + width is the cell above, and index % width marks where a row starts or ends. The static
 * constructor fills the flag table and both stitch tables. getTileSpriteName picks a cell's base
 * sprite inside the tileset folder, and getTileVisual picks an extra wall, door or overhang sprite
 * from the cell below, or null.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Linq;

public class Tiles
{
    /// <summary>
    /// Stands in for a neighbour outside the map; it is listed in wallUnStitcheable, so the map
    /// edge stitches like a wall.
    /// </summary>
    public const int NULL_TILE = -1;

    public const int CHASM = 0;
    public const int EMPTY = 1;
    public const int GRASS = 2;
    public const int EMPTY_WELL = 3;
    public const int WALL = 4;
    public const int DOOR = 5;
    public const int OPEN_DOOR = 6;
    public const int ENTRANCE = 7;
    public const int EXIT = 8;
    public const int EMBERS = 9;
    public const int LOCKED_DOOR = 10;
    public const int PEDESTAL = 11;
    public const int WALL_DECO = 12;
    public const int BARRICADE = 13;
    public const int EMPTY_SP = 14;
    public const int HIGH_GRASS = 15;
    public const int EMPTY_DECO = 24;
    public const int LOCKED_EXIT = 25;
    public const int UNLOCKED_EXIT = 26;
    public const int SIGN = 29;
    public const int WELL = 34;
    /// <summary>
    /// getTileVisual subtracts DECO_TALL_START to number the overhang of tall decorations, so tall
    /// ids have to stay contiguous from it.
    /// </summary>
    public const int DECO_TALL_START = 128;
    public const int DECO_TALL_01 = 128;
    public const int DECO_TALL_02 = 129;
    public const int DECO_TALL_END = 129;
    public const int DECO_01 = 130;
    public const int DECO_02 = 131;
    public const int BOOKSHELF = 41;
    public const int ALCHEMY = 42;


    public const int CHASM_FLOOR = 43;
    public const int CHASM_FLOOR_SP = 44;
    public const int CHASM_WALL = 45;
    public const int CHASM_WATER = 46;

    public const int SECRET_DOOR = 16;
    public const int TOXIC_TRAP = 17;
    public const int SECRET_TOXIC_TRAP = 18;
    public const int FIRE_TRAP = 19;
    public const int SECRET_FIRE_TRAP = 20;
    public const int PARALYTIC_TRAP = 21;
    public const int SECRET_PARALYTIC_TRAP = 22;
    public const int INACTIVE_TRAP = 23;
    public const int POISON_TRAP = 27;
    public const int SECRET_POISON_TRAP = 28;
    public const int ALARM_TRAP = 30;
    public const int SECRET_ALARM_TRAP = 31;
    public const int LIGHTNING_TRAP = 32;
    public const int SECRET_LIGHTNING_TRAP = 33;
    public const int GRIPPING_TRAP = 37;
    public const int SECRET_GRIPPING_TRAP = 38;
    public const int SUMMONING_TRAP = 39;
    public const int SECRET_SUMMONING_TRAP = 40;

    public const int DEAD_BODIES = 256;
    public const int TELEPORT = 257;
    public const int CORROSION_TRAP = 258;
    public const int OIL_TRAP = 259;
    public const int ELECTRIC_TRAP = 260;
    public const int EXPLOSION_TRAP = 261;
    public const int SERUM_TRAP = 262;
    public const int STEALTH_TRAP = 263;
    public const int WATER_TILES = 48;
    public const int WATER = 63;

    // the same ids under the names World uses
    public const int HighGrass = HIGH_GRASS;
    public const int SmallGrass = GRASS;
    public const int CloseDoor = DOOR;
    public const int OpenDoor = OPEN_DOOR;
    public const int WaterFloor = WATER;
    public const int ChasmFloor = CHASM;
    public const int SlimePoolFloor = CORROSION_TRAP;
    public const int AutoDoor = ELECTRIC_TRAP;
    public const int FireDoor = FIRE_TRAP;
    public const int InfectionDoor = SERUM_TRAP;
    public const int CrateDoor = DEAD_BODIES;

    /// <summary>
    /// Bit values for the flags table, combined with | and tested with &amp;; for example, PASSABLE
    /// | FLAMABLE is 5.
    /// </summary>
    public const int PASSABLE = 1;
    public const int LOS_BLOCKING = 2;
    public const int FLAMABLE = 4;
    public const int SECRET = 8;
    public const int SOLID = 16;
    public const int AVOID = 32;
    public const int LIQUID = 64;
    public const int PIT = 128;
    public const int UNSTITCHABLE = 256;

    /// <summary>
    /// Indexed directly by tile id, so every id must be below 512; ids that are never assigned keep
    /// 0, meaning no flags.
    /// </summary>
    public static int[] flags = new int[512];

    /// <summary>
    /// The key is the tile above a chasm cell and the value is the sprite that chasm cell draws;
    /// any other tile above gives plain "chasm".
    /// </summary>
    public static Dictionary<int, string> chasmStitcheable;

    /// <summary>
    /// Neighbours that count as shore when stitchWaterTile numbers a water sprite.
    /// </summary>
    public static HashSet<int> waterStitcheable;

    /// <summary>
    /// Tiles that walls and doors treat as wall when choosing stitch sprites.
    /// </summary>
    private static int[] wallUnStitcheable = { WALL, WALL_DECO, SECRET_DOOR, BOOKSHELF, NULL_TILE };

    /// <summary>
    /// getWallTile uses this to switch a wall standing above a door to its "wall_door" sprites.
    /// </summary>
    private static int[] doorTiles = { DOOR, LOCKED_DOOR, OPEN_DOOR };

    static Tiles()
	{
        chasmStitcheable = new Dictionary<int, string>(){
            {EMPTY, "chasm_floor" },{GRASS, "chasm_floor" },{EMBERS, "chasm_floor" },{EMPTY_WELL, "chasm_floor" },
            {HIGH_GRASS, "chasm_floor" },{EMPTY_DECO, "chasm_floor" },{SIGN, "chasm_floor" },{DECO_TALL_START, "chasm_floor" },
            {DECO_TALL_02, "chasm_floor" },{DECO_01, "chasm_floor" },{DECO_02, "chasm_floor" },{INACTIVE_TRAP, "chasm_floor" },
            {BOOKSHELF, "chasm_floor" },{BARRICADE, "chasm_floor" },{PEDESTAL, "chasm_floor" },
            {EMPTY_SP, "chasm_floor_sp" },{WALL, "chasm_wall" },{DOOR, "chasm_wall" },{OPEN_DOOR, "chasm_wall" },
            {LOCKED_DOOR, "chasm_wall" },{WALL_DECO, "chasm_wall" },{WATER, "chasm_water" }
        };

        waterStitcheable = new HashSet<int>
        {
            EMPTY, GRASS, EMPTY_WELL, ENTRANCE, EXIT, EMBERS, BARRICADE, HIGH_GRASS, INACTIVE_TRAP,
            EMPTY_DECO, SIGN, WELL, DECO_TALL_START, DECO_TALL_02, ALCHEMY, DOOR, OPEN_DOOR, LOCKED_DOOR
        };

        flags[CHASM] = PIT | AVOID | UNSTITCHABLE;
        flags[EMPTY] = PASSABLE;
        flags[GRASS] = PASSABLE | FLAMABLE;
        flags[EMPTY_WELL] = PASSABLE;
        flags[WATER] = PASSABLE | LIQUID | UNSTITCHABLE;
        flags[WALL] = SOLID | LOS_BLOCKING | UNSTITCHABLE;
        flags[DOOR] = PASSABLE | LOS_BLOCKING | FLAMABLE | SOLID | UNSTITCHABLE;
        flags[OPEN_DOOR] = PASSABLE | FLAMABLE | UNSTITCHABLE;
        flags[ENTRANCE] = PASSABLE;
        flags[EXIT] = PASSABLE;
        flags[EMBERS] = PASSABLE;
        flags[LOCKED_DOOR] = LOS_BLOCKING | SOLID | UNSTITCHABLE;
        flags[PEDESTAL] = PASSABLE | UNSTITCHABLE;
        // An entry that copies another id's flags must come after that id is set; WALL_DECO,
        // LOCKED_EXIT, the decorations, BOOKSHELF and the chasm variants all rely on this order.
        flags[WALL_DECO] = flags[WALL];
        flags[BARRICADE] = FLAMABLE | SOLID | LOS_BLOCKING;
        flags[EMPTY_SP] = PASSABLE | UNSTITCHABLE;
        flags[HIGH_GRASS] = PASSABLE | FLAMABLE | LOS_BLOCKING;
        flags[EMPTY_DECO] = PASSABLE;
        flags[LOCKED_EXIT] = flags[LOCKED_DOOR];
        flags[UNLOCKED_EXIT] = PASSABLE;
        flags[SIGN] = PASSABLE | FLAMABLE;
        flags[WELL] = AVOID;
        flags[DECO_TALL_01] = SOLID;
        flags[DECO_TALL_02] = flags[DECO_TALL_01];
        flags[DECO_01] = flags[DECO_TALL_01];
        flags[DECO_02] = flags[DECO_TALL_01];
        flags[BOOKSHELF] = flags[BARRICADE] | UNSTITCHABLE;
        flags[ALCHEMY] = PASSABLE;
        flags[CHASM_WALL] = flags[CHASM];
        flags[CHASM_FLOOR] = flags[CHASM];
        flags[CHASM_FLOOR_SP] = flags[CHASM];
        flags[CHASM_WATER] = flags[CHASM];

        flags[SECRET_DOOR] = flags[WALL] | SECRET | UNSTITCHABLE;
        flags[TOXIC_TRAP] = AVOID;
        flags[SECRET_TOXIC_TRAP] = PASSABLE | SECRET;
        flags[FIRE_TRAP] = AVOID;
        flags[SECRET_FIRE_TRAP] = PASSABLE | SECRET;
        flags[PARALYTIC_TRAP] = AVOID;
        flags[SECRET_PARALYTIC_TRAP] = PASSABLE | SECRET;
        flags[POISON_TRAP] = AVOID;
        flags[SECRET_POISON_TRAP] = PASSABLE | SECRET;
        flags[ALARM_TRAP] = AVOID;
        flags[SECRET_ALARM_TRAP] = PASSABLE | SECRET;
        flags[LIGHTNING_TRAP] = AVOID;
        flags[SECRET_LIGHTNING_TRAP] = PASSABLE | SECRET;
        flags[GRIPPING_TRAP] = AVOID;
        flags[SECRET_GRIPPING_TRAP] = PASSABLE | SECRET;
        flags[SUMMONING_TRAP] = AVOID;
        flags[SECRET_SUMMONING_TRAP] = PASSABLE | SECRET;
        flags[INACTIVE_TRAP] = PASSABLE;
        // Gives ids 48 through 63 the flags of WATER; the bound is the number 64, the same value
        // LIQUID holds.
        for (int i = WATER_TILES; i < LIQUID; i++)
            flags[i] = flags[WATER];

        flags[DEAD_BODIES] = PASSABLE;
        flags[TELEPORT] = PASSABLE;
        flags[CORROSION_TRAP] = AVOID;
        flags[OIL_TRAP] = AVOID;
        flags[ELECTRIC_TRAP] = AVOID;
        flags[EXPLOSION_TRAP] = AVOID;
        flags[SERUM_TRAP] = PASSABLE;
        flags[STEALTH_TRAP] = PASSABLE;
    }


    private const int WALLS_OVERHANG = 0;

    /// <summary>
    /// Base numbers for overhang sprites: a name is "wall_over_" plus one more than the number, in
    /// two digits, so DOOR_OVERHANG (21) gives "wall_over_22". The stitched bases are spaced by
    /// four because two neighbour bits add 0 to 3.
    /// </summary>
    public const int WALL_OVERHANG = 0;
    public const int DOOR_SIDEWAYS_OVERHANG = 4;
    public const int DOOR_SIDEWAYS_OVERHANG_OPEN = 8;
    public const int DOOR_SIDEWAYS_OVERHANG_LOCKED = 12;
    public const int WALL_OVERHANG_WOODEN = 16;
    public const int DOOR_OVERHANG = 21;
    public const int DOOR_OVERHANG_OPEN = 22;
    public const int DOOR_SIDEWAYS = 23;
    public const int DOOR_SIDEWAYS_LOCKED = 24;
    public const int STATUE_OVERHANG = 26;
    public const int BARRICADE_OVERHANG = 27;
    public const int HIGH_GRASS_OVERHANG = 28;
    public const int HIGH_GRASS_OVERHANG_ALT = 32;


    /// <summary>
    /// Returns the visible form of a secret door or secret trap; any other id comes back unchanged.
    /// </summary>
    public static int discover(int terr)
    {
        switch (terr)
        {
            case SECRET_DOOR:
                return DOOR;
            case SECRET_FIRE_TRAP:
                return FIRE_TRAP;
            case SECRET_PARALYTIC_TRAP:
                return PARALYTIC_TRAP;
            case SECRET_TOXIC_TRAP:
                return TOXIC_TRAP;
            case SECRET_POISON_TRAP:
                return POISON_TRAP;
            case SECRET_ALARM_TRAP:
                return ALARM_TRAP;
            case SECRET_LIGHTNING_TRAP:
                return LIGHTNING_TRAP;
            case SECRET_GRIPPING_TRAP:
                return GRIPPING_TRAP;
            case SECRET_SUMMONING_TRAP:
                return SUMMONING_TRAP;
            default:
                return terr;
        }
    }

    /// <summary>
    /// Builds the path of a cell's base sprite inside the current tileset folder; each case reads
    /// only the neighbours its stitching needs.
    /// </summary>
    public static string getTileSpriteName(Level level, LevelCell cell)
    {
        string result = string.Empty;
        int width = level.width();
        int cellIndex = cell.index;

        switch (cell.type)
        {
            case CHASM:
                // Reads the cell above. Past the last row it uses NULL_TILE, which has no entry in
                // chasmStitcheable, so the cell draws "chasm".
                int aboveTileType = cell.index + level.width() < level.length() ? level.map[cell.index + level.width()].type : NULL_TILE;
                result = stitchChasmTile(aboveTileType);
                break;
            case EMPTY:
                // random empty tile does not stitch, only two variants
                result = "floor" + cell.visualType;
                break;
            case EMPTY_DECO:
                // Leaves result empty, so the returned path is just the tileset folder.
                break;
            case EMPTY_SP:
                // stitches tiled by coding
                result = "floor_sp_0";
                break;
            case GRASS:
                result = "grass";
                break;
            case DECO_TALL_01:
                result = "deco_tall_01";
                break;
            case DECO_TALL_02:
                result = "deco_tall_02";
                break;
            case DECO_01:
                result = "deco_01";
                break;
            case DECO_02:
                result = "deco_02";
                break;
            case WALL:
            case WALL_DECO:
            case SECRET_DOOR:
            case BOOKSHELF:
                // A cell in the last column has no right neighbour and one in the first column has
                // no left neighbour, so both read NULL_TILE. With width 10, index 19 gets
                // NULL_TILE on its right and index 20 gets it on its left.
                int rightTileType = ((cellIndex + 1) % width != 0) ? level.map[cellIndex + 1].type : NULL_TILE;
                int belowTileType = ((cellIndex - width) >= 0) ? level.map[cellIndex - width].type : NULL_TILE;
                int leftTileType = (cellIndex % width != 0) ? level.map[cellIndex - 1].type : NULL_TILE;
                result = getWallTile(cell.type, cell.index, rightTileType, belowTileType, leftTileType);
                break;
            case DOOR:
            case OPEN_DOOR:
            case LOCKED_DOOR:
                // Reads the cell below without a row check, so a door is expected to sit above the
                // bottom row.
                result = getDoorTile(cell.type, level.map[cell.index - width].type);
                break;
            case ENTRANCE:
                result = "entrance";
                break;
            case EXIT:
                result = "exit";
                break;
            case LOCKED_EXIT:
                result = "exit_sealed";
                break;
            case HIGH_GRASS:
                // A successful 30% roll stores visualType 1 in the cell, so later calls and the
                // overhang in getTileVisual keep the alternate grass. A cell whose roll fails is
                // rolled again on its next call.
                if (cell.visualType == 1)
                    result = "high_grass_alt";
                else
                {
                    result = "high_grass";
                    if (RandomExt.Float() < 0.30f)
                    {
                        result = "high_grass_alt";
                        cell.visualType = 1;
                    }
                }
                break;
            case WATER:
                // The offsets come from Level.NEIGHBOURS4 in the order top, right, bottom, left,
                // matching the parameters of stitchWaterTile; no edge check is made here.
                int top = level.map[cell.index + Level.NEIGHBOURS4[0]].type;
                int right = level.map[cell.index + Level.NEIGHBOURS4[1]].type;
                int bottom = level.map[cell.index + Level.NEIGHBOURS4[2]].type;
                int left = level.map[cell.index + Level.NEIGHBOURS4[3]].type;
                // stitchWaterTile returns WATER plus a mask from 0 to 15, and subtracting WATER
                // leaves the mask. Shore above and on the left gives 1 + 8 = 9, so the sprite is
                // "water9".
                result = "water" + (stitchWaterTile(top, right, bottom, left) - WATER);
                break;
            case FIRE_TRAP:
                result = "trap_fire";
                break;
            default:
                // An unknown type logs an error and still returns the folder path.
                Debug.LogError("unknown tile sprite: " + cell.type);
                break;
        }

        return Path.Combine(getTilesDir(), result);
    }

    /// <summary>
    /// Only EMPTY cells get a random visual, which getTileSpriteName appends to "floor".
    /// </summary>
    public static void createRandomVisual(LevelCell cell)
    {
        switch (cell.type)
        {
            case EMPTY:
                cell.visualType = RandomExt.IntRange(1, 2);
                break;
        }
    }

    public static string getTilesDir()
    {
        // Odd values of Design.CurrentTire() pick the outdoor set, and even values pick the wooden
        // house set.
        string tileSetName = useOutDoorTileset() ? "2.Outdoor" : "1.WoodenHouse";
        // Path.Combine joins the parts with the platform's directory separator.
        return Path.Combine("Zombie", tileSetName);
    }

    public static bool useOutDoorTileset()
    {
        return Design.CurrentTire() % 2 != 0;
    }

    public static string stitchChasmTile(int aboveType)
    {
        string result;
        if (chasmStitcheable.TryGetValue(aboveType, out result))
            return result;

        return "chasm";
    }


    /// <summary>
    /// Adds 1 for top, 2 for right, 4 for bottom and 8 for left whenever that neighbour is in
    /// waterStitcheable, giving an id from WATER to WATER + 15.
    /// </summary>
    public static int stitchWaterTile(
    int top,
    int right,
    int bottom,
    int left
)
    {
        int index = WATER;

        if (waterStitcheable.Contains(top)) index += 1;
        if (waterStitcheable.Contains(right)) index += 2;
        if (waterStitcheable.Contains(bottom)) index += 4;
        if (waterStitcheable.Contains(left)) index += 8;
        return index;
    }


    public static bool getWallUnStitcheable(int tile)
    {
        foreach (int index in wallUnStitcheable)
        {
            if (tile == index)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Picks "wall", "wall_door" or "wall_bookshelf" and appends a number: bit 1 when the right
    /// neighbour is not wall-like, bit 2 when the left one is not. A wall with floor on its right
    /// and wall on its left gives "wall1". Tiles outside the wall cases return "error".
    /// </summary>
    public static string getWallTile(int tile, int pos, int right, int below, int left)
    {
        int index = 0;
        string variant;
        if (isDoorTile(below))
            variant = "wall_door";
        else if (tile == WALL || tile == SECRET_DOOR)
            variant = "wall";
        else if (tile == WALL_DECO)
            variant = "wall";
        else if (tile == BOOKSHELF)
            variant = "wall_bookshelf";
        else
            return "error";

        if (!getWallUnStitcheable(right))
            index += 1;
        if (!getWallUnStitcheable(left))
            index += 2;

        variant = getRandomWallVisual(variant, index);
        return variant;
    }

    private static string getRandomWallVisual(string spriteName, int index)
    {
        // A plain wall between two wall-like neighbours has a 20% chance of taking its number from
        // RandomExt.Int(4, 7) instead of 0. The choice is not stored, so a later call can pick a
        // different sprite.
        if (spriteName == "wall" && index == 0 && RandomExt.Float() < 0.2f)
            index = RandomExt.Int(4, 7);
        return spriteName + index;
    }

    public static bool isDoorTile(int tile)
    {
        foreach (int index in doorTiles)
        {
            if (tile == index)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Draws a sideways door when the tile below is wall-like or off the map; otherwise the sprite
    /// follows the door's state.
    /// </summary>
    public static string getDoorTile(int tile, int below)
    {
        if (getWallUnStitcheable(below))
            return "door_sideways";

        if (tile == DOOR)
            return "door_closed";
        if (tile == OPEN_DOOR)
            return "door_open";
        if (tile == LOCKED_DOOR)
            return "door_locked";

        return "not found";
    }


    /// <summary>
    /// Numbers an inside-wall sprite with bits for right (1), right-below (2), left-below (4) and
    /// left (8) whenever that neighbour is not wall-like, then adds one and pads to two digits.
    /// Openings on the right and left give 1 + 8 + 1 = 10, "wall_in_10". The below parameter only
    /// picks the bookshelf prefix.
    /// </summary>
    public static string stitchInternalWallTile(
        int tile,
        int right,
        int rightBelow,
        int below,
        int leftBelow,
        int left
    )
    {
        string variant;
        int index = 0;
        if (tile == BOOKSHELF || below == BOOKSHELF)
        {
            variant = "wall_in_w_";
        }
        else
        {
            variant = "wall_in_";
        }

        if (!getWallUnStitcheable(right))
            index += 1;
        if (!getWallUnStitcheable(rightBelow))
            index += 2;
        if (!getWallUnStitcheable(leftBelow))
            index += 4;
        if (!getWallUnStitcheable(left))
            index += 8;

        return variant + (1 + index).ToString("00");
    }


    /// <summary>
    /// Starts from a base set by the door state of tile or by a bookshelf below. It adds 1 when
    /// right-below and 2 when left-below is not wall-like, then adds one and pads to two digits. A
    /// DOOR with floor right-below gives 4 + 1 + 1 = 6, "wall_over_06".
    /// </summary>
    public static string stitchWallOverhangTile(
        int tile,
        int rightBelow,
        int below,
        int leftBelow
    )
    {
        int index = 0;
        string variant = "wall_over_";

        if (tile == DOOR)
            index = DOOR_SIDEWAYS_OVERHANG;
        else if (tile == OPEN_DOOR)
            index = DOOR_SIDEWAYS_OVERHANG_OPEN;
        else if (tile == LOCKED_DOOR)
            index = DOOR_SIDEWAYS_OVERHANG_LOCKED;
        else if (below == BOOKSHELF)
            index = WALL_OVERHANG_WOODEN;
        else
            variant = "wall_over_";

        if (!getWallUnStitcheable(rightBelow))
            index += 1;
        if (!getWallUnStitcheable(leftBelow))
            index += 2;

        return variant + (1 + index).ToString("00");
    }


    /// <summary>
    /// Returns the extra sprite name for the cell at pos, or null when none is drawn; the checks
    /// run in order and the first match wins.
    /// </summary>
    public static string getTileVisual(
        Level level,
        int pos,
        int tile)
    {
        int width = level.width();
        int length = level.length();
        List<LevelCell> map = level.map;

        if (getWallUnStitcheable(tile))
        {
            // A wall-like tile above something that is not wall-like: a door below gives a fixed
            // sprite, an open door gives none, and any other tile below falls through to the
            // checks after this block.
            if ((pos - width >= 0) && !getWallUnStitcheable(map[pos - width].type))
            {
                // Wall should not be overhanging walls
                int belowTileType = map[pos - width].type;
                if (belowTileType == DOOR)
                {
                    return "wall_over_" + (1 + DOOR_SIDEWAYS).ToString("00");
                }
                else if (belowTileType == LOCKED_DOOR)
                {
                    return "wall_over_" + (1 + DOOR_SIDEWAYS_LOCKED).ToString("00");
                }
                else if (belowTileType == OPEN_DOOR)
                {
                    // Has no overhang
                    return null;
                }
            }
            else
            {
                // With a wall-like tile below, or on the bottom row, the cell draws an inside-wall
                // sprite; neighbours off the map read as NULL_TILE and so count as wall.
                int rightTileType = ((pos + 1) % width != 0) ? level.map[pos + 1].type : NULL_TILE;
                int rightBelowTileType = ((pos + 1) % width != 0 && pos - width >= 0) ? level.map[pos + 1 - width].type : NULL_TILE;
                int belowTileType = ((pos - width) >= 0) ? level.map[pos - width].type : NULL_TILE;
                int leftBelowTileType = (pos % width != 0 && (pos - width) >= 0) ? level.map[pos - 1 - width].type : NULL_TILE;
                int leftTileType = (pos % width != 0) ? level.map[pos - 1].type : NULL_TILE;
                return stitchInternalWallTile(tile, rightTileType, rightBelowTileType, belowTileType, leftBelowTileType, leftTileType);
            }
        }

        // A cell above a wall-like tile draws that wall's overhang, stitched by the cells beside
        // the wall.
        if (pos - width >= 0 && getWallUnStitcheable(map[pos - width].type))
        {
            int rightBelowTileType = ((pos + 1) % width != 0) ? level.map[pos + 1 - width].type : NULL_TILE;
            int belowTileType = map[pos - width].type;
            int leftBelowTileType = (pos % width != 0) ? level.map[pos - 1 - width].type : NULL_TILE;
            return stitchWallOverhangTile(tile, rightBelowTileType, belowTileType, leftBelowTileType);
        }

        if (level.insideMap(pos))
        {
            if (map[pos - width].type == DOOR || map[pos - width].type == LOCKED_DOOR)
            {
                return "wall_over_" + (1 + DOOR_OVERHANG).ToString("00");
            }
        }

        if (level.insideMap(pos) && map[pos - width].type == OPEN_DOOR)
        {
            return "wall_over_" + (1 + DOOR_OVERHANG_OPEN).ToString("00");
        }

        if (pos - width >= 0 && map[pos - width].type >= DECO_TALL_01 && map[pos - width].type <= DECO_TALL_02)
        {
            // Tall decorations are numbered from DECO_TALL_START: DECO_TALL_02 (129) gives 1 + 129
            // - 128 = 2, "deco_tall_over_02".
            return "deco_tall_over_" + (1 + map[pos - width].type - DECO_TALL_START).ToString("00");
        }

        if (pos - width >= 0 && map[pos - width].type == BARRICADE)
        {
            return "wall_over_" + (1 + BARRICADE_OVERHANG).ToString("00");
        }

        if (pos - width >= 0 && map[pos - width].type == HIGH_GRASS)
        {
            // Uses the visualType that getTileSpriteName stored for the grass below, so the grass
            // cell's sprite has to be chosen first for the overhang to match. Alternate grass
            // gives "wall_over_33" and plain grass gives "wall_over_29".
            if (map[pos - width].visualType == 1)
                return "wall_over_" + (1 + HIGH_GRASS_OVERHANG_ALT).ToString("00");
            return "wall_over_" + (1 + HIGH_GRASS_OVERHANG).ToString("00");
        }

        return null;    // No Overhang
    }
}

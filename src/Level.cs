/*
 * Keeps a grid level as a flat list of cells indexed x + y*WIDTH and runs its life cycle. create
 * sets the world, repeats the abstract build until it returns true, turns tile types into per-cell
 * flags, then marks which cells can ever be seen. setSize must run before any cell lookup: it
 * creates the cells through the world and refills the static neighbour offset tables, which every
 * Level instance shares. save and load use the same field order, and load rebuilds the grid before
 * materializing visuals. The other methods answer grid, distance, field-of-view and free-cell
 * queries against map and the world's object lookups.
 */
using RogueLevel;
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class Level : MonoBehaviour, RogueLevel.ILevelTheme
{
    protected int WIDTH;
    protected int HEIGHT;
    protected int LENGTH;
    public int entrance;
    public int exit;
    public List<LevelCell> map;
    /// <summary>
    /// Static scratch array, reallocated to the cell count on every setSize.
    /// </summary>
    public static bool[] passableTemp;
    /// <summary>
    /// Offsets added to a cell index to reach its neighbours. Row wrap is not checked: for a cell
    /// in column 0, adding -1 gives the last cell of the previous row.
    /// </summary>
    public static int[] NEIGHBOURS4;
    public static int[] NEIGHBOURS8;
    /// <summary>
    /// Same as NEIGHBOURS8 with 0 first, so the cell itself is included.
    /// </summary>
    public static int[] NEIGHBOURS9;
    public World world;
    abstract public bool build(IGenerator g);
    abstract public void createMobs(IGenerator g);
    abstract public void createItems(IGenerator g);

    protected List<Door> doors = new List<Door>();
    protected List<string> specialItemsToSpawn = new List<string>();
    protected List<string> commonItemsOnGround = new List<string>();

    protected Level()
    {

    }
    /// <summary>
    /// Destroys every cell's GameObject and clears doors; the dimensions are left as they are.
    /// </summary>
    public void reset()
    {
        if (map != null)
        {
            foreach (LevelCell lc in map)
            {
                Destroy(lc.gameObject);
            }
            map = null;
        }
        doors.Clear();
    }
    public void create(World world)
    {
        setWorld(world);
        do
        {
            // Each attempt starts from zero dimensions, and the loop ends only when build returns
            // true, so a build that never succeeds keeps create from returning.
            WIDTH = HEIGHT = LENGTH = 0;
        }
        while (build(world) == false);
        // Flags must be set before cleanWalls, which reads the pit flag.
        buildFlagMaps(world);
        cleanWalls();
    }
    public void setSize(int w, int h)
    {
        WIDTH = w;
        HEIGHT = h;
        LENGTH = WIDTH * HEIGHT;
        // Order is down-index, right, up-index, left; with WIDTH 10 this is {10, 1, -10, -1}.
        NEIGHBOURS4 = new int[] { WIDTH, +1, -WIDTH, -1 };
        NEIGHBOURS8 = new int[] { +1, -1, WIDTH, -WIDTH, +1 + WIDTH, +1 - WIDTH, -1 + WIDTH, -1 - WIDTH };
        NEIGHBOURS9 = new int[] { 0, +1, -1, WIDTH, -WIDTH, +1 + WIDTH, +1 - WIDTH, -1 + WIDTH, -1 - WIDTH };

        map = new List<LevelCell>(LENGTH);
        for (int i = 0; i < HEIGHT; i++)
        {
            for (int j = 0; j < WIDTH; j++)
            {
                // Cells are added row by row, so a cell's list position equals j + i*WIDTH, and
                // every cell starts as HOLE.
                int cell = j + i * WIDTH;
                LevelCell l = world.createLevelCell(cell, LevelCellType.HOLE);
                map.Add(l);
            }
        }
        passableTemp = new bool[map.Count];
        world.resetScene(LENGTH);
    }
    //**************getter and setter
    public int width() { return WIDTH; }
    public int height() { return HEIGHT; }
    public int length() { return LENGTH; }
    public int depth() { return world.Depth; }
    public bool isCellValid(int cell) { return cell >= 0 && cell < LENGTH; }
    /// <summary>
    /// True only for cells off the outer ring. With WIDTH 10 and HEIGHT 5, cell 9 (first row), 20
    /// (column 0) and 29 (column 9) give false, while cell 21 gives true.
    /// </summary>
    public bool insideMap(int cell) { return !(cell < width() || cell >= length() - width() || (cell % width() == 0) || (cell % width() == width() - 1)); }
    public int point2Cell(int x, int y) { return y * WIDTH + x; }
    public Vector2INT cell2Point(int cell) { return new Vector2INT(getCellX(cell), getCellY(cell)); }
    public int point2Cell(Vector2INT p) { return p.y * width() + p.x; }
    public int getCellX(int cell) { return cell % WIDTH; }
    public int getCellY(int cell) { return cell / WIDTH; }
    
    
    //**********************save/load
    //write
    public virtual void save(ES2Writer writer)
    {
        // Write order must match the read order in load.
        writer.Write<int>(WIDTH);
        writer.Write<int>(HEIGHT);
        writer.Write<int>(LENGTH);
        writer.Write<int>(entrance);
        writer.Write<int>(exit);
        for (int i = 0; i < LENGTH; i++)
        {
            writer.Write<LevelCell>(map[i]);
        }
        writer.Write<int>(doors.Count);
        foreach (Door d in doors)
        {
            d.save(writer);
        }
    }//end save
    //read
    public virtual void load(ES2Reader reader)
    {
        WIDTH = reader.Read<int>();
        HEIGHT = reader.Read<int>();
        // Read to keep the stream aligned; setSize recomputes it from the width and height.
        LENGTH = reader.Read<int>();

        entrance = reader.Read<int>();
        exit = reader.Read<int>();

        // Rebuilds the cell list and neighbour tables at the stored size, then the reader fills
        // each cell in place.
        setSize(WIDTH, HEIGHT);
        for (int i = 0; i < LENGTH; i++)
        {
            reader.Read<LevelCell>(map[i]);
        }
        doors.Clear();
        int doorCount = reader.Read<int>();
        for (int i = 0; i < doorCount; i++)
        {
            Door d = new Door();
            d.load(reader);
            doors.Add(d);
        }
        // Pushes the loaded cell types to the world so the scene matches the data.
        materialize();
        
    }
    public void materialize()
    {
        // All types are set in a first pass before any visual is updated in the second.
        for (int i = 0; i < map.Count; i++)
        {
            world.setLevelCellType(map[i], map[i].type, false);
        }
        for (int i = 0; i < map.Count; i++)
        {
            world.updateVisual(map[i], map[i].type);
        }
    }
    public void setWorld(World world) { this.world = world;}
    //*********************************************
    //      move through cells
    #region move_throug_cells
    public LevelCell getLeftNeighbour(LevelCell cell)
    {
        // Neighbour getters use the cell's tileX and tileY and return null at the map edge;
        // "above" means tileY + 1.
        if (cell.tileX - 1 < 0) return null;
        return map[cell.tileX - 1 + cell.tileY * WIDTH]; 
    }
    public LevelCell getRightNeighbour(LevelCell cell)
    {
        if (cell.tileX + 1 >= WIDTH) return null;
        return map[cell.tileX + 1 + cell.tileY * WIDTH]; 
    }
    public LevelCell getAboveNeighbour(LevelCell cell)
    {
        if (cell.tileY+1 >= HEIGHT) return null;
        return map[cell.tileX  + (cell.tileY + 1) * WIDTH];
    }
    public LevelCell getBelowNeighbour(LevelCell cell)
    {
        if (cell.tileY - 1 < 0) return null;
        return map[cell.tileX + (cell.tileY - 1) * WIDTH]; 
    }
    #endregion
    //************  end move  ******************

    /* Get a cell to spawn something.
     * @return a random respawn cell in the map that has no actor or item on it (yet)
     */
    public int getFallCell()
    {
        int c;
        // Keeps drawing respawn cells until one also has no item on it. No attempt limit exists,
        // so a level with no such cell keeps this loop running.
        do { c= randomRespawnCell(world);  }
        while (world.findInCell<Actor>(c)!=null || world.findInCell<Item>(c)!=null);
        return c;
    }

    void cleanWalls()
    {
        //
        //found walls that are not linked to any passable cell
        //
        for (int i = 0; i < LENGTH; i++)
        {
            // A cell is discoverable when some cell in its 3x3 index block is neither HOLE nor
            // ROAD_HOLE, and some cell in that block is not a pit. The two tests may be met by
            // different neighbours. Only the list range is checked, so blocks at row edges wrap to
            // the adjacent row.
            bool discoverable = false;
            for (int j = 0; j < NEIGHBOURS9.Length; j++)
            {
                int neighbour9 = i + NEIGHBOURS9[j];                  //7 8 9
                if (neighbour9 >= 0 && neighbour9 < LENGTH)         //4 5 6
                {                                                   //1 2 3

                    if (map[neighbour9].type != LevelCellType.HOLE && map[neighbour9].type != LevelCellType.ROAD_HOLE)
                    {
                        discoverable = true;
                        break;
                    }
                }
            }
            if (discoverable)
            {
                discoverable = false;
                for (int j = 0; j < NEIGHBOURS9.Length; j++)
                {
                    int neighbour9 = i + NEIGHBOURS9[j];                  //7 8 9
                    if (neighbour9 >= 0 && neighbour9 < LENGTH)               //4 5 6
                    {                                                   //1 2 3
                        if (!map[neighbour9].pit)
                        {
                            discoverable = true;
                            break;
                        }
                    }
                }
            }
            map[i].discoverable = discoverable;
        }
    }//end cleanWalls
    public void setCellFlag(LevelCell cell)
    {
        // Tiles.flags is indexed by cell type and holds a bit mask; each bit becomes one boolean
        // on the cell.
        int flag = Tiles.flags[cell.type];
        cell.passable = ((flag & Tiles.PASSABLE) != 0);
        cell.losBlocking = ((flag & Tiles.LOS_BLOCKING) != 0);
        cell.flamable = ((flag & Tiles.FLAMABLE) != 0);
        cell.secret = ((flag & Tiles.SECRET) != 0);
        cell.solid = ((flag & Tiles.SOLID) != 0);
        cell.avoid = ((flag & Tiles.AVOID) != 0);
        cell.water = ((flag & Tiles.WATER) != 0);
        cell.pit = ((flag & Tiles.PIT) != 0);
    }
    public void buildFlagMaps(World world)
    {
        for (int i = 0; i < LENGTH; i++)
        {
            setCellFlag(map[i]);
        }
        //the level is surrounded by a wall (no oob!)
        //we don't want the player to path outside (avoid)
        int end = LENGTH - WIDTH;
        // Top and bottom rows: end is the index of the first cell in the last row.
        for (int i=0;i<WIDTH;i++)
        {
            map[i].passable = map[i].avoid = false;
            map[end + i].passable = map[end + i].avoid = false;
        }
        // i steps through the first cell of each middle row, and i + WIDTH - 1 is the last cell of
        // the same row, so all four borders end up impassable and not avoid.
        for (int i = WIDTH; i < end; i += WIDTH)
        {
            map[i].passable = map[i].avoid = false;
            map[i + WIDTH - 1].passable = map[i + WIDTH - 1].avoid = false;
        }
    }
    public int randomRespawnCell(World world)
    {
        int cell;
        // Accepts only passable cells that the world reports as not visible and that hold no
        // actor; the loop has no attempt limit.
        do { cell = UnityEngine.Random.Range(0,LENGTH); }
        while (!map[cell].passable || world.Visible(cell) || world.findInCell<Actor>(cell)!=null);
        return cell;
    }

    public int randomDestination()
    {
        int cell;
        // Draws until it finds a passable cell, with no other condition.
        do { cell = UnityEngine.Random.Range(0, LENGTH); }
        while (!map[cell].passable);
        return cell;
    }
    public void updateHeroBaseFieldOfView(Character c)
    {
        if (c == null)
            return;
        int cx = c.getPos() % WIDTH;
        int cy = c.getPos() / WIDTH;
       
        if (c.isAlive())
        {
            ShadowCaster.castShadow(cx, cy, map, c.getViewDistance(), this, true);
        }
        // neighbourhood is fixed at 1, so the block below runs only when the character is dead.
        // Unlike updateFieldOfView, existing fieldOfView flags are not cleared first.
        int neighbourhood = 1;
        if ( (c.isAlive() && neighbourhood>1) || !c.isAlive())
        {
            // Clamps a 3x3 box to the map. With WIDTH 10, cx 0 and cy 3: sx 0, ex 1, sy 2, ey 4,
            // cols 2, so cells 20, 21, 30, 31, 40 and 41 are marked.
            int sx = Mathf.Max(0, cx - neighbourhood);
            int ex = Mathf.Min(cx + neighbourhood, WIDTH - 1);
            int sy = Mathf.Max(0, cy - neighbourhood);
            int ey = Mathf.Min(cy + neighbourhood, HEIGHT - 1);
            int cols = ex - sx + 1;
            for (int y = sy, from = sx + sy * WIDTH; y <= ey; y++, from += WIDTH)
            {
                for (int i = from; i < from + cols; i++)
                {
                    map[i].fieldOfView = true;
                }
            }
            for (int i = 0; i < LENGTH; i++)
            {
                // Marks from the box, or from an earlier pass, survive only on cells that
                // cleanWalls marked discoverable.
                map[i].fieldOfView &= map[i].discoverable;
            }
        }
    }
    public void updateFieldOfView(Character c)
    {
        if(c==null)
            return;
        int cx = c.getPos() % WIDTH;
        int cy = c.getPos() / WIDTH;

        if (c.isAlive())
        {
            // The false argument is what separates this from the hero version, which passes true.
            ShadowCaster.castShadow(cx, cy, map, c.getViewDistance(), this,false);
        }
        else
        {
            // A dead character sees nothing beyond the 3x3 box set below, so every flag is cleared
            // first.
            for (int i = 0; i < map.Count; i++)
            {
                map[i].fieldOfView = false;
            }
        }
        int neighbourhood = 1;
        if ((c.isAlive() && neighbourhood > 1) || !c.isAlive())
        {
            int sx = Mathf.Max(0, cx - neighbourhood);
            int ex = Mathf.Min(cx + neighbourhood, WIDTH - 1);
            int sy = Mathf.Max(0, cy - neighbourhood);
            int ey = Mathf.Min(cy + neighbourhood, HEIGHT - 1);
            int cols = ex - sx + 1;
            for (int y = sy, from = sx + sy * WIDTH; y <= ey; y++, from += WIDTH)
            {
                for (int i = from; i < from + cols; i++)
                {
                    map[i].fieldOfView = true;
                }
            }
            for (int i = 0; i < LENGTH; i++)
            {
                map[i].fieldOfView &= map[i].discoverable;
            }
        }
    }
    public int findEmptyCellAroundMyself(BaseObject obj, int cell,BaseObject centerObjToBeDestroy)
    {
        Item it = world.findInCell<Item>(cell);
        List<BaseObject> objList = world.getBaseObjectsInCell(cell);
        // The center cell itself is returned only when an object to destroy is given, the cell
        // holds no item or only obj, and no other object except obj and that object has a
        // collision that collides with items. Every other case falls through to
        // findEmptyCellAround.
        if (centerObjToBeDestroy != null)
        {
            if (it == null || it == obj)
            {
                //If I don't have any item that collide with cell o if the item is me
                //I'm looking for if the cell hasn't a collider object.

                bool foundItemCollider = false;
                foreach (BaseObject o in objList)
                {
                    if (o != obj && o != centerObjToBeDestroy && o.ObjCollision != null)
                    {
                        if (o.ObjCollision.CollideWith(CollisionType.Item))
                        {
                            foundItemCollider = true;
                            break;
                        }
                    }

                }
                if (!foundItemCollider)
                    return cell;
            }
        }
        return findEmptyCellAround(cell, centerObjToBeDestroy);
        
    }
    public int findEmptyCellAround(int cell,BaseObject centerObjToBeDestroy = null)
    {
        //firs test if exist a neighbour8 passable cell.
        for (int j = 0; j < NEIGHBOURS8.Length; j++)
        {
            int neighbour8 = cell + NEIGHBOURS8[j];
            if (neighbour8 >= 0 && neighbour8 < LENGTH && map[neighbour8].passable  && world.findInCell<BaseObject>(neighbour8)==null)
            {
                return  neighbour8;
            }
        }
        //
        //if level has no more space erase item in the cell
        //otherwise you have to erase all the items around the center cell.
        if (centerObjToBeDestroy != null)//pure erase of item in cell
            return cell;
        //
        for (int j = 0; j < NEIGHBOURS8.Length; j++)
        {
            int neighbour8 = cell + NEIGHBOURS8[j];
            if (neighbour8 >= 0 && neighbour8 < LENGTH && map[neighbour8].passable )
            {
                BaseObject objPut = world.findInCell<BaseObject>(neighbour8);
                if (objPut!=null)
                {
                    if (objPut is Character || objPut.ObjCollision == null)
                        return  neighbour8;
                    else if (objPut.ObjCollision)
                    {
                        if (!objPut.ObjCollision.CollideWith(CollisionType.Actor | CollisionType.Item))
                            return  neighbour8;
                    }
                }
            }
        }
        return cell;
    }
    public int findPassableCellAround(int cell)
    {
        // Returns the first passable neighbour in NEIGHBOURS8 order, or the cell itself when none
        // is passable.
        for (int j = 0; j < NEIGHBOURS8.Length; j++)
        {
            int neighbour8 = cell + NEIGHBOURS8[j];
            if (neighbour8 >= 0 && neighbour8 < LENGTH && map[neighbour8].passable)
            {
                return neighbour8;
            }
        }
        return cell;
    }
    public int distance(int a, int b)
    {
        int ax = a % WIDTH;
        int ay = a / WIDTH;
        int bx = b % WIDTH;
        int by = b / WIDTH;
        // Chebyshev distance: with WIDTH 10, cells 12 (2,1) and 35 (5,3) give max(3, 2) = 3.
        return Mathf.Max(Mathf.Abs(ax - bx), Mathf.Abs(ay - by));
    }
    public bool adjacent(int a, int b)
    {

        // Uses only the index difference. With WIDTH 10, cells 15 and 26 differ by 11 = WIDTH + 1
        // and count as adjacent.
        int dist = Mathf.Abs(a - b);
        return dist == 1 || dist == WIDTH || dist == WIDTH + 1 || dist == WIDTH - 1;
    }
    public int tunnelTile()
    {
        return LevelCellType.ROAD; 
    }
    public void setCellType(int cell, int type, bool createRandomVisual = false)
    {
        world.setLevelCellType(map[cell],type, createRandomVisual);
    }
    public int getCellType(int cell)
    {
        return map[cell].type;
    }
    public void updateMapCell(int cell)
    {
        world.updateMapCell(cell);
    }
    public int[] getNeighbours8()
    {
        return NEIGHBOURS8;
    }
    public bool hasDoorAtNeighbour8(Vector2INT p)
    {
        int cell = point2Cell(p);
        for (int i = 0; i < NEIGHBOURS8.Length; i++)
        {
            int n = cell + NEIGHBOURS8[i];
            // Counts doorways, locked doors and closed doors; offsets are added without range
            // checks.
            if (map[n].type == LevelCellType.DOORWAY || map[n].type == LevelCellType.LOCKED_DOOR || map[n].type == LevelCellType.CLOSED_DOOR)
                return true;
        }
        return false;
    }
    public int neighbour8EmptyCellCount(Vector2INT p)
    {
        int emptyCellCount=0;
        int cell = point2Cell(p);
        for (int i = 0; i < NEIGHBOURS8.Length; i++)
        {
            int n = cell + NEIGHBOURS8[i];
            if (map[n].passable )
            {
                BaseObject objPut = world.findInCell<BaseObject>(n);
                // A passable neighbour counts as empty when it holds no object, or when the object
                // found there is a Character.
                if(objPut==null || (objPut!=null && objPut is Character))
                    emptyCellCount++;
            }
        }
        return emptyCellCount;
    }
    public bool hasItem(int cell)
    {
        return world.findInCell<Item>(cell) != null;
    }
    public bool hasMob(int cell)
    {
        return world.findInCell<Mob>(cell) != null;
    }
    public bool hasBaseObj(int cell)
    {
        return world.findInCell<BaseObject>(cell) != null;
    }
    public void setEntrance(int cell)
    {
        entrance = cell;
    }
    public int getEntrance()
    {
        return entrance;
    }
    public void setExit(int cell)
    {
        exit = cell;
    }
    public int getExit()
    {
        return exit;
    }

    public void addDoor(Door d)
    {
        doors.Add(d);
    }
    public void sealLevelExit()
    {
        // Turns the exit into LOCKED_EXIT and refreshes that cell; unsealLevelExit turns it back
        // into LEVEL_UP.
        setCellType(exit, LevelCellType.LOCKED_EXIT);
        updateMapCell(exit);
    }
    public void unsealLevelExit()
    {
        setCellType(exit, LevelCellType.LEVEL_UP);
        updateMapCell(exit);
    }
    public Item createItemInCell(string itemName, int cell, int amount = 1)
    {
        return world.createItemInCell(itemName, cell, amount);
    }
    public void addSpecialItemToSpawn(string itemName)
    {
        // Appends the name as given; duplicates are kept.
        specialItemsToSpawn.Add(itemName);
    }
    public void addCommonItemOnGround(string itemName)
    {
        commonItemsOnGround.Add(itemName);
        
    }
}//end Level

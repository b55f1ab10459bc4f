/*
 * Builds a room-based level and fills it with creatures, robots and items. build creates the
 * entrance, exit, standard and special rooms, retries the builder until it returns a layout, and
 * hands the rooms to the painter. createMobs splits the standard rooms between human and zombie
 * camps, turns some into story rooms and adds robots. createItems then places queued special
 * items, common items and serums. The rooms list, roomEntrance and roomExit are shared by all of
 * these steps and by save and load; chips queued while creating robots are only placed when
 * createItems runs afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RogueLevel
{
    public abstract class RegularLevel : Level
    {
        /* the building part is transferred here from the painter */

        protected List<Room> rooms;//room data, not sprite. not that this room index is the raw one, not the triangulated one. zero is the entranceRoom
        protected Room roomEntrance;
        protected Room roomExit;
        protected IGenerator generator;

        protected abstract Painter getPainter();

        protected abstract int standardRooms();

        protected abstract int specialRooms();

        public List<Room> tmpRoomsBeforeExitRoom = new List<Room>();

        public override void save(ES2Writer writer)
        {
            base.save(writer);
            // Each room is written as its assembly-qualified type name followed by its own data,
            // so load can recreate the right subclass. The entrance and exit are stored by Id
            // after all rooms.
            writer.Write(rooms.Count);
            foreach (Room r in rooms)
            {
                writer.Write(r.GetType().AssemblyQualifiedName);
                r.save(writer);
            }
            writer.Write(roomEntrance.Id);
            writer.Write(roomExit.Id);
        }

        /// <summary>
        /// Must read in the same order that save writes. Every Room subclass needs a parameterless
        /// constructor for Activator.CreateInstance.
        /// </summary>
        public override void load(ES2Reader reader)
        {
            base.load(reader);
            int n = reader.Read<int>();
            rooms = new List<Room>(n);
            for (int i = 0; i < n; i++)
            {
                string typeName = reader.Read<string>();
                var type = System.Type.GetType(typeName);
                Room room = Activator.CreateInstance(type) as Room;
                room.load(reader);
                rooms.Add(room);
            }

            int entranceId = reader.Read<int>();
            int exitId = reader.Read<int>();

            // References are resolved only after every room exists, so loadUpdateReferences can
            // link to any room and to the doors read by base.load. If the entrance and exit share
            // an Id, only roomEntrance is set.
            foreach (Room room in rooms)
            {
                if (room.Id == entranceId)
                {
                    roomEntrance = room;
                } else if (room.Id == exitId)
                {
                    roomExit = room;
                }
                room.loadUpdateReferences(rooms, doors);
            }
        }

        /// <summary>
        /// Rooms are created and shuffled only once. Each builder attempt starts from cleared
        /// neighbour and connection lists and a fresh copy of the list, so links from a previous
        /// attempt do not carry over. The loop ends only when the builder returns a non-null room
        /// list.
        /// </summary>
        public override bool build(IGenerator g)
        {
            generator = g;
            Builder builder = getBuilder(g.useLinearBuilder());

            /* room preparation */
            List<Room> initialRooms = InitRooms();

            /* shuffle least times, do it before pass it to LoopBuilder */
            RandomExt.shuffle(initialRooms);

            do
            {
                /* clear neighbours and connected at the begining, for builder reuse the code */
                foreach (Room room in initialRooms)
                {
                    room.neigbours.Clear();
                    room.connected.Clear();
                }

                this.rooms = builder.build(new List<Room>(initialRooms));

                /* LoopBuilder may in some cases produce a false map which is actually a linearbuilder one; this behaviour is kept as is.*/

            } while (this.rooms == null);

            /* the build function may fail under certain case, especially in the case of post-decorating, like stairs on wall, which will be implemented someday */

            return getPainter().paint(this, rooms);
        }

        /// <summary>
        /// The entrance is always at index 0 and the exit at index 1. The exit is a BossExitRoom
        /// whenever depth() is a multiple of 3, including 0.
        /// </summary>
        protected List<Room> InitRooms()
        {
            /* we need at least 3 rooms */
            List<Room> rooms = new List<Room>();

            /*  entrance room,first room, lay in the topleft if in the Loopbuilder */
            rooms.Add(this.roomEntrance = new EntranceRoom());

            if (depth() % 3 == 0)
                rooms.Add(this.roomExit = new BossExitRoom());
            else
                rooms.Add(this.roomExit = new ExitRoom());

            /* about 4 types, but not compare with regular rooms, so only 5 for now */
            int standardRooms = this.standardRooms();
            /* generate the standard rooms */
            for (int i = 0; i < standardRooms;)
            {
                // The remaining budget, standardRooms - i, is offered to setSizeCat, and new rooms
                // are drawn until one accepts it. Each accepted room then uses sizeCat.roomValue -
                // 1 of the budget. With a budget of 4, a room of value 3 moves i to 2, and the
                // next room is offered 2.
                StandardRoom st;
                do
                {
                    st = StandardRoom.createRoom(generator);
                }
                while (!st.setSizeCat(standardRooms - i));
                i += st.sizeCat.roomValue - 1;

                rooms.Add(st);
            }


            // initForFloor is called before any special room is created. createRoom may return
            // null, so the level can end up with fewer special rooms than specialRooms() asks for.
            int specialRooms = this.specialRooms();
            SpecialRoom.initForFloor();
            for (int i = 0; i < specialRooms; ++i)
            {
                SpecialRoom sp = SpecialRoom.createRoom(world.LevelIndex);
                if (sp != null)
                {
                    rooms.Add(sp);
                }
            }
            return rooms;
        }

        /// <summary>
        /// Virtual so that subclasses can supply a different builder.
        /// </summary>
        protected virtual Builder getBuilder(bool useLinearBuilder)
        {
            if (useLinearBuilder)
                return new LinearBuilder(generator);

            return new LoopBuilder(generator).setLoopShape(
                    2,	//changed here for 3 sets
                    RandomExt.Float(0.4f, 0.7f),
                    RandomExt.Float(0f, 0.5f)
                    );
        }

        /* water chance */
        protected virtual float waterFill() { return 0f; }

        /* lower value for more naive edging */
        protected virtual int waterSmoothing() { return 0; }

        /* grass chance */
        protected virtual float grassFill() { return 0f; }

        /* lower value for more naive edging */
        protected virtual int grassSmoothing() { return 0; }

        /* the number of traps, my way is a linear growth */
        protected int nTraps()
        {
            // The upper bound grows by one every three depths through integer division; depth 7
            // gives a range of 1 to 5.
            return RandomExt.NormalIntRange(1, 3 + World.instance.Depth / 3);
        }

        /// <summary>
        /// Cycles through roomList round-robin, making one spawn attempt per room visit and
        /// restarting the enumerator at the end, until mobsToSpawn reaches zero. A cell is accepted
        /// only if it is passable and holds no Actor. After a spawn, a 1-in-4 roll tries one extra
        /// cell in the same room for a second mob, without retrying. The caller's list is shuffled
        /// in place, and a room listed several times is visited more often.
        /// </summary>
        public void createMobsForRoomList(IGenerator g,List<Room> roomList, int mobsToSpawn, Camp camp)
        {
            if (roomList.Count == 0)
                return;

            RandomExt.shuffle(roomList);

            IEnumerator<Room> iter = roomList.GetEnumerator();
            iter.MoveNext();
            while (mobsToSpawn > 0)
            {
                // Current is read before advancing, so the last room is still used before the
                // enumerator wraps back to the start.
                Room r = iter.Current;
                if (!iter.MoveNext())
                {
                    iter = roomList.GetEnumerator();
                    iter.MoveNext();
                }


                int pos = point2Cell(r.random());

                if (g.findInCell<Actor>(pos) == null //so you cannot generate a mob and then block yourself
                    && map[pos].passable //a addition here, no obj (include mob), no unpassable
                )
                {
                    mobsToSpawn--;
                    g.spawnMob(pos, camp); //for chasm level, we may need something to make the mob drops from above.
                    if (mobsToSpawn > 0 && RandomExt.Int(4) == 0) /* a small chance to produce groups, hold if you cannot generate it */
                    {
                        pos = point2Cell(r.random());
                        if (g.findInCell<Actor>(pos) == null //so you cannot generate a mob and then block yourself
                            && map[pos].passable
                        )
                        {
                            mobsToSpawn--;
                            g.spawnMob(pos, camp);
                        }
                    }
                }
            }
        }


        public override void createMobs(IGenerator g)//g -generator
        {
            int mobsToSpawn = g.mobNumToSpawn();
            // Splits the mobs by camp chances. With human 3 and zombie 1, pHuman is 0.75, so 9
            // mobs give 7 humans (6.75 rounded) and 2 zombies.
            float pHuman = (float)g.humanCampChance() / (float)(g.humanCampChance() + g.zombieCampChance()); //if we want others
            int mobsHumanGroup = Mathf.RoundToInt(mobsToSpawn* pHuman); //just use the number we get as Human
            int mobsZombieGroup = mobsToSpawn - mobsHumanGroup;

            /* only the standard room */
            //create list of rooms
            List<Room> standardRooms = new List<Room>(rooms); //copy to result to not remove elems from packed data
            List<Room> connectionRooms = new List<Room>();
            // Walks backwards so that RemoveAt does not shift entries not yet checked. Only
            // StandardRooms are kept, excluding the entrance and, on depths that are a multiple of
            // 3, the exit. Removed ConnectionRooms are kept aside for the eggs story.
            for (int i = standardRooms.Count - 1; i >= 0; --i)
                if (!(standardRooms[i] is StandardRoom) || standardRooms[i] == roomEntrance || ((depth() % 3 == 0) && standardRooms[i] == roomExit))
                {
                    if (standardRooms[i] is ConnectionRoom)
                        connectionRooms.Add(standardRooms[i]);
                    standardRooms.RemoveAt(i);
                }
            RandomExt.shuffle(standardRooms);

            //separate them
            int humanRoomNum = Mathf.RoundToInt(standardRooms.Count* pHuman);
            List<Room> humanRoom = new List<Room>();
            List<Room> zombieRoom = new List<Room>();
            for (int i = 0; i < humanRoomNum; ++i)
            {
                Room r = standardRooms[i];
                for (int j = 0; j < ((StandardRoom) r).sizeCat.roomValue; ++j)
                    humanRoom.Add(r);
            }
            for (int i = humanRoomNum; i < standardRooms.Count; ++i)
            {
                Room r = standardRooms[i];
                for (int j = 0; j < ((StandardRoom)r).sizeCat.roomValue; ++j)
                    zombieRoom.Add(r);
            }

            //start out array of storylines to (probably have) start
            List<string> stories = new List<string>();
            // Each story has its own level-index threshold and chance, rolled independently, so
            // several stories can happen on one level.
            if (world.LevelIndex > 3 && RandomExt.Float() < 0.1f)
                stories.Add("Garden");
            if (world.LevelIndex > 4 && RandomExt.Float() < 0.1f)
                stories.Add("Spitfires");
            if (world.LevelIndex > 5 && RandomExt.Float() < 0.05f)
                stories.Add("Zombeetles");
            if (world.LevelIndex > 5 && RandomExt.Float() < 0.05f)
                stories.Add("Queen");

            //start out array of storylines to start with connections rooms
            List<string> cStories = new List<string>();
            if (world.LevelIndex > 4 && RandomExt.Float() < 0.05f)
                cStories.Add("EggsRoom");

            // Each story picks a random zombie room entry. If the fill method reports success,
            // that one entry is removed, so later stories and the zombie spawning use the shorter
            // list.
            foreach (string story in stories)
            {
                if (zombieRoom.Count == 0)
                    break;
                int n = RandomExt.Int(0, zombieRoom.Count);
                StandardRoom r = zombieRoom[n] as StandardRoom;
                bool canRemove = false;
                switch (story)
                {
                    case "Garden":
                        canRemove = r.fillAsGardenRoom(this);
                        break;
                    case "Spitfires":
                        canRemove = r.fillAsSpitfiresRoom(this);
                        break;
                    case "Zombeetles":
                        canRemove = r.fillAsZombeetlesRoom(this);
                        break;
                    case "Queen":
                        canRemove = r.fillAsQueenRoom(this);
                        break;
                    default:
                        break;
                }
                if (canRemove)
                    zombieRoom.RemoveAt(n);
            }
            // Each eggs story fills a randomly chosen connection room, when the layout has one.
            foreach (string story in cStories)
            {
                if (connectionRooms.Count == 0)
                    break;
                int n = RandomExt.IntRange(0, connectionRooms.Count - 1);
                ConnectionRoom r = connectionRooms[n] as ConnectionRoom;
                r.fillAsEggsRoom(this);
            }


            createMobsForRoomList(g, humanRoom, mobsHumanGroup, Camp.Human);
            createMobsForRoomList(g, zombieRoom, mobsZombieGroup, Camp.Zombie);
            createRobots(g);
        }


        private void createRobots(IGenerator g)
        {
            // chances picks a weighted index, giving 0, 1, 2 or 3 robots with weights 20:140:39:1,
            // that is 10%, 70%, 19.5% and 0.5%.
            int n = RandomExt.chances(20, 140, 39, 1);

            // Robots whose index is below buff try to activate on a mob.
            int buff = RandomExt.IntRange(0, n); // chance to buff one of them

            for (int i = 0; i < n; i++)
            {
                Room r = randomRoom(typeof(StandardRoom));
                int maxTry = 100;
                // A robot needs a sewer floor cell beside a wall, with no door among its 8
                // neighbours and no base object, found within 100 random tries.
                Vector2INT pos = r.randomBesideWall();
                int cell = point2Cell(pos);
                while (
                       (hasDoorAtNeighbour8(pos) || getCellType(cell) != (int)RogueBaseLevel.cellBaseSewer.floor || hasBaseObj(cell))
                    && maxTry-- > 0)
                {
                    pos = r.randomBesideWall();
                    cell = point2Cell(pos);
                }
                if (maxTry > 0)
                {
                    MobRobot robot = World.instance.createMob("Robot", cell, false) as MobRobot;
                    bool buffed = false;
                    if (i < buff)
                    {
                        // A chip from Design.CurrentTire() is created (not dropped), fixed,
                        // and used to activate the robot on a random human or zombie mob. On
                        // success, the robot moves to an empty cell around that mob.
                        Mob toBuff = world.getRandomHumanZombieMob();
                        if (toBuff != null)
                        {
							Item chip = world.initItem(LevelItemGenerator.dropChip(Design.CurrentTire()));
							chip.Create();
							(chip as Equipment).fix();
							if (robot.Activate(toBuff, chip.GetComponent<ActivatorChip>()))
                            {
                                // we should spawn the robot nearby the mob after this event
                                int freeCell = findEmptyCellAround(toBuff.getPos());
                                robot.setAndMoveToPos(freeCell);
                                buffed = true;
                            }
                        }
                    }
                    // Chips that were not used for activation are queued with
                    // addSpecialItemToSpawn and placed later by createItems.
                    if (!buffed) // pick up the chip directly
                    {
						addSpecialItemToSpawn(LevelItemGenerator.dropChip(Design.CurrentTire()));
                    }
                }
            }
        }

        public override void createItems(IGenerator g)
        {
            List<Mob> mobList = World.instance.findAllMobsInUnlockedRooms();

            // Each queued special item has a 20% chance to go into the bag of a random mob from
            // the unlocked rooms. Otherwise it drops on a free standard-room cell, and with no
            // such mobs it always drops.
            foreach (var s in specialItemsToSpawn)
            {
                if (mobList.Count > 0 && RandomExt.Float() < 0.2f)
                {
                    Mob m = RandomExt.element(mobList);
                    world.createItemInCharBag(s, m, 1);
                    Debug.Log(s + " spawned into " + m.displayName + "'s bag.");
                }
                else
                {
                    int pos = randomDropCellInStandardRoom();
                    createItemInCell(s, pos, 1);
                }
            }

            // Common items may land in any room, not just standard ones.
            foreach (var cm in commonItemsOnGround)
            {
                int cell = randomDropCellInAllRooms();
                createItemInCell(cm, cell, 1);
            }

            Debug.Log("Common items on ground:" + commonItemsOnGround.Count);

            // for stats usage
            for (int i = 0; i < map.Count; ++i)
            {
                if (map[i].type == Tiles.HIGH_GRASS) // all barrel containers
                {
					world.itemGenerator.addTotalDropperNum(LevelItemGenerator.ContainerCategoryChances[(int)ItemContainerType.SmallChest], 1);
                }
            }

            world.itemGenerator.endAddingGlobalDropperList(world.LevelIndex);

            /* serums are added to the ground */
            int serumsOnGround = world.itemGenerator.getSerumsOnGround(world.LevelIndex);
            for (int i = 0; i < serumsOnGround; ++i)
            {
                createItemInCell("Antiserum", randomDropCellInStandardRoom(), 1);
            }
            int smallSerumsOnGround = world.itemGenerator.getSmallSerumsOnGround(world.LevelIndex);
            for (int i = 0; i < smallSerumsOnGround; ++i)
            {
                createItemInCell("Small Antiserum", randomDropCellInStandardRoom(), 1);
            }
            Debug.Log("Serums on ground:" + serumsOnGround + " small Serums:" + smallSerumsOnGround);
        }

        /// <summary>
        /// Makes up to 200 attempts to find a passable standard-room cell with no BaseObject. If
        /// all of them fail, it logs a warning and returns the last passable cell tried.
        /// </summary>
        protected int randomDropCellInStandardRoom()
        {
            int itemPos = -1;
            int maxTry = 200;
            while (maxTry-- > 0)
            {
                itemPos = randomPassableCellInStandardRoom();
                if (!world.findInCell<BaseObject>(itemPos))
                    break;
            }
            if (maxTry <= 0)
            {
                Debug.LogWarning("failed to find randomDropCellInStandardRoom in 200 tries");
            }
            return itemPos;
        }

        /// <summary>
        /// Keeps drawing rooms and cells until it finds a passable cell, other than the exit cell,
        /// in a standard room that is not the entrance.
        /// </summary>
        protected int randomPassableCellInStandardRoom()
        {
            while (true)
            {
                Room room = randomRoom(typeof(StandardRoom));
                if (room != null && room != roomEntrance)
                {
                    int pos = point2Cell(room.random(1));
                    if (map[pos].passable && pos != exit)
                        return pos;
                }
            }
        }


        protected int randomDropCellInAllRooms()
        {
            int itemPos = -1;
            int maxTry = 200;
            while (maxTry-- > 0)
            {
                itemPos = randomPassableCellInAllRooms();
                if (!world.findInCell<BaseObject>(itemPos))
                    break;
            }
            if (maxTry <= 0)
            {
                Debug.LogWarning("failed to find randomDropCellInAllRooms in 200 tries");
            }
            return itemPos;
        }

        /// <summary>
        /// Works like the standard-room version, but any Room subclass qualifies and both the exit
        /// and entrance cells are excluded. It also keeps drawing until it succeeds.
        /// </summary>
        protected int randomPassableCellInAllRooms()
        {
            while (true)
            {
                Room room = randomRoom(typeof(Room));
                if (room != null)
                {
                    int pos = point2Cell(room.random(1));
                    if (map[pos].passable && pos != exit && pos != entrance)
                        return pos;
                }
            }
        }

        /// <summary>
        /// Shuffles rooms in place, which changes the order later seen by getRoomForPoint and save,
        /// then makes up to 1000 random picks. IsSubclassOf is strict, so only rooms of a type
        /// derived from type match, not instances of type itself. Returns null if no match is
        /// found.
        /// </summary>
        protected Room randomRoom(Type type)
        {
            RandomExt.shuffle(rooms);
            int tries = 1000;
            while (tries-- > 0)
            {

                Room r = rooms[RandomExt.Int(0, rooms.Count)];
                if (r.GetType().IsSubclassOf(type))
                    return r;
            }
            return null;
        }


        /* return the room at point p */
        public Room getRoomForPoint(Vector2INT p)
        {
            foreach (Room r in rooms)
                if (r.inside(p))
                    return r;
            return null;
        }


        public Vector2INT getRandomDestinationInOtherRoom(Vector2INT srcPoint, bool excludeEntranceRoom)
        {
            /* this function is for player when he trigger a switch, and he is then moved to another room that is not the entrace room */
            Room srcRoom = getRoomForPoint(srcPoint);

            // Starting from srcRoom makes the loop draw at least once, even when srcPoint lies in
            // no room and srcRoom is null.
            Room destRoom = srcRoom;
            while (destRoom == srcRoom || (excludeEntranceRoom && destRoom == roomEntrance))
                destRoom = randomRoom(typeof(StandardRoom));

            List<Vector2INT> destPoints = destRoom.getPoints(1);


            int tries = 0;
            Vector2INT pos = srcPoint;

            // Tries up to 1000 points from destRoom.getPoints(1) for a passable cell with no
            // BaseObject. If none is found, the last point tried is returned anyway.
            while (tries++ < 1000)
            {
                pos = destPoints[RandomExt.Int(0, destPoints.Count)];
                int cell = point2Cell(pos);
                if (map[cell].passable && World.instance.findInCell<BaseObject>(cell) == null)
                    break;
            }
            return pos;
        }
    }
}

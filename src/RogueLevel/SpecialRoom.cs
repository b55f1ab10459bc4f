/*
 * Base for single-door rooms, plus the static pools that decide which special room a level gets.
 * runSpecials holds one list of run-wide types per level index, and floorSpecials is the per-floor
 * fallback pool. initForRun or loadSpecialRooms must fill runSpecials, and initForFloor the floor
 * pool, before createRoom is called. createRoom prefers the level's run list, builds the type by
 * reflection and removes it from both pools. saveSpecialRooms and loadSpecialRooms write and read
 * runSpecials in the same level order.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace RogueLevel
{
    //Special rooms always have at least 1 connection and only connect to a single room

    //each level has it's own special rooms pool.
    //if some pool is empty then special rooms from the floor pool are used.
    public abstract class SpecialRoom : Room
    {
        /// <summary>
        /// The static constructor allocates one slot per level, but each slot stays null until
        /// initForRun or loadSpecialRooms fills it.
        /// </summary>
        public static List<Type>[] runSpecials;
        public static List<Type> floorSpecials;

        static SpecialRoom()
        {
            runSpecials = new List<Type>[Design.TotalLevel];
            floorSpecials = new List<Type>();
        }

        protected SpecialRoom()
        {
            
        }

        public override int minWidth()
        {
            return 5;
        }

        public override int maxWidth()
        {
            return 10;
        }

        public override int minHeight()
        {
            return 5;
        }

        public override int maxHeight()
        {
            return 10;
        }

        public override int minConnections(int direction)
        {
            // The room needs at least one connection overall, but none on any single side.
            if (direction == ALL)
            {
                return 1;
            }
            return 0;
        }

        public override int maxConnections(int direction)
        {
            // Every direction, ALL included, allows one connection, so the room ends up with a
            // single door.
            return 1;
        }

        public Door entrance()
        {
            // Returns the first door in connected, so the room must already be linked; with no
            // connection there is no door to return.
            IEnumerator<Door> it = connected.Values.GetEnumerator();
            it.MoveNext();
            return it.Current;
        }

        //puts a shop in a random level of each tire and the unique rooms in the later tires.
        public static void initForRun()
        {
            // Every level gets a fresh list, which drops anything left from an earlier run.
            for (int i = 0; i < runSpecials.Length; i++)
            {
                runSpecials[i] = new List<Type>();
            }
            // Integer division gives the tire count: 15 levels at 3 per tire make 5, enough for
            // all four unique rooms, while 7 levels make 2, so only ClimanRoom is added.
            int total = Design.TotalLevel / Design.LevelPerTire;
            for (int i = 0; i < total; i++)
            {
                runSpecials[randomLevelIndexInTire(i)].Add(typeof(ShopRoom));
            }
            // Each unique room needs its tire to exist, from tire 1 for ClimanRoom up to tire 4
            // for MJRoom.
            if (total > 1)
            {
                runSpecials[randomLevelIndexInTire(1)].Add(typeof(ClimanRoom));
                if (total > 2)
                {
                    runSpecials[randomLevelIndexInTire(2)].Add(typeof(SatoruZataRoom));
                    if (total > 3)
                    {
                        runSpecials[randomLevelIndexInTire(3)].Add(typeof(JobsRoom));
                        if (total > 4)
                            runSpecials[randomLevelIndexInTire(4)].Add(typeof(MJRoom));
                    }
                }
            }
            printRunSpecialRooms();
        }

        public static void printRunSpecialRooms()
        {
            // Builds one line per level index, with the type names in brackets.
            string text = "||->|| special rooms for each level:\n";
            for (int i = 0; i < runSpecials.Length; i++)
            {
                text += i + " [";
                for (int j = 0; j < runSpecials[i].Count; j++)
                {
                    text += runSpecials[i][j].ToString() + ",";
                }
                text += "]\n";
            }
            Debug.Log(text);
        }

        //each tire have 3 levels.
        private static int randomLevelIndexInTire(int tire)
        {
            //3 == number of levels in each tire
            return tire * Design.LevelPerTire + RandomExt.Int(Design.LevelPerTire);
        }

        public static void initForFloor()
        {
            // Rebuilt from scratch for every floor, so types removed by useType on an earlier
            // floor come back.
            floorSpecials.Clear();
            floorSpecials.Add(typeof(ArmoryRoom));
            floorSpecials.Add(typeof(ChipsRoom));
            floorSpecials.Add(typeof(BloodBankRoom));
            floorSpecials.Add(typeof(FullOfMobChestRoom));
            floorSpecials.Add(typeof(FullOfDogRoom));
            floorSpecials.Add(typeof(HeavyGuardChestRoom));
            floorSpecials.Add(typeof(MorgueRoom));
            floorSpecials.Add(typeof(TreasureRoom));
            int floor = World.instance.LevelIndex;
            // Floor 0 ends with 5 types, floors 1 and 2 with 6, and later floors with all 8.
            if (floor == 0)
            {
                floorSpecials.Remove(typeof(HeavyGuardChestRoom));
            }
            if (floor <= 2)
            {
                floorSpecials.Remove(typeof(FullOfDogRoom));
                floorSpecials.Remove(typeof(FullOfMobChestRoom));
            }
        }

        private static void useType(Type type, int levelIndex)
        {
            // List.Remove drops only the first match and leaves a list without the type unchanged.
            floorSpecials.Remove(type);
            runSpecials[levelIndex].Remove(type);
        }

        public static SpecialRoom createRoom(int levelIndex)
        {
            // An empty floor pool returns null even when the level's run list still has entries.
            if (floorSpecials.Count == 0)
            {
                return null;
            }
            Type pickedType = null;
            Room special = null;
            // Run-wide picks such as the shop or a unique room win over the floor pool while any
            // remain for this level.
            if (runSpecials[levelIndex].Count > 0)
            {
                pickedType = RandomExt.element(runSpecials[levelIndex]);
            } else
            {
                pickedType = floorSpecials[RandomExt.Int(floorSpecials.Count)];
            }
            
            try
            {
                // Activator.CreateInstance needs a public parameterless constructor; any exception
                // it throws is logged.
                special = System.Activator.CreateInstance(pickedType) as Room;
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }
            // Removing the built type from both pools keeps it from being picked again for this
            // floor and this level.
            useType(special.GetType(), levelIndex);
            return (SpecialRoom)special;
        }

        public static void saveSpecialRooms(ES2Writer writer)
        {
            for (int i = 0; i < runSpecials.Length; i++)
            {
                // For each level this writes the count, then each type's assembly-qualified name,
                // so loading can resolve the Type again.
                writer.Write<int>(runSpecials[i].Count);
                for (int j = 0; j < runSpecials[i].Count; j++)
                {
                    writer.Write<string>(runSpecials[i][j].AssemblyQualifiedName);
                }
            }
        }

        public static void loadSpecialRooms(ES2Reader reader)
        {
            for (int i = 0; i < runSpecials.Length; i++)
            {
                // Reads in save order. The number of levels is not stored, so Design.TotalLevel
                // must match the value used when saving.
                runSpecials[i] = new List<Type>();
                int count = reader.Read<int>();
                for (int j = 0; j < count; j++)
                {
                    string typeName = reader.Read<string>();
                    // Type.GetType resolves the assembly-qualified name that saveSpecialRooms
                    // wrote.
                    Type t = Type.GetType(typeName);
                    runSpecials[i].Add(t);
                }
            }
            printRunSpecialRooms();
        }
    }
}

/*
 * Loads the game's design data once from a JSON resource into name-keyed dictionaries of item and
 * actor designs, and also lists item names by item class. It also builds mob spawn lists for a
 * depth and camp, and draws item counts for containers. init runs the load behind the loaded flag.
 * getItemsName, getItemDesignDB and getActorDesignDB call init themselves, but getItemDesign and
 * getActorDesign do not, so they see only what an earlier init filled in. Spawn lists come from
 * "name:weight" strings handed to MobSpawnList, are changed by alternate swaps, and are then
 * shuffled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public partial class Design:SingletonMonoBehaviour<Design> {
	/// <summary>
	/// Filled by addDataToItemDB; on a duplicate name the first design is kept and later ones are
	/// only logged.
	/// </summary>
	protected Dictionary<string, ItemDesign> itemDesignDB = new Dictionary<string, ItemDesign>();
	/// <summary>
	/// One name list per item class, without repeats; getItemsName hands out the list itself, so a
	/// caller changing it changes this database.
	/// </summary>
	protected Dictionary<Type, List<string>> itemCatagorysDB = new Dictionary<Type, List<string>>();
	/// <summary>
	/// Holds both mob and destroyable-object designs under one namespace of names, so a mob and an
	/// object can't share a name; the first one loaded wins.
	/// </summary>
	protected Dictionary<string, ActorDesign> actorDesignDB = new Dictionary<string, ActorDesign>();
	//gameplay
	public string meleeAttackMsg="ATTACKER hit TARGET for POINTS damage";
	public string rangedAttackMsg="ATTACKER shoot TARGET for POINTS points";
	public string mobAttackMsg="MOB hit TARGET for POINTS damage";
    //modify by attribute
    protected Dictionary<string, MobsData> mobsDataDB=new Dictionary<string, MobsData>();

	/// <summary>
	/// JsonUtility fills fields by name, so each array field must be named exactly as its key in
	/// the JSON resource.
	/// </summary>
	class DataWrapper:ScriptableObject{//FOR JSON
		public ItemDesign[] Item;
		public MeleeWeaponDesign[] MeleeWeapon;
		public RangedWeaponDesign[] RangedWeapon;
		public ArmorDesign[] Armor;
		public BombDesign[] Bomb;
		public PotionDesign[] Potion;
		public PowerupDesign[] Powerup;
		public WandDesign[] Wand;
		public MobDesign[] Mob;
		public DestroyableObjDesign[] DestroyableObj;
	}
	#region API
	/// <summary>
	/// Every call after the first returns at once, so callers can call init freely before a lookup.
	/// </summary>
	public void init() {
		if (loaded)
			return;
		loaded = true;
		DataWrapper wrapper=ScriptableObject.CreateInstance<DataWrapper>();
		TextAsset jsonData = Resources.Load(Path.Combine("Design", "Roguelike Design")) as TextAsset;
		JsonUtility.FromJsonOverwrite(jsonData.text, wrapper);
		Debug.Log("-----> Loaded all design data: "+wrapper.ToString());

		// A name that appears in several arrays is listed under each class but designed only once,
		// by the first of these calls to register it, so the order of these calls matters.
		addDataToItemDB(typeof(Item), wrapper.Item);
		addDataToItemDB(typeof(MeleeWeapon), wrapper.MeleeWeapon);
		addDataToItemDB(typeof(RangedWeapon), wrapper.RangedWeapon);
		addDataToItemDB(typeof(Armor), wrapper.Armor);
		addDataToItemDB(typeof(Bomb), wrapper.Bomb);
		addDataToItemDB(typeof(Potion), wrapper.Potion);
		addDataToItemDB(typeof(PowerupItem), wrapper.Powerup);
		addDataToItemDB(typeof(Wand), wrapper.Wand);
		addDataToActorDB(wrapper.Mob);
		addDataToActorDB(wrapper.DestroyableObj);
		// The lists are rebuilt on each load; a mob whose camp string is neither "Human" nor
		// "Zombie" ends up in neither list.
		HumanMobNames = new List<string>();
		ZombieMobNames = new List<string>();
		for (int i = 0; i < wrapper.Mob.Length; i++) {
			if (wrapper.Mob[i].camp == "Human") {
			    HumanMobNames.Add(wrapper.Mob[i].name);
			} else if (wrapper.Mob[i].camp == "Zombie") {
			    ZombieMobNames.Add(wrapper.Mob[i].name);
			}
		}
		// Only the temporary holder is destroyed; the design objects it held stay reachable
		// through the dictionaries.
		UnityEngine.Object.Destroy(wrapper);
	}
    /// <summary>
    /// For each design, the name joins t's category list if new, then the design is stored unless
    /// itemDesignDB already has that name.
    /// </summary>
    private void addDataToItemDB(Type t, ItemDesign[] list) {
        for (int i = 0; i < list.Length; i++) {
            string name = list[i].name;
            if (!itemCatagorysDB.ContainsKey(t)) {
                itemCatagorysDB[t] = new List<string>();
            }
            if (!itemCatagorysDB[t].Contains(name)) {
                itemCatagorysDB[t].Add(name);
            }
            if (itemDesignDB.ContainsKey(name)) {
                Debug.LogWarning("duplicate item name: "+name);
                continue;
            }
            itemDesignDB.Add(name, list[i]);
        }
    }

    /// <summary>
    /// Reads MobsData rows from the scene object named DesignData; Dictionary.Add throws if two
    /// rows share a Name.
    /// </summary>
    void addScriptableDataToActorDB() {
        DesignData database=GameObject.Find("DesignData").GetComponent<DesignData>();
        foreach(MobsData mob in database.mobsDesign.dataArray){
            mobsDataDB.Add(mob.Name, mob);
        }
    }
	/// <summary>
	/// On a duplicate name the warning is logged and the earlier design stays.
	/// </summary>
	private void addDataToActorDB(ActorDesign[] list) {
		for (int i = 0; i < list.Length; i++) {
			string name = list[i].name;
			if (actorDesignDB.ContainsKey(name)) {
			    Debug.LogWarning("duplicate actor name! ->" + list[i].name);
			}else
			    actorDesignDB.Add(name, list[i]);
		}
	}
	/// <summary>
	/// Throws KeyNotFoundException when no design of class t was loaded, since the dictionary is
	/// indexed directly.
	/// </summary>
	public List<string> getItemsName(Type t) {
        init();
        return itemCatagorysDB[t];
    }
    /// <summary>
    /// Returns null after logging when the name is unknown, rather than throwing.
    /// </summary>
    public ItemDesign getItemDesign(string itemName) {
        ItemDesign design = null;
        try {
            design = itemDesignDB[itemName];
        } catch (KeyNotFoundException e) {
            Debug.Log("can't find item " + itemName + "[" + e.Message + "]");
        }
        return design;
    }
    public Dictionary<string, ItemDesign> getItemDesignDB() {
        init();
        return itemDesignDB;
    }
    public Dictionary<string, ActorDesign> getActorDesignDB() {
        init();
        return actorDesignDB;
    }
	/// <summary>
	/// Same as getItemDesign: null plus a log line for an unknown name, and no init of its own.
	/// </summary>
	public ActorDesign getActorDesign(string actorName) {
		ActorDesign design = null;
		try {
		    design = actorDesignDB[actorName];
		} catch (KeyNotFoundException e) {
		    Debug.Log("can't find actor " + actorName + "[" + e.Message + "]");
		}
		return design;
	}
    #endregion
    #region mob spawning rotation

    private static MobSpawnList ML(int mobNum, string content) {
        return new MobSpawnList(mobNum ,content);
    }

    /// <summary>
    /// Depth 1 gets a fixed small range; later floors grow with the place inside the tier, a roll
    /// and the tier from CurrentTire, not from depth. At the first floor of tier 2, where
    /// (depth-1)%LevelPerTire is 0, the count is 10 + 0 + roll + 6.
    /// </summary>
    public static int mobNumToSpawn(int depth) {
        int tire = CurrentTire();
        if (depth==1)
            return RandomExt.IntRange(8, 10);
        return 10+(depth-1)%LevelPerTire+RandomExt.Int(4)+tire*3;
    }

    /// <summary>
    /// Zombie lists are picked by depth and Human lists by tier; any other camp starts empty and
    /// only maybe gets one rare mob.
    /// </summary>
    public static MobSpawnList getMobSpawnList(int depth, Camp camp) {
        MobSpawnList rotation = null;
        if (camp == Camp.Zombie) {
            rotation = standardZombies(depth, mobNumToSpawn(depth));
            swapZombieAlts(rotation);
            altEliteToHordes(depth, rotation);
            rotation.Shuffle();
        } else if (camp == Camp.Human) {
            rotation = standardHumans(CurrentTire(), mobNumToSpawn(depth));
            swapAltsHuman(rotation);
            rotation.Shuffle();
        } else {
            rotation = ML(0, string.Empty);
            addRareMobs(CurrentTire(), rotation);
        }
        return rotation;
    }
    /// <summary>
    /// Weights are relative within a string, e.g. depth 2 gives Zombie 80, Infection Stealer 15,
    /// Cerberus 5; depth 1 and any depth beyond 18 fall to the all-Zombie list. Names must match
    /// actor design names.
    /// </summary>
    private static MobSpawnList standardZombies(int depth, int mobNum) {
        switch (depth) {
            case 1:
            default:
                return ML(mobNum, "Zombie:100");
            case 2:
                return ML(mobNum, "Zombie:80, Infection Stealer:15, Cerberus:5");
            case 3:
                return ML(mobNum, "Zombie:70, Infection Stealer:15, Cerberus:10, Spitfires:3, Zkateboarder:2");
            case 4:
                return ML(mobNum, "Zombie:40, Cerberus:20, Fan:12, Spitfires:15, Witch:2, Zkateboarder:11");
            case 5:
                return ML(mobNum, "Zombie:30, Cerberus:23, Fan:17, Spitfires:10, Witch:7, Zkateboarder:11,"+
                                            "Basher:1, Butcher:1");
            case 6:
                return ML(mobNum, "Zombie:25, Cerberus:17, Fan:27, Spitfires:5, Witch:10, Zkateboarder:14, "+
                                            "Basher:1, Butcher:1");
            case 7:
                return ML(mobNum, "Zombie:30, Cerberus:20, Spitfires:10, Witch:5, Zkateboarder:5, Worker Z.:15, Mummy:10, "+
                                            "Basher:2, Butcher:2, Zombeetle:5");
            case 8:
                return ML(mobNum, "Zombie:30, Cerberus:15, Spitfires:4, Witch:5, Zkateboarder:5, Worker Z.:15, Mummy:15, "+
                                            "Basher:5, Butcher:5, Zombeetle:5,"+
                                            "Polize Offizz:2, Spitfires α:1, Zangaroo:1");
            case 9:
                return ML(mobNum, "Zombie:20, Cerberus:10, Spitfires:4, Witch:3, Zkateboarder:2,"+
                                            "Worker Z.:10, Mummy:30, "+
                                            "Basher:10, Butcher:10, Zombeetle:5,"+
                                            "Polize Offizz:2, Spitfires α:1, Zangaroo:1");
            case 10:
                return ML(mobNum, "Zombie:8, Witch:10, Worker Z.:15, "+
                                            "Basher:20, Butcher:15, Zombeetle:5,"+
                                            "Polize Offizz:5, Spitfires α:2, Zangaroo:4,"+
                                            "Clown:10, Bio Soldier:1");
            case 11:
                return ML(mobNum, "Zombie:8, Witch:5, Worker Z.:15, "+
                                            "Basher:15, Butcher:10, Zombeetle:5,"+
                                            "Polize Offizz:10, Spitfires α:2, Zangaroo:4,"+
                                            "Clown:15, Bio Soldier:8,"+
                                            "Zomboy:2, Bodyguarbie:2, Mafia Bozz:1");
            case 12:
                return ML(mobNum, "Zombie:8, Witch:5, Worker Z.:11, "+
                                            "Basher:10, Butcher:8, Zombeetle:5,"+
                                            "Polize Offizz:8, Spitfires α:2, Zangaroo:4,"+
                                            "Clown:30, Bio Soldier:10,"+
                                            "Zomboy:1, Bodyguarbie:2, Mafia Bozz:1");
            case 13:
                return ML(mobNum, "Basher:5, Butcher:5, Worker Z.:10, "+
                                            "Spitfires α:5, Zangaroo:15, "+
                                            "Polize Offizz:10, Bio Soldier:10,"+
                                            "Zomboy:5, Bodyguarbie:10, Soldier:10, Mafia Bozz:15");
            case 14:
                return ML(mobNum, "Basher:5, Butcher:5, Worker Z.:5, "+
                                            "Spitfires α:5, Zangaroo:10, "+
                                            "Polize Offizz:8, Bio Soldier:10,"+
                                            "Zomboy:5, Bodyguarbie:18, Soldier:15, Mafia Bozz:12,"+
                                            "Zombie Mechanic:1,Clone:1");
            case 15:
                return ML(mobNum, "Basher:5, Butcher:5, Worker Z.:6, "+
                                            "Spitfires α:5, Zangaroo:10, "+
                                            "Polize Offizz:8, Bio Soldier:5,"+
                                            "Zomboy:5, Bodyguarbie:10, Soldier:25, Mafia Bozz:10,"+
                                            "Zombie Mechanic:2,Clone:3");
            case 16:
                return ML(mobNum, "Basher:3, Butcher:6, Worker Z.:6, "+
                                            "Spitfires α:5, Zangaroo:5, "+
                                            "Polize Offizz:5, Bio Soldier:10,"+
                                            "Zomboy:15, Bodyguarbie:20, Mafia Bozz:20,"+
                                            "Zombie Mechanic:2,Clone:3,Death Worm:1");

            case 17:
                return ML(mobNum, "Basher:3, Butcher:6, Worker Z.:6, "+
                                            "Spitfires α:5, Zangaroo:5, "+
                                            "Polize Offizz:5, Bio Soldier:10,"+
                                            "Zomboy:15, Bodyguarbie:20, Mafia Bozz:20,"+
                                            "Zombie Mechanic:2,Clone:3,Death Worm:1");
            case 18:
                return ML(mobNum, "Basher:3, Butcher:6, Worker Z.:6, "+
                                            "Spitfires α:5, Zangaroo:5, "+
                                            "Polize Offizz:5, Bio Soldier:10,"+
                                            "Zomboy:15, Bodyguarbie:20, Mafia Bozz:20,"+
                                            "Zombie Mechanic:2,Clone:3,Death Worm:1");
        }
    }
    //elite
    public static void addRareMobs(int tire, MobSpawnList list) {
        // Tiers 0–1 draw a journalist, 2–3 a researcher, 4–5 a doctor, each with an 8% chance and
        // one of two names; any other tier adds nothing.
        switch (tire+1) {
            default:break;
            case 1:case 2:
                if (RandomExt.Float()<0.08f)
                    list.Add(RandomExt.IntRange(1,2)==1?"Journalist":"Zournalist");
                break;
            case 3:case 4:
                if (RandomExt.Float()<0.08f)
                    list.Add(RandomExt.IntRange(1,2)==1?"Researcher":"Rezearcher");
                break;
            case 5:case 6:
                if (RandomExt.Float()<0.08f)
                    list.Add(RandomExt.IntRange(1,2)==1?"Dr. Carl":"Dr. Zarl");
                break;
        }
    }
    private static void swapZombieAlts(MobSpawnList rotation) {
        // The chance grows with LevelIndex: at level 5 each swap uses 0.025 + 0.05 = 0.075. The
        // second swap acts on what the first left.
        rotation.Replace("Zombie", "MRα", 0.025f+0.01f*World.instance.LevelIndex);
        rotation.Replace("Zombie", "MRβ", 0.025f+0.01f*World.instance.LevelIndex);
    }
    /// <summary>
    /// Called for zombie lists before the shuffle; its body does nothing, so the list passes
    /// through unchanged.
    /// </summary>
    private static void altEliteToHordes(int depth, MobSpawnList list) {
    }
    /// <summary>
    /// Although the parameter is named depth, getMobSpawnList passes the tier here; tiers 1, 2 and
    /// any value not listed use the Man/Dog list.
    /// </summary>
    private static MobSpawnList standardHumans(int depth, int num) {
        switch (depth) {
            case 1:
            case 2:
            default:
                return ML(num, "Man:80, Dog:20");
            case 3:
                return ML(num, "Man:80, Dog:14, Nurse:5, Skateboarder:1");
            case 4:
                return ML(num, "Man:20, Dog:39, Nurse:20, Skateboarder:11");
            case 5:
                return ML(num, "Man:15, Dog:20, Nurse:40, Skateboarder:25");
            
            case 6:
                return ML(num, "Man:10,Dog:20, Nurse:40, Skateboarder:25,"+
                                            "Worker:3, No.11:1, No.5:1" );
            case 7:
                return ML(num, "Dog:15, Nurse:20, Skateboarder:10,"+
                                            "Worker:30, No.11:15, No.5:10");
            case 8:
                return ML(num, "Dog:10, Nurse:15, Skateboarder:10,"+
                                            "Worker:30, No.11:20, No.5:15");
            case 9:
                return ML(num, "Dog:15, Nurse:20, Skateboarder:10,"+
                                            "Worker:10, No.11:10, No.5:10,"+
                                            "Police Officer:3, Kangaroo:2");
            case 10:
                return ML(num, "Worker:20, No.11:10, No.5:15,"+
                                            "Police Officer:30, Kangaroo:25");
            case 11:
                return ML(num, "Worker:15, No.11:10, No.5:10,"+
                                            "Police Officer:40, Kangaroo:25");
            case 12:
                return ML(num, "Worker:15, No.11:5, No.5:5,"+
                                            "Police Officer:45, Kangaroo:25,"+
                                            "Cowboy:3, Bodyguard:1, Mafia Boss:1");
            case 13:
                return ML(num, "Police Officer:30, Kangaroo:15,"+
                                            "Cowboy:25, Bodyguard:20, Mafia Boss:10");
            case 14:
                return ML(num, "Police Officer:25, Kangaroo:10,"+
                                            "Cowboy:25, Bodyguard:25, Mafia Boss:15");
            case 15:
                return ML(num, "Police Officer:20, Kangaroo:5,"+
                                            "Cowboy:25, Bodyguard:30, Mafia Boss:15,"+
                                            "Crazy Mechanic:5");
            case 16:
                return ML(num, "Police Officer:10, Kangaroo:5,"+
                                            "Cowboy:25, Bodyguard:30, Mafia Boss:15,"+
                                            "Crazy Mechanic:15");
            case 17:
                return ML(num, "Police Officer:10, Kangaroo:5,"+
                                            "Cowboy:15, Bodyguard:30, Mafia Boss:15,"+
                                            "Crazy Mechanic:25");
            case 18:
                return ML(num, "Police Officer:10, Kangaroo:5,"+
                                            "Cowboy:15, Bodyguard:20, Mafia Boss:25,"+
                                            "Crazy Mechanic:25");
        }
    }
    private static void swapAltsHuman(MobSpawnList rotation) {
        // A fixed 2.5% chance, unlike the zombie swaps, which grow with the level.
        rotation.Replace("Man", "Woman", 0.025f);
    }
    #endregion item drop
    /// <summary>
    /// The drawn index is the item count: grass holds 0, 1, 2 or 3 items with weights 3, 14, 5 and
    /// 1 out of 23, so one item is most likely.
    /// </summary>
    public static int globalItemNumForGrass() {
        float[] chances = new float[]{3,14,5,1};
        return RandomExt.chances(chances);
    }
    /// <summary>
    /// A trashcan holds 1 or 2 items equally often (10 each of 23), 3 items rarely and 0 items
    /// least often.
    /// </summary>
    public static int globalItemNumForTrashcan() {
        float[] chances = new float[]{1,10,10,2};
        return RandomExt.chances(chances);
    }

    /// <summary>
    /// A small chest holds 0 items with weight 7 or 1 item with weight 3.
    /// </summary>
    public static int globalItemNumForSmallChest(){
        float[] chance=new float[]{7,3};
        return RandomExt.chances(chance);
    }
    /// <summary>
    /// A mid chest holds 0, 1 or 2 items with weights 6, 3 and 1.
    /// </summary>
    public static int globalItemNumForMidChest(){
        float[] chance=new float[]{6,3,1};
        return RandomExt.chances(chance);
    }
    /// <summary>
    /// The index is shifted by one, so a big chest is never empty: 1 item at 70%, 2 at 30%.
    /// </summary>
    public static int globalItemNumForBigChest(){
        float[] chance=new float[]{0.7f,0.3f};
        return 1+RandomExt.chances(chance);
    }

    //parse a design description string into specific integer

    public static int parseNumExp(string exp) {
        // Reads an expression of the form N+{w0,w1,...}: with "2+{5,3,2}" the result is 2, 3 or 4
        // with weights 5:3:2. A string with no '+' makes Substring throw.
        int initno = int.Parse(exp.Substring(0, exp.IndexOf('+')));
        int start = exp.IndexOf('{') + 1;
        string list = exp.Substring(start, exp.IndexOf('}') - start);
        string[] strs = list.Split(',');
        float[] chances = new float[strs.Length];
        for (int i = 0; i < chances.Length; i++) {
            // Parsed with the invariant culture, so weights always use '.' as the decimal point
            // whatever the device locale.
            chances[i] = float.Parse(strs[i], System.Globalization.CultureInfo.InvariantCulture);
        }
        return initno+RandomExt.chances(chances);
    }
}

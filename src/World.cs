/* World.cs is the entry point of synchronous update which loops logic of objects in the scene.
 * Each logic object is able to take its designated action(s) on its "turn".
 * The "turn" here in the game is not meant to be the same as turn-based games,
 * which chracters off and react in turns.
 * Intead,
 * "HP empty == character's turn".
 * World object never excutes any action,
 * but let objects on its view execute some action on "turn".
 */

using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Scene controller for one game session. It holds the hero, every registered object, the items on
/// the ground and a per-cell index of them. It builds or loads floors, saves them with ES2, answers
/// spatial queries for pathfinding, fleeing and explosions, and turns mouse or touch input into
/// hero clicks. It passes itself to turnManager.startGame as the delegate and to the Level
/// generation calls as their world argument.
/// </summary>
public class World : MonoBehaviour, TurnMgrDelegate, IGenerator {

	/// <summary>
	/// Static handle to the running World. It is set in Start, not Awake, so other components'
	/// Awake methods still see null.
	/// </summary>
	public static World instance = null;

	// const public ==========
	public const float TileSize = 0.32f;
	public const float TileToWorldFactor = 0.32f;

	// serialize fields =================
	// common
	public GameObject heroPrefab = null;
	public GameObject mobPrefab = null;
	public GameObject tilePrefab = null;
	public GameObject itemPrefab = null;
	public GameObject bulletLiquidPrefab = null;  // used by hero
	public GameObject bulletPistolPrefab = null;  // used by mob
	public GameObject locationHaloPrefab = null;  // used on each location when targeting char
	public GameObject heroBasePrefab = null;

	// UI
	public GameObject mobHUDPrefab = null;
	public GameObject heroHUDPrefab = null;
	public GameObject humanBloodPrefab = null;
	public GameObject plantBloodPrefab = null;
	public GameObject machineBloodPrefab = null;
	public GameObject[] bloodAnimPrefabs = null;

	// esc prefabs ===============
	[System.NonSerialized]
	public GameObject beerLiquidPooledECSPrefab = null;
	/// <summary>
	/// The four liquid prefab fields are not serialized. createAndPoolECSActors loads each one from
	/// Resources/Prefabs/Actors during Start and registers a TrashMan recycle bin for it, so
	/// createPooledLiquidECS1 can reuse instances.
	/// </summary>
	[System.NonSerialized]
	public GameObject badBeerLiquidPooledECSPrefab = null;
	[System.NonSerialized]
	public GameObject stoutJuiceLiquidPooledECSPrefab = null;
	[System.NonSerialized]
	public GameObject iceBeerLiquidPooledECSPrefab = null;
	/// <summary>
	/// Instantiated by createDamageableObjFoodECS when a thrown Brain lands on a cell with no other
	/// actor.
	/// </summary>
	public GameObject brainsOnGroundECSPrefab = null;
	public GameObject fleshECSPrefab = null;
	public SoulParticles soulParticles = null;


	// private ==========
	// scene object
	private GameObject levelGO = null;

	// properties
	private int depth = 0;
	/// <summary>
	/// depth is 0 before any floor exists. descend and newLevel raise it to 1 for the first floor,
	/// ascend lowers it, and continueGame restores it from the saved currentDepth key.
	/// </summary>
	public int Depth {
		get { return depth; }
	}
	/// <summary>
	/// Zero-based index into Design's per-level tables, e.g. Depth 3 gives index 2. It is only
	/// meaningful once Depth is at least 1.
	/// </summary>
	public int LevelIndex { get { return depth - 1; } }

	// core components
	private Level level = null;
	// all objects in the scene. each LevelCell has a reference to this list
	private List<BaseObject>[] objectsArray = null;

	// all objects in the scene
	private List<BaseObject> allBaseObjects = new List<BaseObject>();
	/// <summary>
	/// Characters are kept both in allBaseObjects and in allChars. addObject and
	/// removeObjectByEvent update the two lists together.
	/// </summary>
	private List<Character> allChars = new List<Character>();
	/// <summary>
	/// onItemThrowToCell adds an item here the first time it lands, and removeItem takes it out.
	/// saveGame writes this list and loadGame rebuilds it.
	/// </summary>
	protected List<Item> allItemsOnGround = new List<Item>();
	// separate Hero and Pet objects from arrays above for faster processing
	protected Hero hero = null;
	//Hero for expedition that accompny with Hero
	protected Pet heroBase=null;
	/// <summary>
	/// Added as a component in Start rather than assigned in the inspector.
	/// </summary>
	public LevelItemGenerator itemGenerator = null;
	public TurnMgr turnManager = null;

	/// <summary>
	/// World time of the last timed spawn check. The timed spawners act only once the world clock
	/// is more than 5000 past it. resetScene sets it to 0, and it is written to and read from the
	/// level save.
	/// </summary>
	private int spawnMobTime = 0;

	public QuestSystem.QuestManager QuestMgr;
	public DialogManager DialogueMgr;

	// handled by FieldOfView
	private bool[] visible;
	/// <summary>
	/// visible mirrors the hero's field of view per cell and is written by observe. passable is a
	/// scratch buffer that every findPath and flee call overwrites, so Passable(cell) reports the
	/// last query's result. resetScene sizes both to the level length.
	/// </summary>
	private bool[] passable;

	// handled by WarFog
	private WarFog fog;

	// UI
	public GameObject mainCamera = null;
	public BagUI bagUI;
	public HeroStaticsUI heroStaticsUI;
	public UI ui;
	public Effects effects;

	// debugs
	public bool enableDrawFieldViewDebug = false;

	// group visual scene obj
	private GameObject sceneMobsGroup;
	/// <summary>
	/// Empty GameObjects created in Start only as hierarchy parents. The spawn helpers reparent
	/// mobs, ground items, damageable objects, chests and pooled liquids under them.
	/// </summary>
	private GameObject sceneItemsOnGroundGroup;
	private GameObject destroyableObjsGoup;
	private GameObject chestsGroup;
	private GameObject pooledObjsGroup;

	// static
	public static bool touchOnUI = false;

	void Awake() {
		// Subscribing to the static BaseObject.WillDestroy event lets each destroyed object leave
		// the lists, the turn manager and the cell index. OnDestroy unsubscribes, so a World from
		// a previous scene is no longer called.
		BaseObject.WillDestroy += removeObjectByEvent;
	}

	void OnDestroy() {
		BaseObject.WillDestroy -= removeObjectByEvent;
	}

	void Start() {
		// Order of start-up: the grouping parents and liquid pools come first, then Design and
		// GameLogic are initialised, then the item generator, the hero and the dialogue manager.
		// Only after that is a floor built. A new game starts from depth 0 so that descend
		// generates floor 1; otherwise the profile named by profilePostfix is restored.
		instance = this;

		// create group for scene obj
		sceneMobsGroup = new GameObject();
		sceneMobsGroup.name = "Mobs";
		sceneItemsOnGroundGroup = new GameObject();
		sceneItemsOnGroundGroup.name = "Items On Ground";
		destroyableObjsGoup = new GameObject();
		destroyableObjsGoup.name = "Destroyable Objs";
		chestsGroup = new GameObject();
		chestsGroup.name = "Chests";
		pooledObjsGroup = new GameObject();
		pooledObjsGroup.name = "Pooled Objs";

		createAndPoolECSActors();

		Design design = Design.Instance;
		design.init();

		GameLogic gl = GameLogic.Instance;
		gl.initAll();

		itemGenerator = gameObject.AddComponent<LevelItemGenerator>();
        
		// create hero obj
		createHeroObj();
        DialogueMgr.Init();
        if (GameLogic.Instance.IsNewGame)
        {
            // game start
            depth = 0;
            // descend sees Depth 0, resets special rooms instead of saving, and then generates or
            // loads floor 1.
            descend();
        }
        else
        {
            continueGame(GameLogic.Instance.profilePostfix);
        }
	}

	/// <summary>
	/// Clears the world for a level of levelLength cells: the visibility and pathing buffers, the
	/// ObjRef table, every object except the hero, the per-cell lists, the ground items, the turn
	/// manager and the spawn timer. The hero's GameObject survives but drops out of allBaseObjects,
	/// so it has to be registered again, as resetHero does.
	/// </summary>
	public void resetScene(int levelLength) {
		visible = new bool[levelLength];
		visible.Fill(false);
		passable = new bool[levelLength];
		passable.Fill(false);
		ObjRef.ClearAllRefs();
		// destroy visual objs except Hero
		foreach (BaseObject obj in allBaseObjects) {
			// The Hero is skipped so that the single hero instance persists from floor to floor.
			if (!(obj is Hero)) {
				Destroy(obj.gameObject);
			}
		}
		allBaseObjects.Clear();
		allChars.Clear();
		// One list per cell, indexed by cell number, so each cell's occupants can be read without
		// scanning every object.
		objectsArray = new List<BaseObject>[levelLength];
		for (int i = 0; i < levelLength; ++i) {
			objectsArray[i] = new List<BaseObject>();
		}

		// Items
		foreach (Item item in allItemsOnGround) {
			Destroy(item.gameObject);
		}
		allItemsOnGround.Clear();

		turnManager.reset();

		spawnMobTime = 0;
	}

	/// <summary>
	/// Places the hero on a floor it has just entered: it moves the hero to heroPos, registers it
	/// through addObject (which also adds it to the turn manager), then sets its time to -1.
	/// </summary>
	private void resetHero(int heroPos) {
		hero.setAndMoveToPos(heroPos);
		addObject(hero);
		hero.setTime(-1);
	}

	/// <summary>
	/// Generates a new floor one deeper. The order matters: the item generator is primed before
	/// level.create, the hero is placed before mobs and items spawn, grass is cut and dialogues are
	/// assigned once all spawns exist, and level.materialize runs after all of that. The level type
	/// is always OldHouseLevel here.
	/// </summary>
	private void newLevel() {
        depth++;
        System.Type nextLevel = typeof (RogueLevel.OldHouseLevel);

        // create level
        createLevelObj(nextLevel);
		// must call before level.create(), because item generator will spawn items when level is creating
		itemGenerator.startAddingGlobalDroppers(LevelIndex);
		level.create(this);

		// reset hero pos
		resetHero(level.entrance);

		// spawn items and mobs
		level.createMobs(this);
		level.createItems(this);

		// debug
		debugAddMobsNItems();

		// Turns high grass into small grass under each spawned object and ground item.
		cutHighGrassForMobsAndItems();

		createDialoguesForMobs();

		level.materialize();

		// The starting loadout and the Bloodlust skill are handed out only on the first floor.
		if (Depth == 1) {
			createHeroItemsAndSkills();
		}

		// save game for TIRE mode
		if (GameLogic.Instance.gameMode == GameMode.Simple && (Depth % Design.LevelPerTire == 1)) {
			simpleModeSaveGameForTire();
		}
        GLog.clear();

		GLog.i("You entered level " + Depth);

	}

	/// <summary>
	/// Builds the opening loadout from GameLogic.assistType. Every path ends by equipping one item,
	/// a Beer Bottle unless the Weapons assist swaps it for a Cleaver, then adds the Bloodlust
	/// skill and gives the hero an ID. Extra items go straight into the hero's bag through
	/// createItemInCharBag.
	/// </summary>
	private void createHeroItemsAndSkills() {
		string equipmentName = "Beer Bottle";
		switch (GameLogic.Instance.assistType) {
			case AssistType.None: // pass, give a beer bottle.
				break;
			case AssistType.Weapons: // equip a cleaver and give some weapons
				equipmentName = "Cleaver";

				// Weapons assist: a random count of extra weapons, each drawn by
				// LevelItemGenerator.dropWeapon with the current tier passed twice and the next
				// tier once.
				int cleaverNum = RandomExt.IntRange(2, 5);
				for (int i = 0; i < cleaverNum; ++i) {
					int tire = Design.CurrentTire();
					string cleaverName = LevelItemGenerator.dropWeapon(tire, tire, tire + 1);
					createItemInCharBag(cleaverName, hero);
				}
				break;
			case AssistType.Items: // health potions + powerup potions + antiserums
                // Items assist: health potions from the current tier's list, then powerup potions
                // and antiserums. The counts for the later two start at 0 and may come out as
                // zero. Each stack gets an amount from IntRange(1, 2).
                int num = RandomExt.IntRange(2, 4);
                for (int i = 0; i < num; ++i)
                {
                    int tire = Design.CurrentTire();
                    string potionName = LevelItemGenerator.healthPotionsPerTire[tire].dropOne(1.0f);
                    createItemInCharBag(potionName, hero, RandomExt.IntRange(1, 2));
                }

                num =RandomExt.IntRange (0, 2);
                for (int i = 0; i < num; ++i)
                {
                    int tire = Design.CurrentTire();
                    string potionName = LevelItemGenerator.dropPowerupPotion(tire);
                    createItemInCharBag(potionName, hero, RandomExt.IntRange(1, 2));
                }

                num = RandomExt.IntRange(0, 2);
                for (int i = 0; i < num; ++i)
                {
                    int tire = Design.CurrentTire();
                    // Even split between the two antiserum names.
                    string potionName = RandomExt.Float() < 0.5f ? "Antiserum" : "Small Antiserum";
                    createItemInCharBag(potionName, hero,RandomExt.IntRange(1,2));
                }

                break;
		}

		// create equipment
		Equipment eq = initItem(equipmentName, 1) as Equipment;
        eq.Create(null);
		eq.onPickup(hero);
		hero.changeEquipment(eq, false);

		// create skill
		SkillBloodlust skill = new SkillBloodlust();
		skill.setup(hero);
		hero.addSkill(skill);

        hero.CreateID();
	}

	private void cutHighGrassForMobsAndItems() {
		foreach (BaseObject obj in allBaseObjects) {
			// level.map is indexed by the same cell number that getPos returns.
			LevelCell cell = level.map[obj.getPos()];
			if (cell.type == Tiles.HighGrass) {
				setLevelCellType(cell, Tiles.SmallGrass);
			}
		}
		foreach (Item item in allItemsOnGround) {
			LevelCell cell = level.map[item.getPos()];
			if (cell.type == Tiles.HighGrass) {
				setLevelCellType(cell, Tiles.SmallGrass);
			}
		}
	}


	/// <summary>
	/// Instantiates the hero prefab once per scene. resetScene never destroys it, so the same Hero
	/// object carries over between floors.
	/// </summary>
	private void createHeroObj() {
		GameObject player = Instantiate(heroPrefab);
		hero = player.GetComponent<Hero>();
	}

	/// <summary>
	/// Swaps the level GameObject for a new one that carries a component of levelType. levelType
	/// must derive from Level, or the cast leaves level null. Unity defers Destroy, so the old
	/// cells stay until the end of the frame while the new level is already referenced.
	/// </summary>
	private void createLevelObj(System.Type levelType) {
		Destroy(levelGO);
		levelGO = new GameObject();
		levelGO.name = "level";

		// add a level component
		level = levelGO.AddComponent(levelType) as Level;
		level.setWorld(this);
	}

	/// <summary>
	/// Last step after a floor is generated or loaded. It sizes PathFinder to the map, rebuilds
	/// objectsArray from the object lists, sets up the fog, starts the turn loop with this World as
	/// delegate, snaps the camera to the hero and computes the first field of view. It reads level,
	/// hero and the lists, so it must follow loadGame or newLevel.
	/// </summary>
	private void readyToPlay() {
		// inits
		PathFinder.init(level.width(), level.height());
		loadObjectsPosition();

		// setup fog
		fog = GetComponent<WarFog>();
		fog.init(level.width(), level.height());
		fog.updateVisibility(visible, level.map);

		// start turn logic
		turnManager.startGame(this);

		// set main camera
		if (hero) {
			mainCamera.GetComponent<CameraFollowChar>().SetTarget(hero.transform);
			// The camera keeps its own z, so only x and y jump to the hero.
			mainCamera.transform.position = new Vector3(hero.transform.position.x, hero.transform.position.y, mainCamera.transform.position.z);
		}

		observe();

		debugDrawFieldView(true);

		// UI
		ui.updateFloorText(World.instance.Depth);
	}

	//  hero.pos should not be stairs when i call decend
    public void descend()
	{
        // Moves one floor down. At Depth 0 a new run begins, so special rooms are reset instead of
        // saving; otherwise the current floor is first saved to its level file. If the stored
        // deepest depth is greater than the current one, the next floor already exists on disk and
        // is loaded with the hero at its entrance. If not, a new floor is generated, or the win
        // screen is shown when depth equals Design.TotalLevel.
        SingletonMonoBehaviour<AudioManager>.Instance.StopBGM();
		// save 
		if (Depth > 0)
		{
			saveGame();
		}
        else
        {
            RogueLevel.SpecialRoom.initForRun();
        }

        // judge if we should load a deeper level to play
        bool loadingLevel = false;
        // Example: at depth 2 with deepest 4 stored, depth becomes 3 and level3.txt is loaded.
        // With deepest 2 stored, floor 3 is generated instead.
        if (ES2.Exists("deepest"))
        {
            int deepestLevel = ES2.Load<int>("deepest");
            if (deepestLevel > Depth)
            {
                loadingLevel = true;
            }
        }
        if (loadingLevel)
        {
            depth++;
            // loadGame builds its file name from Depth, so depth must be raised first.
            loadGame();
            resetHero(level.entrance);
            // Turn times are reset because the loaded floor's saved times come from an earlier
            // visit.
            turnManager.resetAllTime();
        }
        else
        {
            if (depth == Design.TotalLevel)
            {
                GLog.p("You Win!");
                ui.showGameWin();
                return;
            }
            else
            {
                newLevel();
                SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("decend_HitsLong");
            }
        }
		// The deepest key is raised here but never lowered. currentDepth always names the floor
		// just entered, and continueGame reads that key.
		if (ES2.Exists("deepest"))
		{
			int deepestLevel = ES2.Load<int>("deepest");
			if (Depth > deepestLevel)
			{
				ES2.Save<int>(Depth, "deepest");
			}
		}
		else
		{
			ES2.Save<int>(Depth, "deepest");
		}
		ES2.Save<int>(Depth, "currentDepth");
		
        readyToPlay();
        // readyToPlay runs for loaded and generated floors alike. The intro bubble and floor text
        // appear only on freshly generated floors.
        if (!loadingLevel)
        {
            // The intro id is LEVEL_INTRO_ID plus the zero-based floor index, so floor 1 uses
            // LEVEL_INTRO_ID itself.
            StartCoroutine(showIntroSpeakBubble(Design.LEVEL_INTRO_ID + (Depth - 1)));
            ui.showLevelIntroText(LevelIndex);
        }
	}

    /// <summary>
    /// Coroutine that waits 3 seconds of scaled time, then asks the dialogue manager for a dialogue
    /// with introId and shows it as a 3-second bubble over the hero. Nothing is shown when no
    /// dialogue is returned.
    /// </summary>
    public IEnumerator showIntroSpeakBubble(int introId) {
        yield return new WaitForSeconds(3f);

        Dialogue d = DialogueMgr.createDialogue(null, introId);
        if(d!=null){
            ui.showDialogueBubble(hero, d.DialogueID, 3f ,true);
        }
    }
    void OnApplicationQuit()
    {
    }
    void OnApplicationPause(bool pauseStatus)
    {
        // Saves only when the application goes to pause; resuming does nothing. saveGame itself
        // writes nothing when there is no living hero.
        if(pauseStatus)
        saveGame();
    }
	/// <summary>
	/// Moves one floor up only when the hero is below floor 1 and the floor above has a level file.
	/// The current floor is saved, depth is lowered, the floor above is loaded and the hero is
	/// placed at its exit. The deepest key is not touched.
	/// </summary>
	public void ascend() {
		if (Depth <= 1 || !ES2.Exists("level" + (Depth - 1) + ".txt")) {
			GLog.i("You are at top level.");
			return;
		}
		SingletonMonoBehaviour<AudioManager>.Instance.StopBGM();

		// save
		saveGame();

		depth--;
		loadGame();
		ES2.Save<int>(Depth, "currentDepth");

        resetHero(level.exit);
		turnManager.resetAllTime();
		readyToPlay();
	}

	public void continueGame(string profilePostfix) {
        // Restores a saved run for the profile suffix. depth comes from currentDepth plus the
        // suffix when that key exists, otherwise it keeps its current value. Then the level file
        // for that depth is read, then the hero file, which re-registers the hero, then
        // readyToPlay runs.
        if (ES2.Exists("currentDepth" + profilePostfix))
        {
            depth = ES2.Load<int>("currentDepth" + profilePostfix);
        }
        loadGame(profilePostfix);
        loadHero(profilePostfix);
        readyToPlay();
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("decend_HitsLong");

    }

	public void fallDescend() {
		// Descends normally, then replaces the entrance placement with a random respawn cell on
		// the new floor.
		descend();
		hero.setAndMoveToPos(level.randomRespawnCell(this));
	}

    void saveDialoguesAndQuests(string profilePostfix)
    {
        // Dialogue and quest state share one file, dialogue first. loadDialoguesAndQuests reads in
        // the same order and clears each manager before loading it.
        using (ES2Writer writer = ES2Writer.Create("d_n_q.txt"+profilePostfix))
        {
            DialogueMgr.save(writer);
            QuestMgr.save(writer);
            writer.Save(false);
        }
    }

    void loadDialoguesAndQuests(string profilePostfix)
    {
        using (ES2Reader reader = ES2Reader.Create("d_n_q.txt"+profilePostfix))
        {
            DialogueMgr.clearAll();
            DialogueMgr.load(reader);

            QuestMgr.clearAll();
            QuestMgr.load(reader);
        }
    }

    void saveHero(string profilePostfix)
    {
        // The hero file holds the hero's level as an int, then the hero data, then the
        // special-room state. loadHero reads the int and discards it so the rest of the reads line
        // up.
        using (ES2Writer writer = ES2Writer.Create("hero.txt"+profilePostfix))
        {
            writer.Write<int>(hero.getLevel());
            hero.save(writer);

            RogueLevel.SpecialRoom.saveSpecialRooms(writer);

            writer.Save(false);
        }
    }

    void loadHero(string profilePostfix)
    {
        using (ES2Reader reader = ES2Reader.Create("hero.txt"+profilePostfix))
        {
            reader.Read<int>();
            hero.load(reader);
            // isLoading true keeps the hero's saved turn time when it re-enters the turn manager.
            addObject(hero, true);

            RogueLevel.SpecialRoom.loadSpecialRooms(reader);
        }
    }

    // save and load game
    public void saveGame(string profilePostfix = "")
    {
        // No save is written while the hero is missing or dead.
        if (hero==null ||hero.isDead()) return;

        saveHero(profilePostfix);
        ES2.Save<int>(Depth, "currentDepth" + profilePostfix);

        // Level file layout: the level type name, the level data, the count of non-hero objects,
        // then for each object its type name, GameObject name, prefab name and data. After that
        // come the ground item count with each item's name and data, then the turn manager,
        // spawnMobTime, the item generator and the log. loadGame reads the fields in exactly this
        // order, so a change here must be mirrored there.
        using (ES2Writer writer = ES2Writer.Create("level" + depth + ".txt" + profilePostfix))
        {
            writer.Write<string>(level.GetType().AssemblyQualifiedName);
            level.save(writer);

            // number of objects
            int num = 0;
            // The Hero is skipped in both the count and the records, so the count matches the
            // records that follow. The hero has its own file.
            foreach (BaseObject obj in allBaseObjects)
            {
                if (obj is Hero) continue;
                num++;
            }
            writer.Write<int>(num);
            // actors
            foreach (BaseObject obj in allBaseObjects)
            {
                if (obj is Hero) continue;
                // write obj type. it is used in loadGame
                writer.Write<string>(obj.GetType().Name);

                writer.Write<string>(obj.name);
                writer.Write<string>(obj.getPrefabName());
                obj.save(writer);
            }

            // items
            writer.Write<int>(allItemsOnGround.Count);
            foreach (Item item in allItemsOnGround)
            {
                writer.Write<string>(item.name);
                item.save(writer);
            }

            turnManager.save(writer);
            writer.Write<int>(spawnMobTime);


            // level item generator data
            itemGenerator.save(writer);

            GLog.save(writer);
            writer.Save(false);
        }

        saveDialoguesAndQuests(profilePostfix);

        GLog.p("game saved");
    }

    void loadGame(string profilePostfix =  "")
    {
        // Rebuilds the floor at Depth from its level file. The Level component type is recovered
        // from its assembly-qualified name, and the lists and cell index are recreated for
        // level.length() cells. Actors and items are read back before the turn, spawn timer,
        // generator and log state.
        using (ES2Reader reader = ES2Reader.Create("level" + Depth + ".txt"+profilePostfix))
        {

            // level type
            string levelTypeString = reader.Read<string>();
            System.Type levelType = System.Type.GetType(levelTypeString);
            // level object
            // clear
            createLevelObj(levelType);
            level.load(reader);

            if (allBaseObjects == null) allBaseObjects = new List<BaseObject>();
            allBaseObjects.Clear();
            allChars.Clear();
            objectsArray = new List<BaseObject>[level.length()];
            for (int i = 0; i < level.length(); ++i)
            {
                objectsArray[i] = new List<BaseObject>();
            }
            // actors
            int actorNum = reader.Read<int>();
            for (int i = 0; i < actorNum; ++i)
            {
                // create actors by type
                string actorType = reader.Read<string>();
                string objName = reader.Read<string>();
                string prefabName = reader.Read<string>();

                Debug.Log("-----"+actorType);

                // Actors saved with a prefab name are re-instantiated from
                // Resources/Prefabs/Actors. Those without one are rebuilt as mobs from their saved
                // GameObject name through createEmptyMob.
                if (prefabName != null && prefabName != string.Empty)
                {
                    GameObject pf = Resources.Load(Path.Combine(Path.Combine("Prefabs", "Actors"), prefabName)) as GameObject;
                    BaseObject actor = Instantiate<GameObject>(pf).GetComponent<BaseObject>();
                    actor.SetPrefabName(prefabName);
                    actor.load(reader);

                    // isLoading true keeps each actor's saved turn time.
                    addObject(actor, true);
                }
                else
                {
                    if (actorType == typeof(Hero).Name) continue;
                    // Mob
                    Mob mob = createEmptyMob(objName);
                    if (mob)
                    {
                        mob.load(reader); 
                        addObject(mob, true);
                    }
                    else
                    {
                        Debug.LogError("unhandled actor type when loading: "+actorType);
                    }
                }

            }

            // items on ground
            allItemsOnGround = new List<Item>();
            int itemNum = reader.Read<int>();

            for (int i = 0; i < itemNum; ++i)
            {
                string itemName = reader.Read<string>();
                // Items are rebuilt from their design and their saved data, then dropped at their
                // saved position. Unlike createItemInCell, Create is not called, because the
                // item's state comes from the save.
                Item item = initItem(itemName, 1);
                item.load(reader);
                item.drop(item.getPos(),false,false);
            }

            turnManager.load(reader);
			spawnMobTime = reader.Read<int>();
            // level item generator data
            itemGenerator.load(reader);
			GLog.load(reader);
        }

        loadDialoguesAndQuests(profilePostfix);
    }

	private void simpleModeSaveGameForTire() {
		// Simple-mode checkpoint: it writes the deepest.simple and currentDepth.simple keys and a
		// full save under the .simple suffix. restartFromCheckpoint later resumes from that
		// suffix.
		ES2.Save<int>(Depth, "deepest.simple");
		ES2.Save<int>(Depth, "currentDepth.simple");
		saveGame(".simple");
	}


	// level generation adjust ============
	public float[] standardRoomChances() {
		// These generator answers index Design's per-level tables by LevelIndex, so they assume
		// Depth is at least 1 and within the table size.
		return Design.standardRoomChances[LevelIndex];
	}
	public float[] connectionRoomChances() {
		return Design.connectionRoomChances[LevelIndex];
	}
	public int mobNumToSpawn() {
		return Design.mobNumToSpawn(Depth);
	}
	public int zombieCampChance() {
		return Design.zombieCampChance[LevelIndex];
	}
	public int humanCampChance() {
		// Complement of the zombie chance, e.g. a zombie chance of 30 gives 70.
		return 100 - Design.zombieCampChance[LevelIndex];
	}
	public Mob spawnMob(int cell, Camp camp) {
		// use Mob camp as mob only
		MobSpawnList mobSpawnList = null;
		// Only the Zombie and Human camps spawn; any other camp returns null.
		if (camp == Camp.Zombie) {
			mobSpawnList = Design.getMobSpawnList(Depth, camp);
		} else if (camp == Camp.Human) {
			mobSpawnList = Design.getMobSpawnList(Depth, camp);
		} else {
			return null;
		}
		try {
		// The mob name comes from the depth's spawn list. Exceptions while building the mob are
		// logged and turned into a null result.
		Mob mob = createMob(mobSpawnList.spawnOne(), cell);
			if (mob) {
                // make all mobs regular rarity by default
                mob.rarity = Mob.Rarity.Regular;
			}
			return mob;
        } catch (System.Exception e) {
			Debug.Log(e);
			return null;
		}
	}

    public bool useLinearBuilder() {
        // The linear builder is forced on every floor whose LevelIndex % LevelPerTire is 2, which
        // is the third floor of each tier. On other floors it is chosen half the time.
        if (LevelIndex % Design.LevelPerTire == 2)
            return true;
        return RandomExt.Float() < 0.5f;
    }

	// debug =========
	private void debugAddMobsNItems() {
    }

	public void debugMoveHero() {
		// Teleports the hero to the exit and recomputes the field of view.
		hero.setAndMoveToPos(level.exit);
		observe();
		debugDrawFieldView(true);
	}
	public void debugGotoNextLevel() {
		UI.ClickBlockCount = 0;
		descend();
	}
	public void debugKillMob() {
		// Kills only the first Mob found in allChars, crediting the hero. In 35% of cases it also
		// creates a small gold drop that the hero picks up at once.
		for (int i = 0; i < allChars.Count; ++i) {
			if (allChars[i] is Mob) {
				Character mob = allChars[i];
				mob.die(hero);

				if (UnityEngine.Random.Range(0, 1f) < 0.35f) {
					Gold gold = createItemInCell("Gold", mob.getPos()) as Gold;
					gold.setAmountType(mob, Gold.AmountType.small);
					gold.dropAround(hero.getPos(), false, playAnim: true);
					hero.pickUpPowerup(gold);
				}

				break;
			}
		}
	}
	public void debugHeroLevelUp() {
		hero.debugLevelUp();
	}
	public void debugHeroLevelDown() {
		hero.debugLevelDown();
	}
	public void debugHeroLevelUp5() {
		for (int i = 0; i < 5; i++) {
			hero.debugLevelUp();
		}
	}
	public void debugHeroLevelDown5() {
		for (int i = 0; i < 5; ++i) {
			hero.debugLevelDown();
		}
	}
	public void debugHeroAddGold() {
		hero.addGold(1000);
	}
	public void debugDrawFieldView(bool isHero = true) {
		// Tints every cell in the current field of view green, or red when isHero is false, and
		// resets all other cells to white. It runs only when enableDrawFieldViewDebug is set.
		if (!enableDrawFieldViewDebug) return;
		Color color = isHero ? Color.green : Color.red;
		for (int i = 0; i < level.length(); ++i) {
			if (level.map[i].fieldOfView) {
				level.map[i].GetComponent<SpriteRenderer>().color = color;

			} else {
				level.map[i].GetComponent<SpriteRenderer>().color = Color.white;
			}
		}
	}

	public void toMenu() {
		UnityEngine.SceneManagement.SceneManager.LoadScene("menu");
    }
    public void saveAndToMenu()
    {
        // Saves under the default profile before leaving for the menu scene.
        saveGame();
        UnityEngine.SceneManagement.SceneManager.LoadScene("menu");
    }
	public void restart(AssistType assistType) {
        // Starts a new run through the loading scene, which is pointed at the game scene. The
        // assist type stored here decides the floor-1 loadout in createHeroItemsAndSkills.
        GameLogic.Instance.IsNewGame = true;
		// use loading scene
		GameLogic.Instance.assistType = assistType;
		LoadingScene.targetSceneName = "game";
		UnityEngine.SceneManagement.SceneManager.LoadScene("loading");
	}
    public void restartFromCheckpoint()
    {
        // Reloads the game scene as a continued run on the .simple profile, so Start calls
        // continueGame with that suffix and resumes from the last tier checkpoint.
        SingletonMonoBehaviour<AudioManager>.Instance.StopBGM();
        GameLogic.Instance.IsNewGame = false;
        GameLogic.Instance.profilePostfix = ".simple";
        // use loading scene
        LoadingScene.targetSceneName = "game";
        UnityEngine.SceneManagement.SceneManager.LoadScene("loading");
    }
	// public
	public Mob createMob(string mobName, int cell, bool hasEffect = false) {
		// Builds a mob by design name and gives it an ID. It registers the mob before moving it to
		// the cell, fills its bag from its drop list, and adds one global dropper count per mob to
		// the item generator using the big-chest category chances. Returns null when the name has
		// no mob design.
		Mob mob = createEmptyMob(mobName);
		if (mob) {
            mob.CreateID();
			addObject(mob);

			mob.setAndMoveToPos(cell);

            mob.createBagItemsFromDropList();
            itemGenerator.addTotalDropperNum(LevelItemGenerator.ContainerCategoryChances[(int)ItemContainerType.BigChest], Design.GlobalItemDropPerMob);

			if (hasEffect) {
				effects.smoke(mob.transform.position);
			}
		}
		return mob;
	}
	/// <summary>
	/// Creates an unplaced mob under the Mobs group. Mob.addMobComponent may attach a specialised
	/// class for the name; if it returns null, a design with a non-empty bullet gets RangedMob and
	/// any other design gets plain Mob. Unknown names and non-mob designs return null before
	/// anything is instantiated.
	/// </summary>
	private Mob createEmptyMob(string mobName) {
		ActorDesign actorDesign = Design.Instance.getActorDesign(mobName);
		if (actorDesign == null) {
			return null;
		}
		if (actorDesign is MobDesign) {
			GameObject go = Instantiate(mobPrefab);
			go.transform.SetParent(sceneMobsGroup.transform);
			Mob mob = Mob.addMobComponent(go, actorDesign.name);
			if (mob == null) {
                if ((actorDesign as MobDesign).bullet != null && (actorDesign as MobDesign).bullet != string.Empty)
					mob = go.AddComponent<RangedMob>();
				else
					mob = go.AddComponent<Mob>();
			}
			if (mob != null && mob.initDesign(actorDesign)) {
			}
			return mob;
		} 
		return null;
	}
	public void spawnMobsByTime() {
		// Called from onAdvanceWorldTime each time world time moves on. It restarts the interval
		// once more than 5000 time units have passed since spawnMobTime.
		if (turnManager.getWorldTime() - spawnMobTime > 5000) {
			spawnMobTime = turnManager.getWorldTime();
			if (turnManager.getUnitCount() < Design.MIN_MOBS_TO_RESPAWN_MORE) {
			}
		}
	}
	public void spawnTowerDefenseMobs() {
		// Uses the same 5000-unit interval. When the turn manager holds fewer than 5 units, a
		// Zombie appears in smoke on a random respawn cell and switches to TowerDefense AI.
		if (turnManager.getWorldTime() - spawnMobTime > 5000) {
			spawnMobTime = turnManager.getWorldTime();
			if (turnManager.getUnitCount() < 5) {
				Mob mob = createMob("Zombie", level.randomRespawnCell(this), hasEffect:true);
                mob.state = MobAiState.TowerDefense;
			}
		}
	}


	/// <summary>
	/// Hands out dialogues and quests after a floor is generated. Mobs with name type c are
	/// skipped, and only names on this depth's spawn list for the mob's camp qualify. Worker-type
	/// mobs get dialogue 1008 directly, and the rest are split by camp so that a share of each list
	/// can receive random quests. Finally two specific named characters, when present, receive
	/// quest 1007.
	/// </summary>
	public void createDialoguesForMobs() {

        // add a random dialogue and quest target
        MobSpawnList humanList = Design.getMobSpawnList(Depth, Camp.Human);
        MobSpawnList zombieList = Design.getMobSpawnList(Depth, Camp.Zombie);

        List<Mob> humanMobList = new List<Mob>();
        List<Mob> zombieMobList = new List<Mob>();

        foreach (Character c in allChars) {
            if (c is Mob == false) continue;
            Mob m = c as Mob;

            if(((MobDesign)m.DesignData).nameType=="c") continue;

            if (m.Camp == Camp.Human && humanList.Contains(m.name)) {
                if (m.name == "Worker") {
                    tryAssignDialogue(m, 1008);
                } else {
                    humanMobList.Add(m);
                }
            } else if (m.Camp == Camp.Zombie && zombieList.Contains(m.name)) {
                if (m.name == "Worker Z.") {
                    tryAssignDialogue(m, 1008);
                } else {
                    zombieMobList.Add(m);
                }
            }
        }

        // Each camp's share uses the opposite camp's chance. For example, 7 eligible humans with a
        // zombie chance of 30 give round(2.1) = 2 human quest givers.
        int humanDialogueNum = Mathf.RoundToInt (humanMobList.Count * (zombieCampChance()/100f));
        int zombieDialogueNum = Mathf.RoundToInt(zombieMobList.Count * (humanCampChance()/100f));
        Debug.Log("Try to assign dialogues for mobs:" + humanDialogueNum + "/" + zombieDialogueNum);
		humanMobList.shuffle();
		// Each chosen mob gets up to 10 random attempts, because some dialogue ids fail when their
		// conditions are not met. The loop also stops at the end of the list.
		for (int i = 0; i < humanDialogueNum && i < humanMobList.Count; ++i) {
			bool success = false;
			int count = 10;
			while ( ! success && count-- > 0) {
				success = tryAssignRandomQuest(humanMobList[i]);
			}
		}
        zombieMobList.shuffle();
        for (int i = 0; i < zombieDialogueNum && i < zombieMobList.Count; ++i) {
            bool success = false;
            int count = 10;
            while (!success && count-- > 0) {
                success = tryAssignRandomQuest(zombieMobList[i]);
            }
        }

        Character climan = World.instance.findCharByName("Climan");
        if(climan){
            assignQuest1007(climan as Mob);
        }
        Character satoruZata = World.instance.findCharByName("Satoru Zata");
        if (satoruZata)
        {
            assignQuest1007(satoruZata as Mob);
        }
    }

    public bool tryAssignRandomQuest(Mob m) {
        // Tries one dialogue id drawn from RandomExt.IntRange(1003, 1008); the caller retries when
        // this returns false.
        int dialogueID = RandomExt.IntRange(1003, 1008);
        return tryAssignDialogue(m, dialogueID);
    }

    /// <summary>
    /// Returns false at once for name type c. It returns true with no change when the mob already
    /// holds a valid dialogue reference, which ends the caller's retries. Among the other ids, 1004
    /// needs bag items, 1005 and 1006 need a mob of another, non-neutral camp, 1007 needs a
    /// RegularLevel with the mob in the minority camp, and 1008 always succeeds.
    /// </summary>
    private bool tryAssignDialogue(Mob m, int dialogueDesignID) {
        bool success = false;

        // npcs
        MobDesign mDesign = (MobDesign)m.DesignData;
        if(mDesign.nameType=="c"){
            // return "don't break tryAssignRandomQuest loop"
            return false;
        }

        if (ObjRef.IsIdValid(m.DialogueID)) { return true; }

        switch (dialogueDesignID) {
            case 1003:
                m.assignDialogue(dialogueDesignID);
                break;
            case 1004:
                if (m.getBagItems().Count > 0) {
                    m.assignDialogue(dialogueDesignID);
                    success = true;
                }
                break;
            case 1005: {
                    Mob m2 = findRandomOpposingCampMob(m);
                    if (m2 != null) {
                        m.setKillTarget(m2);
                        m.assignDialogue(dialogueDesignID);
                        success = true;
                    }
                }
                break;
            case 1006: {
                    Mob m2 = findRandomOpposingCampMob(m);
                    if (m2 != null) {
                        // Kill count: with 6 mobs of the target's name, num becomes 6 / 2 = 3.
                        // With 4 or fewer, it stays the IntRange(1, count) roll.
                        int mCount = getMobCount(m2.name);
                        int num = RandomExt.IntRange(1, mCount);
                        if (mCount > 4) {
                            num = mCount / 2;
                        }
                        m.setKillTarget(m2);
                        m.QuestEnemiesKillNum = num;
                        m.assignDialogue(dialogueDesignID);
                        success = true;
                    }
                }
                break;
            case 1007: {
                    if (level is RogueLevel.RegularLevel && isCharInMinorityCamp(m)) {
                        assignQuest1007(m);
                        success = true;
                    }
                }
                break;
            case 1008:
                m.assignDialogue(dialogueDesignID);
                success = true;
                break;
        }

        return success;
    }

    public bool isCharInMinorityCamp(Character ch)
    {
        // With a zombie chance of 70, Human characters are in the minority and Zombie ones are
        // not. At exactly 50, neither camp is in the minority.
        return (ch.Camp == Camp.Human && zombieCampChance() > 50) || (ch.Camp == Camp.Zombie && humanCampChance() > 50);
    }

    public void assignQuest1007(Mob m)
    {
        // Requires a RegularLevel. It picks a random destination in a room other than the mob's
        // own, stores it as questTargetPos and assigns dialogue 1007. If no destination exists, a
        // warning is logged and nothing is assigned.
        RogueLevel.RegularLevel rl = level as RogueLevel.RegularLevel;
        RogueLevel.Vector2INT p = rl.getRandomDestinationInOtherRoom(level.cell2Point(m.getPos()), false);
        if (p == null)
        {
            Debug.LogWarning("can't find dest point for mob:" + m.displayName);
            return;
        }
        m.questTargetPos = level.point2Cell(p);
        m.assignDialogue(1007);

    }

    // ECS objs ========
    void createAndPoolECSActors() {
        // Each liquid prefab is loaded and registered with TrashMan once during Start, ahead of
        // any thrown beer that spills it.
        beerLiquidPooledECSPrefab = createAndPoolECSObj("Beer on the ground");
        badBeerLiquidPooledECSPrefab = createAndPoolECSObj("Bad Beer on the ground");
        stoutJuiceLiquidPooledECSPrefab = createAndPoolECSObj("Stout on the ground");
        iceBeerLiquidPooledECSPrefab = createAndPoolECSObj("Ice Beer on the ground");
	}

    GameObject createAndPoolECSObj(string prefabName) {
        // Returns the loaded prefab, which callers later pass to TrashMan.spawn as the key of its
        // recycle bin.
        GameObject pf = Resources.Load(Path.Combine(Path.Combine("Prefabs", "Actors"), prefabName)) as GameObject;

        TrashManRecycleBin bin = new TrashManRecycleBin() {
            prefab = pf
        };
        TrashMan.manageRecycleBin(bin);
        return pf;
    }

    public void createPooledLiquidECS3x3(GameObject prefab, int cell) {
        // The centre cell always gets liquid. Each of the eight neighbours gets liquid only when
        // it is a valid cell and passable, so a bottle that breaks beside a wall spills onto fewer
        // cells.
        createPooledLiquidECS1(prefab, cell);
        int[] dir = level.getNeighbours8();
        for (int i = 0; i < dir.Length; i++) {
            int nextCell = cell + dir[i];
            if (level.isCellValid(nextCell) && level.map[nextCell].passable) {
                createPooledLiquidECS1(prefab, nextCell);
            }
        }
    }

    public BaseObject createPooledLiquidECS1(GameObject prefab, int cell) {
        // Takes an instance from the prefab's TrashMan bin instead of instantiating one, runs
        // Create with the prefab, registers the object and places it under the Pooled Objs group.
        BaseObject obj = TrashMan.spawn(prefab).GetComponent<BaseObject>();
		obj.Create(prefab);
        addObject(obj);

        obj.setAndMoveToPos(cell);
        obj.transform.SetParent(pooledObjsGroup.transform);

		return obj;
	}

	public BaseObject createDamageableObjFoodECS(GameObject prefab, int cell) {
		// Unlike liquids, food objects are instantiated fresh and parented under the destroyable
		// objects group.
		BaseObject obj = Instantiate(prefab).GetComponent<BaseObject>();
		obj.Create(prefab);
		addObject(obj);

		obj.setAndMoveToPos(cell);
		obj.transform.SetParent(destroyableObjsGoup.transform);

		return obj;
	}

    public BaseObject createChestECS(int cell, ChestSize size) {
        // The prefab comes from the chest size. Small and any size not listed use SmallChest. The
        // ItemContainer fills itself after the chest is placed.
        string path = "SmallChest";
        switch (size) {
            case ChestSize.Small:
                break;
            case ChestSize.Mid:
                path = "MidChest";
                break;
            case ChestSize.Big:
                path = "BigChest";
                break;
        }

        GameObject pf = Resources.Load(Path.Combine(Path.Combine("Prefabs", "Actors"), path)) as GameObject;
        BaseObject obj = Instantiate(pf).GetComponent<BaseObject>();
		obj.Create(pf);
        addObject(obj);

        obj.setAndMoveToPos(cell);

        ItemContainer comp = obj.GetComponent<ItemContainer>();
        comp.Create();

        obj.transform.SetParent(chestsGroup.transform);

		return obj;
	}

	public BaseObject createSignECS(int cell, string text) {
		string path = "Sign";

		GameObject pf = Resources.Load(Path.Combine(Path.Combine("Prefabs", "Actors"), path)) as GameObject;
		BaseObject obj = Instantiate(pf).GetComponent<BaseObject>();
		obj.Create(pf);
		addObject(obj);

		obj.setAndMoveToPos(cell);

		InteractReadable readable = obj.GetComponent<InteractReadable>();
		readable.text = text;

		return obj;
	}

    public BaseObject createCorpseECS(int cell, ChestSize size) {
        string path = "Corpse";
        GameObject pf = Resources.Load(Path.Combine(Path.Combine("Prefabs", "Actors"), path)) as GameObject;
        BaseObject obj = Instantiate(pf).GetComponent<BaseObject>();
		obj.Create(pf);
        addObject(obj);

        obj.setAndMoveToPos(cell);

        ItemContainer comp = obj.GetComponent<ItemContainer>();
        // The corpse passes size to its container, which decides the contents.
        comp.Create(size);

        obj.transform.SetParent(chestsGroup.transform);

		return obj;
	}

    public BaseObject createFakeCorpseECS(int cell) {
        string path = "FakeCorpse";
        GameObject pf = Resources.Load(Path.Combine(Path.Combine("Prefabs", "Actors"), path)) as GameObject;
        BaseObject obj = Instantiate(pf).GetComponent<BaseObject>();
		obj.Create(pf);
        addObject(obj);

        obj.setAndMoveToPos(cell);

        MobContainer comp = obj.GetComponent<MobContainer>();
        // The fake corpse hides one Zombie in its MobContainer.
        comp.addMob("Zombie");

        obj.transform.SetParent(chestsGroup.transform);

        return obj;
    }

    public BaseObject createDamageableObjWoodBoxECS(int cell) {
        string path = "Wood Box";

		GameObject pf = Resources.Load(Path.Combine(Path.Combine("Prefabs", "Actors"), path)) as GameObject;
		BaseObject obj = Instantiate(pf).GetComponent<BaseObject>();
		obj.Create(pf);
		addObject(obj);

		obj.setAndMoveToPos(cell);

        bool hasLoot = false;
        bool hasMob = false;
        // One roll decides the contents. Below 0.4 the box holds loot and a Zombie, from 0.4 up to
        // 0.8 loot only, and from 0.8 up a Zombie only, so every box holds at least one of the
        // two.
        float type = RandomExt.Float();
        if (type < 0.8f) {
            hasLoot = true;
            if (type < 0.4f) {
                hasMob = true;
            }
        } else {
            hasLoot = false;
            hasMob = true;
        }

        if (hasLoot) {
            ItemContainer comp = obj.GetComponent<ItemContainer>();
            comp.Create();
        }

        if (hasMob) {
            MobContainer comp = obj.GetComponent<MobContainer>();
            comp.addMob("Zombie");
        }

        obj.transform.SetParent(destroyableObjsGoup.transform);

		return obj;
	}

    public BaseObject createTrashCanECS(int cell) {
        string path = "TrashCan";
        GameObject pf = Resources.Load(Path.Combine(Path.Combine("Prefabs", "Actors"), path)) as GameObject;
        BaseObject obj = Instantiate(pf).GetComponent<BaseObject>();
		obj.Create(pf);
        addObject(obj);

        obj.setAndMoveToPos(cell);

        ItemContainer comp = obj.GetComponent<ItemContainer>();
        comp.Create();

        obj.transform.SetParent(chestsGroup.transform);

		return obj;
    }

    public BaseObject createVendorECS(int cell) {
        string path = "Vendor";

        GameObject pf = Resources.Load(Path.Combine(Path.Combine("Prefabs", "Actors"), path)) as GameObject;
        BaseObject obj = Instantiate(pf).GetComponent<BaseObject>();
		obj.Create(pf);
        addObject(obj);

        obj.setAndMoveToPos(cell);

        // set sell list
        InteractItemSeller seller = obj.GetComponent<InteractItemSeller>();
        
        // potion and scroll
		List<ObjectDesc> saleList = new List<ObjectDesc>();
        // Sale list: a health potion of the current tier 40% of the time, Antiserum 30%, Strange
        // Brain 20%, plus every powerup potion of the tier with an IntRange(1, 3) amount each. The
        // whole list is handed to the seller in one call.
        if (RandomExt.Float() < 0.4f) {
            string healthPotion = LevelItemGenerator.getHealthPotionDropList(Design.CurrentTire()).dropOne(1f);
            saleList.Add(new ObjectDesc(healthPotion));
        }
        if (RandomExt.Float() < 0.3f) {
            saleList.Add(new ObjectDesc("Antiserum"));
        }
        if (RandomExt.Float() < 0.2f) {
            saleList.Add(new ObjectDesc("Strange Brain"));
        }
        List<string> powerupPotions = LevelItemGenerator.getPowerupPotionDropList(Design.CurrentTire()).getAll();
        if (powerupPotions != null && powerupPotions.Count > 0) {
            for (int i = 0; i < powerupPotions.Count; i++) {
                ObjectDesc desc = new ObjectDesc(powerupPotions[i], RandomExt.IntRange(1, 3));
                saleList.Add(desc);
            }
        }

        // batch
        seller.addItemsForSale(saleList);

        return obj;
    }

    public Item createItemInCell(string itemName, int cell, int amount = 1) {
        // Builds, creates and drops an item in one step. useItem, giveItem and the thrown-item
        // results rely on it to put items on the map.
        Item item = initItem(itemName, amount);
        item.Create();
        item.drop(cell, false, false);
        return item;
    }

    public Item createItemInCharBag(string itemName, Character ch, int amount = 1) {
        // The item goes into the character's bag and is not placed on the map.
        Item item = initItem(itemName, amount);
        item.Create();
        ch.addItemToBag(item, false);

        return item;
    }
    
    public void removeItem(Item item) {
		// Takes the item off the ground list and out of its cell, closing an open door if it lay
		// on one. The GameObject is not destroyed, so callers that discard the item call DestroyGO
		// afterwards.
		allItemsOnGround.Remove(item);
        objectReleaseCell(item);
    }

    public Item initItem(string itemName, int amount = 1) {
        // Builds an Item from its design without creating or placing it. A prefab in
        // Resources/Prefabs/Items named after the design wins. Otherwise the generic item prefab
        // gets a component chosen by exact design name, then by powerup type, then by design
        // class, with MiscItem as the fallback. Empty names and unknown designs return null.
        if (itemName == null || itemName == string.Empty) return null;

		Item item = null;

        ItemDesign data = Design.Instance.getItemDesign(itemName);
		if (data == null) {
			Debug.LogError("can't find item data: " + itemName);
			return null;
		}
		GameObject itemGO = null;
		GameObject itemPf = Resources.Load(Path.Combine(Path.Combine("Prefabs", "Items"), data.name)) as GameObject;
		if (itemPf != null) {
			itemGO = Instantiate(itemPf);
			item = itemGO.GetComponent<Item>();
		} else {
			itemGO = Instantiate(itemPrefab);
			switch (data.name) {
				case "Scarecrow":
					item = itemGO.AddComponent<ItemDeadBody>();
					break;
				case "Zombie Makeup":
				case "Human Makeup":
					item = itemGO.AddComponent<ZombieCamouflage>();
					break;
				case "Holographic Ray":
					item = itemGO.AddComponent<Hologram>();
					break;
				case "Death Ray":
					item = itemGO.AddComponent<DeathRay>();
					break;
				case "Freeze Ray":
					item = itemGO.AddComponent<IceRay>();
					break;
				case "Chaos Ray":
					item = itemGO.AddComponent<ChaosRay>();
					break;
				case "Trap":
					item = itemGO.AddComponent<BombTrap>();
					break;
				case "Molotov Cocktail":
					item = itemGO.AddComponent<BombMolotov>();
					break;
                case "Acid Bottle":
					item = itemGO.AddComponent<BombAcidBottle>();
                    break;
                case "Anesthetic":
                    item = itemGO.AddComponent<BombAnesthetic>();
                    break;
                case "Glue":
                    item = itemGO.AddComponent<BombGlue>();
                    break;
                case "Turret α":
                case "Turret β":
                case "Turret γ":
                case "Turret δ":
                    item = itemGO.AddComponent<ItemGunTurret>();
                    break;
                case "Parasite Toxin":
                    item = itemGO.AddComponent<ItemParasite>();
                    break;
                case "Thriller":
                    item = itemGO.AddComponent<MagicStick>();
                    break;
                //beer prefabs
                case "Beer":
                case "Stout":
                case "Ice Beer":
                case "Expired Beer":
                    item = itemGO.AddComponent<PotionBeer>();
                    break;
                default:
					if (data is PowerupDesign) {
						PowerupDesign pData = (PowerupDesign)data;
						switch (pData.type) {
							case "brain":
								item = itemGO.AddComponent<BrainPowerup>();
								break;
							case "egg":
								item = itemGO.AddComponent<EggPowerup>();
                                break;
							case "gold":
								item = itemGO.AddComponent<Gold>();
								break;
						}
						if (item == null) {
							Debug.LogError("failed to create powerup of type" + pData.type);
						}
					} else if (data is MeleeWeaponDesign) {
						item = itemGO.AddComponent<MeleeWeapon>();
					} else if (data is RangedWeaponDesign) {
						item = itemGO.AddComponent<RangedWeapon>();
					} else if (data is ArmorDesign) {
						item = itemGO.AddComponent<Armor>();
					} else if (data is BombDesign) {
						item = itemGO.AddComponent<Bomb>();
					} else if (data is PotionDesign) {
						item = itemGO.AddComponent<Potion>();
					} else {
						item = itemGO.AddComponent<MiscItem>();
					}
					break;
			}

		}
		item.initDesign(data);
		// addAmount takes a difference, so this sets the stack to amount. For example, if Amount
		// is 1 after initDesign and amount is 5, 4 is added.
		item.addAmount(amount - item.Amount);
        return item;
    }

	public void onItemThrowToCell(Item item, Actor who, bool interact) {
		// Runs when an item lands on a cell. A closed door there opens, and the item joins the
		// ground list and the cell index once. With interact set, the landing then resolves: an
		// actor other than the thrower receives onThrowTo, some named items turn into something
		// else, and any other item bounces with a drop sound.
		LevelCell cell = level.map[item.getPos()];
		// open door
		if (cell.type == Tiles.CloseDoor) {
			openDoor(cell, item);
            updateMapCell(cell.index);
		}

		// append to array
		if ( ! allItemsOnGround.Contains(item)) {
			allItemsOnGround.Add(item);
			objectOccupyCell(item);
			item.transform.SetParent(sceneItemsOnGroundGroup.transform);
		}

		if (interact) {
			// interact with the actor at the cell or with the item itself
			Actor chAtCell = findActor(item.getPos());
			// findActor returns the first actor in the cell; when that actor is the thrower, the
			// item is not thrown at anyone.
			if (chAtCell && chAtCell != who) {
				item.onThrowTo(who, chAtCell);
			} else if (item.name == "Rotten Egg") {
				createItemInCell("Fried Egg", item.getPos());
				removeItem(item);
				item.DestroyGO();
				SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("splat3");
			} else if (item.name == "Brain") {
				createDamageableObjFoodECS(brainsOnGroundECSPrefab, item.getPos());
				removeItem(item);
				item.DestroyGO();
				SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("splat3");
            } else if (item.name == "Beer") {
                // Each beer kind spills its own pooled liquid over the 3x3 area and leaves an
                // empty Beer Bottle in the landing cell.
                createPooledLiquidECS3x3(beerLiquidPooledECSPrefab, item.getPos());
                createItemInCell("Beer Bottle", item.getPos());
                removeItem(item);
                item.DestroyGO();
                SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("BottleBroken1");
            }else if (item.name == "Stout") {
                    createPooledLiquidECS3x3(stoutJuiceLiquidPooledECSPrefab, item.getPos());
                    createItemInCell("Beer Bottle", item.getPos());
                    removeItem(item);
                    item.DestroyGO();
                    SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("BottleBroken1");
            } else if (item.name == "Ice Beer") {
                    createPooledLiquidECS3x3(iceBeerLiquidPooledECSPrefab, item.getPos());
                    createItemInCell("Beer Bottle", item.getPos());
                    removeItem(item);
                    item.DestroyGO();
                    SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("BottleBroken1");
            } else if (item.name == "Expired Beer") {
                    createPooledLiquidECS3x3(badBeerLiquidPooledECSPrefab, item.getPos());
                    createItemInCell("Beer Bottle", item.getPos());
                    removeItem(item);
                    item.DestroyGO();
                    SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("BottleBroken1");
            }else if (item.name == "Handbag") {
				// Tries to drop random loot with a 0.8 argument. When nothing drops, small gold is
				// created instead, so an opened handbag always gives something.
				Item dropItem = LevelItemGenerator.tryToDropRandom(item.getPos(), 0.8f, item);
				if (dropItem == null) {
					Gold g = createItemInCell("Gold", item.getPos()) as Gold;
					g.setAmountType(null, Gold.AmountType.small);
					g.dropAround(item.getPos(), false, playAnim: true);
				}
				effects.smoke(item.transform.position);
				removeItem(item);
				item.DestroyGO();
				SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("open_body");
			} else {

				item.bounceOnGround();
				playItemDropSound(item);
			}
		}
	}

	// drop sound
	public void playItemDropSound(Item item) {
		// Gold uses a coin sound; any other item picks one of two generic drop sounds.
		if (item is Gold) {
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("coinsDrop");
		} else {
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("itemDrop" + RandomExt.IntRange(1, 2));
		}
	}

	// UNITY INPUT RELATED
	void Update() {
        // mark onMouseClick isn't work because of poly of mouse event
        if (Input.GetMouseButtonDown(0)) // onMouseDown
        {
            // On press, records whether the pointer started over UI: either a UI raycast at the
            // mouse position hits, or the first touch's finger is over an EventSystem object. The
            // matching release then withholds the hero click.
            if (IsPointerOverUIObject() || (Input.touchCount > 0 && EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId)))
            {
                touchOnUI = true;
            }
        }

        if (Input.GetMouseButtonUp(0)) // onMouseUp
        {
            // On release, while UI.ClickBlockCount is positive the click goes to the modal and
            // dialogue panels. Otherwise it reaches the hero only when neither camera controller
            // reports a pan or zoom and the press was not on UI. A gesture that moved the camera
            // only clears both flags, so the next click counts. touchOnUI is reset on every
            // release.
            if (UI.ClickBlockCount>0) {
                ModalPanelManager.Instance().onMouseClick(Input.mousePosition);
                DialoguePanel.Instance().onMouseClick(Input.mousePosition);
            } else if (!Camera.main.GetComponent<MouseZoomPan>().cameraChanged && !Camera.main.GetComponent<TouchCamera>().hasChanged)
            {
                // for Mouse if we zoom. the mouseup event will occur so
                if (!touchOnUI) { hero.onMouseClick(Input.mousePosition); }

            }
            else
            {
                // if we moved the camera

                Camera.main.GetComponent<MouseZoomPan>().cameraChanged = false;
                Camera.main.GetComponent<TouchCamera>().hasChanged = false;

            }
            if (touchOnUI)
            {
                touchOnUI = false;
            }
        
        }
	}

	private bool IsPointerOverGameObject() {
		//Check if the cursor is over a UI element
		return EventSystem.current.IsPointerOverGameObject() || EventSystem.current.currentSelectedGameObject != null;
	}
    private bool IsPointerOverUIObject()
    {
       // Raycasts all EventSystem raycasters at the current mouse position; any hit at all counts
       // as being over UI.
       PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
       eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        
        List<RaycastResult> results = new List<RaycastResult>();

        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        // this way also considers exact collider on ui object.
        return results.Count > 0;
    }
	public Pet getHeroBase() {
		return heroBase;
	}
	public Hero getHero() {
		return hero;
	}

	public Level getLevel() {
		return level;
	}

	/// <summary>
	/// Returns ch's next cell toward to. When the target is adjacent, it checks collisions in that
	/// one cell only, accepts avoid cells, and returns -1 when blocked. Otherwise pass is copied
	/// into the shared passable buffer, flying characters may also cross avoid cells, and every
	/// colliding object on a cell inside the field of view blocks that cell before
	/// PathFinder.getStep runs.
	/// </summary>
	public int findPath(Character ch, int from, int to, bool[] pass, List<LevelCell> map) {
		if (level.adjacent(from, to)) {
			bool block = false;
			foreach (BaseObject otherObj in objectsArray[to]) {
				if (otherObj.ObjCollision != null && otherObj.ObjCollision.CollideWith(ch.ObjCollision)) {
					block = true;
				}
			}
			return ! block && (pass[to] || level.map[to].avoid) ? to : -1;
		}

		if (ch.isFlying()) {
			System.Array.Copy(pass, passable, pass.Length);
			for (int i = 0; i < map.Count; ++i) {
				passable[i] = pass[i] | map[i].avoid;
			}
		} else {
			System.Array.Copy(pass, passable, pass.Length);
		}

		foreach (BaseObject other in allBaseObjects) {
			int p2 = other.getPos();
			if (map[p2].fieldOfView && other.ObjCollision != null && other.ObjCollision.CollideWith(ch.ObjCollision)) {
				// The hero and mobs in Convoy state may path through characters of their own camp
				// and neutral-friendly ones; non-character objects and other camps still block.
				// For all other characters, every colliding object in view blocks.
				if (ch is Hero || (ch is Mob && (ch as Mob).state == MobAiState.Convoy)) {
					if (!(other is Character) || ((other as Character).Camp != ch.Camp && (other as Character).Camp != Camp.NeutralFriendly)) {
						passable[p2] = false;
					}
				} else {
					passable[p2] = false;
				}
			}
		}

		return PathFinder.getStep(from, to, passable);
	}

	public int flee(Character ch, int cur, int from, bool[] pass, List<LevelCell> map) {
		// Uses the same blocking as findPath but without the neutral-friendly exception, then asks
		// PathFinder for a step from cur away from from.
		System.Array.Copy(pass, passable, pass.Length);

		foreach (BaseObject other in allBaseObjects) {
			int p2 = other.getPos();
			if (map[p2].fieldOfView && other.ObjCollision != null && other.ObjCollision.CollideWith(ch.ObjCollision)) {
				if (ch is Hero || (ch is Mob && (ch as Mob).state == MobAiState.Convoy)) {
					if (!(other is Character) || (other as Character).Camp != ch.Camp) {
						passable[p2] = false;
					}
				} else {
					passable[p2] = false;
				}
			}
		}

		// ch is itself in allBaseObjects, so the loop may have blocked its own cell; the cell is
		// reopened so the search can start there.
		passable[cur] = true;
		return PathFinder.getStepBack(cur, from, passable);
	}

	public static Vector3 TileToWorldPos(int tileIndex) {
		// Row-major index. With width 10, tile 25 is x 5, y 2, which gives world position (1.6,
		// 0.64, 0) at 0.32 units per tile. The level is read through instance, so this works only
		// after Start has set it.
		int tileX = tileIndex % instance.getLevel().width();
		int tileY = tileIndex / instance.getLevel().width();
		return TileToWorldPos(tileX, tileY);
	}

	public static Vector3 TileToWorldPos(int tileX, int tileY) {
		// y grows upward in world space, so the row one index-width lower is the tile below on
		// screen.
		return new Vector3(tileX * TileSize, tileY * TileSize, 0);
	}

	/// <summary>
	/// Rounds a world position to the nearest tile and clamps the index into the map. It may then
	/// move one row down. With wallAssist, a position rounded up into an unstitchable wall moves to
	/// the row below if that row is not such a wall. Separately, if the position was rounded up and
	/// a non-hero object stands in the row below, that row is returned.
	/// </summary>
	public int worldPosToTile(Vector3 position, bool wallAssist) {
		float tileFloatX = position.x/TileSize;
		float tileFloadY = position.y / TileSize;
		int tileX = Mathf.RoundToInt(tileFloatX);
		int tileY = Mathf.RoundToInt(tileFloadY);
		int tileWithoutAssist = tileX + tileY * level.width();
		tileWithoutAssist = Mathf.Clamp(tileWithoutAssist, 0, level.map.Count-1);
		if (wallAssist && level.map != null && Tiles.getWallUnStitcheable(level.map[tileWithoutAssist].type)) {
			int cellWidth = level.width();
			// Example: y = 0.5 gives 0.5 / 0.32 = 1.5625, which rounds to 2. tileY is then above
			// tileFloatY and the fraction 0.5625 is at least 0.5, so the position counts as
			// rounded up.
			if (tileWithoutAssist - cellWidth >= 0 && (tileY > tileFloadY) && ((tileFloadY % 1) >= 0.5f) && !Tiles.getWallUnStitcheable(level.map[tileWithoutAssist-cellWidth].type)) {
				tileWithoutAssist -= cellWidth;
			}
		}
        // check if current cell is occupied
        int levelWidth = level.width();
        BaseObject objInCell = findInCell<BaseObject>(tileWithoutAssist - levelWidth);

        if (level.map != null && tileWithoutAssist - levelWidth >= 0 && objInCell != null && objInCell != hero && (tileY > tileFloadY))
        {
            tileWithoutAssist -= levelWidth;
        }
        return tileWithoutAssist;
    }

	public void observe() {
		// Recomputes the hero's field of view and spreads it: visible mirrors it, each cell's
		// visited flag accumulates it and is never cleared, the fog is redrawn, and every object
		// and ground item toggles its own visibility. Does nothing before a level exists.
		if (level == null) {
			return;
		}
		level.updateFieldOfView(hero);
		for (int i = 0; i < level.map.Count; ++i) {
			visible[i] = level.map[i].fieldOfView;
			level.map[i].visited |= visible[i];
		}
		fog.updateVisibility(visible, level.map);

		foreach (BaseObject obj in allBaseObjects) {
			obj.toggleVisibility();
		}
		foreach (Item item in allItemsOnGround) {
			item.toggleVisibility();
		}
	}

	public bool Visible(int cell) {
		// Out-of-range cells are logged and reported as not visible.
		if ( ! level.isCellValid(cell)) {
			Debug.Log("cell out of level range");
			return false;
		}
		return visible[cell];
	}

	public bool Passable(int cell) {
		// Reads the scratch buffer, so the answer reflects the last findPath or flee call for
		// out-of-view cells too.
		if (cell < 0 || cell >= level.length()) {
			Debug.Log("cell out of level range");
			return false;
		}
		return passable[cell];
	}

	// types events
	// trample or step on
	public void onCharMoveToCell(Character ch, int fromCell, int toCell) {
		// Order of events: the old cell is left first, so an open door there closes; the new cell
		// is then trampled; then the items in it react to being stepped on.
		onCharLeaveLevelCell(ch, fromCell);

		onTrample(ch, toCell);

		// step on by items
		for (int i = objectsArray[toCell].Count - 1; i >= 0; i--) {
			// Walking from the end keeps the loop valid if stepOnByChar removes the item from this
			// cell's list.
			BaseObject obj = objectsArray[toCell][i];
			if (obj is Item) {
				(obj as Item).stepOnByChar(ch);
			}
		}

	}

	// some items spawn on high grass cells should be built considering this problem. thread dangerously.
	private void cutHighGrass(int cell) {
		// Turns the cell into small grass and may drop an item from itemGenerator.highGrassDrop
		// with a bounce. A null or empty dropper yields nothing.
		setLevelCellType(level.map[cell], Tiles.SmallGrass);
		ItemDropper dropper = itemGenerator.highGrassDrop();
		if (dropper != null && ! dropper.IsEmpty) {
			Item item = createItemInCell(dropper.ItemName, cell, dropper.Amount);
			item.bounceOnGround();
		}
	}

	private void openDoor(LevelCell cell, BaseObject obj) {
		// The door sound plays only when the hero can see the door. When an Item opened a visible
		// door, the field of view is recomputed at once.
		setLevelCellType(cell, Tiles.OpenDoor);

		// door open sound
		if (visible[cell.index]) {
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("open_door2");
		}
		if (visible[cell.index] && obj is Item) {
			observe();
		}
	}
	private void closeDoor(LevelCell cell, BaseObject obj) {
		// Closing redraws the surrounding overlays. The field of view is recomputed only when a
		// Mob closed a door that is in view.
		setLevelCellType(cell, Tiles.CloseDoor);
        updateMapCell(cell.index);
		if (cell.fieldOfView && obj is Mob) {
			observe();
		}
	}

	// for different types of cells, this might trigger a lot of events
	// e.g., cut a high grass creates an item, cross the door may open it
	private void onTrample(Character ch, int cellIndex) {
		// Applies the tile effect of stepping onto a cell, then refreshes the overlays around it.
		// Slime pools hurt only the Human and Hybrid camps, chasms hurt anyone, and crate doors
		// hurt mobs and add infection to the hero. Damage scales with Depth: slime at Depth 3 is 6
		// + Random.Range(-3, 3), which is 3 to 8 because Unity's integer Range excludes its
		// maximum.
		LevelCell cell = level.map[cellIndex];
		switch (cell.type) {
			case Tiles.CloseDoor:
				openDoor(cell, ch);
                // When no background music is playing, opening a door has a 20% chance to start
                // event music.
                if (!SingletonMonoBehaviour<AudioManager>.Instance.IsPlayingBgm() && RandomExt.Float() < 0.2f)
                {
                    AudioMoodManager.playBgOnEvent();
                }
				break;
			case Tiles.HighGrass:
				// Only the hero cuts grass by walking; mobs leave it standing.
				if (ch is Hero) {
					cutHighGrass(cellIndex);
					SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("trample_grass" + RandomExt.IntRange(1, 2));
				}
				break;
			case Tiles.SlimePoolFloor:
				if (ch.Camp == Camp.Human || ch.Camp == Camp.Hybrid) {
					ch.damage(new Damage(Depth * 2 + UnityEngine.Random.Range(-Depth, Depth), false,Damage.DamageType.Attack), null);
				}
				break;
            case Tiles.ChasmFloor:
                ch.damage(new Damage(Depth * 3 + UnityEngine.Random.Range(-Depth, Depth), false, Damage.DamageType.Attack), null);
                break;
            case Tiles.AutoDoor:
                break;
            case Tiles.FireDoor:
                break;
            case Tiles.InfectionDoor:
                break;
            case Tiles.CrateDoor:
                if (ch as Mob)
                {
                    ch.damage(new Damage(Depth * 5 + UnityEngine.Random.Range(-Depth, Depth), false, Damage.DamageType.Attack), null);
                }
                else if (ch as Hero)
                {
                    (ch as Hero).changeInfection(Depth * 10 + UnityEngine.Random.Range(-Depth, Depth));
                }
                break;
			default:
				break;
		}
        updateMapCell(cellIndex);
    }

	private void onCharLeaveLevelCell(Character ch, int cell) {
		// Moves from outside the map have nothing to clean up.
		if (! level.isCellValid(cell)) {
			return;
		}
		LevelCell cellData = level.map[cell];
		switch (cellData.type) {
			case Tiles.OpenDoor:
				closeDoor(cellData, ch);
				break;
			default:
				break;
		}
	}

	public void objectOccupyCell(BaseObject obj) {
		// Adds obj to the list of the cell it currently reports. Invalid cells and duplicates are
		// ignored, so calling it again for the same object has no effect.
		int cell = obj.getPos();
		
		if ( ! level.isCellValid(cell)) {
			return;
		}
		List<BaseObject> objArray = objectsArray[cell];
		
		if ( ! objArray.Contains(obj)) {
			objArray.Add(obj);
		}
	}

	public void objectReleaseCell(BaseObject obj) {
		// Removes obj from its current cell's list and closes an open door there, the same rule as
		// a character leaving a cell. It uses obj.getPos(), so it has to run before the object's
		// position changes.
		int cellIndex = obj.getPos();

		if ( ! level.isCellValid(cellIndex)) {
			return;
		}

		LevelCell cell = level.map[cellIndex];

		switch (cell.type) {
			case Tiles.OpenDoor:
				closeDoor(cell, obj);
				break;
			default:
				break;
		}

		objectsArray[cellIndex].Remove(obj);

	}


	// game logic ======

	public void onHeroCampChanged(Camp heroCamp) {
		// Refreshes each mob's HP bar, name panel and tip, because the panel takes the hero's camp
		// and the mob's ally state as inputs.
		foreach (Character ch in allChars) {
			if (ch is Mob) {
				Mob mob = ch as Mob;
				mob.updateHPBar();
				mob.getHUD().updateNamePanel(mob.displayName, heroCamp, mob.Camp, mob.isAllyOfHero(), mob.isPassiveAI());
				mob.getHUD().updateTip(hero, mob);
			}
		}
	}

	// Map visual
	private int calculateTileIndex(bool above, bool below, bool left, bool right) {
		int result = 0;
		if (above) result += 1;
		if (left) result += 2;
		if (below) result += 4;
		if (right) result += 8;
		return result;
	}

    public void setLevelCellType(LevelCell cell, int newType, bool createRandomVisual = false) {
        // Changes a cell's tile type and keeps its flags and sprite in step. level.setCellFlag
        // recomputes the flags, and the sprite is reloaded only when its name changes. Water
        // floors get a child named water drawn one sorting order below the tile, created on first
        // use and reused afterwards. Neighbour overlays are left to updateMapCell.
        cell.type = newType;
        level.setCellFlag(cell);
        SpriteRenderer rd = cell.gameObject.GetComponent<SpriteRenderer>();

        if (createRandomVisual) {
            Tiles.createRandomVisual(cell);
        }
        string sprName = Tiles.getTileSpriteName(level, cell);
        if (rd.sprite == null || rd.sprite.name != sprName) {
            rd.sprite = Resources.Load<Sprite>(sprName);
        }
        if (cell.type == Tiles.WaterFloor)
        {
            Transform waterTran = cell.transform.Find("water");
            SpriteRenderer waterRd;
            if (waterTran == null)
            {
                waterTran = new GameObject("water").transform;
                waterTran.transform.SetParent(cell.transform);
                waterTran.transform.localPosition = Vector3.zero;
                waterRd = waterTran.gameObject.AddComponent<SpriteRenderer>();
                waterRd.sortingLayerID = rd.sortingLayerID;
                waterRd.sortingOrder = -1;
            }
            else
            {
                waterRd = waterTran.gameObject.GetComponent<SpriteRenderer>();
            }
            waterRd.sprite = Resources.Load<Sprite>(Path.Combine(Tiles.getTilesDir(), "water_tex0"));
        }
    }
    public void updateVisual(LevelCell cell, int type)
    {
        // Ensures an upperLayer child drawn at sorting order 2 above the tile and sets its sprite
        // from Tiles.getTileVisual. A null visual leaves the existing sprite unchanged, unlike
        // updateUpperLayer.
        Transform upTran = cell.transform.Find("upperLayer");
        SpriteRenderer upRd;
        if (upTran == null)
        {
            upTran = new GameObject("upperLayer").transform;
            upTran.transform.SetParent(cell.transform);
            upTran.transform.localPosition = Vector3.zero;
            upRd = upTran.gameObject.AddComponent<SpriteRenderer>();
            SpriteRenderer rd = cell.gameObject.GetComponent<SpriteRenderer>();
            upRd.sortingLayerID = rd.sortingLayerID;
            upRd.sortingOrder = 2;
        }
        else
        {
            upRd = upTran.gameObject.GetComponent<SpriteRenderer>();
        }
        string tileVisual = Tiles.getTileVisual(level, cell.index, cell.type);
        if (tileVisual != null)
        {
            upRd.sprite = Resources.Load<Sprite>(Path.Combine(Tiles.getTilesDir(), tileVisual));
        }
    }

    public void updateMapCell(int cell)
    {
        // Inside the map, refreshes the overlay of every cell at the Level.NEIGHBOURS9 offsets
        // around cell; otherwise only the cell itself is refreshed.
        if(level.insideMap(cell)){
           int[] n9 = Level.NEIGHBOURS9;
           for(int i=0;i<n9.Length;i++){
                updateUpperLayer(level.map[cell + n9[i]]);
           }
        }
        else
        {
            updateUpperLayer(level.map[cell]);
        }
    }

    void updateUpperLayer(LevelCell cell)
    {
        // Only cells that already have an upperLayer child are touched, and a null visual clears
        // the sprite.
        string tileVisual = Tiles.getTileVisual(level, cell.index, cell.type);
        Transform upTran = cell.transform.Find("upperLayer");
        if (upTran != null)
        {
            SpriteRenderer upRd = upTran.gameObject.GetComponent<SpriteRenderer>();
            if (upRd)
            {
                if (tileVisual == null)
                {
                    upRd.sprite = null;
                }
                else
                {
                    string texPath = Path.Combine(Tiles.getTilesDir(), tileVisual);
                    upRd.sprite = Resources.Load<Sprite>(texPath);
                }
            }
        }
    }

	public void highlightCell(int cell) {
		// Each call adds another halo named cellHalo under the cell. deHighlightCell removes one
		// halo per call, found by that name.
		if (level.isCellValid(cell)) {
			GameObject haloGO = Instantiate(locationHaloPrefab);
			haloGO.name = "cellHalo";
			haloGO.transform.SetParent(level.map[cell].transform);
			haloGO.transform.localPosition = Vector3.zero;
		}
	}
	public void deHighlightCell(int cell) {
		if (level.isCellValid(cell)) {
			Transform haloTran = level.map[cell].transform.Find("cellHalo");
			if (haloTran) {
				Destroy(haloTran.gameObject);
			}
		}
	}

	public void highlightChar(Character ch) {
	}
	public void deHighlightChar(Character ch) {
	}

	// Object management
	public void loadObjectsPosition() {
		// Rebuilds the per-cell index from the object and item lists. readyToPlay calls it, so
		// positions read from a save define where everything is.
		for (int i = 0; i < objectsArray.Length; ++i) {
			objectsArray[i].Clear();
		}
		foreach (BaseObject obj in allBaseObjects) {
			objectOccupyCell(obj);
		}
		foreach (Item item in allItemsOnGround) {
			objectOccupyCell(item);
		}
	}

	public void addObject(BaseObject obj, bool isLoading = false) {
		// Registers obj by its ECSID in ObjRef on every call, then adds it only once. Characters
		// go into allChars and the turn manager, Elements into the turn manager only, and every
		// object goes into allBaseObjects and its cell list. With isLoading set, changeTime is
		// false, so units keep their saved time.
		ObjRef.Add(obj.ECSID, obj);
		if (allBaseObjects.Contains(obj)) {
			return;
		}
		if (obj is Character) {
			allChars.Add(obj as Character);
			turnManager.addUnit(obj, changeTime: ! isLoading);
		} else if (obj is Element) {
			turnManager.addUnit( obj, changeTime: ! isLoading);
		}

		allBaseObjects.Add(obj);
		
		// append if object is not added when generate a new level
		objectOccupyCell(obj);
	}
    public void removeObjectByEvent(BaseObject obj)
    {
        // Handler for BaseObject.WillDestroy. It drops obj from allBaseObjects, from the turn
        // manager unless it is the Hero, from allChars when it is a character, and from its cell.
        if (obj != null)
        {
            allBaseObjects.Remove(obj);
            if (obj is Character && !(obj is Hero))
            {
                turnManager.removeUnit(obj);
            }
            else if (obj is Element)
            {
                turnManager.removeUnit(obj);
            }
            if (obj is Character)
            {
                allChars.Remove(obj as Character);
            }
            objectReleaseCell(obj);
        }
    }
	public void deactiveAllAllies() {
		foreach (Character ch in allChars) {
			// Only allies that are robots are deactivated; other allies are left as they are.
			if ( (ch is Mob) && (ch as Mob).isAllyOfHero()) {
				if (ch is MobRobot) {
					(ch as MobRobot).Deactiveate(false);
				}
			}
		}
	}

	public T findInCell<T>(int cell) where T : BaseObject {
		// Returns the first object of type T in the cell's insertion order. Returns null before
		// the index exists, and also for an invalid cell, which logs a warning.
		if (objectsArray == null) return null;
		if ( ! level.isCellValid(cell)) {
			Debug.LogWarning("findInCell error with index out of range: " + cell);
			return null;
		}
		for (int i = 0; i < objectsArray[cell].Count; ++i) {
			if (objectsArray[cell][i] is T) {
				return objectsArray[cell][i] as T;
			}
		}

		return null;
	}
    public List<BaseObject> getBaseObjectsInCell(int cell)
    {
        // Returns the live list, not a copy, so changing it changes the cell index.
        return objectsArray[cell];
    }
    public Mob getRandomHumanZombieMob() {
		// Samples allChars at random up to 100 times for a mob whose name type is m or f. It
		// returns null when none is hit, which can happen even when such a mob exists.
		int maxTry = 100;
		while (maxTry-- > 0) {
			Character ch = allChars.element();
			if (ch is Mob) {
				Mob mob = ch as Mob;
                CharDesign desgin = (CharDesign)mob.DesignData;
				if (desgin.nameType == "m" || desgin.nameType == "f") {
					return mob;
				}
			}
		}
		return null;
	}

	public Mob findRandomOpposingCampMob(Mob origin) {
		// Shuffles a copy so that allChars keeps its order. Returns the first mob that is not
		// origin, not the hero, and of a different, non-neutral-friendly camp.
		List<Character> chars = new List<Character>(allChars);
		chars.shuffle();
		for (int i = 0; i < chars.Count; ++i) {
			if (chars[i] is Mob && chars[i] != origin && chars[i] != hero) {
				Mob mob = chars[i] as Mob;
				if (mob.Camp != origin.Camp && mob.Camp != Camp.NeutralFriendly) {
					return mob;
				}
			}
		}
		return null;
	}
	public int getMobCount(string typeName) {
		int count = 0;
		// Matches on the GameObject name, so every character with that name is counted.
		for (int i = 0; i < allChars.Count; ++i) {
			if (allChars[i].name == typeName) {
				++count;
			}
		}
		return count;
	}
	public List<Character> findVisibleOpposingCampChars(Character origin) {
		// Returns null rather than an empty list when no visible enemy exists, so callers must
		// check.
		List<Character> result = null;
		for (int i = 0; i < allChars.Count; ++i) {
			if (allChars[i] != origin) {
				Character other = allChars[i];
				if (other.Camp != origin.Camp && level.map[other.getPos()].fieldOfView && 
					other.Camp != Camp.NeutralFriendly) {
					if (result == null) {
						result = new List<Character>();
					}
					result.Add(other);
				}
			}
		}
		return result;
	}



	public Actor findActor(int pos) {
		// Returns the first Actor in the cell's insertion order; out-of-range cells log a warning
		// and return null.
		if ( ! level.isCellValid(pos)) {
			Debug.LogWarning("findChar error with index out of range: " + pos);
			return null;
		}
		for (int i = 0; i < objectsArray[pos].Count; ++i) {
			if (objectsArray[pos][i] is Actor) {
				return objectsArray[pos][i] as Actor;
			}
		}

		return null;
	}

	public bool collideWith(int cell, CollisionType collisionType) {
		// An out-of-range cell counts as a collision, so the map edge behaves like a wall.
		if ( ! level.isCellValid(cell)) {
			Debug.LogWarning("hasCollision error with index out of range: " + cell);
			return true;
		}
		for (int i = 0; i < objectsArray[cell].Count; ++i) {
			BaseObject ba = objectsArray[cell][i];
			if (ba.ObjCollision != null && ba.ObjCollision.CollideWith(collisionType)) {
				return true;
			}
		}
		return false;
	}

    public Mob findMobByDisplayName(string n)
    {
        // Empty or null names return null without scanning.
        if (n == null || n == string.Empty) return null;
        foreach (Character ch in allChars)
        {
            if (ch is Mob && (ch as Mob).displayName == n)
            {
                return ch as Mob;
            }
        }
        return null;
    }

    public Character findCharByName(string name)
    {
        foreach (Character c in allChars)
        {
            if (c!=null&&c.name == name)
            {
                return c;
            }
        }
        return null;
    }
    public List<Mob> findAllMobsInUnlockedRooms()
    {
        // Returns null on levels that are not RegularLevel. Mobs standing outside any room are not
        // included.
        if (!(level is RogueLevel.RegularLevel)) return null;
        RogueLevel.RegularLevel rl = level as RogueLevel.RegularLevel;
        List<Mob> l = new List<Mob>();
        foreach (Character c in allChars)
        {
            if (c is Mob)
            {
                RogueLevel.Room rm = rl.getRoomForPoint(level.cell2Point(c.getPos()));
                if (rm != null && !rm.isLocked())
                {
                    l.Add(c as Mob);
                }
            }
        }
        return l;
    }
	public bool existItem(int cell) {
		// Out-of-range cells log a warning and report no item.
		if ( ! level.isCellValid(cell)) {
			Debug.LogWarning("findItem error with index out of range: " + cell);
			return false;
		}
		foreach (BaseObject o in objectsArray[cell]) {
			if (o is Item) {
				return true;
			}
		}
		return false;
	}

	public int getRandomCellInRoom(bool excludeActors) {
		return -1;
	}

	public BaseObject findNearestAttractiveObj(Character ch, int originalCell, int attractRange) {
        // Scans every cell for an IAttractive object, or one whose Attractive component accepts
        // ch, and keeps the one nearest originalCell by level.distance. The comparison is strict,
        // so a target exactly attractRange away is never chosen; the result is null when nothing
        // is closer.
        BaseObject targetObj = null;
        int tdist = attractRange;
		for (int i = 0; i < objectsArray.Length; ++i) {
			for (int j = 0; j < objectsArray[i].Count; ++j) {
				if (objectsArray[i][j] is IAttractive || (objectsArray[i][j].GetComponent<Attractive>() != null && objectsArray[i][j].GetComponent<Attractive>().CanAttract(ch))) {
					int dist = level.distance(originalCell, objectsArray[i][j].getPos());
					if (dist < tdist) {
						tdist = dist;
                        targetObj = objectsArray[i][j];
					}
				}
			}
		}
		return targetObj;
	}

	public List<Item> findItemsOnGround(string itemName) {
		// Matches on the GameObject name and returns null when nothing matches.
		List<Item> items = null;
		foreach (Item item in allItemsOnGround) {
			if (item.name == itemName) {
				if (items == null) {
					items = new List<Item>();
				}
				items.Add(item);
			}
		}
		return items;
	}

	public bool useItem(Character fromChar, Character toChar, string itemType, int number) {
		// Only mobs use items this way. The item is created in the mob's own cell and used on
		// toChar, and a log line appears only when the use succeeds.
		if (fromChar is Mob) {
			Item item = createItemInCell(itemType, fromChar.getPos(), number);

            bool success = item.use(fromChar, toChar);
            if (success)
            {
                GLog.i(fromChar.displayName + " used " + number + " " + itemType + (number > 1 ? "s" : "") + " on " + toChar.displayName);
            }
            return success;
		}
		return false;
	}

	public bool giveItem(Character fromChar, Character toChar, string itemType, int number) {
		// The hero gives from the bag and fails with a message when the stack is too small, e.g. 2
		// asked for but 1 held. A mob creates the item in its own cell and scatters it around the
		// receiver. Any other giver only produces the log line.
		if (fromChar is Hero) {
			Item item = hero.findItemInBag(itemType);
			if (item == null || item.Amount < number) {
				GLog.n("Not enough " + itemType + "s in backpack.");
				return false;
			}
            item.lose(number);
		} else if (fromChar is Mob) {
			Item item = createItemInCell(itemType, fromChar.getPos(), number); // temporarily put it in itemsOnGround list
            item.dropAround(toChar.getPos(), false, playAnim: true);
        }
        string prefix = fromChar == null ? "someone" : fromChar.displayName;
        GLog.i(prefix + " gave " + number + " " + itemType + (number > 1 ? "s" : "") + " to " + toChar.displayName);
		return true;
	}

	public LevelCell createLevelCell(int index, int type) {
		// Creates the tile object at its world position under the level object and records its
		// index, row-major coordinates and type. Sprite and flags are set elsewhere.
		GameObject go = Instantiate(tilePrefab, TileToWorldPos(index), tilePrefab.transform.rotation);
		go.name = "cell" + index;
		go.transform.SetParent(levelGO.transform);
		LevelCell cell = go.AddComponent<LevelCell>();
		cell.index = index;
		cell.tileX = index % level.width();
		cell.tileY = index / level.width();
		cell.type = type;
		return cell;
	}

    public void createBlood(Transform trans, BioType bioType)
    {
        // Bio types not listed fall back to human blood.
        GameObject bloodPf = humanBloodPrefab;
        switch (bioType)
        {
            case BioType.Human:
                bloodPf = humanBloodPrefab;
                break;
            case BioType.Plant:
            case BioType.Insect:
                bloodPf = plantBloodPrefab;
                break;
            case BioType.Robot:
                bloodPf = machineBloodPrefab;
                break;
        }
        GameObject bgo = Instantiate(bloodPf);
        bgo.transform.position = trans.position;
    }

    public void createBloodAnim(Character ch) {
        // Unity's integer Random.Range excludes its maximum, so every prefab index can be chosen
        // and none is out of bounds.
        GameObject bgo = Instantiate(bloodAnimPrefabs[UnityEngine.Random.Range(0, bloodAnimPrefabs.Length)]);
        bgo.transform.position = ch.transform.position;
	}

	public List<Item> getItemsAtPos(int pos)
	{
		// Returns null rather than an empty list when the cell holds no item.
		List<Item> result = null;
		foreach (BaseObject obj in objectsArray[pos]) {
			if (obj is Item) {
				if (result == null) {
					result = new List<Item>();
				}
				result.Add(obj as Item);
			}
		}
		return result;
	}

	public void onPowerupPickUp(Character ch, PowerupItem powerup) {
		// The powerup leaves the ground before it is used on the character.
		removeItem(powerup);
		powerup.use(null, ch);
	}

	public void onPutOnEquipment(Equipment equipment, Character.BodyPart bodyPart) {
		heroStaticsUI.onPutOnEquipment(equipment, bodyPart);
	}

	public void onTakeOffEquipment(Character.BodyPart bodyPart) {
		heroStaticsUI.onTakeOffEquipment(bodyPart);
	}

	public List<int> findCellsInArea(int center, int range, Bomb.ExplodeShape shape) {
		// range counts the centre cell, so the radius is range - 1. A Square of range 2 covers up
		// to 3x3 = 9 cells and skips invalid or impassable ones. A Cross of range 3 takes the
		// centre plus up to two cells in each of four directions, and each arm stops at the first
		// invalid or impassable cell. Any other shape gives an empty list.
		int radius = range - 1;

		int cellX = level.getCellX(center);
		int cellY = level.getCellY(center);
		List<int> cellIDs = new List<int>();
		if (shape == Bomb.ExplodeShape.Square) {
			for (int x=cellX - radius; x <= cellX + radius; ++x) {
				for (int y = cellY - radius; y <= cellY + radius; ++y) {
					// get all cell ids
					int cellId = level.point2Cell(x, y);
					if (!level.isCellValid(cellId) || ! level.map[cellId].passable) continue;
					cellIDs.Add(cellId);
				}
			}
		} else if (shape == Bomb.ExplodeShape.Cross) {
			// The centre is added even when it is not passable, unlike every other cross cell.
			cellIDs.Add(level.point2Cell(cellX, cellY));
			for (int x = cellX - 1; x >= cellX - radius; --x) {
				int y = cellY;
				int cellId = level.point2Cell(x, y);
				if (!level.isCellValid(cellId) || ! level.map[cellId].passable) break;
				cellIDs.Add(cellId);
			}
			for (int x = cellX + 1; x <= cellX + radius; ++x) {
				int y = cellY;
				int cellId = level.point2Cell(x, y);
				if (!level.isCellValid(cellId) || ! level.map[cellId].passable) break;
				cellIDs.Add(cellId);
			}
			for (int y = cellY - 1; y >= cellY - radius; --y) {
				int x = cellX;
                int cellId = level.point2Cell(x, y);
                if (!level.isCellValid(cellId) || ! level.map[cellId].passable) break;
                cellIDs.Add(cellId);
			}
			for (int y = cellY + 1; y <= cellY + radius; ++y) {
				int x = cellX;
				int cellId = level.point2Cell(x, y);
				if (!level.isCellValid(cellId) || ! level.map[cellId].passable) break;
				cellIDs.Add(cellId);
			}
		}


		return cellIDs;
	}

	public List<BaseObject> findObjsInArea(int center, int range, Bomb.ExplodeShape shape) {
		// Collects the occupants of every cell in the area, keeping each cell's list order.
		List<BaseObject> objsInArea = new List<BaseObject>();
		List<int> cellInExplodeArea = findCellsInArea(center, range, shape);
		foreach (int iCell in cellInExplodeArea) {
			objsInArea.AddRange(objectsArray[iCell]);
		}
		return objsInArea;
	}

	// handle bomb exploded event here
	public List<BaseObject> onExplosion(BaseObject sourceObj, int center, int range, Bomb.ExplodeShape shape, int damage, Bomb.EffectType effectType) {
		// Plays the chosen effect on each affected cell, cuts high grass there and collects every
		// occupant. Then damage goes to everything except the source: characters take plain damage
		// or follow the Bloodlust rules, EggPowerups trigger as if the hero stepped on them, and
		// other objects are hurt through a Damageable component when they have one. Returns the
		// collected objects.
		List<BaseObject> objsInArea = new List<BaseObject>();
		List<int> cellInExplodeArea = findCellsInArea(center, range, shape);
		foreach (int iCell in cellInExplodeArea) {
            if (effectType == Bomb.EffectType.Explosion) {
                effects.explosion(level.map[iCell].transform.position);
            } else if (effectType == Bomb.EffectType.Hit) {
                effects.hit(level.map[iCell].transform.position);
            }else if (effectType == Bomb.EffectType.Fire) {
                effects.fire(level.map[iCell].transform.position);
            } else if (effectType == Bomb.EffectType.Liquid) {
                effects.liquidExplode(level.map[iCell].transform.position);
            }
			if (level.map[iCell].type == Tiles.HighGrass) {
				cutHighGrass(iCell);
                updateMapCell(iCell);
			}
			objsInArea.AddRange(objectsArray[iCell]);
		}
		// reverse the loop
		for (int iObj = objsInArea.Count - 1; iObj >= 0; --iObj) {
			// objsInArea holds copies of the cell lists, so objects destroyed by the damage do not
			// disturb this walk.
			BaseObject obj = objsInArea[iObj];
			if (obj == sourceObj) continue;
			if (obj is Character) {
				Character ch = obj as Character;
				if (effectType == Bomb.EffectType.Bloodlust) {
					bloodlustSkillDamageChar(sourceObj, ch, damage);
				} else {
					GLog.i("The " + sourceObj.displayName + " caused " + ch.displayName + " " + damage + " damage points.");
                    if (ch is Mob) {
                        (ch as Mob).alertByAttack();
                    }
					ch.damage(new Damage(damage, false,Damage.DamageType.Attack), sourceObj);
				}
			} else if (obj is EggPowerup) {
				(obj as EggPowerup).stepOnByChar(hero);
			} else {
				Damageable damageable = obj.GetComponent<Damageable>();
				if (damageable != null) {
					GLog.i("The " + sourceObj.displayName + " caused " + obj.displayName + " " + damage + " damage points.");
					damageable.Damage(new Damage(damage, false, Damage.DamageType.Attack));
				}
			}
		}

		return objsInArea;
	}

	private void bloodlustSkillDamageChar(BaseObject sourceObj, Character targetChar, int damagePoints) {
		// 1. usually source char is player hero/robots
		// 2. hero  has 2 forms: human & zombie
		// 3. in human form, attack human from the same camp does no damage, hurt humans from different camp; 
		//    in zombie form, attack zombie does no damage, attack humans do heal
		// 4. For mobs, never heal
		Hero heroObj = sourceObj as Hero;
		// player damage or heal other chars (heal from the same camp other than mobs).
		// except "player vampire"
		bool bHurtsChar = true;
        // sourceObj must be a Hero. An infected hero hurts humans and spares zombies; otherwise
        // zombies are hurt and humans are spared. Other camps are hurt either way. A spared target
        // is healed by half the damage with integer division, e.g. 7 heals 3, and shows heal
        // effects.
        if (heroObj.isZombieInfection()) {
            if (targetChar.Camp == Camp.Human) {
                // hurt
                bHurtsChar = true;
                effects.skillSmallExplosionEffect(targetChar.transform);
            } else if (targetChar.Camp == Camp.Zombie) {
                // no effect
                bHurtsChar = false;
            }
        } else {
            if (targetChar.Camp == Camp.Human) {
                // no effect
                bHurtsChar = false;
            } else if (targetChar.Camp == Camp.Zombie) {
                // hurt
                bHurtsChar = true;
                effects.explosion(targetChar.transform.position);
            }
		}

		if (bHurtsChar) {
            if (targetChar is Mob) {
                (targetChar as Mob).alertByAttack();
            }
            targetChar.damage(new Damage(damagePoints, false, Damage.DamageType.Attack), sourceObj);

		} else {
			targetChar.addHP(damagePoints/2);
			effects.heal(targetChar.transform);
			effects.turnFormToHumanEffect(targetChar.transform);
		}

	}

	public void burstSoulParticles(Camp camp, int soulNum, Vector3 pos) {
		// Sends soulNum particles from pos toward a point 0.16 above the hero. Each time the
		// callback fires, infection changes by +5 for Human souls or -5 for Zombie souls, and a
		// squish sound plays.
		soulParticles.play(camp, soulNum, pos, getHero().gameObject, new Vector3(0f, 0.16f, 0f), (p) => {
			if (camp == Camp.Human) {
				hero.changeInfection(5);
			} else if (camp == Camp.Zombie) {
				hero.changeInfection(-5);
			}
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("Squish_WetSlimeHit" + RandomExt.Int(1,3));
		});
	}

	public void updateHeroBagSlots() {
		bagUI.updateSlots(hero.getBagItems());
	}

	public IEnumerator updateHeroBagSlotsCoroutine(float delay = 0, bool rotateFirstItem = false) {
        // The pickup sound plays at once. The bag slots refresh only after delay, and the
        // first-item animation follows.
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("Gun_Weapon_Pickup14");
        yield return new WaitForSeconds(delay);
        updateHeroBagSlots();
		bagUI.playFirstItemAnim();
	}

	public void gameOver() {
		GLog.n("Game Over");

		// The turn loop is paused and the save data cleared before the game-over menu coroutine
		// starts.
		turnManager.pauseGame();

		// reset saveData
		Menu.clearSaveData(string.Empty);
		StartCoroutine(ui.showGameOverMenu());
	}

	public void gameWillOver() {
		// Asks the turn manager to end the game after 10 more turns instead of at once.
		turnManager.gameWillOverInTurns(10);
	}

	public void onAdvanceWorldTime() {
		spawnMobsByTime();
        // The turn counter is world time divided by R.TIME_UNIT with integer division, so partial
        // turns are not shown.
        ui.updateTurnsText(turnManager.getWorldTime()/R.TIME_UNIT);
	}

	// Player and Hero share / actors =====
	public void playHitSound(Weapon w, BaseObject target) {
		// A null weapon counts as Blunt, and any material not listed also falls back to the club
		// sound.
		string materialType = w == null ? "Blunt" : (w.getItemDesign() as WeaponDesign).soundMaterial;
		string sound = string.Empty;
		switch (materialType) {
			case "ColdSteel":
				sound = "hit_sword" + RandomExt.IntRange(1, 2);
				break;
			case "Gas":
				sound = "hit_club";
				break;
			case "Arrow":
				sound = "hit_arrow1";
				break;
			case "GunBullet":
				sound = "hit_bullet";
				break;
			case "Explosion":
				sound = "fireBall";
				break;
			case "Blunt":
			default:
				sound = "hit_club";
				break;
		}
		SingletonMonoBehaviour<AudioManager>.Instance.PlaySE(sound);
	}
}

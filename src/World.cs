/*
 * Runs one game scene of a turn-based, tile-grid dungeon crawl: a single World instance, set in
 * Start, builds or loads each floor, owns every object placed on it and answers queries about its
 * cells. Floors come from newLevel when first reached and from loadGame when already saved, and
 * both paths end in readyToPlay, which rebuilds the per-cell object lists, starts the turn manager
 * and refreshes the fog. Objects enter through addObject and leave through removeObjectByEvent,
 * and allBaseObjects, allChars, allItemsOnGround and the objectsArray cell buckets must stay in
 * step for pathing, collision and explosions to agree. Saves go to a level file per depth plus
 * separate hero and dialogue files, which the loaders read back in the same order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

public class World : MonoBehaviour, TurnMgrDelegate, IGenerator
{
	/// <summary>
	/// Set to this component in Start; static helpers such as TileToWorldPos reach the level
	/// through it, so they work only after Start has run.
	/// </summary>
	public static World instance = null;

	/// <summary>
	/// Both constants are 0.32: worldPosToTile divides positions by TileSize and TileToWorldPos
	/// multiplies tile coordinates by TileToWorldFactor, so tile x 3 sits at world x 0.96.
	/// </summary>
	public const float TileSize = 0.32f;
	public const float TileToWorldFactor = 0.32f;

	public GameObject heroPrefab;
	public GameObject mobPrefab;
	public GameObject tilePrefab;
	public GameObject itemPrefab;
	public GameObject bulletLiquidPrefab;
	public GameObject bulletPistolPrefab;
	public GameObject locationHaloPrefab;
	public GameObject heroBasePrefab;

	public GameObject mobHUDPrefab;
	public GameObject heroHUDPrefab;

	public GameObject humanBloodPrefab;
	public GameObject plantBloodPrefab;
	public GameObject machineBloodPrefab;

	public GameObject[] bloodAnimPrefabs;

	/// <summary>
	/// Filled at runtime by createAndPoolECSActors from Resources rather than set in the inspector,
	/// so it is kept out of serialization; each of the four liquid prefabs is the key its pool
	/// spawns from.
	/// </summary>
	[NonSerialized]
	public GameObject beerLiquidPooledECSPrefab;
	[NonSerialized]
	public GameObject badBeerLiquidPooledECSPrefab;
	[NonSerialized]
	public GameObject stoutJuiceLiquidPooledECSPrefab;
	[NonSerialized]
	public GameObject iceBeerLiquidPooledECSPrefab;
	public GameObject brainsOnGroundECSPrefab;
	public GameObject fleshECSPrefab;
	public SoulParticles soulParticles;

	/// <summary>
	/// Destroyed and rebuilt by createLevelObj on every floor change, which also destroys all the
	/// cell objects parented under it.
	/// </summary>
	GameObject levelGO;	//parent transform of cells
	Level level;
	/// <summary>
	/// One list per cell index, rebuilt whenever a floor is set up; it holds the placed objects and
	/// ground items in that cell and backs findInCell, findActor, collision checks and area
	/// queries.
	/// </summary>
	List<BaseObject>[] objectsArray;

	/// <summary>
	/// Floor number, with 0 as the base floor; Start sets it to -1 before the first descend so that
	/// the increment lands on 0.
	/// </summary>
	int depth = 0;
	protected Hero hero;
	protected Pet heroBase;
	public LevelItemGenerator itemGenerator;
	public TurnMgr turnManager;
	/// <summary>
	/// World time of the last timed spawn check; it is saved with the level and reset to 0 by
	/// resetScene.
	/// </summary>
	int spawnMobTime = 0;

	public QuestSystem.QuestManager QuestMgr;
	public DialogManager DialogueMgr;

	/// <summary>
	/// visible mirrors each cell's fieldOfView flag after observe; passable is scratch space that
	/// findPath and flee overwrite on every call, so Passable reports whatever the last path query
	/// computed.
	/// </summary>
	bool[] visible;
	bool[] passable;
	WarFog fog;
	public GameObject mainCamera;
	public BagUI bagUI;
	public HeroStaticsUI heroStaticsUI;
	public UI ui;
	public Effects effects;
	public bool enableDrawFieldViewDebug = false;

	//scene groups
	GameObject sceneMobsGroup;
	GameObject sceneItemsOnGroundGroup;
	GameObject destroyableObjsGoup;
	GameObject chestsGroup;
	GameObject pooledObjsGroup;

	SwipeManager swipeManager;
	/// <summary>
	/// Set by HandleSwipe and cleared in Update just before swipe detection, so a swipe suppresses
	/// click handling only in the frame that detects it.
	/// </summary>
	public static bool hasSwiped = false;
	public bool EnableSwipeControl = false;
	/// <summary>
	/// Raised when a press begins over UI and lowered when the button is released, so that release
	/// is not handled as a map click.
	/// </summary>
	public static bool touchOnUI = false;

	List<BaseObject> allBaseObjects = new List<BaseObject>();
	List<Character> allChars = new List<Character>();
	protected List<Item> allItemsOnGround = new List<Item>();

	//dynamic quest probabilities
	float[] questChances = new float[6]{7f,10f,10f,10f,8f,4f};

	static Dictionary<string, int> kd;


	class TestBase
	{
		int id = 123;
	}

	class TestFruit : TestBase
	{
		protected Color color;
	}

	class TestApple : TestFruit
	{
		public string name = "Apple";
	}

	class TestPear : TestFruit, TestIThrowable
	{
		public string name = "Pear";

		public void Throw()
		{

		}
	}


	class TestMain
	{
		[SerializeField]
		List<TestFruit> list;

		public TestMain()
		{
			list = new List<TestFruit>();
			TestPear pear = new TestPear();
			list.Add(pear);

			TestApple apple = new TestApple();
			list.Add(apple);
		}
	}

	interface TestIThrowable
	{
		void Throw();
	}

	public int Depth
	{
		get
		{
			return depth;
		}
	}
	
	/// <summary>
	/// Depth minus one, so depth 1 reads entry 0 of the per-floor Design tables.
	/// </summary>
	public int LevelIndex
	{
		get {
			return depth - 1;
		}
	}

	/// <summary>
	/// Order matters here: the scene group objects and pooled prefabs must exist before any floor
	/// spawns into them, Design and GameLogic are initialised before anything reads them, and the
	/// hero object must exist before descend or continueGame places it on a map.
	/// </summary>
	void Start()
	{
		instance = this;

		//create scene group obj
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

		Design d = SingletonMonoBehaviour<Design>.Instance;
		d.init();

		SingletonPersistMonoBehaviour<GameLogic>.Instance.initAll();

		itemGenerator = gameObject.AddComponent<LevelItemGenerator>();

		// createHeroObj only instantiates the hero; a new game then rolls its starting attributes,
		// while a continued game overwrites it in loadHero.
		createHeroObj();
		DialogueMgr.Init();

		if (SingletonPersistMonoBehaviour<GameLogic>.Instance.IsNewGame == true)
		{
			// Of the generated attribute groups, only the first is applied.
			Hero.RandomInitAttributes[] attrGroups = hero.generateConstantInitAttributes();
			hero.applyRandomAttributes(attrGroups[0]);
			// Starting from -1 lets the increment in descend land on depth 0, the base; descend
			// skips saving here because Depth is not above 0.
			depth = -1;
			descend();
		}
		else//continue
		{
			continueGame(SingletonPersistMonoBehaviour<GameLogic>.Instance.profilePostfix);
		}

		// Swipe control is a stored ES2 preference that defaults to off when the key is absent.
		if (ES2.Exists("enable_swipe"))
		{
			EnableSwipeControl = ES2.Load<bool>("enable_swipe");
		}
		else
		{
			EnableSwipeControl = false;
		}

		// HandleSwipe also ignores swipes while the hero is absent or dead.
		swipeManager = GetComponent<SwipeManager>();
		//subscribe to swipe manager events
		swipeManager.onSwipe += HandleSwipe;
		swipeManager.onLongPress += HandleLongPress;
	}

	/// <summary>
	/// Clears all floor state for a map of levelLength cells: new visibility and scratch arrays,
	/// cleared object references, one empty bucket per cell and a reset turn queue. Every tracked
	/// object except the hero has its GameObject destroyed; the hero is only dropped from the
	/// lists, so resetHero can register the same object again.
	/// </summary>
	public void resetScene(int levelLength)
	{
		visible = new bool[levelLength];
		visible.Fill<bool>(false);
		passable = new bool[levelLength];
		passable.Fill<bool>(false);
		ObjRef.ClearAllRefs();

		//destroy game objs in scene
		foreach (BaseObject obj in allBaseObjects)
		{
			if(!(obj is Hero)) 
			{
				Destroy(obj.gameObject);
			}
		}
		allBaseObjects.Clear();
		allChars.Clear();

		objectsArray = new List<BaseObject>[levelLength];
		for (int i = 0; i < levelLength; i++)
			objectsArray[i] = new List<BaseObject>();
		foreach (Item item in allItemsOnGround)
			Destroy(item.gameObject);
		allItemsOnGround.Clear();

		turnManager.reset();

		spawnMobTime = 0;


	}

	/// <summary>
	/// Places the hero on a cell and registers it again; addObject returns early if the hero is
	/// already in allBaseObjects.
	/// </summary>
	void resetHero(int heroPos)
	{
		//put hero in position
		hero.setAndMoveToPos(heroPos);
		addObject(hero);
		hero.setTime(-1);
	}

	/// <summary>
	/// Builds a fresh floor one deeper than the current one, in a fixed order: level object, global
	/// item droppers, map creation, hero at the entrance, mobs, then below the base the items,
	/// grass cutting and quest dialogues, and finally materialize. At depth 0 the starting skill
	/// and reborn gold are granted instead of items and quests.
	/// </summary>
	void newLevel()
	{
		depth += 1;
		Type type = typeof(RogueLevel.OldHouseLevel);
		// Depth 0 builds a LabLevel, and every other depth builds an OldHouseLevel.
		switch(Depth)
		{
		case 0:
			type = typeof(RogueLevel.LabLevel);
			break;
		case 1:
			type = typeof(RogueLevel.OldHouseLevel);
			break;
		default:
			type = typeof(RogueLevel.OldHouseLevel);
			break;
		}

		createLevelObj(type);

		// Global droppers start only from depth 1, keyed by LevelIndex, so the base floor gets no
		// random loot from them.
		if(depth>0)
		{
			itemGenerator.startAddingGlobalDroppers(LevelIndex);
		}

		level.create(this);

		resetHero(level.entrance);
			
		level.createMobs(this);

		if (depth > 0)
		{
			level.createItems(this);
		
			debugAddMobsNItems();

			// Runs after mobs and items are placed, because it inspects the cells they occupy.
			cutHighGrassForMobsAndItems();

			createDialoguesForMobs();
		}

		level.materialize();

		// The starting skill, the hero ID and carried-over gold are granted only when the floor
		// just built is the base.
		if(Depth == 0)
		{
			createHeroItemsAndSkills();
			ui.ScreenBlackIn(string.Empty);
		}

		// The message log is cleared for each floor, then given either an entered-floor line with
		// the hero's name and depth or the base line at depth 0.
		GLog.clear();
		if(Depth > 0)
		{
			GLog.i(string.Format(I2.Loc.ScriptLocalization.EnteredLevel, Design.T(hero.displayName), Depth));
		}
		else
		{
			GLog.i(I2.Loc.ScriptLocalization.EnterBase);
		}
	}

	/// <summary>
	/// Reborn gold, which saveHeroScore sets at the end of a run, is added only when it is
	/// positive.
	/// </summary>
	void createHeroItemsAndSkills()
	{
		//add starting skills
		SkillBloodlust skill = new SkillBloodlust();
		skill.setup(hero);
		hero.addSkill(skill);
		hero.CreateID();

		//gold from previous runs
		int points = SingletonPersistMonoBehaviour<GameRunData>.Instance.GetRebornGold();
		if(points > 0)
		{
			hero.addGold(points);
		}
	}

	/// <summary>
	/// Loops over both lists because ground items are kept apart from allBaseObjects, and either
	/// kind may have been placed on high grass.
	/// </summary>
	void cutHighGrassForMobsAndItems()
	{
		foreach (BaseObject obj in allBaseObjects)
		{
			LevelCell cell = level.map[obj.getPos()];
			// High grass under an object is cut down to grass.
			if (cell.type == Tiles.HIGH_GRASS)
			{
				setLevelCellType(cell, Tiles.GRASS);
			}
		}
		foreach (Item item in allItemsOnGround)
		{
			LevelCell cell = level.map[item.getPos()];
			if (cell.type == Tiles.HIGH_GRASS)
			{
				setLevelCellType(cell, Tiles.GRASS);
			}
		}
	}

	void createHeroObj()
	{
		var charObj = Instantiate(heroPrefab);
		hero = charObj.GetComponent<Hero>();
	}

	/// <summary>
	/// The new Level component is added by runtime type, so a saved file can name any Level
	/// subclass and loadGame can rebuild it.
	/// </summary>
	void createLevelObj(Type levelType)
	{
		Destroy(levelGO);

		levelGO = new GameObject();
		levelGO.name = "level";
		level = levelGO.AddComponent(levelType) as Level;
		level.setWorld(this);
	}

	/// <summary>
	/// True only when a hero and level exist and the hero's cell is flagged flamable; the result is
	/// passed to the fog updates.
	/// </summary>
	public bool useDarkenFeel()
	{
		return ((hero != null) && (level!=null) && (level.map[hero.getPos()].flamable == true));
	}
	

	/// <summary>
	/// Last step of every floor change: sizes the pathfinder to the map, refills the cell buckets
	/// from the object lists, starts turns, initialises the fog, snaps the camera onto the hero
	/// while keeping its z, then runs observe so sight and fog match the hero's position.
	/// </summary>
	void readyToPlay()
	{
		PathFinder.init(level.width(), level.height());

		loadObjectsPosition();

		turnManager.startGame(this);

		fog = GetComponent<WarFog>();
		fog.init(level.width(), level.height());
		fog.updateVisibility(visible, level.map, useDarkenFeel());
		
		if (hero)
		{
			mainCamera.GetComponent<CameraFollowChar>().SetTarget(hero.transform);
			mainCamera.transform.position = new Vector3(hero.transform.position.x, hero.transform.position.y, mainCamera.transform.position.z);
		}
		observe();
		debugDrawFieldView(true);
		ui.updateFloorText(instance.Depth);

	}

	/// <summary>
	/// Moves one floor down. If ES2 holds a deepest depth above the current one, the next floor was
	/// visited before and is loaded from its file with the hero at its entrance; otherwise a floor
	/// is generated, or the run is won when depth equals Design.TotalLevel. With TotalLevel 10,
	/// descending from depth 10 wins instead of building depth 11.
	/// </summary>
	public void descend()
	{
		SingletonMonoBehaviour<AudioManager>.Instance.StopBGM();
		// Leaving a real floor saves it so it can be reloaded later; leaving the base resets the
		// special rooms for the new run instead.
		if(Depth > 0)
		{
			saveGame();
		}
		else//leave base
		{
			RogueLevel.SpecialRoom.initForRun();
		}

		//jump to the save depth
		bool needSwitch = false;
		if(ES2.Exists("deepest"))
		{
			int deepest = ES2.Load<int>("deepest");
			if(deepest > Depth)
			{
				needSwitch = true;
			}
		}


		if(needSwitch == true)
		{
			// On this path descend increments depth itself before loading the file for that depth,
			// whereas newLevel does the increment on the other path.
			depth++;
			loadGame(string.Empty);

			//put hero in position
			resetHero(level.entrance);
			turnManager.resetAllTime();
		}
		else
		{
			if(depth == Design.TotalLevel) //last level, you win
			{
				GLog.p(I2.Loc.ScriptLocalization.YouWin);
				ui.showGameWin(SingletonPersistMonoBehaviour<GameRunData>.Instance.GetHeroCodeName());
				gameWin();
				return;
			}
			newLevel();
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("decend_HitsLong" + (Depth == 0 ? "3" : string.Empty));
		}

		// The stored deepest value only grows: it is written when absent or when Depth exceeds it,
		// so a stored 3 stays 3 when Depth is 2.
		if(ES2.Exists("deepest"))
		{
			int deepest = ES2.Load<int>("deepest");
			if(Depth > deepest)
			{
				ES2.Save<int>(Depth, "deepest");
			}
		}
		else //new file
		{
			ES2.Save<int>(Depth, "deepest");	
		}

		
		ES2.Save<int>(Depth, "currentDepth");
		readyToPlay();

		// The intro bubble and the floor intro text appear only for newly generated floors; the
		// bubble ID is LEVEL_INTRO_ID offset by LevelIndex.
		if (needSwitch == false)
		{
			//intro's speak bubble
			StartCoroutine(showIntroSpeakBubble(Design.LEVEL_INTRO_ID + (Depth - 1)));

			if (Depth > 0)
			{
				ui.showLevelIntroText(LevelIndex);
			}
		}
	}

	/// <summary>
	/// Returns 0 when no deepest value is stored.
	/// </summary>
	public int GetDeepestLevel()
	{
		if (ES2.Exists("deepest"))
			return ES2.Load<int>("deepest");
		else
			return 0;
	}

	/// <summary>
	/// Waits three seconds, then shows the dialogue bubble over the hero only if DialogueMgr
	/// returns a dialogue for that ID.
	/// </summary>
	public IEnumerator showIntroSpeakBubble(int introId)
	{
		yield return new WaitForSeconds(3);

		Dialogue d = DialogueMgr.createDialogue(null, introId);
		if (d != null)
		{
			ui.showDialogueBubble(hero, d.DialogueID, 3, true);
		}
	}

	void OnApplicationQuit()
	{
	}

	/// <summary>
	/// Saving on pause covers the app being sent to the background; saveGame writes no floor data
	/// while the hero is dead.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		if(pauseStatus == true)
		{
			saveGame();
		}
	}

	/// <summary>
	/// At depth 1 or at the base, nothing happens except a log line, so ascending never returns to
	/// the base. Otherwise the current floor is saved, the shallower one is reloaded from its file,
	/// and the hero is placed at that floor's exit rather than its entrance.
	/// </summary>
	public void ascend()
	{
		if (Depth <= 1)
		{
			GLog.i(I2.Loc.ScriptLocalization.AtTopLevel);
		}
		else
		{
			SingletonMonoBehaviour<AudioManager>.Instance.StopBGM();

			saveGame();
			depth -= 1;
			loadGame(string.Empty);

			ES2.Save<int>(Depth, "currentDepth");

			//reset hero position
			resetHero(level.exit);

			turnManager.resetAllTime();

			readyToPlay();
		}
	}

	/// <summary>
	/// Restores a saved run in order: the depth from currentDepth plus the profile postfix (left
	/// unchanged if absent), the save data version, the floor file, then the hero file, so the hero
	/// is added on top of the loaded floor before readyToPlay.
	/// </summary>
	public void continueGame(string profilePostfix)
	{
		if(ES2.Exists("currentDepth" + profilePostfix))
		{
			depth = ES2.Load<int>("currentDepth" + profilePostfix);
		}
		GameRunData.LoadingDataVer = ES2.Load<int>("SaveDataVer");
		loadGame(profilePostfix);
		loadHero(profilePostfix);
		readyToPlay();
		SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("decend_HitsLong" + (Depth == 0 ? "3" : string.Empty));
	}

	/// <summary>
	/// After a normal descend, the hero is moved from the entrance to a random respawn cell.
	/// </summary>
	public void fallDescend()
	{
		descend();

		hero.setAndMoveToPos(level.randomRespawnCell(this));
	}

	/// <summary>
	/// Dialogues are written before quests in one file, and loadDialoguesAndQuests clears and reads
	/// them back in that same order.
	/// </summary>
	void saveDialoguesAndQuests(string profilePostfix)
	{
		using (ES2Writer writer = ES2Writer.Create("d_n_q.txt" + profilePostfix))
		{
			DialogueMgr.save(writer);
			QuestMgr.save(writer);

			writer.Save();
		}
	}

	void loadDialoguesAndQuests(string profilePostfix)
	{
		using (ES2Reader reader = ES2Reader.Create("d_n_q.txt" + profilePostfix))
		{
			DialogueMgr.clearAll();
			DialogueMgr.load(reader);

			QuestMgr.clearAll();
			QuestMgr.load(reader);

		}
	}

	/// <summary>
	/// Hero file layout: the hero level as an int, then the hero data, then the special rooms;
	/// loadHero reads the leading int and discards it before calling hero.load.
	/// </summary>
	void saveHero(string profilePostfix)
	{
		using (ES2Writer writer = ES2Writer.Create("hero.txt" + profilePostfix))
		{
			writer.Write(hero.getLevel()); //this is for main menu display

			hero.save(writer);

			//Special Rooms
			RogueLevel.SpecialRoom.saveSpecialRooms(writer);

			writer.Save();
		}
	}

	void loadHero(string profilePostfix)
	{
		using (ES2Reader reader = ES2Reader.Create("hero.txt" + profilePostfix))
		{
			reader.Read<int>();

			hero.load(reader);
			// Added with isLoading true, so turnManager.addUnit receives false as its second
			// argument.
			addObject(hero, true);


			//Special Rooms
			RogueLevel.SpecialRoom.loadSpecialRooms(reader);
		}
	}

	/// <summary>
	/// Records the save version and the run data first in every case, then stops when there is no
	/// live hero. Otherwise it writes the hero file, then level&lt;depth&gt;.txt&lt;postfix&gt; in
	/// this order: level type name, level data, count of non-hero objects, each object's class
	/// name, name, prefab name and data, ground item count with each item's name and data, turn
	/// state, spawnMobTime, item generator and log. loadGame must read the same sequence.
	/// </summary>
	public void saveGame(string profilePostfix="")
	{
		GameRunData.LoadingDataVer = GameRunData.SaveDataVer;
		ES2.Save<int>(GameRunData.SaveDataVer, "SaveDataVer");
		SingletonPersistMonoBehaviour<GameRunData>.Instance.Save();

		if (hero == null || hero.isDead())
		{
			return;
		}
		saveHero(profilePostfix);

		using (ES2Writer writer = ES2Writer.Create("level" + depth + ".txt" + profilePostfix))
		{
			writer.Write(level.GetType().AssemblyQualifiedName);
			level.save(writer);

			//how many char? exculde hero so that it will not be destroyed because it is already in the scene
			int count = 0;
			// The counting loop and the writing loop must filter the same way, or the loader will
			// read the wrong number of object records.
			foreach (BaseObject obj in allBaseObjects)
			{
				if (obj is Hero)
				{
					continue;
				}
				count++;
			}
			writer.Write(count);
			//all characters
			foreach (BaseObject obj in allBaseObjects)
			{
				if (obj is Hero)
				{
					continue;
				}

				writer.Write(obj.GetType().Name);
				writer.Write(obj.name);
				writer.Write(obj.getPrefabName());

				Debug.Log("**!**save obj:" + obj.GetType().AssemblyQualifiedName + ", " + obj.name+", "+obj.getPrefabName());
				obj.save(writer);
			}

			//items on the ground
			writer.Write(allItemsOnGround.Count);
			foreach (Item item in allItemsOnGround)
			{
				writer.Write(item.name);
				item.save(writer);
			}

			//turns
			turnManager.save(writer);

			//mob timer
			writer.Write(spawnMobTime);

			//more random loot
			itemGenerator.save(writer);

			//GLog
			GLog.save(writer);

			writer.Save();
		}

		saveDialoguesAndQuests(profilePostfix);

		GLog.p(I2.Loc.ScriptLocalization.GameSaved);
	}

	/// <summary>
	/// Reads the file for the current Depth and rebuilds the Level from its stored type name.
	/// Objects with a prefab name are instantiated from Prefabs/Actors and given that name back;
	/// the rest are rebuilt as mobs through createEmptyMob from their stored object name. All are
	/// added with isLoading true, and ground items are rebuilt through initItem and dropped at
	/// their saved cells.
	/// </summary>
	void loadGame(string profilePostfix)
	{
		Debug.Log("GameRunData.LoadingDataVer:" + GameRunData.LoadingDataVer);

		GLog.clear();

		using (ES2Reader reader = ES2Reader.Create("level" + Depth + ".txt" + profilePostfix))
		{
			string levelTypeName = reader.Read<string>();
			Type levelType = Type.GetType(levelTypeName);
			createLevelObj(levelType);
			level.load(reader);

			//allBaseObjects.Clear, hero must be cached off first
			if (allBaseObjects == null)
			{
				allBaseObjects = new List<BaseObject>();
			}
			allBaseObjects.Clear();
			allChars.Clear();

			// Buckets are sized from the loaded map; readyToPlay fills them later through
			// loadObjectsPosition.
			objectsArray = new List<BaseObject>[level.length()];
			for (int i = 0; i < level.length(); i++)
				objectsArray[i] = new List<BaseObject>();

			int count = reader.Read<int>();
			for (int i = 0; i < count; i++)
			{
				string clsName = reader.Read<string>();
				string objName = reader.Read<string>();
				string prefabName = reader.Read<string>();
				Debug.Log("-----" + clsName);

				if(prefabName != null && prefabName != string.Empty)
				{
					if(Build.currentFlavour.showDebugInfo)
					{
						GLog.p("try to init:" + prefabName);
					}
					Debug.Log("try to init:" + prefabName);
					GameObject prefab = (GameObject)Resources.Load("Prefabs/Actors/" + prefabName);
					GameObject newObj = Instantiate(prefab);
					if(newObj == null)
					{
						if(Build.currentFlavour.showDebugInfo)
						{
							GLog.n("error instantiate:" + prefabName);
						}
					}
					else
					{
						BaseObject bo = newObj.GetComponent<BaseObject>();
						bo.SetPrefabName(prefabName);
						bo.load(reader);
						addObject(bo, true);
					}
				}
				else
				{
					// Records whose class is Hero are skipped without reading any object data.
					if(clsName == typeof(Hero).Name)
					{
						continue;
					}
					Mob mob = createEmptyMob(objName);
					if (mob)
					{
						mob.load(reader);
						addObject(mob, true); //animation state reloaded properly now
					}
					else
					{
						Debug.LogError("unhandled actor type when loading: " + clsName);
					}
				}

			}

			// The ground list starts empty here, and each loaded item is then placed through
			// item.drop.
			allItemsOnGround = new List<Item>();
			//items on the ground
			int itemCount = reader.Read<int>();
			for (int i = 0; i < itemCount; i++)
			{
				string itemName = reader.Read<string>();

				Item item = initItem(itemName, 1);
				item.load(reader);

				item.drop(item.getPos(), false, false);
			}

			//turns
			turnManager.load(reader);

			//mob timer
			spawnMobTime = reader.Read<int>();
			
			//more random loot
			itemGenerator.load(reader);

			//GLog
			GLog.load(reader);
		}

		loadDialoguesAndQuests(profilePostfix);
	}

	// Spawn helpers
	public float[] standardRoomChances()
	{
		// The per-floor Design tables are indexed by LevelIndex, so depth 1 reads entry 0.
		return Design.standardRoomChances[LevelIndex];
	}

	public float[] connectionRoomChances()
	{
		return Design.connectionRoomChances[LevelIndex];
	}

	public int mobNumToSpawn()
	{
		return Design.mobNumToSpawn(Depth);
	}

	public int zombieCampChance()
	{
		return Design.zombieCampChance[LevelIndex];
	}

	/// <summary>
	/// The complement of the zombie chance, so a zombie chance of 30 gives 70.
	/// </summary>
	public int humanCampChance()
	{
		return 100 - Design.zombieCampChance[LevelIndex];
	}

	/// <summary>
	/// Picks one mob name from the spawn list and creates it on the cell; any exception is logged
	/// and null is returned, and a created mob is marked with Regular rarity.
	/// </summary>
	public Mob spawnMob(MobSpawnList spawnList, int cell, Camp camp, bool hasEffect)
	{
		Mob m = null;
		try
		{
			m = createMob(spawnList.spawnOne(), cell, hasEffect);
			if (m != null)
			{
				m.rarity = Mob.Rarity.Regular;
			}
		}
		catch (Exception ex)
		{
			Debug.Log(ex);
		}
		return m;
	}

	/// <summary>
	/// LevelIndex 2, 5, 8 and so on (depths 3, 6, 9) always use the linear builder; every other
	/// floor uses it on half of the calls.
	/// </summary>
	public bool useLinearBuilder()
	{
		if (LevelIndex % 3 == 2)
		{
			return true;
		}
		else
		{
			return (RandomExt.Float() < 0.5f);
		}
	}

	void debugAddMobsNItems()
	{
		if (Build.currentFlavour.showDebugInfo)
		{
		}
	}

	public void debugMoveHero() {
		hero.setAndMoveToPos(level.exit);
		observe();
		debugDrawFieldView(true);
	}

	public void debugGotoNextLevel()
	{
		UI.ClickBlockCount = 0; //might swallow input otherwise
		descend();
	}
	/// <summary>
	/// Kills only the first Mob found in allChars; with a 35% chance it then drops small gold at
	/// that mob's cell, scatters it around the hero and has the hero pick it up.
	/// </summary>
	public void debugKillMob()
	{
		for (int i = 0; i < allChars.Count; i++)
		{
			if(allChars[i] is Mob)
			{
				allChars[i].die(hero);

				if (UnityEngine.Random.Range(0f, 1f) < 0.35f)
				{
					Gold gold = createItemInCell("Gold", allChars[i].getPos(), 1) as Gold;
					gold.setAmountType(allChars[i], Gold.AmountType.small);
					gold.dropAround(hero.getPos());
					hero.pickUpPowerup(gold);
				}

				break;
			}
		}
	}

	public void debugHeroLevelUp()
	{
		hero.debugLevelUp();
	}

	public void debugHeroLevelDown()
	{
		hero.debugLevelDown();
	}

	public void debugHeroLevelUp5()
	{
		for (int i = 0; i < 5; i++)
		{
			hero.debugLevelUp();
		}
	}
	public void debugHeroLevelDown5()
	{
		for (int i = 0; i < 5; i++)
		{
			hero.debugLevelDown();
		}
	}

	public void debugHeroAddGold()
	{
		hero.addGold(1000, true);
	}

	public void debugAddGenePoints()
	{
		SingletonPersistMonoBehaviour<GameRunData>.Instance.AddTalentPoints(500);
	}

	/// <summary>
	/// When enabled, tints field-of-view cells green for the hero or red for others and resets
	/// every other cell to white.
	/// </summary>
	public void debugDrawFieldView(bool isHero)
	{
		if (!enableDrawFieldViewDebug)
			return;

		Color c = isHero ? Color.green : Color.red;
		for (int i = 0; i < level.length(); i++)
		{
			if (level.map[i].fieldOfView)
			{
				level.map[i].GetComponent<SpriteRenderer>().color = c;
			}
			else
			{
				level.map[i].GetComponent<SpriteRenderer>().color = Color.white;
			}
		}
	}

	/// <summary>
	/// Unlike saveAndToMenu, this loads the menu without saving.
	/// </summary>
	public void toMenu()
	{
		SceneManager.LoadScene("menu");
	}

	public void saveAndToMenu()
	{
		saveGame();
		SceneManager.LoadScene("menu");
	}

	/// <summary>
	/// Plays the gene effect on the hero, waits 11 seconds, blacks out the screen with a message,
	/// waits 3 more and restarts as a new game.
	/// </summary>
	public IEnumerator RestartDelayed() {
		effects.getGene(getHero().transform);
		yield return new WaitForSeconds(11);
		ui.ScreenBlackout(I2.Loc.ScriptLocalization.Your_mind_goes_blank); //Oblivion
		yield return new WaitForSeconds(3);
		restart();
	}

	/// <summary>
	/// Both restart paths reload the game scene through the loading scene; the IsNewGame flag
	/// decides whether Start generates a new run or continues from the saves.
	/// </summary>
	public void restart()
	{
		SingletonPersistMonoBehaviour<GameLogic>.Instance.IsNewGame = true;
		LoadingScene.targetSceneName = "game";
		SceneManager.LoadScene("loading");
	}

	public void restartFromCheckpoint()
	{
		SingletonMonoBehaviour<AudioManager>.Instance.StopBGM();
		SingletonPersistMonoBehaviour<GameLogic>.Instance.IsNewGame = false;
		LoadingScene.targetSceneName = "game";
		SceneManager.LoadScene("loading");
	}

	/// <summary>
	/// Returns null when the created mob is not a MobSeedling; sprite stages and stage times are
	/// set only on a seedling.
	/// </summary>
	public MobSeedling createMobSeedling(string[] spriteNames, int[] stageTimes, int cell, bool hasEffect = false)
	{
		Mob m = createMob("Seedling", cell, hasEffect);

		MobSeedling s = m as MobSeedling;
		if(s)
		{
			s.Setup(spriteNames, stageTimes);
		}

		return s;
	}

	/// <summary>
	/// These overloads convert grid coordinates to a cell index and share the cell-based version
	/// below.
	/// </summary>
	public Mob createMob(string mobName, int x, int y, bool hasEffect = false)
	{
	    return createMob(mobName, level.point2Cell(x, y), hasEffect);
	}

	public Mob createMob(string mobName, RogueLevel.Vector2INT pos, bool hasEffect = false)
	{
		return createMob(mobName, level.point2Cell(pos), hasEffect);
	}

	/// <summary>
	/// Creation order: new ID, registration, placement, bag items from its drop list, then one
	/// mob's share of global drops added to the item generator. Returns null when the name has no
	/// MobDesign.
	/// </summary>
	public Mob createMob(string mobName, int cell, bool hasEffect = false)
	{
		Mob m = createEmptyMob(mobName);
		if (m)
		{
			m.CreateID();
			addObject(m);
			m.setAndMoveToPos(cell);
			m.createBagItemsFromDropList();

			itemGenerator.addTotalDropperNum(LevelItemGenerator.ContainerCategoryChances[LevelItemGenerator.KindMob], Design.GlobalItemDropPerMob);

			if (hasEffect)
			effects.smoke(m.transform.position);
		}
		return m;
	}

	/// <summary>
	/// Builds an unplaced mob from its design: the specific component from Mob.addMobComponent when
	/// one exists, otherwise RangedMob when the design names a bullet and plain Mob when it does
	/// not. Returns null when the design is absent or is not a MobDesign; the result of initDesign
	/// does not change what is returned.
	/// </summary>
	Mob createEmptyMob(string mobName)
	{
		ActorDesign d = SingletonMonoBehaviour<Design>.Instance.getActorDesign(mobName);
		if(d == null)
		{
			return null;
		}
		if (d is MobDesign)
		{
			var charObj = Instantiate(mobPrefab);
			charObj.transform.SetParent(sceneMobsGroup.transform);
			
			Mob mob = Mob.addMobComponent(charObj, d.name);
			
			if (mob == null)
			{
				//add default one
				if((d as MobDesign).bullet != null && (d as MobDesign).bullet != string.Empty)
				{
					mob = charObj.AddComponent<RangedMob>();
				}
				else
				{
				    mob = charObj.AddComponent<Mob>();
				}
			}

			if (mob != null && mob.initDesign(d))
			{

			}

			return mob;
		}
		return null;
	}

	/// <summary>
	/// Runs only once more than five rounds of world time have passed since the last check; exactly
	/// five rounds is not enough because the comparison is strict, and spawnMobTime then moves to
	/// the current time.
	/// </summary>
	public void spawnMobsByTime()
	{
		if(turnManager.getWorldTime() - spawnMobTime > 5 * Constants.ROUND_TIME)
		{
			spawnMobTime = turnManager.getWorldTime();
			int c = turnManager.getUnitCount();
			if (c < 8)
			{
			}
		}
	}

	/// <summary>
	/// On the same five-round timer, and only with fewer than five units in the turn manager,
	/// spawns one Zombie with smoke at a random respawn cell and switches it to the tower-defense
	/// AI state.
	/// </summary>
	public void spawnTowerDefenseMobs()
	{
		if (turnManager.getWorldTime() - spawnMobTime > 5 * Constants.ROUND_TIME)
		{
			spawnMobTime = turnManager.getWorldTime();
			int c = turnManager.getUnitCount();
			if (c < 5)
			{
				Mob m = createMob("Zombie", level.randomRespawnCell(this), true);
				m.state = MobAiState.TowerDefense;
			}
		}
	}

	/// <summary>
	/// Sorts the non-companion mobs by camp, keeping only names on this depth's spawn list for that
	/// camp. Workers get dialogue 1008 directly, the others may get random quests, and Climan and
	/// Satoru Zata, when present, get assignQuest1007.
	/// </summary>
	public void createDialoguesForMobs()
	{
		MobSpawnList spawnListHuman = Design.getMobSpawnList(Depth, Camp.Human, true);
		MobSpawnList spawnListZombie = Design.getMobSpawnList(Depth, Camp.Zombie, true);

		List<Mob> humanCamp = new List<Mob>();
		List<Mob> zombieCamp = new List<Mob>();

		//sort out mobs in both camps that can have quests/etc
		foreach(Character ch in allChars)
		{
			if(ch is Mob == false)
			{
				continue;
			}

			Mob m = ch as Mob;

			//if companion, don't count
			if((m.DesignData as MobDesign).nameType == "c")
			{
				continue;
			}

			if(m.Camp == Camp.Human && spawnListHuman.Contains(m.name))
			{
				if(m.name == "Worker")
				{
					tryAssignDialogue(m, 1008);
				}
				else
				{
					humanCamp.Add(m);
				}
			}
			else if(m.Camp == Camp.Zombie && spawnListZombie.Contains(m.name))
			{
				if(m.name == "Worker Z.")
				{
					tryAssignDialogue(m, 1008);
				}
				else
				{
					zombieCamp.Add(m);
				}
			}



		}

		// The human-camp count scales by zombieCampChance and the zombie-camp count by
		// humanCampChance; 10 humans with a zombie chance of 30 give round(3.0) = 3 picks.
		int numInvolvedInHumanCamp = Mathf.RoundToInt(humanCamp.Count * (zombieCampChance() / 100f));
		int numInvolvedInZombieCamp = Mathf.RoundToInt(zombieCamp.Count * (humanCampChance() / 100f));
		Debug.Log("Try to assign dialogues for mobs:" + numInvolvedInHumanCamp + "/" + numInvolvedInZombieCamp);

		//take humans
		for(int i = 0; i < numInvolvedInHumanCamp && i < humanCamp.Count; i++)
		{
			// The list is reshuffled before each pick, and each pick gets up to ten attempts until
			// tryAssignRandomQuest succeeds.
			RandomExt.shuffle<Mob>(humanCamp);

			bool success = false;
			int safety = 10;
			while(!success && safety-- > 0)
			success = tryAssignRandomQuest(humanCamp[i]);
		}

		//take a chunk of zombies to assign quests/etc
		for(int i = 0; i < numInvolvedInZombieCamp && i < zombieCamp.Count; i++)
		{
			RandomExt.shuffle<Mob>(zombieCamp);

			bool success = false;
			int safety = 10;
			while(!success && safety-- > 0)
			success = tryAssignRandomQuest(zombieCamp[i]);
		}

		//let's put special quests on a few rare ones
		Character climan = findCharByName("Climan");
		if(climan)
		{
		    assignQuest1007(climan as Mob);
		}

		Character satoru = findCharByName("Satoru Zata");
		if(satoru)
		{
		    assignQuest1007(satoru as Mob);
		}
	}
		
	
	/// <summary>
	/// A mob carrying bag items gets 1004 on 40% of calls; otherwise the draw over questChances is
	/// offset from 1003, lining its six weights up with the six IDs that tryAssignDialogue handles.
	/// </summary>
	public bool tryAssignRandomQuest(Mob m)
	{
		int dialogueDesignID = 1003;
		if(m.getBagItems().Count > 0 && RandomExt.Float() < 0.4f)
		{
			dialogueDesignID = 1004;
		}
		else
		{
			dialogueDesignID = (1003 + RandomExt.chances(questChances));
		}

		return tryAssignDialogue(m, dialogueDesignID);
	}

	/// <summary>
	/// Returns true when a dialogue is set or one already exists, and false for companions or when
	/// the chosen quest cannot be set up; a false result makes the caller's retry loop try another
	/// random ID.
	/// </summary>
	bool tryAssignDialogue(Mob m, int dialogueDesignID)
	{
		bool success = false;

		//if it's a companion...
		if((m.DesignData as MobDesign).nameType == "c")
		{
			return false;
		}

		//don't overwrite existing dialog
		if(ObjRef.IsIdValid(m.DialogueID))
		{
			// An existing valid dialogue counts as success, which ends the retry loop without
			// replacing it.
			return true;
		}

		switch(dialogueDesignID)
		{
			case 1003:
			m.assignDialogue(dialogueDesignID);
			success = true;
			break;

			case 1004:
			if(m.getBagItems().Count > 0)
			{
				m.assignDialogue(dialogueDesignID);
				success = true;
			}
			break;

			case 1005://RummagingPleaseKillZombiesHELPFAIL
			// Needs a mob from another, non-neutral camp as its kill target; without one the quest
			// is not assigned.
			Mob target = findRandomOpposingCampMob(m);
			if (target != null)
			{
				m.setKillTarget(target);
				m.assignDialogue(dialogueDesignID);
				success = true;
			}
			break;

			case 1006://Slaughter
			Mob target2 = findRandomOpposingCampMob(m);
			if(target2 != null)
			{
			    // mobCount is how many characters share the target's GameObject name, and the
			    // stored kill count comes from RandomExt.IntRange(1, mobCount).
			    int mobCount = getMobCount(target2.name);
			    int amountToKill = 0;
			    if(mobCount > 4)
			    {
			        amountToKill = mobCount / 2;
			    }
			    amountToKill = RandomExt.IntRange(1, mobCount);
			    m.setKillTarget(target2);
			    m.QuestEnemiesKillNum = amountToKill;
			    m.assignDialogue(dialogueDesignID);
			    success = true;
			}
			break;

			case 1007: //where are you from
			// Only regular levels qualify, and only for mobs in the minority camp.
			if(level is RogueLevel.RegularLevel && isCharInMinorityCamp(m))
			{
				assignQuest1007(m);
			    success = true;
			}
			break;


			case 1008: //where is my family
			m.assignDialogue(dialogueDesignID);
			success = true;
			break;


		}

		return success;
	}

	/// <summary>
	/// A character is in the minority when the other camp's chance exceeds 50, for example a human
	/// on a floor with a zombie chance of 60.
	/// </summary>
	public bool isCharInMinorityCamp(Character ch)
	{
		return ((ch.Camp == Camp.Human && zombieCampChance() > 50) || (ch.Camp == Camp.Zombie && humanCampChance() > 50));
	}

	/// <summary>
	/// Expects a RegularLevel and stores a random point in a different room as the mob's
	/// questTargetPos; when no such point exists it only logs a warning and assigns nothing.
	/// </summary>
	public void assignQuest1007(Mob m)
	{
		RogueLevel.RegularLevel regular = level as RogueLevel.RegularLevel;
		RogueLevel.Vector2INT pathPoint = regular.getRandomDestinationInOtherRoom(level.cell2Point(m.getPos()));
		if(pathPoint == null)
		{
			Debug.LogWarning("can't find dest point for mob:" + m.displayName);
			return;
		}
		int randomDestination = level.point2Cell(pathPoint);
		m.questTargetPos = randomDestination;
		m.assignDialogue(1007);
	}

	/// <summary>
	/// Registers one pool per liquid at startup, before any spilled drink can spawn from it.
	/// </summary>
	void createAndPoolECSActors()
	{
		//beer
		beerLiquidPooledECSPrefab = createAndPoolECSObj("Beer on the ground");

		//bad beer
		badBeerLiquidPooledECSPrefab = createAndPoolECSObj("Bad Beer on the ground");

		//stout
		stoutJuiceLiquidPooledECSPrefab = createAndPoolECSObj("Stout on the ground");

		//ice beer
		iceBeerLiquidPooledECSPrefab = createAndPoolECSObj("Ice Beer on the ground");
	}

	/// <summary>
	/// Loads the prefab from Prefabs/Actors and gives TrashMan a recycle bin for it; the returned
	/// prefab is the key later passed to TrashMan.spawn.
	/// </summary>
	GameObject createAndPoolECSObj(string prefabName)
	{
		GameObject prefab = (GameObject)Resources.Load("Prefabs/Actors/" + prefabName);
		TrashManRecycleBin recyclebin = (new TrashManRecycleBin
		{
			prefab = prefab
		});

		TrashMan.manageRecycleBin(recyclebin);

		return prefab;
	}

	/// <summary>
	/// Spills on the centre cell unconditionally and on each of the eight neighbours that is valid
	/// and passable, so walls stop the splash.
	/// </summary>
	public void createPooledLiquidECS3x3(GameObject prefab, int cell)
	{
		createPooledLiquidECS1(prefab, cell);
		int[] n8 = level.getNeighbours8();
		for (int i = 0; i < n8.Length; ++i)
		{
			int pos = cell + n8[i];
			if (level.isCellValid(pos) && level.map[pos].passable)
			{
				createPooledLiquidECS1(prefab, pos);
			}
		}
	}

	/// <summary>
	/// A pooled instance is re-created from the prefab, registered, placed and parented under the
	/// pooled group.
	/// </summary>
	public BaseObject createPooledLiquidECS1(GameObject prefab, int cell)
	{
		BaseObject liquid = TrashMan.spawn(prefab).GetComponent<BaseObject>();
		liquid.Create(prefab);
		addObject(liquid);
		liquid.setAndMoveToPos(cell);
		liquid.transform.SetParent(pooledObjsGroup.transform);

		return liquid;
	}

	/// <summary>
	/// Follows the same flow with a new instance parented under the destroyable group;
	/// onItemThrowToCell uses it for brains on the ground.
	/// </summary>
	public BaseObject createDamageableObjFoodECS(GameObject prefab, int cell)
	{
		BaseObject obj = Instantiate(prefab).GetComponent<BaseObject>();
		obj.Create(prefab);
		addObject(obj);
		obj.setAndMoveToPos(cell);
		obj.transform.SetParent(destroyableObjsGoup.transform);

		return obj;
	}

	/// <summary>
	/// Chest sizes map to prefab names, with both base supply sizes sharing one prefab and
	/// SmallChest as the default; the item container is filled after placement.
	/// </summary>
	public BaseObject createChestECS(int cell, ChestSize size)
	{
		string prefabName = "SmallChest";
		switch (size)
		{
			case ChestSize.BaseSupply:
			case ChestSize.BaseSupplyMid:
				prefabName = "BaseSupplyChest";
			break;
			case ChestSize.Small:
			prefabName = "SmallChest";
			break;
			case ChestSize.Mid:
			prefabName = "MidChest";
			break;
			case ChestSize.Big:
			prefabName = "BigChest";
			break;
		}

		GameObject prefab = (GameObject)Resources.Load("Prefabs/Actors/" + prefabName);
		BaseObject obj = Instantiate(prefab).GetComponent<BaseObject>();
		obj.Create(prefab);
		addObject(obj);
		obj.setAndMoveToPos(cell);
		ItemContainer container = obj.GetComponent<ItemContainer>();
		container.Create();
		obj.transform.SetParent(chestsGroup.transform);

		return obj;
	}

	/// <summary>
	/// The factory methods below share one flow: load the prefab by name, instantiate, Create from
	/// the prefab, register, place, then configure any extra component the object carries.
	/// </summary>
	public BaseObject createSignECS(int cell, string text)
	{
		string prefabName = "Sign";

		GameObject prefab = (GameObject)Resources.Load("Prefabs/Actors/" + prefabName);
		BaseObject obj = Instantiate(prefab).GetComponent<BaseObject>();
		obj.Create(prefab);
		addObject(obj);
		obj.setAndMoveToPos(cell);
		InteractReadable interaction = obj.GetComponent<InteractReadable>();
		interaction.SetText(text);

		return obj;
	}

	public BaseObject createGeneReinitializer(int cell)
	{
		string prefabName = "GeneReinitializer";

		GameObject prefab = (GameObject)Resources.Load("Prefabs/Actors/" + prefabName);
		BaseObject obj = Instantiate(prefab).GetComponent<BaseObject>();
		obj.Create(prefab);
		addObject(obj);
		obj.setAndMoveToPos(cell);

		return obj;
	}

	public BaseObject createComputer(int cell)
	{
		string prefabName = "Computer";

		GameObject prefab = (GameObject)Resources.Load("Prefabs/Actors/" + prefabName);
		BaseObject obj = Instantiate(prefab).GetComponent<BaseObject>();
		obj.Create(prefab);
		addObject(obj);
		obj.setAndMoveToPos(cell);

		return obj;
	}

	public BaseObject createComputerZombieHolo(int cell)
	{
		string prefabName = "ComputerZombieHolo";

		GameObject prefab = (GameObject)Resources.Load("Prefabs/Actors/" + prefabName);
		BaseObject obj = Instantiate(prefab).GetComponent<BaseObject>();
		obj.Create(prefab);
		addObject(obj);
		obj.setAndMoveToPos(cell);

		return obj;
	}

	/// <summary>
	/// The size is passed on to the corpse's item container Create.
	/// </summary>
	public BaseObject createCorpseECS(int cell, ChestSize size)
	{
		string prefabName = "Corpse";

		GameObject prefab = (GameObject)Resources.Load("Prefabs/Actors/" + prefabName);
		BaseObject obj = Instantiate(prefab).GetComponent<BaseObject>();
		obj.Create(prefab);
		addObject(obj);
		obj.setAndMoveToPos(cell);
		ItemContainer container = obj.GetComponent<ItemContainer>();
		container.Create(size);
		obj.transform.SetParent(chestsGroup.transform);

		return obj;
	}

	/// <summary>
	/// Holds one Zombie in its MobContainer instead of an item container.
	/// </summary>
	public BaseObject createFakeCorpseECS(int cell)
	{
		string prefabName = "FakeCorpse";

		GameObject prefab = (GameObject)Resources.Load("Prefabs/Actors/" + prefabName);
		BaseObject obj = Instantiate(prefab).GetComponent<BaseObject>();
		obj.Create(prefab);
		addObject(obj);
		obj.setAndMoveToPos(cell);
		MobContainer mobContainer = obj.GetComponent<MobContainer>();
		mobContainer.addMob("Zombie", 1);
		obj.transform.SetParent(chestsGroup.transform);

		return obj;
	}

	/// <summary>
	/// Holds one Infection Stealer in its MobContainer and no items.
	/// </summary>
	public BaseObject createFakeBigChestECS(int cell)
	{
		string prefabName = "FakeBigChest";

		GameObject prefab = (GameObject)Resources.Load("Prefabs/Actors/" + prefabName);
		BaseObject obj = Instantiate(prefab).GetComponent<BaseObject>();
		obj.Create(prefab);
		addObject(obj);
		obj.setAndMoveToPos(cell);
		MobContainer mobContainer = obj.GetComponent<MobContainer>();
		mobContainer.addMob("Infection Stealer", 1);
		obj.transform.SetParent(chestsGroup.transform);

		return obj;
	}

	/// <summary>
	/// Carries both a mob spawn trap loaded with mobCount of the named mob and an item container.
	/// </summary>
	public BaseObject createTrapBigChestECS(int cell, string mobName, int mobCount)
	{
		string prefabName = "TrapBigChest";

		GameObject prefab = (GameObject)Resources.Load("Prefabs/Actors/" + prefabName);
		BaseObject obj = Instantiate(prefab).GetComponent<BaseObject>();
		obj.Create(prefab);
		addObject(obj);
		obj.setAndMoveToPos(cell);
		MobSpawnTrap mobContainer = obj.GetComponent<MobSpawnTrap>();
		mobContainer.addMob(mobName, mobCount);
		ItemContainer container = obj.GetComponent<ItemContainer>();
		container.Create();
		obj.transform.SetParent(chestsGroup.transform);

		return obj;
	}

	public BaseObject createDamageableObjATM(int cell)
	{
		string prefabName = "ATM";

		GameObject prefab = (GameObject)Resources.Load("Prefabs/Actors/" + prefabName);
		BaseObject obj = Instantiate(prefab).GetComponent<BaseObject>();
		obj.Create(prefab);
		addObject(obj);
		obj.setAndMoveToPos(cell);
		Depositer atm = obj.GetComponent<Depositer>();
		atm.Create();
		obj.transform.SetParent(chestsGroup.transform);

		return obj;
	}

	public BaseObject createDamageableObjSlots(int cell)
	{
		string prefabName = "Slots";

		GameObject prefab = (GameObject)Resources.Load("Prefabs/Actors/" + prefabName);
		BaseObject obj = Instantiate(prefab).GetComponent<BaseObject>();
		obj.Create(prefab);
		addObject(obj);
		obj.setAndMoveToPos(cell);
		obj.transform.SetParent(chestsGroup.transform);

		return obj;
	}

	/// <summary>
	/// Fake figures get a MobContainer holding the named mob and go in the chests group; real ones
	/// get loot 70% of the time and go in the destroyable group. Both call WaxFigure.Create with
	/// the mob name before registration.
	/// </summary>
	public BaseObject createWaxFigureECS(string mobName, int cell, bool isFake)
	{
		if(isFake == true)
		{
			//fake obj
			string prefabName = "FakeWaxFigure";

			GameObject prefab = (GameObject)Resources.Load("Prefabs/Actors/" + prefabName);
			BaseObject obj = Instantiate(prefab).GetComponent<BaseObject>();
			obj.Create(prefab);
			//create goo stats
			WaxFigure wf = obj.GetComponent<WaxFigure>();
			wf.Create(mobName);
			addObject(obj);
			obj.setAndMoveToPos(cell);
			MobContainer mobContainer = obj.GetComponent<MobContainer>();
			mobContainer.addMob(mobName, 1);
			obj.transform.SetParent(chestsGroup.transform);

			return obj;
		}

		//real obj
		string prefabNameReal = "Wax Figure";

		GameObject prefabReal = (GameObject)Resources.Load("Prefabs/Actors/" + prefabNameReal);
		BaseObject objReal = Instantiate(prefabReal).GetComponent<BaseObject>();
		objReal.Create(prefabReal);
		//create goo stats
		WaxFigure wfReal = objReal.GetComponent<WaxFigure>();
		wfReal.Create(mobName);
		addObject(objReal);
		objReal.setAndMoveToPos(cell);

		if (RandomExt.Float() < 0.7f)
		{
			ItemContainer container = objReal.GetComponent<ItemContainer>();
			container.Create();
		}


		objReal.transform.SetParent(destroyableObjsGoup.transform);

		return objReal;
	}

	public BaseObject createToiletCompartmentECS(int cell)
	{
		string prefabName = "ToiletCompartment";

		GameObject prefab = (GameObject)Resources.Load("Prefabs/Actors/" + prefabName);
		BaseObject obj = Instantiate(prefab).GetComponent<BaseObject>();
		obj.Create(prefab);
		addObject(obj);
		obj.setAndMoveToPos(cell);
		// 40% of compartments hold one random mob.
		bool hasMob = RandomExt.Float() < 0.4f;
		if(hasMob)
		{
			MobContainer container = obj.GetComponent<MobContainer>();
			container.addMob("Random", 1);
		}
		obj.transform.SetParent(destroyableObjsGoup.transform);



		return obj;
	}

	public BaseObject createDamageableObjWoodBoxECS(int cell)
	{
		string prefabName = "Wood Box";

		GameObject prefab = (GameObject)Resources.Load("Prefabs/Actors/" + prefabName);
		BaseObject obj = Instantiate(prefab).GetComponent<BaseObject>();
		obj.Create(prefab);
		addObject(obj);
		obj.setAndMoveToPos(cell);
		//random to add mob or item
		bool addItem = false;
		bool addMob = false;

		// One roll decides the contents: below 0.4 both item and mob (40%), from 0.4 to 0.8 an
		// item only (40%), and 0.8 or above a mob only (20%).
		float rnd = RandomExt.Float();
		if(rnd < 0.8f)
		{
			addItem = true;
			if(rnd < 0.4f)
			{
				addMob = true;
			}
		}
		else
		{
			addItem = false;
			addMob = true;
		}

		if (addItem)
		{
			ItemContainer container = obj.GetComponent<ItemContainer>();
			container.Create();
		}

		if (addMob)
		{
			MobContainer mobContainer = obj.GetComponent<MobContainer>();
			mobContainer.addMob("Random", 1);
		}
		obj.transform.SetParent(destroyableObjsGoup.transform);

		return obj;
	}

	public BaseObject createTrashCanECS(int cell)
	{
		string prefabName = "TrashCan";

		GameObject prefab = (GameObject)Resources.Load("Prefabs/Actors/" + prefabName);
		BaseObject obj = Instantiate(prefab).GetComponent<BaseObject>();
		obj.Create(prefab);
		addObject(obj);
		obj.setAndMoveToPos(cell);
		ItemContainer container = obj.GetComponent<ItemContainer>();
		container.Create();
		obj.transform.SetParent(chestsGroup.transform);



		return obj;
	}

	/// <summary>
	/// Stock is a current-tier health potion 70% of the time, Antiserum 30% and Strange Brain 20%,
	/// plus every current-tier powerup potion with an amount from RandomExt.IntRange(0, 2).
	/// </summary>
	public BaseObject createVendorECS(int cell)
	{
		//all common items are found through chest, the vendor sells needy items
		string prefabName = "Vendor";

		GameObject prefab = (GameObject)Resources.Load("Prefabs/Actors/" + prefabName);
		BaseObject obj = Instantiate(prefab).GetComponent<BaseObject>();
		obj.Create(prefab);
		addObject(obj);
		obj.setAndMoveToPos(cell);

		//add sale items
		InteractItemSeller seller = obj.GetComponent<InteractItemSeller>();
		List<ObjectDesc> itemsForSale = new List<ObjectDesc>();
		//item string, amount
		//create a useful combat items and a random low tier powerup
		if(RandomExt.Float() < 0.7f)
		{
	        string item1 = LevelItemGenerator.getHealthPotionDropList(Design.CurrentTire()).dropOne();
			ObjectDesc desc = new ObjectDesc(item1, 1);
			itemsForSale.Add(desc);
		}

		if(RandomExt.Float() < 0.3f)
		{
			ObjectDesc desc = new ObjectDesc("Antiserum", 1);
			itemsForSale.Add(desc);
		}

		if(RandomExt.Float() < 0.2f)
		{
			ObjectDesc desc = new ObjectDesc("Strange Brain", 1);
			itemsForSale.Add(desc);
		}

	    List<string> power1 = LevelItemGenerator.getPowerupPotionDropList(Design.CurrentTire()).getAll();
	    if(power1 != null && power1.Count > 0)
	    {
	        for(int i = 0; i < power1.Count; i++)
	        {
	            ObjectDesc desc = new ObjectDesc(power1[i], RandomExt.IntRange(0, 2));
	            itemsForSale.Add(desc);
	        }
	    }
	    seller.addItemsForSale(itemsForSale);


		return obj;
	}

	/// <summary>
	/// Holds a Vendor-GO mob in its MobContainer.
	/// </summary>
	public BaseObject createVendorLurker(int cell)
	{
		string prefabName = "VendorLurker";

		GameObject prefab = (GameObject)Resources.Load("Prefabs/Actors/" + prefabName);
		BaseObject obj = Instantiate(prefab).GetComponent<BaseObject>();
		obj.Create(prefab);
		addObject(obj);
		obj.setAndMoveToPos(cell);
		MobContainer mobContainer = obj.GetComponent<MobContainer>();
		mobContainer.addMob("Vendor-GO", 1);


		return obj;
	}

	/// <summary>
	/// Splits points into gene stacks dropped around a cell: above 10 points a Purple stack sized
	/// 10 to min(13, points), above 3 a Red stack sized 3 to min(5, points), otherwise one Blue
	/// gene per pass. With 16 points, a Purple of, say, 12 leaves 4, a Red of 3 leaves 1, and one
	/// Blue ends the loop; zero or negative points drop nothing.
	/// </summary>
	public void CreateGene(int points, int cell)
	{
		int purpleCost = 10;
		int purpleMax = 13;
		int redCost = 3;
		int redMax = 5;

		while (points > 0)
		{
			int amount = 1;
			Item item = null;
			if (points > purpleCost)
			{
				amount = RandomExt.IntRange(purpleCost, Mathf.Min(purpleMax, points));
				item = createItemInCell("Purple Gene", cell, amount);
			}
			else if (points > redCost)
			{
				amount = RandomExt.IntRange(redCost, Mathf.Min(redMax, points));
				item = createItemInCell("Red Gene", cell, amount);
			}
			else
			{
				item = createItemInCell("Blue Gene", cell, amount);
			}

			item.dropAround(cell);

			points -= amount;
		}
	}

	/// <summary>
	/// The item is created, then dropped on the cell with both drop flags false.
	/// </summary>
	public Item createItemInCell(string itemName, int cell, int amount=1)
	{
		Item item = initItem(itemName, amount);

		item.Create();
		item.drop(cell, false, false);
		
		return item;
	}

	public Item createItemInCharBag(string itemName, Character ch, int amount = 1)
	{
		Item item = initItem(itemName, amount);

		item.Create();
		ch.addItemToBag(item,false);

		return item;
	}


	/// <summary>
	/// Takes the item off the ground list and out of its cell bucket; releasing a cell with an open
	/// door also closes it.
	/// </summary>
	public void removeItem(Item item)
	{
		allItemsOnGround.Remove(item);
		objectReleaseCell(item);
	}

	/// <summary>
	/// Returns null for an empty name or an unknown design. A dedicated prefab under
	/// Prefabs/Items/&lt;design name&gt; is preferred; otherwise the generic itemPrefab gets a
	/// component chosen by exact design name, then by powerup type, then by design class, with
	/// MiscItem last. The amount is set by adding the difference from the starting Amount, so
	/// starting at 1 and asking for 5 adds 4.
	/// </summary>
	public Item initItem(string itemName, int amount=1)
	{
		if(itemName == null || itemName == string.Empty)
		{
			return null;
		}
		Item item = null;
		ItemDesign d = SingletonMonoBehaviour<Design>.Instance.getItemDesign(itemName);
		if(d == null)
		{
			Debug.LogError("can't find item data: " + itemName);
			return null;
		}

		GameObject go = null;
		GameObject loadedPrefab = (GameObject)Resources.Load("Prefabs/Items/" + d.name);
		if(loadedPrefab != null)
		{
			go = Instantiate(loadedPrefab);
			item = go.GetComponent<Item>();
		}
		else
		{
			go = Instantiate(itemPrefab);
			switch(d.name)
			{
				case "Scarecrow":
				item = go.AddComponent<ItemDeadBody>();
				break;

				case "Zombie Makeup":
				case "Human Makeup":
				item = go.AddComponent<ZombieCamouflage>();
				break;

				case "Holographic Ray":
				item = go.AddComponent<Hologram>();
				break;

				case "Death Ray":
				item = go.AddComponent<DeathRay>();
				break;

				case "Freeze Ray":
				item = go.AddComponent<IceRay>();
				break;

				case "Chaos Ray":
				item = go.AddComponent<ChaosRay>();
				break;

				case "Trap":
				item = go.AddComponent<BombTrap>();
				break;

				case "Molotov Cocktail":
				item = go.AddComponent<BombMolotov>();
				break;

				case "Acid Bottle":
				item = go.AddComponent<BombAcidBottle>();
				break;

				case "Anesthetic":
				item = go.AddComponent<BombAnesthetic>();
				break;

				case "Glue":
				item = go.AddComponent<BombGlue>();
				break;

				case "Turret α":
				case "Turret β":
				case "Turret γ":
				case "Turret δ":
				item = go.AddComponent<ItemGunTurret>();
				break;

				case "Parasite Toxin":
				item = go.AddComponent<ItemParasite>();
				break;

				case "Thriller":
				item = go.AddComponent<MagicStick>();
				break;

				case "Beer":
				case "Stout":
				case "Ice Beer":
				case "Expired Beer":
				item = go.AddComponent<PotionBeer>();
				break;

				default:

				if(d is PowerupDesign)
				{
					PowerupDesign powerD = d as PowerupDesign;
					switch(powerD.type)
					{
						case "brain":
						item = go.AddComponent<BrainPowerup>();
						break;

						case "egg":
						item = go.AddComponent<EggPowerup>();
						break;

						case "gold":
						item = go.AddComponent<Gold>();
						break;

						case "gene":
						item = go.AddComponent<GenePowerup>();
						break;

						case "toilet":
						item = go.AddComponent<ToiletPowerup>();
						break;

					}

					// An unrecognised powerup type leaves item null and is only logged.
					if(item == null)
					{
						Debug.LogError("failed to create powerup of type"+powerD.type);
					}
				}
				else if(d is MeleeWeaponDesign)
				{
					item = go.AddComponent<MeleeWeapon>();
				}
				else if(d is RangedWeaponDesign)
				{
					item = go.AddComponent<RangedWeapon>();
				}
				else if(d is ArmorDesign)
				{
					item = go.AddComponent<Armor>();
				}
				else if(d is BombDesign)
				{
					item = go.AddComponent<Bomb>();
				}
				else if(d is PotionDesign)
				{
					item = go.AddComponent<Potion>();
				}
				else
				{
					item = go.AddComponent<MiscItem>();
				}

				break;
			}
		}

		item.initDesign(d);
		item.addAmount(amount - item.Amount);

		return item;
	}



	//simulate some behavior in object occupy cell
	public void onItemThrowToCell(Item item, Actor who, bool interact)
	{
		// A thrown item opens a closed door on its cell and refreshes the surrounding upper-layer
		// sprites.
		LevelCell c = level.map[item.getPos()];
		if(c.type == Tiles.DOOR)
		{
			openDoor(c, item);
			updateMapCell(c.index);
		}

		// The Contains check lets the same item land again without being listed twice.
		if (!allItemsOnGround.Contains(item))
		{
			allItemsOnGround.Add(item);
			item.transform.SetParent(sceneItemsOnGroundGroup.transform);
		}

		// Hits resolve in order: an actor other than the thrower, then any other object except the
		// thrower and the item itself, then items that change on landing by name, and anything
		// else bounces. findInCell returns the first object in the bucket, which may be this item,
		// so an item alone in its cell falls through to the name checks.
		if (interact)
		{
			Actor other = findActor(item.getPos());
			BaseObject obj = findInCell<BaseObject>(item.getPos());
			if (other && other != who)
			{
				item.onThrowTo(who, other);
			}
			else if (obj && obj != who && obj != item)
			{
				item.onThrowTo(who, obj);
			}
			else if (item.name == "Rotten Egg")
			{
				// 80% give a Fried Egg; otherwise a chick hatches and becomes the hero's pet,
				// Chick when the hero's infection is healthy and ChickZ when it is not.
				if (RandomExt.Float() < 0.8f)
				{
					createItemInCell("Fried Egg", item.getPos());
				}
				else
				{
					string chickName = (hero.isHealthyInfection() == true) ? "Chick" : "ChickZ";
					Mob chick = createMob(chickName, item.getPos());
					chick.pet(hero);
					SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("chick");
				}
				removeItem(item);
				item.DestroyGO();
				SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("splat3");
			}
			else if (item.name == "Fruit")
			{
				Mob fruit = null;
				// Spawns a weakened plant mob whose kind follows the hero's infection.
				if (hero.isZombieInfection())
				{
					fruit = createMob("Spitfires", item.getPos());
				}
				else
				{
					fruit = createMob("Huge Flower", item.getPos());
				}
				fruit.weaken();
				removeItem(item);
				item.DestroyGO();
				SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("splat3");
			}
			else if (item.name == "Brain")
			{
				createDamageableObjFoodECS(brainsOnGroundECSPrefab, item.getPos());
				removeItem(item);
				item.DestroyGO();
				SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("splat3");
			}
            else if (item.name == "Beer")
            {
                // Each beer kind spills its own liquid over a 3x3 area and leaves an empty bottle
                // behind.
                createPooledLiquidECS3x3(beerLiquidPooledECSPrefab, item.getPos());
                createItemInCell("Beer Bottle", item.getPos());
                removeItem(item);
                item.DestroyGO();
                SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("BottleBroken1");
            }
            else if (item.name == "Stout")
            {
                createPooledLiquidECS3x3(stoutJuiceLiquidPooledECSPrefab, item.getPos());
                createItemInCell("Beer Bottle", item.getPos());
                removeItem(item);
                item.DestroyGO();
                SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("BottleBroken1");
            }
            else if (item.name == "Ice Beer")
            {
                createPooledLiquidECS3x3(iceBeerLiquidPooledECSPrefab, item.getPos());
                createItemInCell("Beer Bottle", item.getPos());
                removeItem(item);
                item.DestroyGO();
                SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("BottleBroken1");
            }
            else if (item.name == "Expired Beer")
            {
                createPooledLiquidECS3x3(badBeerLiquidPooledECSPrefab, item.getPos());
                createItemInCell("Beer Bottle", item.getPos());
                removeItem(item);
                item.DestroyGO();
                SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("BottleBroken1");
            }
			else if (item.name == "Handbag")
			{
				//found item
				Item newItem = LevelItemGenerator.tryToDropRandom(item.getPos(), 0.8f, item);
				// The 0.8 chance goes to tryToDropRandom; when nothing drops, small gold is
				// scattered around the cell instead.
				if (newItem == null)
				{
					//write gold
					Gold g = createItemInCell("Gold", item.getPos(), 1) as Gold;
					g.setAmountType(null, Gold.AmountType.small);
					g.dropAround(item.getPos());
				}

				//burst animation
				effects.smoke(item.transform.position);


				removeItem(item);
				item.DestroyGO();
				SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("open_body");
			}
			else
			{
				item.bounceOnGround();
				playItemDropSound(item);
			}
		}
	}

	/// <summary>
	/// Gold gets the coin sound, and every other item gets a random drop sound from
	/// RandomExt.IntRange(1, 2).
	/// </summary>
	public void playItemDropSound(Item item)
	{
		if(item is Gold)
		{
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("coinsDrop");
		}
		else if(true)
		{
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("itemDrop" + RandomExt.IntRange(1, 2));
		}
	}

	/// <summary>
	/// Swipes are ignored while there is no live hero; each of the eight directions is passed to
	/// handleOnDir as a fixed integer code.
	/// </summary>
	private void HandleSwipe(SwipeAction swipeAction)
	{
		if(null == hero || hero.isDead()) return;
		
		Debug.Log(swipeAction.ToString());

		if(swipeAction.direction != SwipeDirection.None)
		{
			hasSwiped = true;
	    }

		switch(swipeAction.direction)
		{
			case SwipeDirection.Up:
			hero.handleOnDir(4);
			break;

			case SwipeDirection.UpRight:
			hero.handleOnDir(6);
			break;

			case SwipeDirection.Right:
			hero.handleOnDir(2);
			break;

			case SwipeDirection.DownRight:
			hero.handleOnDir(10);
			break;

			case SwipeDirection.Down:
			hero.handleOnDir(8);
			break;

			case SwipeDirection.DownLeft:
			hero.handleOnDir(9);
			break;

			case SwipeDirection.Left:
			hero.handleOnDir(1);
			break;

			case SwipeDirection.UpLeft:
			hero.handleOnDir(5);
			break;
		}
	}

	private void HandleLongPress(SwipeAction swipeAction)
	{
	}
	

	/// <summary>
	/// Input runs in stages each frame: presses over UI are flagged, swipes are detected, then a
	/// release that was not a swipe goes to the modal panels, the hero or the camera flags.
	/// </summary>
	void Update()
	{
		if (UI.BlockAllInput)
			return;


	    if (Input.GetMouseButtonDown(0))
	    {
	        // A press that starts over UI sets touchOnUI so its release is not treated as a map
	        // click; touches are also checked against the event system by finger ID.
	        if (IsPointerOverUIObject2() || Input.touchCount > 0 && UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
	        {
	            touchOnUI = true;
	        }
	    }


		// Cleared before detection, so only a swipe found in this frame blocks this frame's click.
		hasSwiped = false;
		if(EnableSwipeControl && !touchOnUI && !Camera.main.GetComponent<TouchCamera>().hasChanged) 
		{
			swipeManager.DetectSwipe();
		}
		
		if(!hasSwiped && Input.GetMouseButtonUp(0))
		{
			// While clicks are blocked by modal panels, the release goes to the modal and dialogue
			// panels instead of the hero.
			if(UI.ClickBlockCount > 0)
			{
				ModalPanelManager.Instance().onMouseClick(Input.mousePosition);
			    DialoguePanel.Instance().onMouseClick(Input.mousePosition);
			}
			else if (!Camera.main.GetComponent<MouseZoomPan>().cameraChanged && !Camera.main.GetComponent<TouchCamera>().hasChanged)
			{
				if(!touchOnUI)
				{
					hero.onMouseClick(Input.mousePosition);
				}
			}
			else
			{
				// A release that ends a camera pan or zoom only clears those flags, so the drag
				// does not also move the hero.
				Camera.main.GetComponent<MouseZoomPan>().cameraChanged = false;
				Camera.main.GetComponent<TouchCamera>().hasChanged = false;
			}

		    if(touchOnUI)
		    {
		        touchOnUI = false;
		    }
		}

		if (Build.currentFlavour.enableKeyboardControl)
		{
		}
	}

    private bool IsPointerOverGameObject()
    {
        UnityEngine.EventSystems.EventSystem thisEventSystem = UnityEngine.EventSystems.EventSystem.current;
        return thisEventSystem.IsPointerOverGameObject() || thisEventSystem.currentSelectedGameObject != null;
    }

    /// <summary>
    /// Raycasts every registered raycaster at the mouse position, and any hit at all counts.
    /// </summary>
    private bool IsPointerOverUIObject2()
    {
        UnityEngine.EventSystems.PointerEventData eventDataCurrentPosition = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        List<UnityEngine.EventSystems.RaycastResult> results = new List<UnityEngine.EventSystems.RaycastResult>();
        UnityEngine.EventSystems.EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        return results.Count > 0;
    }

	public Pet getHeroBase()
	{
		return heroBase;
	}

	public Hero getHero()
	{
		return hero;
	}

	public Level getLevel()
	{
		return level;
	}

	public bool isInBase()
	{
		return (depth == 0);
	}



    /// <summary>
    /// Call PathFinder to find shortest path
    /// </summary>
    /// <param name="ch"></param>
    /// <param name="from"></param>
    /// <param name="to"></param>
    /// <param name="pass"></param>
    /// <param name="map"></param>
    /// <returns></returns>
    public int findPath(Character ch, int from, int to, bool[] pass, List<LevelCell> map)
    {
        // For an adjacent target, the mover steps straight in unless an object there collides with
        // it, and only if the cell is passable or marked avoid; -1 means no step.
        if (level.adjacent(from, to))
        {
            bool collide = false;
            foreach (BaseObject obj in objectsArray[to])
            {
                if (obj.ObjCollision != null && obj.ObjCollision.CollideWith(ch.ObjCollision))
                {
                    collide = true;
                }
            }
            return ((!collide) && (pass[to] || level.map[to].avoid)) ? to : -1;
        }

        // Flying movers can also cross cells marked avoid, so the copy is overwritten cell by cell
        // with pass OR avoid.
        if (ch.isFlying())
        {
            System.Array.Copy(pass, passable, pass.Length);
            for (int i = 0; i < map.Count; i++)
            {
                passable[i] = pass[i] | map[i].avoid;
            }
        }
        else
        {
            System.Array.Copy(pass, passable, pass.Length);
        }

        // Apr 3, 2017: charMap each cell with character, not ref as ref gets appended when ch walks to obj
        //which causes refs to be null during GetComponent
        foreach (BaseObject obj in allBaseObjects)
        {
            int i = obj.getPos();
            // Only occupants of cells flagged fieldOfView block the path, so occupants of unseen
            // cells are ignored.
            if ( map[i].fieldOfView && (obj.ObjCollision != null) && obj.ObjCollision.CollideWith(ch.ObjCollision))
            {
                if (ch is Hero || (ch is Mob && (ch as Mob).state == MobAiState.Convoy)) //hero and convoy may only pass chars of their own camp or neutral ones
                {
                    if (!(obj is Character && ((obj as Character).Camp == ch.Camp || (obj as Character).Camp == Camp.NeutralFriendly)))
                    {
                        passable[i] = false;
                    }
                }
                else
                {
                    passable[i] = false;
                }
            }
        }

        // The shared passable array is left holding this query's grid.
        return PathFinder.getStep(from, to, passable);
    }


    /// <summary>
    /// Uses the same blocking rules as findPath, except that the hero and convoys may pass only
    /// their own camp and not neutral ones. The mover's own cell is then forced passable so its own
    /// collision does not block the start, and getStepBack returns a step away from the from cell.
    /// </summary>
    public int flee(Character ch, int cur, int from, bool[] pass, List<LevelCell> map)
    {

        System.Array.Copy(pass, passable, pass.Length);

        // Apr 3, 2017: charMap each cell with character, not ref as ref gets appended when ch walks to obj
        //which causes refs to be null during GetComponent
        foreach (BaseObject obj in allBaseObjects)
        {
            int i = obj.getPos();
            if (map[i].fieldOfView && (obj.ObjCollision != null) && obj.ObjCollision.CollideWith(ch.ObjCollision))
            {
                if (ch is Hero || (ch is Mob && (ch as Mob).state == MobAiState.Convoy)) //hero and convoy may only pass chars of their own camp
                {
                    if (!(obj is Character && ((obj as Character).Camp == ch.Camp)))
                    {
                        passable[i] = false;
                    }
                }
                else
                {
                    passable[i] = false;
                }
            }
        }

        passable[cur] = true;

        return PathFinder.getStepBack(cur, from, passable);
    }


    /// <summary>
    /// On a map 20 wide, index 45 is column 5, row 2, giving (1.6, 0.64, 0); this needs
    /// World.instance and a loaded level.
    /// </summary>
    public static Vector3 TileToWorldPos(int tileIndex)
	{
		int tileX = tileIndex % instance.getLevel().width();
		int tileY = tileIndex / instance.getLevel().width();

		return TileToWorldPos(tileX, tileY);
	}

	public static Vector3 TileToWorldPos(int tileX, int tileY)
	{
		return (new Vector3(tileX * TileToWorldFactor, tileY * TileToWorldFactor, 0));
	}

	//wallAssist: increase difficulty preventing permanent character lock in the wall corner
	public int worldPosToTile(Vector3 position, bool wallAssist)
	{
		// x and y divided by TileSize are rounded with Mathf.RoundToInt, which sends .5 to the
		// even integer. On width 20, (0.64, 0.48) gives column 2 and rowExact 1.5, which rounds to
		// row 2, so the tile is 42; the result is clamped into the map.
		float row = position.y; //reversed
		float column = position.x / TileSize;
		float rowExact = row / TileSize;
		int columnNew = Mathf.RoundToInt(column);
		int rowNew = Mathf.RoundToInt(rowExact);

		//X.0 > X.5
		//as character walks to right wall it often sustains a value of X.5 change it to X.0 to allow character to stay in the outter-column waling spot
		//X.0 < X.5
		//as character walks to top wall it often sustains a value of X.5 change it to X.0 to allow character to stay in outer-row walking spot
		//else occurs if (character has walked past the next position X.5)
		//then change it to X.5 (since it's at least stretching), in this case character can be stretched more towards the row or columnn index
		int tileIndex = columnNew + rowNew * level.width();
		tileIndex = Mathf.Clamp(tileIndex, 0, level.map.Count - 1);

		//fix assisting char figure attached to the wall
		//char is assumed to stay centered relative inside one tile
		if (wallAssist && level.map != null && Tiles.getWallUnStitcheable(level.map[tileIndex].type) == true)
		{
			int w = level.width();
			if ((tileIndex - w >= 0) && (rowNew > rowExact) && (rowExact % 1f >= 0.5f) && (Tiles.getWallUnStitcheable(level.map[tileIndex - w].type) == false))
			{
				tileIndex -= level.width();
			}
		}

		//if tile has char, try to push it a wee bit until result is the char being in the exact tile index
		int width = level.width();
		// Likewise, when the row was rounded up and the tile below holds an object other than the
		// hero, the result moves down one row.
		BaseObject baseObjBelow = findInCell<BaseObject>(tileIndex - width);
		if ((level.map != null) && (tileIndex - width >= 0) && (baseObjBelow != null) && (baseObjBelow != hero) && (rowNew > rowExact))
		{
			tileIndex -= level.width();
		}
		return tileIndex;
	}




	/// <summary>
	/// called on turn start/over/map change/loadLevel
	/// </summary>
	public void observe()
	{
		// Recomputes the hero's field of view, copies it into visible, marks those cells as
		// visited for good, updates the fog, then lets each object and ground item set its own
		// visibility.
		if (level == null)
			return;

		level.updateFieldOfView(hero);

		for (int i = 0; i < level.map.Count; i++)
		{
			visible[i] = level.map[i].fieldOfView;
			level.map[i].visited |= visible[i];
		}
		fog.updateVisibility(visible, level.map, useDarkenFeel());
		foreach (BaseObject obj in allBaseObjects)
		{
			obj.toggleVisibility();
		}
		foreach (Item item in allItemsOnGround)
		{
			item.toggleVisibility();
		}
	}

	/// <summary>
	/// Out-of-range cells are logged and report false, both here and in Passable.
	/// </summary>
	public bool Visible(int cell)
	{
		if (!level.isCellValid(cell))
		{
			Debug.Log("cell out of level range");
			return false;
		}

		return visible[cell];
	}
	public bool Passable(int cell)
	{
		if (cell < 0 || cell >= level.length())
		{
			Debug.Log("cell out of level range");
			return false;
		}
		return passable[cell];
	}

	/// <summary>
	/// another solution is to update passable directly
	/// </summary>
	/// <param name="ch"></param>
	/// <param name="toCell"></param>
	public void onCharMoveToCell(Character ch, int fromCell, int toCell)
	{
		// The old cell is left first, which closes an open door there, then the new tile reacts,
		// then items on it are stepped on. The loop runs backwards because stepping on an item may
		// remove it from the bucket.
		onCharLeaveLevelCell(ch, fromCell);

		onTrample(ch, toCell);

		//pickup or use
		for (int i = objectsArray[toCell].Count - 1; i >= 0; i--)
		{
			BaseObject o = objectsArray[toCell][i];
			if (o is Item)
			{
				(o as Item).stepOnByChar(ch);
			}
		}
	}

	/// <summary>
	/// Cuts the cell to grass and drops an item with a bounce only when the item generator yields a
	/// non-empty high-grass dropper.
	/// </summary>
	void cutHighGrass(int cell)
	{
		setLevelCellType(level.map[cell], Tiles.GRASS);

		//only drops item by dropper
		ItemDropper dropper = itemGenerator.highGrassDrop();
		if(dropper != null && (dropper.IsEmpty == false))
		{
			Item item = createItemInCell(dropper.ItemName, cell, dropper.Amount);
			item.bounceOnGround();
		}
	}

	/// <summary>
	/// The door sound plays only if the cell is visible, and observe reruns only when a thrown item
	/// opens a door in view.
	/// </summary>
	void openDoor(LevelCell cell, BaseObject obj)
	{
		setLevelCellType(cell, Tiles.OPEN_DOOR);
		if (visible[cell.index])
		{
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("open_door2");
		}

		if ((cell.fieldOfView) && (obj is Item))
		{
			observe();
		}
	}

	/// <summary>
	/// Refreshes the upper sprites, and reruns observe only when a Mob closes a door in view.
	/// </summary>
	void closeDoor(LevelCell cell, BaseObject obj) 
	{
		setLevelCellType(cell, Tiles.DOOR);
		updateMapCell(cell.index);
		if ((cell.fieldOfView) && (obj is Mob))
		{
			observe();
		}
	}

	/// <summary>
	/// Trap damage scales with Depth plus UnityEngine.Random.Range(-Depth, Depth), whose upper
	/// bound is exclusive: at depth 4, corrosion deals 8 plus -4..3 (4 to 11) and fire 12 plus
	/// -4..3 (8 to 15). Serum damages mobs by Depth*5 and raises the hero's infection by Depth*10
	/// with the same spread; upper sprites are refreshed for every tile type.
	/// </summary>
	void onTrample(Character ch, int cellIndex)
	{
		LevelCell cell = level.map[cellIndex];
		switch (cell.type)
		{
			case Tiles.DOOR:
			openDoor(cell, ch);

			// A door opened while no background music plays starts mood music 20% of the time.
			if ((!SingletonMonoBehaviour<AudioManager>.Instance.IsPlayingBgm()) && (RandomExt.Float() < 0.2f))
			{
				AudioMoodManager.playBgOnEvent();
			}
			break;

			case Tiles.HIGH_GRASS:
			// Only the hero cuts high grass by walking through it.
			if (ch is Hero)
			{
				cutHighGrass(cellIndex);
				SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("trample_grass" + RandomExt.IntRange(1, 2));
			}
			break;

			case Tiles.CORROSION_TRAP:
			// Corrosion hurts only Human and Hybrid characters, so the zombie camp walks over it
			// unharmed.
			if (ch.Camp == Camp.Human || ch.Camp == Camp.Hybrid)
			{
				ch.damage(new Damage(Depth * 2 + UnityEngine.Random.Range(-Depth, Depth), false, Damage.DamageType.Attack), null);
			}
			break;

			case Tiles.FIRE_TRAP:
			ch.damage(new Damage(Depth * 3 + UnityEngine.Random.Range(-Depth, Depth), false, Damage.DamageType.Attack), null);
			break;

			case Tiles.OIL_TRAP:
			break;

			case Tiles.ELECTRIC_TRAP:
			break;

			case Tiles.EXPLOSION_TRAP:
			break;

			case Tiles.SERUM_TRAP:
			if (ch is Mob)
			{
				ch.damage(new Damage(Depth * 5 + UnityEngine.Random.Range(-Depth, Depth), false, Damage.DamageType.Attack), null);
			}
			else if (ch is Hero)
			{
				((Hero)ch).changeInfection(Depth * 10 + UnityEngine.Random.Range(-Depth, Depth));
			}
			break;
			
		}
		updateMapCell(cellIndex);
	}

	/// <summary>
	/// Leaving a cell closes an open door on it; invalid cells are ignored.
	/// </summary>
	void onCharLeaveLevelCell(Character ch, int cell)
	{
		if (!level.isCellValid(cell))
		{
			return;
		}

		LevelCell c = level.map[cell];
		switch (c.type)
		{
			case Tiles.OPEN_DOOR:
			closeDoor(c, ch);
			break;
		}
	}

	/// <summary>
	/// Adds the object to its current cell's bucket once; invalid positions are ignored, so off-map
	/// objects stay out of every bucket.
	/// </summary>
	public void objectOccupyCell(BaseObject obj)
	{
		int cell = obj.getPos();
		if (!level.isCellValid(cell))
		{
			return;
		}

		List<BaseObject> objects = objectsArray[cell];
		if (!objects.Contains(obj))
		{
			objects.Add(obj);
		}
	}

	/// <summary>
	/// Works from the object's current position, so it has to run before that position changes or
	/// the wrong bucket is searched; an open door on the cell is closed.
	/// </summary>
	public void objectReleaseCell(BaseObject obj)
	{
		int cell = obj.getPos();
		if (!level.isCellValid(cell))
		{
			return;
		}

		LevelCell c = level.map[cell];
		switch (c.type)
		{
			case Tiles.OPEN_DOOR:
			closeDoor(c, obj);
			break;
		}

		objectsArray[cell].Remove(obj);
	}

	/// <summary>
	/// Refreshes every mob's HP bar, name panel and tip, because the panel takes the hero's camp
	/// and the mob's ally status.
	/// </summary>
	public void onHeroCampChanged(Camp heroCamp)
	{
		foreach (Character ch in allChars)
		{
			if (ch is Mob)
			{
				Mob m = ch as Mob;
				m.updateHPBar();
				m.getHUD().updateNamePanel(m.displayName, heroCamp, m.Camp, m.isAllyOfHero(), m.isPassiveAI());
				m.getHUD().updateTip(hero, m);
			}
		}
	}

	/// <summary>
	/// Above and right set give 1 + 8 = 9, and all four give 15.
	/// </summary>
	private int calculateTileIndex(bool above, bool below, bool left, bool right)
	{
		//A: above = 1, left = 2, down = 4, right = 8
		int tileIndex = 0;
		if (above == true)
		{
			tileIndex += 1;
		}
		if (left == true)
		{
			tileIndex += 2;
		}
		if (below == true)
		{
			tileIndex += 4;
		} 
		if (right == true){
			tileIndex += 8;
		}
		return tileIndex;
	}

	/// <summary>
	/// Changes the cell type, refreshes its flags, chooses door and fence visuals from neighbouring
	/// fences, then loads the sprite that Tiles names, only when the name has changed. Water cells
	/// also get a child water layer drawn behind the tile, created on first use. A null cell is
	/// ignored.
	/// </summary>
	public void setLevelCellType(LevelCell cell, int newType, bool createRandomVisual = false)
	{
		if (cell == null)
		{
			return;
		}
		cell.type = newType;
		level.setCellFlag(cell);

		SpriteRenderer renderer = cell.gameObject.GetComponent<SpriteRenderer>();

		// The random visual is applied before the door and fence rules, which can then override
		// visualType.
		if(createRandomVisual == true)
		{
			Tiles.createRandomVisual(cell);
		}

		if (cell.type == Tiles.DOOR || cell.type == Tiles.OPEN_DOOR || cell.type == Tiles.LOCKED_DOOR)
		{
			LevelCell left = level.getLeftNeighbour(cell);
			LevelCell right = level.getRightNeighbour(cell);
			LevelCell above = level.getAboveNeighbour(cell);
			LevelCell below = level.getBelowNeighbour(cell);



			// Doors between horizontal runs of fence get visual 2, between vertical runs visual
			// 3; otherwise the existing visual is kept.
			if((left != null && left.type == Tiles.FENCE) || (right != null && right.type == Tiles.FENCE)) 
			{
				cell.visualType = 2;
			}
			else if((above != null && above.type == Tiles.FENCE) || (below != null && below.type == Tiles.FENCE)) 
			{
				cell.visualType = 3;
			}
		}
		else if (cell.type == Tiles.FENCE)
		{
			LevelCell left = level.getLeftNeighbour(cell);
			LevelCell right = level.getRightNeighbour(cell);
			LevelCell above = level.getAboveNeighbour(cell);
			LevelCell below = level.getBelowNeighbour(cell);



			// clmn 1,2 is for horizontal tiles 
			// clmn 3,4 is for vertical tiles
			if((left != null && left.type == Tiles.FENCE) || (right != null && right.type == Tiles.FENCE))
			{
				cell.visualType = 1;
			}
			else if((above != null && above.type == Tiles.FENCE) || (below != null && below.type == Tiles.FENCE))
			{
				cell.visualType = 0;
			}	
		}

		string spriteName = Tiles.getTileSpriteName(level, cell);
		// The Resources load is skipped when the current sprite already has this name.
		if (renderer.sprite == null || renderer.sprite.name != spriteName)
		{
			renderer.sprite = Resources.Load<Sprite>(spriteName);
		}

		if (cell.type == Tiles.WATER)
		{
			Transform waterLayer = cell.transform.Find("water");
			SpriteRenderer waterRenderer;
			if (waterLayer == null)
			{
				waterLayer = new GameObject("water").transform;
				waterLayer.transform.SetParent(cell.transform);
				waterLayer.transform.localPosition = Vector3.zero;
				waterRenderer = waterLayer.gameObject.AddComponent<SpriteRenderer>();
				waterRenderer.sortingLayerID = renderer.sortingLayerID;
				// Sorting order -1 keeps the water layer behind the tile within the same sorting
				// layer.
				waterRenderer.sortingOrder = -1;
			}
			else
			{
				waterRenderer = waterLayer.gameObject.GetComponent<SpriteRenderer>();
			}
			waterRenderer.sprite = Resources.Load<Sprite>(Tiles.getTilesDir() + "/water_tex0");
		}
	}



	/// <summary>
	/// Creates the upperLayer child on first use on the TerrainUpperLayer sorting layer; a null
	/// visual name leaves the current sprite in place, whereas updateUpperLayer clears it.
	/// </summary>
	public void updateVisual(LevelCell cell, int type)
	{
		Transform visualLayer = cell.transform.Find("upperLayer");
		SpriteRenderer visualRenderer;
		if (visualLayer == null)
		{
			visualLayer = new GameObject("upperLayer").transform;
			visualLayer.transform.SetParent(cell.transform);
			visualLayer.transform.localPosition = Vector3.zero;
			visualRenderer = visualLayer.gameObject.AddComponent<SpriteRenderer>();

			visualRenderer.sortingLayerID = SortingLayer.NameToID("TerrainUpperLayer");
			visualRenderer.sortingOrder = 2;
		}
		else
		{
			visualRenderer = visualLayer.gameObject.GetComponent<SpriteRenderer>();
		}
		string visualSprite = Tiles.getTileVisual(level, cell.index, cell.type);
		if (visualSprite != null)
		{
			visualRenderer.sprite = Resources.Load<Sprite>(Tiles.getTilesDir() + "/" + visualSprite);
		}
	}

	/// <summary>
	/// Inside the map, refreshes the upper layer of the cell and its neighbours through the
	/// NEIGHBOURS9 offsets; otherwise only the cell itself is refreshed.
	/// </summary>
	public void updateMapCell(int cell)
	{
		if(level.insideMap(cell))
		{
			foreach(int i in Level.NEIGHBOURS9)
			{
				updateUpperLayer(level.map[cell + i]);
			}
		}
		else
		{
			updateUpperLayer(level.map[cell]);
		}
	}

	/// <summary>
	/// Cells without an upperLayer child are left as they are.
	/// </summary>
	void updateUpperLayer(LevelCell cell)
	{
		if(cell == null)
		{
			return;
		}

		string spriteName = Tiles.getTileVisual(level, cell.index, cell.type);

		Transform t = cell.transform.Find("upperLayer");
		if (t != null)
		{
			SpriteRenderer renderer = t.gameObject.GetComponent<SpriteRenderer>();
			if(renderer != null)
			{
		    		if (spriteName == null)
		    		{
                        renderer.sprite = null; //remove the sprite image accroding to current tile index								
				}
				else
		    		{
                        string path = Tiles.getTilesDir() + "/" + spriteName;
                        renderer.sprite = Resources.Load<Sprite>(path);
				}
			}
		}
	}


	/// <summary>
	/// Adds a halo child named cellHalo, and deHighlightCell removes one halo by that name per
	/// call.
	/// </summary>
	public void highlightCell(int cell)
	{
		if (level.isCellValid(cell))
		{
			GameObject halo = Instantiate(locationHaloPrefab);
			halo.name = "cellHalo";
			halo.transform.SetParent(level.map[cell].transform);
			halo.transform.localPosition = Vector3.zero;
		}
	}

	public void deHighlightCell(int cell)
	{
		if (level.isCellValid(cell))
		{
			Transform halo = level.map[cell].transform.Find("cellHalo");
			if (halo)
			{
				Destroy(halo.gameObject);
			}
		}
	}

	public void highlightChar(Character ch)
	{
	}

	public void deHighlightChar(Character ch)
	{
	}


	/// <summary>
	/// Rebuilds every cell bucket from the two object lists; readyToPlay calls it after placement
	/// so the buckets match the positions.
	/// </summary>
	public void loadObjectsPosition()
	{
		for (int i = 0; i < objectsArray.Length; i++)
		{
			objectsArray[i].Clear();
		}

		foreach (BaseObject obj in allBaseObjects)
		{
			objectOccupyCell(obj);
		}
		foreach (Item item in allItemsOnGround)
		{
			objectOccupyCell(item);
		}
	}
		

	/// <summary>
	/// Registers the ID in ObjRef on every call, then returns early if the object is already
	/// listed. Characters go to allChars and, like Elements, to the turn manager, with its second
	/// argument false while loading; the object then claims its cell.
	/// </summary>
	public void addObject(BaseObject obj, bool isLoading=false)
	{
		ObjRef.Add(obj.ECSID, obj);
		if (allBaseObjects.Contains(obj))
		{
			return;
		}

		if (obj is Character)
		{
			allChars.Add(obj as Character);
			turnManager.addUnit(obj, !isLoading);
		}
		else if (obj is Element)
		{
			turnManager.addUnit(obj, !isLoading);
		}
		allBaseObjects.Add(obj);

		objectOccupyCell(obj);
	}

	/// <summary>
	/// The hero stays in the turn manager when removed, while other characters and Elements leave
	/// it; the cell is released last, which can close a door.
	/// </summary>
	public void removeObjectByEvent(BaseObject obj)
	{
		if (obj != null)
		{
			allBaseObjects.Remove(obj);
			if (obj is Character && !(obj is Hero))//stay in loadobjectsposition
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

	/// <summary>
	/// Only MobRobots allied with the hero are deactivated.
	/// </summary>
	public void deactiveAllAllies()
	{
		foreach (Character ch in allChars)
		{
			if (ch is Mob && (ch as Mob).isAllyOfHero() && ch is MobRobot)
			{
				(ch as MobRobot).Deactiveate(true);
			}
		}
	}
	/// <summary>
	/// Returns the first object of type T in the cell's bucket, or null before the buckets exist or
	/// for an invalid cell.
	/// </summary>
	public T findInCell<T>(int cell) where T : BaseObject
	{
		if (objectsArray == null)
		{
			return null;
		}

		if(!level.isCellValid(cell))
		{
			Debug.LogWarning("findInCell error with index out of range: " + cell);
			return null;
		}
		if(cell < 0 || cell >= objectsArray.Length)
		{
			return null;
		}

		for (int i = 0; i < objectsArray[cell].Count; i++)
		{
			if (objectsArray[cell][i] is T)
			{
				return objectsArray[cell][i] as T;
			}
		}

		return null;
	}

	public List<BaseObject> getBaseObjectsInCell(int cell)
	{
		return objectsArray[cell];
	}

	/// <summary>
	/// Draws up to 100 random characters with replacement and returns the first mob whose design
	/// nameType is m or f, or null when none turns up.
	/// </summary>
	public Mob getRandomHumanZombieMob()
	{
		int safety = 100;
		while(safety-- > 0)
		{
			Character c = RandomExt.element<Character>(allChars);
			if(c is Mob)
			{
				Mob m = c as Mob;
				CharDesign cd = (m.DesignData as CharDesign);
				if(cd.nameType == "m" || cd.nameType == "f")
				{
					return m;
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Works on a shuffled copy so the pick is random without reordering allChars, skipping the
	/// origin, the hero and neutral-friendly mobs.
	/// </summary>
	public Mob findRandomOpposingCampMob(Mob origin)
	{
		List<Character> chars = new List<Character>(allChars);
		RandomExt.shuffle<Character>(chars);
		for(int i = 0; i < chars.Count; i++)
		{
			if(chars[i] is Mob && chars[i] != origin && chars[i] != hero)
			{
				Mob m = chars[i] as Mob;
				
				if(m.Camp != origin.Camp && m.Camp != Camp.NeutralFriendly)
				{
					return m;
				}
			}
		}

		return null;
	}

	public int getMobCount(string typeName)
	{
		int count = 0;
		for(int i = 0; i < allChars.Count; i++)
		{
			if(allChars[i].name == typeName)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Returns null rather than an empty list when nothing qualifies; visibility here is the cell's
	/// fieldOfView flag.
	/// </summary>
	public List<Character> findVisibleOpposingCampChars(Character origin)
	{
		List<Character> chars = null;
		for(int i = 0; i < allChars.Count; i++)
		{
			if(allChars[i] != origin)
			{
				Character c = allChars[i];
				if(c.Camp != origin.Camp && level.map[c.getPos()].fieldOfView && c.Camp != Camp.NeutralFriendly)
				{
					if(chars == null)
					{
						chars = new List<Character>();
					} 
				    chars.Add(c);
				}
			}
		}

		return chars;
	}

	/// <summary>
	/// Returns the first Actor in the cell, or null for an invalid cell or an empty one.
	/// </summary>
	public Actor findActor(int pos)
	{
		if (!level.isCellValid(pos))
		{
			Debug.LogWarning("findChar error with index out of range: " + pos);
			return null;
		}
		for (int i = 0; i < objectsArray[pos].Count; i++)
		{
			if (objectsArray[pos][i] is Actor)
				return objectsArray[pos][i] as Actor;
		}

		return null;
	}

	/// <summary>
	/// Invalid cells count as colliding, so off-map cells read as blocked.
	/// </summary>
	public bool collideWith(int cell, CollisionType collisionType)
	{
		if (!level.isCellValid(cell))
		{
			Debug.LogWarning("hasCollision error with index out of range: " + cell);
			return true;
		}

		for (int i = 0; i < objectsArray[cell].Count; i++)
		{
			BaseObject obj = objectsArray[cell][i];
			
			if (obj.ObjCollision != null && obj.ObjCollision.CollideWith(collisionType))
				return true;
		}

		return false;
	}

	public Mob findMobByDisplayName(string n)
	{
		if(n == null || n == string.Empty)
		{
			return null;
		}

		foreach (Character ch in allChars)
		{
			if(ch is Mob && (ch as Mob).displayName == n)
			{
				return ch as Mob;
			}
		}
		return null;
	}

	/// <summary>
	/// Matches the GameObject name, whereas findMobByDisplayName matches displayName.
	/// </summary>
	public Character findCharByName(string name)
	{
		foreach(Character ch in allChars) 
		{
			if (ch != null && ch.name == name) 
			{
				return ch;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns null on non-regular levels; otherwise returns the mobs standing in rooms that are
	/// not locked, leaving out mobs outside any room.
	/// </summary>
	public List<Mob> findAllMobsInUnlockedRooms()
	{
		if(!(level is RogueLevel.RegularLevel))
		{
			return null;
		}

		RogueLevel.RegularLevel rl = level as RogueLevel.RegularLevel;

		List<Mob> chars = new List<Mob>();
		foreach (Character ch in allChars)
		{
			if(ch is Mob == false)
			{
				continue;
			}

			RogueLevel.Room r = rl.getRoomForPoint(level.cell2Point(ch.getPos()));
			if(r != null && r.isLocked() == false)
			{
			    chars.Add((ch as Mob));
			}
		}

		return chars;
	}

	public bool existItem(int cell)
	{
		if (!level.isCellValid(cell))
		{
			Debug.LogWarning("findItem error with index out of range: " + cell);
			return false;
		}

		foreach (BaseObject obj in objectsArray[cell])
		{
			if (obj is Item)
				return true;
		}

		return false;
	}


	public int getRandomCellInRoom(bool excludeActors)
	{
		return -1;
	}

	//could be anything the char is attracted to: eat, equip, read...
	public BaseObject findNearestAttractiveObj(Character ch, int originalCell, int attractRange)
	{
		// Scans every bucket for IAttractive objects or Attractive components that accept ch. The
		// distance must be strictly below attractRange, so a range of 5 finds objects up to
		// distance 4, and on a tie the first object scanned wins.
		BaseObject target = null;
		int minDist = attractRange;

		for (int i = 0; i < objectsArray.Length; i++)
		{
			for (int j = 0; j < objectsArray[i].Count; j++)
			{
				if (objectsArray[i][j] is IAttractive || (objectsArray[i][j].GetComponent<Attractive>() != null
					&& objectsArray[i][j].GetComponent<Attractive>().CanAttract(ch)))
				{
					int dist = level.distance(originalCell, objectsArray[i][j].getPos());
					if (dist < minDist)
					{
						minDist = dist;
						target = objectsArray[i][j];
					}
				}
			}
		}

		return target;
	}

	/// <summary>
	/// Returns null rather than an empty list when no ground item has that name.
	/// </summary>
	public List<Item> findItemsOnGround(string itemName)
	{
		List<Item> items = null;
		foreach (Item item in allItemsOnGround)
		{
			if(item.name == itemName)
			{
				if(items == null)
				{
					items = new List<Item>();
				}
				items.Add(item);
			}
		}
		return items;
	}

	/// <summary>
	/// Only mobs use items here: the item is created at the mob's cell and the use is logged when
	/// it succeeds; the method returns true in every case.
	/// </summary>
	public bool useItem(Character fromChar, Character toChar, string itemType, int number)
	{
		if (fromChar is Mob)
		{
			Item item = createItemInCell(itemType, fromChar.getPos(), number);
			if (item.use(fromChar, toChar))
			{
				GLog.i(string.Format(I2.Loc.ScriptLocalization.UseItemOnChar, Design.T(fromChar.displayName), number, Design.T(itemType), Design.T(toChar.displayName)));		
			}
		}

		return true;
	}

	/// <summary>
	/// Refunds a third of the design cost, rounded, with a minimum of 1: cost 10 gives 3 and cost 2
	/// gives 1. The gold is created through the Level and scattered around the recycler before the
	/// item is removed and destroyed.
	/// </summary>
	public void recycleItemToGold(Character recycler, Item item, bool speak=true)
	{
		int gold = Mathf.RoundToInt(Mathf.Max(item.getItemDesign().cost * 0.33f, 1));
		Gold g = instance.getLevel().createItemInCell("Gold", recycler.getPos(), 1) as Gold;
		g.setGoldAmount(gold);

		g.dropAround(recycler.getPos());

		removeItem(item);
		item.DestroyGO();

		if(speak)
		{
			effects.speak(recycler.transform, Design.T("Thank you!"));
		}

		SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("buy");
	}

	/// <summary>
	/// The give is logged first. From the hero, it fails with a message when the bag holds fewer
	/// than number, and otherwise removes them from the bag. From a mob, new items are created and
	/// scattered around the receiver, and any other giver only logs.
	/// </summary>
	public bool giveItem(Character fromChar, Character toChar, string itemType, int number)
	{
		string str = "";
		if (fromChar == null)
		{
			str = "someone";
		}
		else
		{
			str = fromChar.displayName;
		}

		GLog.i(string.Format(I2.Loc.ScriptLocalization.GiveItemToChar, Design.T(str), number, Design.T(itemType), Design.T(toChar.displayName)));
		if (fromChar is Hero)
		{
			Item item = hero.findItemInBag(itemType);
			if (item == null || item.Amount < number)
			{
				GLog.n(string.Format(I2.Loc.ScriptLocalization.NotEnoughItem, Design.T(itemType)));
				return false;
			}
			item.lose(number);
		}
		else if (fromChar is Mob)
		{
			Item item = createItemInCell(itemType, fromChar.getPos(), number);
			item.dropAround(toChar.getPos());
		}
		return true;
	}

	/// <summary>
	/// Names the tile cell&lt;index&gt;, places it at that index's world position under levelGO,
	/// and derives tileX and tileY from the width, so index 45 on width 20 is (5, 2).
	/// </summary>
	public LevelCell createLevelCell(int index, int type)
	{
		var tile = Instantiate(tilePrefab, TileToWorldPos(index), tilePrefab.transform.rotation);
		tile.name = "cell" + index;
		tile.transform.SetParent(levelGO.transform);

		LevelCell cell = tile.AddComponent<LevelCell>();
		cell.index = index;
		cell.tileX = index % level.width();
		cell.tileY = index / level.width();
		cell.type = type;
		return cell;
	}

	/// <summary>
	/// Robots get machine blood, plants and insects get plant blood, and every other bio type gets
	/// human blood.
	/// </summary>
	public void createBlood(Transform trans, BioType bioType)
	{
		GameObject bloodPrefab = humanBloodPrefab;
			
		switch(bioType)
		{
			case BioType.Robot:
			bloodPrefab = machineBloodPrefab;
			break;

			case BioType.Plant:
			case BioType.Insect:
			bloodPrefab = plantBloodPrefab;
			break;

			default:
			bloodPrefab = humanBloodPrefab;
			break;
		}

		GameObject blood = Instantiate(bloodPrefab);
		blood.transform.position = trans.position;
	}

	/// <summary>
	/// One prefab is picked uniformly from bloodAnimPrefabs, since Random.Range with int bounds
	/// excludes the upper bound.
	/// </summary>
	public void createBloodAnim(Character ch)
	{
		GameObject bloodAnim = Instantiate(bloodAnimPrefabs[UnityEngine.Random.Range(0, bloodAnimPrefabs.Length)]);
		bloodAnim.transform.position = ch.transform.position;
	}

	/// <summary>
	/// Returns null rather than an empty list when the cell holds no items.
	/// </summary>
	public List<Item> getItemsAtPos(int pos)
	{
		List<Item> items = null;
		foreach (BaseObject obj in objectsArray[pos])
		{
			if (obj is Item)
			{
				if(items == null)
				{
					items = new List<Item>();
				}
				items.Add(obj as Item);
			}
		}

		return items;
	}

	/// <summary>
	/// The powerup is taken off the ground before it is used on the character.
	/// </summary>
	public void onPowerupPickUp(Character ch, PowerupItem powerup)
	{
		removeItem(powerup);
		powerup.use(null, ch);
	}

	public void onPutOnEquipment(Equipment equipment, Character.BodyPart bodyPart)
	{
		heroStaticsUI.onPutOnEquipment(equipment, bodyPart);
	}
	
	public void onTakeOffEquipment(Character.BodyPart bodyPart)
	{
		heroStaticsUI.onTakeOffEquipment(bodyPart);
	}

	public bool isHeroAdjacent(int center)
	{
		return level.adjacent(hero.getPos(), center);
	}

	/// <summary>
	/// dist is range minus 1, so range 1 covers the centre alone. Square covers a block 2*dist+1
	/// wide and skips invalid or impassable cells one by one, so range 2 checks 9 cells. Cross adds
	/// the centre unchecked, then walks each of the four arms up to dist cells and stops at the
	/// first invalid or impassable one, so walls cut an arm short.
	/// </summary>
	public List<int> findCellsInArea(int center, int range, Bomb.ExplodeShape shape)
	{
		int dist = range - 1;
		int cx = level.getCellX(center);
		int cy = level.getCellY(center);
		List<int> cells = new List<int>();
		if (shape == Bomb.ExplodeShape.Square)
		{
			for (int x = cx - dist; x <= cx + dist; x++)
			{
				for (int y = cy - dist; y <= cy + dist; y++)
				{
					int cell = level.point2Cell(x, y);
					if (!level.isCellValid(cell) || level.map[cell].passable == false)
					{
						continue;
					}
					cells.Add(cell);
				}
			}
		}
		else if (shape == Bomb.ExplodeShape.Cross)
		{
			cells.Add(level.point2Cell(cx, cy));
			//left
			for (int x = cx - 1; x >= cx - dist; x--)
			{
				int y = cy;
				int cell = level.point2Cell(x, y);
				if (!level.isCellValid(cell) || level.map[cell].passable == false)
				{
					break;
				}
				cells.Add(cell);
			}
			//right
			for (int x = cx + 1; x <= cx + dist; x++)
			{
				int y = cy;
				int cell = level.point2Cell(x, y);
				if (!level.isCellValid(cell) || level.map[cell].passable == false)
				{
					break;
				}
				cells.Add(cell);
			}
			//down
			for (int y = cy - 1; y >= cy - dist; y--)
			{
				int x = cx;
				int cell = level.point2Cell(x, y);
				if (!level.isCellValid(cell) || level.map[cell].passable == false)
				{
					break;
				}
				cells.Add(cell);
			}
			//up
			for (int y = cy + 1; y <= cy + dist; y++)
			{
				int x = cx;
				int cell = level.point2Cell(x, y);
				if (!level.isCellValid(cell) || level.map[cell].passable == false)
				{
					break;
				}
				cells.Add(cell);
			}
		}

		return cells;
	}

	public List<BaseObject> findObjsInArea(int center, int range, Bomb.ExplodeShape shape)
	{
		List<BaseObject> opponents = new List<BaseObject>();
		List<int> cells = findCellsInArea(center, range, shape);
		foreach (int cell in cells)
		{
			opponents.AddRange(objectsArray[cell]);
		}
		return opponents;
	}

	/// <summary>
	/// Plays the effect on every affected cell, cuts high grass there and gathers the occupants
	/// before any damage is dealt, then walks the gathered list backwards, skipping the source.
	/// Characters take bloodlust, camp or plain damage, eggs are stepped on by the hero, and other
	/// objects with a Damageable are hit; the list returned also includes untouched objects.
	/// </summary>
	public List<BaseObject> onExplosion(BaseObject sourceObj, int center, int range, Bomb.ExplodeShape shape, float damage, Bomb.EffectType effectType)
	{
		List<BaseObject> opponents = new List<BaseObject>();
		List<int> cells = findCellsInArea(center, range, shape);
		foreach (int cell in cells)
		{
			if(effectType == Bomb.EffectType.Explosion || effectType == Bomb.EffectType.HolyExplosion || effectType == Bomb.EffectType.CampExplosion)
			{
			  	effects.explosion(level.map[cell].transform.position);
			}
			else if(effectType == Bomb.EffectType.Hit)
			{
				effects.hit(level.map[cell].transform.position);
			}
			else if(effectType == Bomb.EffectType.Fire)
			{
				effects.fire(level.map[cell].transform.position);
			}
			else if(effectType == Bomb.EffectType.Liquid)
			{
				effects.liquidExplode(level.map[cell].transform.position);
			}
			//render and cut high grass
			if (level.map[cell].type == Tiles.HIGH_GRASS)
			{
				cutHighGrass(cell);
				updateMapCell(cell);
			}
			opponents.AddRange(objectsArray[cell]);
		}

		for (int i = opponents.Count - 1; i >= 0; i--)
		{
			BaseObject obj = opponents[i];
			if (obj == sourceObj)
			{
				continue;
			}

			if (obj is Character)//attck object includes hero and mobs
			{
				Character target = obj as Character;
				if(effectType == Bomb.EffectType.Bloodlust)
					bloodlustSkillDamageChar(sourceObj, target, damage);
				else if(effectType == Bomb.EffectType.CampExplosion)
				    CampExplosionDamageChar(sourceObj, target, damage);
				else
				{
					GLog.i(string.Format(I2.Loc.ScriptLocalization.CauseDamage, Design.T(sourceObj.displayName), Design.T(target.displayName), damage));
					if (target is Mob)
					{
			            (target as Mob).alertByAttack();
			        }
			        // Holy explosions still alert mobs but damage only zombie-camp mobs or a
			        // zombie-infected hero.
			        if (effectType == Bomb.EffectType.HolyExplosion && ((target is Mob && target.Camp != Camp.Zombie) || (target is Hero && !(target as Hero).isZombieInfection())))
			        {
			        	//not affect, no damage if mobs is not zombie or hero is not zombie
			        }
			        else
			        {
			        	target.damage(new Damage(damage, false, Damage.DamageType.Attack), sourceObj);
			        }
			    }
			}
			else if (obj is EggPowerup)
			{
				(obj as EggPowerup).stepOnByChar(hero);
			}
			else
			{
				Damageable d = obj.GetComponent<Damageable> ();
				if (d != null) 
				{
					GLog.i(string.Format(I2.Loc.ScriptLocalization.CauseDamage, Design.T(sourceObj.displayName), Design.T(obj.displayName), damage));
					d.Damage (new Damage(damage, false, Damage.DamageType.Attack));
				}
			}
		}

		return opponents;
	}

	/// <summary>
	/// Only character sources count, and the blast spares the source's own camp.
	/// </summary>
	private void CampExplosionDamageChar(BaseObject sourceObj, Character targetChar, float damagePoints)
	{
		if(sourceObj is Character)
		{
			Camp sourceCamp = (sourceObj as Character).Camp;
			if(targetChar.Camp != sourceCamp)
			{
			    if (targetChar is Mob)
			    {
			        (targetChar as Mob).alertByAttack();
			    }
			    targetChar.damage(new Damage(damagePoints, false, Damage.DamageType.Attack), sourceObj);
			}
		}
	}

	/// <summary>
	/// Expects the source to be the Hero. A zombie-infected hero damages humans and spares zombies,
	/// and otherwise the reverse; spared targets heal by half the damage, and targets of any other
	/// camp are damaged. A mob killed this way drops gene points from 20% of its design exp with
	/// 0.3 variation, around 10 for exp 50.
	/// </summary>
	private void bloodlustSkillDamageChar(BaseObject sourceObj, Character targetChar, float damagePoints)
	{
		Hero sourceHero = sourceObj as Hero;
		bool damage = true;
		if(sourceHero.isZombieInfection())
		{
			if(targetChar.Camp == Camp.Human)
			{
				damage = true;
			    effects.skillSmallExplosionEffect(targetChar.transform);
			}
			else if(targetChar.Camp == Camp.Zombie)
			{
			    damage = false;
			}
		}
		else
		{
			if(targetChar.Camp == Camp.Human)
			{
				damage = false;
			}
			else if(targetChar.Camp == Camp.Zombie)
			{
			    damage = true;
			    effects.explosion(targetChar.transform.position);
			}
		}
		if (damage)
		{
		    if(targetChar is Mob)
			{
				(targetChar as Mob).alertByAttack();
			}
			// The position is read before damage so the genes drop where the mob stood.
			int deadCellPos = targetChar.getPos();

			bool died = targetChar.damage(new Damage(damagePoints, false, Damage.DamageType.Attack), sourceObj);
			if(died && targetChar is Mob)
			{
				int exp = Mathf.RoundToInt(RandomExt.variation((targetChar.DesignData as MobDesign).exp * 0.2f, 0.3f));
				CreateGene(exp, deadCellPos);
			}
		}
		else
		{
			targetChar.addHP(damagePoints/2);
			effects.heal(targetChar.transform);
			effects.turnFormToHumanEffect(targetChar.transform);
		}
	}

	/// <summary>
	/// Each particle that reaches the hero shifts infection by 5, up for human souls and down for
	/// zombie souls, with a wet hit sound.
	/// </summary>
	public void burstSoulParticles(Camp camp, int soulNum, Vector3 pos) 
	{
		soulParticles.play(camp, soulNum, pos, getHero().gameObject, new Vector3(0, 0.16f, 0), (UnityEngine.ParticleSystem.Particle p) => 
		{
			if(camp == Camp.Human)
			{
				hero.changeInfection(5);
			}
			else if(camp == Camp.Zombie)
			{
				hero.changeInfection(-5);
			}
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("Squish_WetSlimeHit" + RandomExt.Int(1, 3));
		});
	}

	public void updateHeroBagSlots()
	{
		bagUI.updateSlots(hero.getBagItems());
	}

	public IEnumerator updateHeroBagSlotsCoroutine(float delay=0, bool rotateFirstItem = false)
	{
		SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("Gun_Weapon_Pickup14");
		yield return new WaitForSeconds(delay);
		updateHeroBagSlots();
		bagUI.playFirstItemAnim();
	}

	/// <summary>
	/// Win and loss both pause turns, record the score and clear the save data; a loss then runs
	/// RestartDelayed.
	/// </summary>
	private void gameWin()
	{
		//final screen
		turnManager.pauseGame();
		saveHeroScore(true);
		Menu.clearSaveData();
	}

	public void gameOver()
	{
		GLog.n(I2.Loc.ScriptLocalization.GameOver);
		turnManager.pauseGame();

		saveHeroScore(false);
		Menu.clearSaveData();
		StartCoroutine(RestartDelayed());
	}

	/// <summary>
	/// Reborn gold is the hero's gold divided with integer division, by 30 when ads are enabled and
	/// by 8 otherwise, so 240 gold gives 8 or 30.
	/// </summary>
	private void saveHeroScore(bool win)
	{
		SingletonPersistMonoBehaviour<GameRunData>.Instance.SetLastRunScore(hero.getFinalScore(win), hero.GetScoreText(win));
		SingletonPersistMonoBehaviour<GameRunData>.Instance.AddDieTime();

        if (Build.currentFlavour.EnableAds)
        {
            SingletonPersistMonoBehaviour<GameRunData>.Instance.SetRebornGold(hero.Gold / 30);
        }
        else//hard core
        {
            SingletonPersistMonoBehaviour<GameRunData>.Instance.SetRebornGold(hero.Gold / 8);
        }
		
		SingletonPersistMonoBehaviour<GameRunData>.Instance.Save();
	}

	/// <summary>
	/// Tells the turn manager that the game ends in 10 turns.
	/// </summary>
	public void gameWillOver()
	{
		turnManager.gameWillOverInTurns(10);
	}

	/// <summary>
	/// On each advance of world time, runs the timed spawn check, then shows the turn count as
	/// world time divided by ROUND_TIME with integer division.
	/// </summary>
	public void onAdvanceWorldTime()
	{
		spawnMobsByTime();

	    ui.updateTurnsText(turnManager.getWorldTime() / Constants.ROUND_TIME);
	}

	/// <summary>
	/// No weapon counts as Blunt, and any unlisted material also falls back to hit_club.
	/// </summary>
	public void playHitSound(Weapon w, BaseObject target)
	{
		string soundMaterial = (w == null) ? "Blunt" : (w.getItemDesign() as WeaponDesign).soundMaterial;
		string name = string.Empty;

		switch(soundMaterial)
		{
			case "ColdSteel":
			name = "hit_sword" + RandomExt.IntRange(1, 2);
			break;

			case "Gas":
			name = "hit_club";
			break;

			case "Arrow":
			name = "hit_arrow1";
			break;

			case "GunBullet":
			name = "hit_bullet";
			break;

			case "Explosion":
			name = "fireBall";
			break;

			case "Blunt":
			default:
			name = "hit_club";
			break;
		}

		SingletonMonoBehaviour<AudioManager>.Instance.PlaySE(name);
	}
}

/*
 * Holds the game's tuning constants and a design database of item and actor records, loaded once
 * from a JSON resource by init. The public database getters call init first, so the first access
 * triggers the load. The static helpers build mob spawn lists by depth and camp from weighted name
 * strings, then apply alternate swaps, optional rare additions and a shuffle. Other helpers roll
 * random item counts from weight tables, parse count expressions and translate text keys.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;

public class Design : SingletonMonoBehaviour<Design>
{
    public const bool EnableBagSorting = false;

    // In game time measured in milliseconds (ms)
    public const int TICK = 1000;
    /// <summary>
    /// Uses the same millisecond units as TICK. Equipping and waking up take 2000, which is two
    /// ticks.
    /// </summary>
    public const int TIME_TO_MOVE = 1000;
    public const int TIME_TO_ATTACK = 1000;
    public const int TIME_TO_THROW = 1000;
    public const int TIME_TO_PICK_UP = 1000;
    public const int TIME_TO_EQUIPMENT = 2000;
    public const int TIME_TO_USE_ITEM = 1000;
    public const int TIME_TO_WAKE_UP = 2000;
    public const int TIME_TO_OPEN_CHEST = 1000;

    public const int TIME_TO_APPLY_INFECTION = 4000;
    public const int NPC_ROBOT_LIFE_TIME = 9999000;
    public const int HERO_ROBOT_LIFE_TIME = 100000;

    public const int LEVEL_INTRO_ID = 9000000;

    /// <summary>
    /// Base value that BossTalkIds adds small offsets to.
    /// </summary>
    public const int BOSS_TALK_ID = 8000000;

    public const int DURABILITY_LOSS_THROW_TO_ACTOR = 3;
    public const int DURABILITY_LOSS_THROW_TO_GROUND = 1;
    public const int DURABILITY_LOSS_ATTACK = 2;
    public const int DURABILITY_LOSS_DEFEND = 2;
    public const int DurabilityLoss_Activate = 60;
    public const int MIN_MOBS_TO_RESPAWN_MORE = 8;
    public const int AttractRange = 5;

    public const float PetAttackRecuce = 0.5f;
    public const float PetDamageIncrease = 2;
    public const float HPInfectedReborn = 0.2f;
    public const int LightAbsorbFloorStrength = 8;

    public const string MobLarvaName = "Larva";
    public const string ItemEggName = "Egg";

    public const string DeadBodyName = "Scarecrow";
    public const string ZombieCamouflage = "Zombie Makeup";
    public const string HumanCamouflage = "Human Makeup";

    public const string HologramName = "Holographic Ray";
    public const string DeathRayName = "Death Ray";


    public const string GoldName = "Gold";

    bool loaded = false;

    public List<string> HumanMobNames;
    public List<string> ZombieMobNames;

    // Level variables
    public static int TotalLevel = Build.currentFlavour.isEarlyAccess ? 18 : 18;
    /// <summary>
    /// Six tiers of LevelPerTire levels each give 18, the same as TotalLevel.
    /// </summary>
    public const int TotalZombieLevel = 15;
    public const int TotalTireNum = 6;
    /// <summary>
    /// Equals TotalTireNum - 1, the highest zero-based tier index.
    /// </summary>
    public const int MaxTire = 5;
    public const int TotalZombieTireNum = 5;
    public const int LevelPerTire = 3;
    /// <summary>
    /// Works out to 0.03.
    /// </summary>
    public const float TileRandomVisualChance = 3f / 100f;
    public const int BagCapacity = 47;

    public const float MobDropRate = 0.05f;
    public const float MobGoldDropRate = 0.35f;
    public const float HumanDropSerumChance = 0.1f;
    public const float ZombieDropBrainChance = 0.15f;
    public const float ZombieDropStrangeBrainChance = 0.04f;
    public const int GlobalItemDropPerMob = 3;
    public const int ItemDropPerGrass = 1;

    public const float VendorChancePerLevel = 0.2f;
    public const float ATMChancePerLevel = 0.2f;
    public const float HumanCreditCardDropChance = 0.1f;

    /// <summary>
    /// Eighteen rows, as many as TotalLevel, and every row holds the same three weights.
    /// </summary>
    public static float[][] standardRoomChances = new float[][]{
            new float[] {20, 5, 2}, new float[] {20, 5, 2}, new float[] {20, 5, 2},
            new float[] {20, 5, 2}, new float[] {20, 5, 2}, new float[] {20, 5, 2},
            new float[] {20, 5, 2}, new float[] {20, 5, 2}, new float[] {20, 5, 2},
            new float[] {20, 5, 2}, new float[] {20, 5, 2}, new float[] {20, 5, 2},
            new float[] {20, 5, 2}, new float[] {20, 5, 2}, new float[] {20,5, 2},
            new float[] {20,5, 2}, new float[] {20, 5, 2}, new float[] {20, 5, 2}};

    /// <summary>
    /// Eighteen single-weight rows, matching standardRoomChances in length.
    /// </summary>
    public static float[][] connectionRoomChances = new float[][]{
            new float[] { 1 }, new float[] { 1 }, new float[] { 1 },
            new float[] { 1 }, new float[] { 1 }, new float[] { 1 },
            new float[] { 1 }, new float[] { 1 }, new float[] { 1 },
            new float[] { 1 }, new float[] { 1 }, new float[] { 1 },
            new float[] { 1 }, new float[] { 1 }, new float[] { 1 },
            new float[] { 1 }, new float[] { 1 }, new float[] { 1 }};

    public const int MaxAttribute = 120;
    public const int MaxHeroSpeed = 200;
    public const int MaxHeroAC = 30;
    public const float CharActionAnimTime = 0.1f;

    /// <summary>
    /// Six rows, matching TotalTireNum. Rows have different lengths: 3, 4, 5, 5, 5 and 1 names.
    /// </summary>
    public static string[][] BossNamePerTire = {
        new string[]{ "Dr. Carl001-Z", "Rogue001", "Mechanic"},
        new string[]{ "Assassin", "Rocker", "MJ", "Rogue002"},
        new string[]{ "Archbishop", "Pharaoh", "Golden Knight", "Climan","Rogue003-Z"},
        new string[]{"Joker", "Overmind", "Jobz", "Satoru Zata", "Rogue004-Z"},
        new string[]{"Commando", "Mechanic X", "Dr. Carl999", "HawkingZ","Rogue009-Z"},
        new string[]{"President"} };

    /// <summary>
    /// Values are BOSS_TALK_ID plus an offset, or -1, which no offset entry produces. Keys also
    /// include names that do not appear in BossNamePerTire, such as the -Z variants and the Aspect
    /// entries.
    /// </summary>
    public static Dictionary<string, int> BossTalkIds = new Dictionary<string, int>()
    {
        { "Dr. Carl001-Z", BOSS_TALK_ID + 6 },
        { "Dr. Carl001", BOSS_TALK_ID + 7 },
        { "Rogue001", BOSS_TALK_ID + 8 },
        { "Rogue001-Z", BOSS_TALK_ID + 9 },
        { "Mechanic", BOSS_TALK_ID + 10 },
        { "Assassin", BOSS_TALK_ID + 0 },
        { "Rocker", BOSS_TALK_ID + 1 },
        { "MJ", -1 },
        { "Rogue002", BOSS_TALK_ID + 12 },
        { "Rogue002-Z", BOSS_TALK_ID + 13 },
        { "Archbishop", BOSS_TALK_ID + 14 },
        { "Pharaoh", BOSS_TALK_ID + 2 },
        { "Golden Knight", BOSS_TALK_ID + 15 },
        { "Climan", -1 },
        { "Rogue003-Z", BOSS_TALK_ID + 16 },
        { "Joker", BOSS_TALK_ID + 3 },
        { "Overmind", BOSS_TALK_ID + 17 },
        { "Jobz", -1 },
        { "Satoru Zata", -1 },
        { "Rogue004-Z", BOSS_TALK_ID + 18 },
        { "Commando", BOSS_TALK_ID + 4 },
        { "Mechanic X", BOSS_TALK_ID + 19 },
        { "Dr. Carl999", BOSS_TALK_ID + 20 },
        { "HawkingZ", -1 },
        { "Rogue009-Z", BOSS_TALK_ID + 21 },
        { "President", BOSS_TALK_ID + 5 },
        { "Aspect of Razer", BOSS_TALK_ID + 22 },
        { "Aspect of Gemini-M", BOSS_TALK_ID + 23 },
        { "Aspect of Nightmare", BOSS_TALK_ID + 24 },
    };

    /// <summary>
    /// Holds 18 entries, as many as TotalLevel.
    /// </summary>
    public static int[] zombieCampChance = new int[] { 100, 100, 95, 90, 85, 90, 85, 85, 85, 85, 85, 85, 75, 75, 75, 70, 60, 50 };

    /// <summary>
    /// Six names, one per tier as counted by TotalTireNum.
    /// </summary>
    public static readonly string[] GuardianMobForEachTire = new string[] { "Witch", "Basher", "Polize Offizz", "Bodyguarbie", "Zombie Mechanic", "Death Worm" };

    public static string[] TurnBackToHumanSpeech = new string[] { "The Antiserum works", "I feel healthy!", "Great!", "HP restoring!", "Infection under control!" };

    public static string[] HumanToUnhealthySpeech = new string[] { "I'm unhealthy", "Infection increasing!", "Use Antiserum to reduce infection ", "I'm losing control", "I feel bad", "I need Antiserum", "Deadly infected!", "Flesh smell good~", "What does human flesh taste like?", "I'm turning" };

    public static string[] ZombieToUnhealthySpeech = new string[] { "That's better", "Am I cured?", "I need more Antiserum", "It's better", "Humans won't hunt me now" };

    /// <summary>
    /// These three maps are filled only by init, through addDataToItemDB and addDataToActorDB.
    /// </summary>
    protected Dictionary<string, ItemDesign> itemDesignDB = new Dictionary<string, ItemDesign>();
    protected Dictionary<Type, List<string>> itemCatagorysDB = new Dictionary<Type, List<string>>();
    protected Dictionary<string, ActorDesign> actorDesignDB = new Dictionary<string, ActorDesign>();

    /// <summary>
    /// Uses integer division. Level indices 0 to 2 give tier 0, 3 to 5 give tier 1, and so on.
    /// </summary>
    public static int getLevelTire(int levelIndex)
    {
        return levelIndex / LevelPerTire;
    }

    public static int CurrentTire()
    {
        // Same rule as getLevelTire, applied to the current world's level index.
        return World.instance.LevelIndex / LevelPerTire;
    }

    public static bool isBossLevel()
    {
        // True for the last index of each group of three. Index 2 gives 3 % 3 == 0, so it is true;
        // index 3 gives 4 % 3 == 1, so it is false.
        return (World.instance.LevelIndex + 1) % LevelPerTire == 0;
    }

    public void init()
    {
        // The flag is set before loading, so any nested call during the load returns at once, and
        // the data loads only once.
        if (loaded) return;
        loaded = true;

        // JsonUtility can only fill a UnityEngine.Object through FromJsonOverwrite, which is why
        // the wrapper is a ScriptableObject instance and not a plain class.
        DataWrapper data = ScriptableObject.CreateInstance<DataWrapper>();
        // Expects a TextAsset at this Resources path. Its top-level JSON keys must match the
        // DataWrapper field names.
        TextAsset textAsset = Resources.Load("Design/Roguelike Design") as TextAsset;
        JsonUtility.FromJsonOverwrite(textAsset.text, data);
        Debug.Log("-----> Loaded all design data: " + data.ToString());

        // Each category is registered under the runtime type that getItemsName is later queried
        // with.
        addDataToItemDB(typeof(Item), data.Item);
        addDataToItemDB(typeof(MeleeWeapon), data.MeleeWeapon);
        addDataToItemDB(typeof(RangedWeapon), data.RangedWeapon);
        addDataToItemDB(typeof(Armor), data.Armor);
        addDataToItemDB(typeof(Bomb), data.Bomb);
        addDataToItemDB(typeof(Potion), data.Potion);
        addDataToItemDB(typeof(PowerupItem), data.Powerup);
        addDataToItemDB(typeof(Wand), data.Wand);

        // Mobs and destroyable objects share one actor map, so their names must not collide.
        addDataToActorDB(data.Mob);
        addDataToActorDB(data.DestroyableObj);

        // The lists are replaced here, so values set in the inspector are discarded. Mobs whose
        // camp is neither "Human" nor "Zombie" go into neither list.
        HumanMobNames = new List<string>();
        ZombieMobNames = new List<string>();
        for (int i = 0; i < data.Mob.Length; i++)
        {
            if (data.Mob[i].camp == "Human")
            {
                HumanMobNames.Add(data.Mob[i].name);
            }
            else if (data.Mob[i].camp == "Zombie")
            {
                ZombieMobNames.Add(data.Mob[i].name);
            }
        }

        // Only the wrapper object is destroyed. The design records stay reachable through the
        // dictionaries.
        Destroy(data);
    }

    /// <summary>
    /// For each design, adds its name once to the list for type t and maps the name to the design.
    /// On a duplicate name, the first design is kept and a warning is logged. A name that repeats
    /// in another category is still added to that category's list, but it resolves to the first
    /// design.
    /// </summary>
    private void addDataToItemDB(Type t, ItemDesign[] list)
    {
        for (int i = 0; i < list.Length; i++)
        {
            string itemName = list[i].name;

            // A type's list is created only when at least one design of that type arrives.
            if (!itemCatagorysDB.ContainsKey(t))
            {
                itemCatagorysDB[t] = new List<string>();
            }

            if (!itemCatagorysDB[t].Contains(itemName))
            {
                itemCatagorysDB[t].Add(itemName);
            }

            if (itemDesignDB.ContainsKey(itemName))
            {
                Debug.LogWarning("duplicate item name: " + itemName);
            }
            else
            {
                itemDesignDB.Add(itemName, list[i]);
            }
        }
    }

    private void addDataToActorDB(ActorDesign[] list)
    {
        for (int i = 0; i < list.Length; i++)
        {
            string actorName = list[i].name;

            // The first actor with a given name wins, and later duplicates only log a warning.
            if (actorDesignDB.ContainsKey(actorName))
            {
                Debug.LogWarning("duplicate actor name! ->" + list[i].name);
            }
            else
            {
                actorDesignDB.Add(actorName, list[i]);
            }
        }
    }

    /// <summary>
    /// Returns the stored list itself, not a copy.
    /// </summary>
    public List<string> getItemsName(Type t)
    {
        init();
        return itemCatagorysDB[t];
    }

    /// <summary>
    /// Returns null and logs when the name is unknown. It does not call init, so it sees only data
    /// that is already loaded.
    /// </summary>
    public ItemDesign getItemDesign(string itemName)
    {
        ItemDesign design = null;
        try
        {
            design = itemDesignDB[itemName];
        }
        catch (KeyNotFoundException e)
        {
            Debug.Log("can't find item " + itemName + "[" + e.Message + "]");
        }
        return design;
    }

    /// <summary>
    /// Triggers the load on first use and returns the live dictionary.
    /// </summary>
    public Dictionary<string, ItemDesign> getItemDesignDB()
    {
        init();
        return itemDesignDB;
    }

    public Dictionary<string, ActorDesign> getActorDesignDB()
    {
        init();
        return actorDesignDB;
    }

    /// <summary>
    /// Like getItemDesign: returns null and logs on a miss, and it does not call init.
    /// </summary>
    public ActorDesign getActorDesign(string actorName)
    {
        ActorDesign design = null;
        try
        {
            design = actorDesignDB[actorName];
        }
        catch (KeyNotFoundException e)
        {
            Debug.Log("can't find actor " + actorName + "[" + e.Message + "]");
        }
        return design;
    }

    /// <summary>
    /// Only items.Count affects the result.
    /// </summary>
    public static int decideRewardItemByAds(List<ObjectDesc> items, int totalItemsPrice, bool isMerchantOrVendor)
    {
        // The chance grows by 0.15 per item. Four items give a 0.6 threshold, seven or more give a
        // threshold of at least 1.05, and an empty list gives 0.
        if (RandomExt.Float() < items.Count * 0.15f)
        {
            int min = 0;
            // Returns an index from 0 to Count - 1. The -1 below means no item was chosen.
            return RandomExt.NormalIntRange(min, items.Count - 1);
        }
        return -1;
    }

    /// <summary>
    /// Shorthand that keeps the spawn tables below on single lines.
    /// </summary>
    private static MobSpawnList ML(int mobNum, string content)
    {
        return new MobSpawnList(mobNum, content);
    }

    /// <summary>
    /// The tier comes from the world's current level index, not from depth.
    /// </summary>
    public static int mobNumToSpawn(int depth)
    {
        int tire = CurrentTire();
        // The first depth uses its own range, with no tier bonus.
        if (depth == 1)
        {
            return RandomExt.IntRange(8, 10);
        }
        // Example at depth 5 in tier 1: 10 + (4 % 3 = 1) + RandomExt.Int(4) + 3 gives 14 plus the
        // random term.
        return 10 + (depth - 1) % 3 + RandomExt.Int(4) + tire * 3;
    }

    /// <summary>
    /// Builds the base list for the camp and applies the alternate swaps. It then adds rare and
    /// unique mobs if asked, and shuffles last so that the added entries are mixed in.
    /// </summary>
    public static MobSpawnList getMobSpawnList(int depth, Camp camp, bool includeRareMobs, bool includeUniqueMobs = false)
    {
        MobSpawnList list = null;
        if (camp == Camp.Zombie)
        {
            list = standardZombies1(depth, mobNumToSpawn(depth));
            // Runs before the rare additions, so added rare mobs are never swapped.
            swapZombieAlts(list);
            altEliteToHordes(depth, list);
        }
        else if (camp == Camp.Human)
        {
            list = standardHumans1(depth, mobNumToSpawn(depth));
            swapAltsHuman(list);
        }

        if (includeRareMobs)
        {
            // Uses the current tier, not one derived from depth.
            addRareMobs(CurrentTire(), list);
        }

        if (includeUniqueMobs)
        {
            addLevelUniqueRareMobs(CurrentTire(), list);
        }

        list.Shuffle();
        return list;
    }

    /// <summary>
    /// Each string lists pairs of mob name and number, separated by commas, and MobSpawnList parses
    /// them.
    /// </summary>
    private static MobSpawnList standardZombies1(int depth, int mobNum)
    {
        switch (depth)
        {
            // Depth 1 and any depth without its own case share the all-Zombie table.
            case 1:
            default:
                return ML(mobNum, "Zombie:100");
            case 2:
                return ML(mobNum, "Zombie:80, Infection Stealer:15, Cerberus:5");
            case 3:
                return ML(mobNum, "Zombie:70, Infection Stealer:15, Cerberus:10, Spitfires:3, Zkateboarder:2");
            case 4:
                return ML(mobNum, "Zombie:40, Cerberus:20, Fanz:12, Spitfires:15, Witch:2, Zkateboarder:11");
            case 5:
                return ML(mobNum, "Zombie:30, Cerberus:23, Fanz:17, Spitfires:10, Witch:7, Zkateboarder:11,Basher:1, Butcher:1");
            case 6:
                return ML(mobNum, "Zombie:25, Cerberus:17, Fanz:27, Spitfires:5, Witch:10, Zkateboarder:14, Basher:1, Butcher:1");
            case 7:
                return ML(mobNum, "Zombie:30, Cerberus:20, Spitfires:10, Witch:5, Zkateboarder:5, Worker Z.:15, Mummy:10, Basher:2, Butcher:2, Zombeetle:5");
            case 8:
                return ML(mobNum, "Zombie:30, Cerberus:15, Spitfires:4, Witch:5, Zkateboarder:5, Worker Z.:15, Mummy:15, Basher:5, Butcher:5, Zombeetle:5,Polize Offizz:2, Spitfires α:1, Zangaroo:1");
            case 9:
                return ML(mobNum, "Zombie:20, Cerberus:10, Spitfires:4, Witch:3, Zkateboarder:2,Worker Z.:10, Mummy:30, Basher:10, Butcher:10, Zombeetle:5,Polize Offizz:2, Spitfires α:1, Zangaroo:1");
            case 10:
                return ML(mobNum, "Zombie:8, Witch:10, Worker Z.:15, Basher:20, Butcher:15, Zombeetle:5,Polize Offizz:5, Spitfires α:2, Zangaroo:4,Clownz:10, Bio Soldier:1");
            case 11:
                return ML(mobNum, "Zombie:8, Witch:5, Worker Z.:15, Basher:15, Butcher:10, Zombeetle:5,Polize Offizz:10, Spitfires α:2, Zangaroo:4,Clownz:15, Bio Soldier:8,Zomboy:2, Bodyguarbie:2, Mafia Bozz:1");
            case 12:
                return ML(mobNum, "Zombie:8, Witch:5, Worker Z.:11, Basher:10, Butcher:8, Zombeetle:5,Polize Offizz:8, Spitfires α:2, Zangaroo:4,Clownz:30, Bio Soldier:10,Zomboy:1, Bodyguarbie:2, Mafia Bozz:1");
            case 13:
                return ML(mobNum, "Basher:5, Butcher:5, Worker Z.:10, Spitfires α:5, Zangaroo:15, Polize Offizz:10, Bio Soldier:10,Zomboy:5, Bodyguarbie:10, Zoldier:10, Mafia Bozz:15");
            case 14:
                return ML(mobNum, "Basher:5, Butcher:5, Worker Z.:5, Spitfires α:5, Zangaroo:10, Polize Offizz:8, Bio Soldier:10,Zomboy:5, Bodyguarbie:18, Zoldier:15, Mafia Bozz:12,Zombie Mechanic:1,Clone:1");
            case 15:
                return ML(mobNum, "Basher:5, Butcher:5, Worker Z.:6, Spitfires α:5, Zangaroo:10, Polize Offizz:8, Bio Soldier:5,Zomboy:5, Bodyguarbie:10, Zoldier:25, Mafia Bozz:10,Zombie Mechanic:2,Clone:3");
            case 16:
                return ML(mobNum, "Basher:3, Butcher:6, Worker Z.:6, Spitfires α:5, Zangaroo:5, Polize Offizz:5, Bio Soldier:10,Zomboy:15, Bodyguarbie:20, Mafia Bozz:20,Zombie Mechanic:2,Clone:3,Death Worm:1");
            case 17:
                return ML(mobNum, "Basher:3, Butcher:6, Worker Z.:6, Spitfires α:5, Zangaroo:5, Polize Offizz:5, Bio Soldier:10,Zomboy:15, Bodyguarbie:20, Mafia Bozz:20,Zombie Mechanic:2,Clone:3,Death Worm:1");
            case 18:
                return ML(mobNum, "Basher:3, Butcher:6, Worker Z.:6, Spitfires α:5, Zangaroo:5, Polize Offizz:5, Bio Soldier:10,Zomboy:15, Bodyguarbie:20, Mafia Bozz:20,Zombie Mechanic:2,Clone:3,Death Worm:1");
        }
    }

    /// <summary>
    /// Has a 20% chance to add the one mob named here, whatever the tier.
    /// </summary>
    public static void addLevelUniqueRareMobs(int tire, MobSpawnList list)
    {
        if (RandomExt.Float() < 0.2f)
        {
            list.Add("π-GONE");
        }
    }

    public static void addRareMobs(int tire, MobSpawnList list)
    {
        // Shifts the zero-based tier up by one. Tiers 0 and 1 can get one Journalist variant,
        // tiers 2 and 3 one Researcher variant, and higher tiers get nothing.
        switch (tire + 1)
        {
            case 1:
            case 2:
                if (RandomExt.Float() < 0.1f)
                {
                    // IntRange(1, 2) == 1 picks between the human and zombie-named variants.
                    list.Add(RandomExt.IntRange(1, 2) == 1 ? "Journalist" : "Zournalist");
                }
                break;
            case 3:
            case 4:
                if (RandomExt.Float() < 0.1f)
                {
                    list.Add(RandomExt.IntRange(1, 2) == 1 ? "Researcher" : "Rezearcher");
                }
                break;
            default:
                break;
        }
    }

    private static void swapZombieAlts(MobSpawnList rotation)
    {
        // The chance rises by 0.01 per level index, starting at 0.025. For example, level index 5
        // gives 0.075.
        rotation.Replace("Zombie", "MRα", 0.025f + 0.01f * World.instance.LevelIndex);
        // Runs on whatever the first swap left as "Zombie", with the same chance.
        rotation.Replace("Zombie", "MRβ", 0.025f + 0.01f * World.instance.LevelIndex);
    }

    private static void altEliteToHordes(int depth, MobSpawnList list)
    {
    }

    /// <summary>
    /// The default case is shared with depths 1 and 2, so out-of-range depths get the opening human
    /// mix.
    /// </summary>
    private static MobSpawnList standardHumans1(int depth, int num)
    {
        switch (depth)
        {
            case 1:
            case 2:
            default:
                return ML(num, "Man:80, Bandit:15, Dog:5");
            case 3:
                return ML(num, "Man:70, Bandit:15, Dog:10, Nurse:4, Skateboarder:1");
            case 4:
                return ML(num, "Man:20, Fan:15, Dog:39, Nurse:20, Skateboarder:11");
            case 5:
                return ML(num, "Man:15, Fan:15, Dog:20, Nurse:40, Skateboarder:25");
            case 6:
                return ML(num, "Man:10,Fan:15, Dog:20, Nurse:40, Skateboarder:25,Worker:3, No.11:1, No.5:1");
            case 7:
                return ML(num, "Dog:15, Nurse:20, Skateboarder:10,Egyptian:15:, Worker:30, No.11:15, No.5:10");
            case 8:
                return ML(num, "Dog:10, Nurse:15, Skateboarder:10,Egyptian:15:, Worker:30, No.11:20, No.5:15");
            case 9:
                return ML(num, "Dog:15, Nurse:20, Skateboarder:10,Egyptian:15:, Worker:10, No.11:10, No.5:10,Police Officer:3, Kangaroo:2");
            case 10:
                return ML(num, "Worker:20, No.11:10, No.5:15,Clown:15, Police Officer:30, Kangaroo:25");
            case 11:
                return ML(num, "Worker:15, No.11:10, No.5:10,Clown:15, Police Officer:40, Kangaroo:25");
            case 12:
                return ML(num, "Worker:15, No.11:5, No.5:5,Clown:15, Police Officer:45, Kangaroo:25,Cowboy:3, Bodyguard:1, Mafia Boss:1");
            case 13:
                return ML(num, "Police Officer:30, Kangaroo:15,Soldier:15, Cowboy:25, Bodyguard:20, Mafia Boss:10");
            case 14:
                return ML(num, "Police Officer:25, Kangaroo:10,Soldier:15, Cowboy:25, Bodyguard:25, Mafia Boss:15");
            case 15:
                return ML(num, "Police Officer:20, Kangaroo:5,Soldier:15, Cowboy:25, Bodyguard:30, Mafia Boss:15,Crazy Mechanic:5");
            case 16:
                return ML(num, "Police Officer:10, Kangaroo:5,Soldier:15, Cowboy:25, Bodyguard:30, Mafia Boss:15,Crazy Mechanic:15");
            case 17:
                return ML(num, "Police Officer:10, Kangaroo:5,Soldier:15, Cowboy:15, Bodyguard:30, Mafia Boss:15,Crazy Mechanic:25");
            case 18:
                return ML(num, "Police Officer:10, Kangaroo:5,Soldier:15, Cowboy:15, Bodyguard:20, Mafia Boss:25,Crazy Mechanic:25");
        }
    }

    private static void swapAltsHuman(MobSpawnList rotation)
    {
        // Uses a fixed 0.025 chance with no level scaling, unlike the zombie swaps.
        rotation.Replace("Man", "Woman", 0.025f);
    }

    public static int globalItemNumForGrass()
    {
        // The returned index from the weighted pick is itself the item count. The same holds for
        // the other count helpers.
        float[] chances = new float[] { 3, 14, 5, 1 };
        return RandomExt.chances(chances);
    }

    public static int globalItemNumForTrashcan()
    {
        float[] chances = new float[] { 1, 10, 10, 2 };
        return RandomExt.chances(chances);
    }

    public static int globalItemNumForSmallChest()
    {
        float[] chances = new float[] { 7, 3 };
        return RandomExt.chances(chances);
    }

    public static int globalItemNumForMidChest()
    {
        float[] chances = new float[] { 6, 3, 1 };
        return RandomExt.chances(chances);
    }

    public static int globalItemNumForBigChest()
    {
        float[] chances = new float[] { 0.7f, 0.3f };
        // Adds one to the picked index, so the results start at 1 instead of 0.
        return 1 + RandomExt.chances(chances);
    }

    /// <summary>
    /// Expects the form "base+{w0,w1,...}". For example, "2+{5,3,1}" gives base 2 and weights [5,
    /// 3, 1], and returns 2 plus the picked index. The string must contain '+', '{' and '}', or the
    /// Substring calls fail.
    /// </summary>
    public static int parseNumExp(string exp)
    {
        int baseNum = int.Parse(exp.Substring(0, exp.IndexOf('+')));
        // Skips past '{', so the substring holds only the weights between the braces.
        int start = exp.IndexOf('{') + 1;
        string chanceStr = exp.Substring(start, exp.IndexOf('}') - start);
        string[] parts = chanceStr.Split(',');
        float[] chances = new float[parts.Length];
        for (int i = 0; i < chances.Length; i++)
        {
            chances[i] = float.Parse(parts[i]);
        }
        return baseNum + RandomExt.chances(chances);
    }

    /// <summary>
    /// Falls back to the key itself when the translation is null or empty.
    /// </summary>
    public static string T(string key)
    {
        string translation = LocalizationManager.GetTranslation(key);
        if (string.IsNullOrEmpty(translation))
        {
            return key;
        }
        return translation;
    }

    /// <summary>
    /// Holds the whole JSON file for init. Each array field name must match a top-level key of the
    /// resource.
    /// </summary>
    private class DataWrapper : ScriptableObject
    {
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
}

/*
 * Holds the player's whole game state in static fields and runs the economy around it: picks
 * earned from taps and the idle rate, block inventories spent as currency, gear and companion
 * levels, chests, biomes and seasonal events. The static constructor sets a fresh game. LoadData
 * then overwrites that state from a decoded save, migrates legacy fields, and applies pps, events,
 * pickaxe, biome and offline earnings in that order. resetData and ExecutePrestigeDataReset return
 * parts of the state to their defaults. Purchases mostly pass through AttemptToSpendCurrency and
 * then updatePPS, which recomputes the rate and everything derived from it. Chests move through a
 * recursive state machine keyed on currentChestSize and chest_gameObject.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

public static class GameData
{
    public const string SAVEVERSION = "2.00";
    public const int MAX_GEAR_TIERS = 25;
    /// <summary>
    /// Fraction of picksPS credited while away, used by HandleIdlePPSgain for the stretch of time
    /// until the small chest would become affordable.
    /// </summary>
    public const double IDLE_EFFICIENCY = 0.6;
    public const int MAXHEATUPEFFECTLEVEL = 3;
    public const int MAXHEATUPLEVELS = 3;
    /// <summary>
    /// truePick applies these only to hits that are not crits; 7 base picks become 14.
    /// </summary>
    public const float TRUE_SWING_PICK_MULTIPLIER = 2.0f;
    public const float TRUE_SWING_DAM_MULTIPLIER = 1.5f;
    /// <summary>
    /// Runic price of a large chest when no sale is on. It is also the unit that random companion
    /// offers multiply by 4 to 7 when priced in blocks from rareBlockList.
    /// </summary>
    public const int CHEST_COST = 100;
    /// <summary>
    /// Discounted large chest price used while runicSaleEnabled is set. It is also the balance
    /// below which the one-time sale is switched on.
    /// </summary>
    public const int CHEST_COST_SALE = 50;
    public const float GRAVITY_CONSTANT = 9.8f;
    /// <summary>
    /// Small chest price per unit of picksPS outside the early game. The price equals what the
    /// current rate yields over 18000 seconds, so 200 pps gives 3,600,000, shown as 3.6 Mil.
    /// </summary>
    public const double SMCHEST_COST_BASE_RATE = 18000;

    /// <summary>
    /// setActiveBiome raises BiomeChange after a new biome object is in place; SetGFXQualityLevel
    /// raises QualityChange after a valid level has been applied.
    /// </summary>
    public static event Action BiomeChange;
    public static event Action QualityChange;

    /// <summary>
    /// Current drop chance, rewritten by recalculateDropChance from the Wolf companion level and
    /// capped at the BASE_ value beside it. The pumpkin and snowflake pairs work the same way but
    /// are recomputed only during their season.
    /// </summary>
    public static double BONE_CHANCE_WOLFPPS = 0.005;
    public static double BASE_BONE_CHANCE_WOLFPPS = 0.005;
    public static double CORNUCOPIA_CHANCE = 0.0002;
    public static double PUMPKIN_CHANCE_PUMPKINPPS = 0.001;
    public static double BASE_PUMPKIN_CHANCE_PUMPKINPPS = 0.001;
    public static double SNOWFLAKE_CHANCE_SNOWFLAKEPPS = 0.01;
    public static double BASE_SNOWFLAKE_CHANCE_SNOWFLAKEPPS = 0.01;

    /// <summary>
    /// Minimum gap between counted taps in touchPick, which allows at most 20 counted taps per
    /// second.
    /// </summary>
    private const int touchSpeedLimit_ms = 50;
    public const string GoogleRateURL = "http://rate-android.example";
    public const string iOSRateURL = "itms-apps://itunes.apple.com/app/idYOUR_APP_ID";

    /// <summary>
    /// On the first read after a successful load with no stored ID, creates a 32-character
    /// hexadecimal GUID. Before any load succeeds it returns the stored value, empty by default.
    /// resetData empties the backing field, so the next read after a reset creates a fresh ID.
    /// </summary>
    public static string userID
    {
        get
        {
            if (string.IsNullOrEmpty(_userID) && loadSucceeded)
            {
                _userID = System.Guid.NewGuid().ToString("N");
            }
            return _userID;
        }
        private set
        {
            _userID = value;
        }
    }

    private static string _userID = string.Empty;
    public static float CurrentGravity = GRAVITY_CONSTANT;
    /// <summary>
    /// Set by SetActiveEvent and cleared by ResetSeasons; updatePPS and setActiveBiome branch on
    /// it.
    /// </summary>
    public static Struts.SpecialEvent ACTIVE_SEASON { get; private set; }

    public static bool firstChest = false;

    public static bool UserAchievementAuth = false;

    /// <summary>
    /// Idle rate, recomputed by updatePPS from gear, biome items, companions, seasonal items and
    /// treasures. The value copied from a save is replaced by that recomputation during LoadData.
    /// </summary>
    public static double picksPS { get; private set; } //they are not really picks
    /// <summary>
    /// Display strings built by updatePPS; the 5x variant is formatted from five times the rate.
    /// </summary>
    public static string picksPStext { get; private set; }
    public static string picksPStext5x { get; private set; }
    /// <summary>
    /// totalPicks is lifetime earnings and currentPicks the spendable balance. earnPicks raises
    /// both; spendPicks lowers only the balance.
    /// </summary>
    public static double totalPicks { get; private set; }
    public static double currentPicks { get; private set; }
    /// <summary>
    /// Number of true swings and counted taps, each raised by one per hit whatever that hit earned.
    /// </summary>
    public static double truePicks { get; private set; }
    public static double touchPicks { get; private set; }
    /// <summary>
    /// Idle earnings waiting to be collected through the return reward GUI. HandleIdlePPSgain adds
    /// it into the next offline total, and earnIdlePicks clears it.
    /// </summary>
    public static double pendingPicks { get; private set; }
    /// <summary>
    /// Damage per idle hit, scaled by how close picksPS is to the current biome's threshold; see
    /// updateIdleHitDamage.
    /// </summary>
    public static float ppsIdleHitDamage { get; private set; }

    public static bool isLoading = false;
    public static bool IAPInitialized = false;
    public static bool updateRequired = false;

    /// <summary>
    /// Replaced only by setActiveBiome and the constructor. updateIdleHitDamage reads its
    /// thresholds, so it must be set whenever updatePPS runs.
    /// </summary>
    public static Biome currentBiome { get; private set; }
    public static double totalBlocksBroken { get; private set; }
    public static double totalBlocks = 0;
    public static int chestsOpened { get; private set; }
    public static DateTime firstLaunchDate { get; private set; }

    /// <summary>
    /// Spendable block counts indexed by BlockIndex. totalBlockInventory keeps lifetime counts,
    /// which spending and prestige never reduce.
    /// </summary>
    public static int[] activeBlockInventory = new int[Enum.GetNames(typeof(BlockIndex)).Length + 1];
    public static int[] totalBlockInventory = new int[Enum.GetNames(typeof(BlockIndex)).Length + 1];
    /// <summary>
    /// Per-item arrays are indexed by their enum's integer value and sized from that enum in the
    /// constructor and in resetData. LoadData fills them from the save with Array.Copy.
    /// </summary>
    public static bool[] pickaxesUnlocked;
    public static int[] pickaxeLevels;
    /// <summary>
    /// Nine entries, with index 0 starting unlocked. TopBiomeIndex reads the leading run of true
    /// entries.
    /// </summary>
    public static bool[] biomesUnlocked;
    public static int[] ppsEquipmentLevels;
    public static int[] ppsCompanionLevels;
    public static int[] seasonalItemLevels;
    public static int[] biomeItems;
    public static bool[] chestTreasures;
    public static bool[] seasonalTreasures;

    public static float FuelMultiplier = 0f;
    public static float LighterMultiplier = 0f;
    public static int BlockDoublerLevel = 0;
    public static int AbilityDrillUsageCounter = 0;
	public static float AbilityPotionCritHitCounter = 0f;

    public static bool[] achievementsEarned;
    public static bool[] GachievementsEarned;

    /// <summary>
    /// The current random offer: which companion, the BlockIndex of the block it costs and the
    /// amount. generateRandomPPSForPurchase always sets all three together.
    /// </summary>
    public static int randPPSitem; //for ppsequips and uptreasures && seasonalItems
    public static int randBlockPPSitemIndex;
    public static int randPPSitemCost;

    public static DateTime lastSaveTime = DateTime.UtcNow;
    public static bool loadSucceeded = false;

    public static int glassPicksBroken = 0;
    public static int onFireCount = 0;
    public static int timeTravelCount = 0;
    public static int creepersExploded = 0;
    public static int tumbleweedKilled = 0;
    public static int starfishKilled = 0;
    public static int guardianKilled = 0;
    public static int asteroidKilled = 0;

    /// <summary>
    /// Started when the class loads, so the first real tap is already past the 50 ms window.
    /// </summary>
    private static Stopwatch touchLimitStopwatch = Stopwatch.StartNew();

    public static float cooldownSecondsRemain = 0f;

    /// <summary>
    /// While true, tap and true-swing picks are multiplied by 5, and pickaxe purchases and upgrades
    /// are refused with a popup.
    /// </summary>
    public static bool isOnFire = false;
    public static int onFireCounter = 0;

    public static int rateDismissCount = 0;
    public static bool rateDisabled = false;
    public static int ratePopUpDayOfYear = 0;
    public static bool AchievementPopUpReply = false;
    public static Struts.RatePopUp RateStatus = Struts.RatePopUp.NotNow;
    public static bool CloudPopupReply = false;

    public static bool audioEnabled = true;
    public static bool vibrateEnabled = false;
    public static bool vibrateCreepEnabled = false;
    public static bool chestNotifEnabled = false;
    public static int gfxQualitySetting { get; private set; }
    
    public static bool[] tutorialStates;

    public static int lastAdDayOfTheYear = 0;
    public static bool isAdAvailable = false;
    public static int lastShareDayOfTheYear = 0;
    /// <summary>
    /// Countdown of non-big chest closes before the push permission prompt. CheckForNotifPrompt
    /// decrements it and sets it back to 3 when the prompt shows.
    /// </summary>
    public static int pushNotifPermPromptChestsRemaining = 1;
    public static bool pushNotifPermRequested = false;
    public static bool magicCrumbs = false; //not a registered upgrade, but turns the glow on for tappy bread
    public static bool biomeChangeInProgress = false;

    public static float OcelotCritDuration = 15f;
    public static float OcelotCritPercent = 0.5f;
    public static bool isOcelotActive = false;

    //extended cloudSave, may be a better way to do this
    public static DateTime versionChecked = new DateTime(2000, 1, 1);
    public static bool ampCodesPromptShown = false;
    public static string specialEventList = string.Empty;
    /// <summary>
    /// Event codes already applied in the current ProcessVersionAndEvents pass. It is cleared at
    /// the start of each pass, so each code is applied at most once per pass.
    /// </summary>
    private static List<string> specialEventListProcessed = new List<string>();
    public static string playfabID;
    public static bool facebookLinked = false;
    public static bool gamingPlatformLinked = false;

    //chest state
    public static Struts.ChestSize currentChestSize { get; private set; }
    /// <summary>
    /// The spawned chest prefab, whose ChestAnimation is looked up on each state machine call.
    /// currentChestSize is none when no chest is out; the buy states refuse while it is anything
    /// else, and only DisableChest sets it back to none.
    /// </summary>
    private static UnityEngine.GameObject chest_gameObject = null;
    /// <summary>
    /// Set when a large chest is awarded and cleared in handleChestDrops once its contents are
    /// credited.
    /// </summary>
    public static bool IsChestPending = false;
    /// <summary>
    /// Small chest price in picks and its display text. Both come from truncatePriceAndFormat, so
    /// the stored number matches the rounded text.
    /// </summary>
    public static double currentSMChestCost { get; private set; }
    public static string currentSMChestCostText { get; private set; }

    //Runic dust
    public static int iAPsPurchased = 0;
    public static int totalRunicEarned = 0;
    public static bool validatedIAPpurchased = false;
    public static bool runicSaleOffered = false;
    public static bool runicSaleEnabled = false;

    /// <summary>
    /// Save folder chosen by InitPath.
    /// </summary>
    public static string StoragePath = string.Empty;

    /// <summary>
    /// Builds the fresh-game state. biomesUnlocked has to be set before
    /// generateRandomPPSForPurchase runs at the end, because the offer reads it through
    /// TopBiomeIndex.
    /// </summary>
    static GameData()
    {
        //Chest data
        currentChestSize = Struts.ChestSize.none;
        ACTIVE_SEASON = Struts.SpecialEvent.None;

        //Misc global variables
        LighterMultiplier = FuelMultiplier = 0f;
        BlockDoublerLevel = 0;

        //IAP Data
        iAPsPurchased = 0;

        //Chest stuff
        IsChestPending = UserAchievementAuth = false;

        picksPS = touchPicks = truePicks = currentPicks = totalPicks = 0;
        totalBlocksBroken = totalBlocks = 0;
        ppsIdleHitDamage = 0;
        picksPStext = picksPStext5x = "0 pps";

        totalRunicEarned = timeTravelCount = onFireCount = glassPicksBroken = chestsOpened = 0;
        asteroidKilled = guardianKilled = starfishKilled = tumbleweedKilled = creepersExploded = 0;

        activeBlockInventory = new int[Enum.GetNames(typeof(BlockIndex)).Length + 1];
        totalBlockInventory = new int[Enum.GetNames(typeof(BlockIndex)).Length + 1];
        achievementsEarned = new bool[Enum.GetNames(typeof(Achievements.AcIds)).Length];
        GachievementsEarned = new bool[Enum.GetNames(typeof(Achievements.AcIds)).Length];
        achievementsEarned[(int)Achievements.AcIds.achievement_pickcrafter_novice_miner] = false;
        biomesUnlocked = new bool[] { true, false, false, false, false, false, false, false, false };

        pickaxesUnlocked = new bool[Enum.GetNames(typeof(Pickaxe)).Length];
        pickaxesUnlocked[(int)Pickaxe.Wood] = true;

        pickaxeLevels = new int[Enum.GetNames(typeof(Pickaxe)).Length];
        pickaxeLevels[(int)Pickaxe.Wood] = 1;

        ppsEquipmentLevels = new int[Enum.GetNames(typeof(Struts.PPSEquipment)).Length];
        ppsCompanionLevels = new int[Enum.GetNames(typeof(Struts.PPSCompanion)).Length];
        seasonalItemLevels = new int[Enum.GetNames(typeof(Struts.SeasonalItem)).Length];

        chestTreasures = new bool[Enum.GetNames(typeof(Struts.ChestTreasure)).Length];
        seasonalTreasures = new bool[Enum.GetNames(typeof(Struts.SeasonalTreasure)).Length];
        biomeItems = new int[Enum.GetNames(typeof(Struts.BiomeItem)).Length];

        // UnbiasedTime supplies the clock here, just as it does when offline time is measured.
        firstLaunchDate = UnbiasedTime.Instance.UtcNow();
        lastSaveTime = UnbiasedTime.Instance.UtcNow();
        ratePopUpDayOfYear = firstLaunchDate.DayOfYear;
        RateStatus = Struts.RatePopUp.NotNow;

        runicSaleEnabled = runicSaleOffered = validatedIAPpurchased = false;

        audioEnabled = true;
        chestNotifEnabled = vibrateCreepEnabled = vibrateEnabled = false;
        // Sets the field directly, so Unity's quality settings and frame rate are not applied
        // here; SetGFXQualityLevel does that.
        gfxQualitySetting = 2;

        // Every tutorial starts enabled, and DisableTutorial switches one off once it has been
        // completed.
        tutorialStates = new bool[Enum.GetNames(typeof(Struts.TutorialType)).Length];
        for (int i = 0; i < tutorialStates.Length; i++)
        {
            tutorialStates[i] = true;
        }

        versionChecked = new DateTime(2000, 1, 1);
        loadSucceeded = false;
        specialEventList = string.Empty;
        specialEventListProcessed = new List<string>();

        // With zero chests opened and zero pps, this takes the early-game branch and sets the
        // price to 500.
        updatePriceSmallChest();

        PickaxeGO_Controller.setActivePickaxe(Pickaxe.Wood, false, true);
        currentBiome = new Plain();
        generateRandomPPSForPurchase();
    }

    /// <summary>
    /// Fills the balance and every block except Runic with random amounts, then awards 5 to 24
    /// runic, because UnityEngine.Random.Range with int arguments excludes its upper bound.
    /// </summary>
    public static void testingData()
    {
        currentPicks = UnityEngine.Random.Range(CHEST_COST, 123456780);
        for (int i = 0; i < Enum.GetNames(typeof(BlockIndex)).Length; i++)
        {
            if (i == (int)BlockIndex.Runic)
            {
                continue;
            }
            int temp = UnityEngine.Random.Range(1, 123456);
            activeBlockInventory[i] += temp;
            totalBlockInventory[i] += temp;
            totalBlocks += temp;
        }
        RunicDust.AwardRunic(UnityEngine.Random.Range(5, MAX_GEAR_TIERS));
    }

    /// <summary>
    /// Returns the player to a fresh state: lifetime statistics, ability levels and cooldowns,
    /// runic balance, biome, items and the user ID.
    /// </summary>
    public static void resetData()
    {
        //Fire the reset
        PrestigeController.SetupPrestige(0);

        //Chest data
        GameData.currentChestSize = Struts.ChestSize.none;
        ACTIVE_SEASON = Struts.SpecialEvent.None;

        //Misc global variables reset
        LighterMultiplier = FuelMultiplier = 0f;
        BlockDoublerLevel = 0;

        //IAP Data
        iAPsPurchased = 0;

        //Chest stuff
        updateRequired = UserAchievementAuth = IsChestPending = false;

        //Runic Data
        int runicBal = RunicDust.GetRunic();

        runicSaleEnabled = runicSaleOffered = validatedIAPpurchased = false;

        picksPS = truePicks = touchPicks = currentPicks = totalPicks = 0;
        totalBlocksBroken = totalBlocks = 0;
        picksPStext = picksPStext5x = "0 pps";
        ppsIdleHitDamage = 0;

        totalRunicEarned = timeTravelCount = onFireCount = glassPicksBroken = chestsOpened = 0;
        asteroidKilled = guardianKilled = starfishKilled = tumbleweedKilled = creepersExploded = 0;

        // Spends the whole balance read earlier, which brings runic to zero through the normal
        // spend path.
        RunicDust.SpendRunic(runicBal, Struts.ItemType.None);

        updatePriceSmallChest();

        PickaxeGO_Controller.setActivePickaxe(Pickaxe.Wood, false, true);
        foreach (Ability ability in PlayerController.AbilityArray)
        {
            ability.SetLevel(0);
            ability.SetCoolDown(0);
        }
        ResourceManager.AbilityGUIController.UpdateUnlocks();

		// Clearing currentBiome forces setActiveBiome to build a new Plain biome even when Plain
		// is already active.
		currentBiome = null;
        setActiveBiome(Struts.Biomes.Plain);

        activeBlockInventory = new int[Enum.GetNames(typeof(BlockIndex)).Length + 1];
        totalBlockInventory = new int[Enum.GetNames(typeof(BlockIndex)).Length + 1];
        achievementsEarned = new bool[Enum.GetNames(typeof(Achievements.AcIds)).Length];
        GachievementsEarned = new bool[Enum.GetNames(typeof(Achievements.AcIds)).Length];
        achievementsEarned[(int)Achievements.AcIds.achievement_pickcrafter_novice_miner] = false;
        biomesUnlocked = new bool[] { true, false, false, false, false, false, false, false, false };

        // Runs after biomesUnlocked is reset, so the new offer draws only from block lists up to
        // the first biome.
        generateRandomPPSForPurchase();

        pickaxeLevels = new int[Enum.GetNames(typeof(Pickaxe)).Length];
        pickaxeLevels[(int)Pickaxe.Wood] = 1;

        pickaxesUnlocked = new bool[Enum.GetNames(typeof(Pickaxe)).Length];
        pickaxesUnlocked[(int)Pickaxe.Wood] = true;

        ppsEquipmentLevels = new int[Enum.GetNames(typeof(Struts.PPSEquipment)).Length];
        ppsCompanionLevels = new int[Enum.GetNames(typeof(Struts.PPSCompanion)).Length];
        seasonalItemLevels = new int[Enum.GetNames(typeof(Struts.SeasonalItem)).Length];

        chestTreasures = new bool[Enum.GetNames(typeof(Struts.ChestTreasure)).Length];
        seasonalTreasures = new bool[Enum.GetNames(typeof(Struts.SeasonalTreasure)).Length];
        biomeItems = new int[Enum.GetNames(typeof(Struts.BiomeItem)).Length];

        versionChecked = new DateTime(2000, 1, 1);

        _userID = string.Empty;
        specialEventList = string.Empty;

        // Called last so the damage stats are refreshed after every array has returned to its
        // default.
        Damage.UpdateCurrentStats();
    }

    /// <summary>
    /// This method of resetting data doesn't alter the core statistics of the player
    /// </summary>
    public static void ExecutePrestigeDataReset()
    {
        //Award the previous total runic if there was any
        int runicTotal = PrestigeController.GetRunicTotalOfInventory();
        // The inventory is turned into runic before the active inventory is cleared below. This
        // method itself leaves lifetime totals, pickaxe levels and gear levels unchanged.
        RunicDust.AwardRunic(runicTotal);

        //Active Block Inventory Null (There are also no picks at this point, so a resource state is not in danger)
        activeBlockInventory = new int[Enum.GetNames(typeof(BlockIndex)).Length + 1];
        biomesUnlocked = new bool[] { true, false, false, false, false, false, false, false, false };
        ResourceManager.AbilityGUIController.UpdateUnlocks();

        // Recomputed here so the analytics event at the end reports the current pps text.
        updatePPS();
        updatePriceSmallChest();

        PickaxeGO_Controller.setActivePickaxe(Pickaxe.Wood, true, false); //Force setting the active pickaxe

        //Biome setting
        if (currentBiome.biomeLocation != Struts.Biomes.Plain)
        {
            setActiveBiome(Struts.Biomes.Plain);
        }
        else
        {
            // setActiveBiome does nothing for the biome that is already active, so when the player
            // is already in Plain its block data is re-initialised here.
            currentBiome.InitBlockData();
        }

        ResourceManager.mainGUI.returnToDefaultGUI();

        //Fire off the analytic event
        AppEventsLogger.LogPrestige(PrestigeController.Level, runicTotal, picksPStext, PickaxeController.GetBestPickaxe());
    }

    /// <summary>
    /// Chooses the save folder. It gathers Unity's persistent data path and, on Android, the app's
    /// internal and external files folders. When more than one candidate exists, it picks the
    /// folder whose newest readable save has the highest totalPicks. Every outcome sets StoragePath
    /// and a short logInfo string.
    /// </summary>
    public static void InitPath(out string logInfo)
    {
        logInfo = string.Empty;
        string path1 = string.Empty;
        string path2 = string.Empty;
        List<string> paths = new List<string>();

        paths.Add(UnityEngine.Application.persistentDataPath);

        // Any JNI failure, such as running on a platform other than Android, is swallowed and
        // leaves only the persistent data path in the list.
        try
        {
            IntPtr activityClass = UnityEngine.AndroidJNI.FindClass("android/content/ContextWrapper");
            IntPtr getFilesDir = UnityEngine.AndroidJNIHelper.GetMethodID(activityClass, "getFilesDir", "()Ljava/io/File;");
            IntPtr getExternalFilesDir = UnityEngine.AndroidJNIHelper.GetMethodID(activityClass, "getExternalFilesDir", "(Ljava/lang/String;)Ljava/io/File;");
            using (UnityEngine.AndroidJavaClass cls_UnityPlayer = new UnityEngine.AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (UnityEngine.AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<UnityEngine.AndroidJavaObject>("currentActivity"))
                {
                    // A single null argument asks getExternalFilesDir for the app's top-level
                    // external folder.
                    UnityEngine.jvalue[] vaForExt = UnityEngine.AndroidJNIHelper.CreateJNIArgArray(new object[] { null });

                    IntPtr fileObject = UnityEngine.AndroidJNI.CallObjectMethod(obj_Activity.GetRawObject(), getFilesDir, new UnityEngine.jvalue[0]);
                    IntPtr filesObject = UnityEngine.AndroidJNI.CallObjectMethod(obj_Activity.GetRawObject(), getExternalFilesDir, vaForExt);
                    IntPtr fileClass = UnityEngine.AndroidJNI.FindClass("java/io/File");
                    IntPtr getAbsolutePath = UnityEngine.AndroidJNIHelper.GetMethodID(fileClass, "getAbsolutePath", "()Ljava/lang/String;");

                    // StoragePath is set to the internal folder here but is overwritten on every
                    // exit path below.
                    StoragePath = UnityEngine.AndroidJNI.CallStringMethod(fileObject, getAbsolutePath, new UnityEngine.jvalue[0]);
                    path1 = UnityEngine.AndroidJNI.CallStringMethod(filesObject, getAbsolutePath, new UnityEngine.jvalue[0]);
                    path2 = UnityEngine.AndroidJNI.CallStringMethod(fileObject, getAbsolutePath, new UnityEngine.jvalue[0]);

                    // Skipping duplicates means a folder is never scanned twice or added twice as
                    // a dictionary key.
                    if (!paths.Contains(path1))
                    {
                        paths.Add(path1);
                    }

                    if (!paths.Contains(path2))
                    {
                        paths.Add(path2);
                    }
                }
            }
        }
        catch (Exception)
        {
        }

        try
        {
            Dictionary<string, KeyValuePair<string, double>> data = new Dictionary<string, KeyValuePair<string, double>>();
            // A single candidate needs no comparison and is used as it is.
            if (paths.Count == 1)
            {
                StoragePath = paths[0];
                logInfo = "Only 1 Path Available";
                return;
            }
            else if (paths.Count == 0)
            {
                StoragePath = UnityEngine.Application.persistentDataPath;
                logInfo = "0 Paths Available";
                return;
            }

            for (int i = 0; i < paths.Count; i++)
            {
                DirectoryInfo dir = new DirectoryInfo(paths[i]);
                // Save files are those whose names start with pc.
                FileInfo[] info = dir.GetFiles("pc*");
                if (info.Length == 0)
                {
                    continue;
                }

                // Sorted newest first, so the first file that decodes is that folder's most recent
                // usable save; files that fail to decode are skipped.
                Array.Sort(info, delegate(FileInfo f1, FileInfo f2) { return f2.LastWriteTimeUtc.CompareTo(f1.LastWriteTimeUtc); });
                for (int a = 0; a < info.Length; a++)
                {
                    EncryptPrefs prefs = EncryptPrefs.LoadSingleFileFromDisk(info[a].FullName);
                    if (prefs != null)
                    {
                        data.Add(paths[i], new KeyValuePair<string, double>(info[a].FullName, prefs.totalPicks));
                        break;
                    }
                }
            }

            if (data.Count == 0)
            {
                StoragePath = UnityEngine.Application.persistentDataPath;
                logInfo = "No files found";
                return;
            }

            // Keeps the folder with the strictly highest totalPicks, and on a tie the earlier
            // folder wins. For example, 5,000 in the persistent path and 80,000 in the external
            // folder selects the external folder.
            List<string> keys = data.Keys.ToList();
            KeyValuePair<string, double> keyAndValue = new KeyValuePair<string, double>(keys[0], data[keys[0]].Value);
            for (int i = 1; i < keys.Count; i++)
            {
                if (data[keys[i]].Value > keyAndValue.Value)
                {
                    keyAndValue = new KeyValuePair<string, double>(keys[i], data[keys[i]].Value);
                }
            }

            StoragePath = keyAndValue.Key;
            logInfo = ("Succeeded, path count:" + paths.Count.ToString());
        }
        catch (Exception)
        {
            // Any I/O or decode exception falls back to the persistent data path.
            StoragePath = UnityEngine.Application.persistentDataPath;
            logInfo = "EXCEPTION";
        }
    }

    /// <summary>
    /// Recomputes picksPS as the summed rates of gear, biome items, companions and seasonal items,
    /// raised by the summed treasure percentages. It then refreshes everything that depends on the
    /// rate: damage stats, the display strings, drop chances, idle hit damage and pps achievements.
    /// Call it after any change to those level arrays.
    /// </summary>
    public static void updatePPS()
    {
        double ppsEquips = 0;
        double treasurePercentages = 0;
        for (int i = 0; i < ppsEquipmentLevels.Length; i++)
        {
            ppsEquips += PPSGear.GetPPSrateForItem((Struts.PPSEquipment)i, ppsEquipmentLevels[i]);
        }
        for (int i = 0; i < biomeItems.Length; i++)
        {
            ppsEquips += PPSBiomeItems.GetPPSrateForItem((Struts.BiomeItem)i, biomeItems[i]);
        }
        for (int i = 0; i < ppsCompanionLevels.Length; i++)
        {
            // Companions and seasonal items scale linearly, as level times the per-item strength,
            // and add nothing at level 0.
            ppsEquips += (ppsCompanionLevels[i] > 0) ? Struts.getPPSCompanionStrength((Struts.PPSCompanion)i) * ppsCompanionLevels[i] : 0;
        }
        for (int i = 0; i < seasonalItemLevels.Length; i++)
        {
            ppsEquips += (seasonalItemLevels[i] > 0) ? Struts.getSeasonalItemStrength((Struts.SeasonalItem)i) * seasonalItemLevels[i] : 0;
        }
        for (int i = 0; i < chestTreasures.Length; i++)
        {
            treasurePercentages += chestTreasures[i] ? Struts.getTreasureStrength((Struts.ChestTreasure)i) : 0;
        }
        for (int i = 0; i < seasonalTreasures.Length; i++)
        {
            treasurePercentages += seasonalTreasures[i] ? Struts.getSeasonalTreasureStrength((Struts.SeasonalTreasure)i) : 0;
        }

        // Treasures multiply rather than add: 100 from items with treasures summing to 0.25 gives
        // 100 + 25 = 125.
        picksPS = ppsEquips + (ppsEquips * treasurePercentages);

        Damage.UpdateCurrentStats();

        string additionalZeroes = string.Empty;
        string additionalZeroes1 = string.Empty;

        // Takes the first decimal digit only: 12.34 gives 123.4 − 120 = 3.4, cast to 3 and
        // appended as .3. A zero digit appends nothing.
        int decimalPicksPS = (int)(10.0 * picksPS - 10.0 * Math.Truncate(picksPS));
        if (decimalPicksPS > 0)
        {
            additionalZeroes = "." + decimalPicksPS.ToString();
        }
        additionalZeroes += " pps";

        picksPStext = GUIUtil.SuffixifyBig(picksPS) + additionalZeroes;

        // The same formatting is repeated for five times the rate; 12.34 becomes 61.7 and gets .7.
        double picksPS5x = picksPS * 5;
        decimalPicksPS = (int)(10.0 * picksPS5x - 10.0 * Math.Truncate(picksPS5x));
        if (decimalPicksPS > 0)
        {
            additionalZeroes1 = "." + decimalPicksPS.ToString();
        }
        additionalZeroes1 += " pps";

        picksPStext5x = GUIUtil.SuffixifyBig(picksPS5x) + additionalZeroes1;

        ResourceManager.mainGUI.UpdatePPSTextFonts();

        // The Wolf chance is recomputed on every call. The pumpkin and snowflake chances are
        // recomputed only while their season is active and otherwise keep their last value.
        recalculateDropChance(Struts.ItemType.Companion, (int)Struts.PPSCompanion.Wolf, ref BONE_CHANCE_WOLFPPS, BASE_BONE_CHANCE_WOLFPPS);

        if (ACTIVE_SEASON == Struts.SpecialEvent.Harvest)
        {
            recalculateDropChance(Struts.ItemType.SeasonalItem, (int)Struts.SeasonalItem.Pumpkin, ref PUMPKIN_CHANCE_PUMPKINPPS, BASE_PUMPKIN_CHANCE_PUMPKINPPS);
        }
        if (ACTIVE_SEASON == Struts.SpecialEvent.Winter)
        {
            recalculateDropChance(Struts.ItemType.SeasonalItem, (int)Struts.SeasonalItem.Snowflake, ref SNOWFLAKE_CHANCE_SNOWFLAKEPPS, BASE_SNOWFLAKE_CHANCE_SNOWFLAKEPPS);
        }

        updateIdleHitDamage();
        Achievements.PPSUnlock(picksPS);
    }

    /// <summary>
    /// Scales the biome's maximum idle hit by picksPS relative to the biome threshold, capped at
    /// the full hit. For example, 50 pps against a threshold of 200 gives 25 percent of
    /// biomeIdleMaxHit, 300 pps gives 100 percent, and 0 pps gives no idle damage.
    /// </summary>
    private static void updateIdleHitDamage()
    {
        float idleStrengthPercent = 0;
        if (picksPS == 0)
        {
            ppsIdleHitDamage = 0;
            return;
        }
        else if (picksPS > currentBiome.CurrentPPSThresholdMax)
        {
            idleStrengthPercent = 1.0f;
        }
        else
        {
            idleStrengthPercent = (float)picksPS / currentBiome.CurrentPPSThresholdMax;
        }
        ppsIdleHitDamage = idleStrengthPercent * currentBiome.biomeIdleMaxHit;
    }

    /// <summary>
    /// Sets the chance to e raised to (−0.05 × level − 5.3), capped at the base chance, so higher
    /// levels lower it. Level 1 gives about 0.00475 and level 20 about 0.00184. With the pumpkin
    /// base of 0.001, the cap holds until roughly level 33. At level 0, or for a type other than
    /// Companion or SeasonalItem, the chance is left unchanged.
    /// </summary>
    public static void recalculateDropChance(Struts.ItemType type, int index, ref double GLOBAL_CHANCE, double BASE_CHANCE)
    {
        int lvl = 0;

        if (type == Struts.ItemType.Companion)
        {
            lvl = ppsCompanionLevels[index];
        }
        else if (type == Struts.ItemType.SeasonalItem)
        {
            lvl = seasonalItemLevels[index];
        }

        if (lvl > 0)
        {
            double exponent = (-0.05 * (double)lvl) - 5.3;
            //Magic number = Solving for y where two points on the curve are (2, 0.001) and (20, 0.0002)
            GLOBAL_CHANCE = Math.Pow(Math.E, exponent);

            if (GLOBAL_CHANCE > BASE_CHANCE)
            {
                GLOBAL_CHANCE = BASE_CHANCE;
            }
            if (GLOBAL_CHANCE < 0)
            {
                GLOBAL_CHANCE = 0;
            }
        }
    }

    /// <summary>
    /// True means the tutorial has not yet been completed; the index is the enum's integer value.
    /// </summary>
    public static bool IsTutorialEnabled(Struts.TutorialType type)
    {
        return tutorialStates[(int)type];
    }

    /// <summary>
    /// The change only lasts if the state is saved afterwards; LoadData restores tutorialStates
    /// from the save.
    /// </summary>
    public static void DisableTutorial(Struts.TutorialType type)
    {
        tutorialStates[(int)type] = false;
    }

    /// <summary>
    /// Credits blockMultiplier units to both running totals and to both inventories, under the
    /// index that Block.CurrentBlockToRealBlock maps the broken block to.
    /// </summary>
    public static void addBlockToInventory(BlockIndex block, int blockMultiplier = 1)
    {
        totalBlocks += blockMultiplier;
        totalBlocksBroken += blockMultiplier;
        BlockIndex realBlock = Block.CurrentBlockToRealBlock(block);
        activeBlockInventory[(int)realBlock] += blockMultiplier;
        totalBlockInventory[(int)realBlock] += blockMultiplier;
    }

    /** 
     * This method attempts to spend the currency from the passed in inventory items cost
     * Additionally, there is more than one method to spend it depending on the currency
     * @param iCost the cost of the purchased item
     * @param purchaseType the type of item being purchased (used for runic historical data economy)
     * @returns true if the transaction was legitimate and successful (the player had sufficinet funds and and the purchase was made), false if otherwise
     */
    public static bool AttemptToSpendCurrency(Inventory.ItemCost iCost, Struts.ItemType purchaseType)
    {
        int blocks = activeBlockInventory[(int)iCost.currencyBlock]; //Temporary variable because it's locally functional here only
        // For Runic, the balance comes from RunicDust instead of the block array.
        if (iCost.currencyBlock == BlockIndex.Runic)
        {
            blocks = RunicDust.GetRunic();
        }

        // The check includes equality, so a cost equal to the balance spends it to zero. For block
        // currencies, a cost of 0 succeeds without changing the inventory.
        if (blocks >= iCost.cost)
        {
            if (iCost.currencyBlock == BlockIndex.Runic)
            {
                return RunicDust.SpendRunic(iCost.cost, purchaseType); //If the runic amount is zero, then this funct will return false (no runic :: no purchase)
            }
            else
            {
                activeBlockInventory[(int)iCost.currencyBlock] -= iCost.cost;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Refused while on fire. IsLocked is checked before AttemptToSpendCurrency, so an already
    /// unlocked pickaxe is never charged. Unlocking Clay also completes the pickaxe tutorial and
    /// its breadcrumb.
    /// </summary>
    public static bool purchasePickaxeWithBlock(Pickaxe newPick, Inventory.ItemCost iCost)
    {
        if (isOnFire)
        {
            ResourceManager.PopupViewController.ShowPopup(new SimplePopup("On Fire!", "You're still on fire!", true), false);
            ResourceManager.mainGUI.returnToDefaultGUI();
            return false;
        }

        if (PickaxeController.IsLocked(newPick) && AttemptToSpendCurrency(iCost, Struts.ItemType.Pickaxe))
        {
            PickaxeController.UnlockPickaxe(newPick);
            PickaxeSpinInAnimation(newPick);

            if (newPick == Pickaxe.Clay)
            {
                DisableTutorial(Struts.TutorialType.PickaxeUnlock);
                ResourceManager.breadcrumbGUI.ClearSpecialCrumb(BreadcrumbGUI.SpecialCrumbs.ClayPickaxe);
                ResourceManager.TutorialController.ReleaseTutorialLock(); //Default direction at this point
                AppEventsLogger.LogTutorial(Struts.TutorialType.PickaxeUnlock, true);
            }

            AppEventsLogger.LogPickaxeUnlock(newPick, "block_purchase");
            return true;
        }

        ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.InsufficientFunds, 0f);
        return false;
    }

    /// <summary>
    /// The currency block and cost come from PickaxeController for the pickaxe's current state.
    /// After the fire check, any failure, whether not upgradable or unaffordable, plays the
    /// insufficient funds sound and returns false.
    /// </summary>
    public static bool upgradePickaxeWithBlock(Pickaxe pick)
    {
        if (isOnFire)
        {
            ResourceManager.PopupViewController.ShowPopup(new SimplePopup("On Fire!", "You're still on fire!", true), false);
            ResourceManager.mainGUI.returnToDefaultGUI();
            return false;
        }

        if (PickaxeController.IsUpgradableNow(pick))
        {
            BlockIndex purchaseBlock = PickaxeController.GetPurchaseBlock(pick);
            int cost = PickaxeController.GetBlockCost(pick);
            if (AttemptToSpendCurrency(new Inventory.ItemCost(purchaseBlock, cost), Struts.ItemType.Pickaxe))
            {
                PickaxeController.UpgradePickaxe(pick, false);
                ResourceManager.PickaxeScript.UpgradeSpin();

                AppEventsLogger.LogPickaxeUpgrade(pick, PickaxeController.GetLevel(pick), "block_purchase");
                return true;
            }
        }

        ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.InsufficientFunds, 0f);
        return false;
    }

    /// <summary>
    /// Shared by block purchases and restored purchases. It returns to the default GUI, plays the
    /// two upgrade sounds, runs the unlock animation, records the achievement and resets heat
    /// progress.
    /// </summary>
    public static void PickaxeSpinInAnimation(Pickaxe newPick)
    {
        ResourceManager.mainGUI.returnToDefaultGUI();
        ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.PreUpgradePick);
        ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.UpgradePick);

        ResourceManager.PickaxeScript.UnlockSpinOut(newPick);
        Achievements.PickaxeUnlock(newPick);

        PickaxeHeat.resetProgress(true);
    }

    // *********************** //
    // *    STORE POWERUPS   * //
    // ********************* //
    public static bool StorePowerup_available(Struts.StorePowerups item)
    {
        // Creep is available only when no mob is active, and fire only when the player is not
        // already on fire. Every other powerup reports unavailable, so attemptStorePowerupPurchase
        // never charges for it.
        switch (item)
        {
            case Struts.StorePowerups.InstantCreep:
                return !ResourceManager.MobController.MobIsActive();

            case Struts.StorePowerups.InstantFire:
                return !isOnFire;

            default:
                return false;
        }
    }

    /// <summary>
    /// Availability is checked before any currency is spent, so a powerup that could not take
    /// effect costs nothing. An unavailable item returns false without the insufficient funds
    /// sound.
    /// </summary>
    public static bool attemptStorePowerupPurchase(Struts.StorePowerups item, Inventory.ItemCost iCost)
    {
        if (!StorePowerup_available(item))
        {
            return false;
        }

        if (AttemptToSpendCurrency(iCost, Struts.ItemType.StorePowerup))
        {
            StorePowerup_Purchase(item);
            ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.ChestItemSpecial, 0f);
            return true;
        }

        ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.InsufficientFunds, 0f);
        return false;
    }

    public static void StorePowerup_Purchase(Struts.StorePowerups item)
    {
        switch (item)
        {
            case Struts.StorePowerups.InstantFire:
                PickaxeHeat.IAPSetFire(60);
                break;

            case Struts.StorePowerups.InstantCreep:
                ResourceManager.mainGUI.returnToDefaultGUI();
                ResourceManager.MobController.ShowMob(new CreepMob(), false);
                AppEventsLogger.LogCreepBuy();
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Charges 50 runic while the sale flag is on and 100 otherwise. A successful purchase turns
    /// the sale off. The first time the remaining balance then falls below 50, the sale is switched
    /// on once, and runicSaleOffered stops that from happening again.
    /// </summary>
    public static bool LargeChestPurchase()
    {
        var chestCost = (runicSaleEnabled) ? CHEST_COST_SALE : CHEST_COST;

        // ********** Account for sale on first purchase of runic ********** //
        if (RunicDust.SpendRunic(chestCost, Struts.ItemType.Chest))
        {
            AwardLargeChest();

            // ******** If the sale flag is on, set it to false to revert back to 100 RD PP Big Chest cost ******** //
            if (runicSaleEnabled)
            {
                runicSaleEnabled = false;
            }

            //then the player cannot get this offer until they lose their runic balance below 50.
            if (!runicSaleOffered && RunicDust.GetRunic() < GameData.CHEST_COST_SALE)
            {
                runicSaleOffered = true;
                runicSaleEnabled = true;
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// IsChestPending stays true until handleChestDrops credits the contents, marking a large chest
    /// that has been awarded but not yet opened.
    /// </summary>
    public static void AwardLargeChest()
    {
        IsChestPending = true;
        publicRegisterBigChest();
    }

    /// <summary>
    /// Runic is credited at once. The particle object is destroyed after 10 seconds, and the runic
    /// pile inventory pop appears after 7.5 seconds, separately from it.
    /// </summary>
    public static void IAP_Purchase(Struts.IAP iap)
    {
        RunicDust.AwardRunic(Struts.RunicRewardForIAP(iap));

        ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.IAPBuy);

        // ******** Create and handle the runic particles after a delay ******** //
        var runicObj = GameObject.Instantiate(Resources.Load("Prefabs/RunicPurchased")) as GameObject;
        runicObj.GetComponent<RunicPurchasedParticleSystem>().StartRunicFlow(iap);
        GameObject.Destroy(runicObj, 10f);

        ResourceManager.gameLogic.StartCoroutineWithDelay(() =>
        {
            ResourceManager.inventoryPop.AddPop(Resources.Load<Texture2D>("Textures/GUI/RunicPile"), 1, true);
        },
        7.5f);
    }

    /// <summary>
    /// Restores old purchases. The block doubler is raised to level 1 only if it is lower, and each
    /// pickaxe purchase unlocks and animates its pickaxe. Unknown values return before the restore
    /// is logged.
    /// </summary>
    public static void DeprecatedIAPPurchaseRestore(Struts.deprecatedIAP iap)
    {
        switch (iap)
        {
            case Struts.deprecatedIAP.BlockDoubler:
                if (BlockDoublerLevel < 1)
                {
                    BlockDoublerLevel = 1;
                }
                break;

            case Struts.deprecatedIAP.BonePickaxe:
                PickaxeController.UnlockPickaxe(Pickaxe.Bone);
                PickaxeSpinInAnimation(Pickaxe.Bone);
                AppEventsLogger.LogPickaxeUnlock(Pickaxe.Bone, "restore");
                break;

            case Struts.deprecatedIAP.BWPickaxe:
                PickaxeController.UnlockPickaxe(Pickaxe.BlackAndWhite);
                PickaxeSpinInAnimation(Pickaxe.BlackAndWhite);
                AppEventsLogger.LogPickaxeUnlock(Pickaxe.BlackAndWhite, "restore");
                break;

            case Struts.deprecatedIAP.ChestPickaxe:
                PickaxeController.UnlockPickaxe(Pickaxe.Chest);
                PickaxeSpinInAnimation(Pickaxe.Chest);
                AppEventsLogger.LogPickaxeUnlock(Pickaxe.Chest, "restore");
                break;

            case Struts.deprecatedIAP.CookiePickaxe:
                PickaxeController.UnlockPickaxe(Pickaxe.CookieStaff);
                PickaxeSpinInAnimation(Pickaxe.CookieStaff);
                AppEventsLogger.LogPickaxeUnlock(Pickaxe.CookieStaff, "restore");
                break;

            case Struts.deprecatedIAP.TorchPickaxe:
                PickaxeController.UnlockPickaxe(Pickaxe.Torch);
                PickaxeSpinInAnimation(Pickaxe.Torch);
                AppEventsLogger.LogPickaxeUnlock(Pickaxe.Torch, "restore");
                break;

            default:
                return;
        }

        AppEventsLogger.LogDeprecatedIAPUnlock(iap);
    }

    // ********** Upgrade Statistic Items ********** //
    public static bool upgradePPSItem(Struts.PPSEquipment itemToUpgrade, Inventory.ItemCost iCost)
    {
        // The PPSGear level cap is checked before spending, so a maxed item costs nothing. After a
        // successful upgrade, updatePPS runs so the new level counts at once. The first Boots
        // level also completes the PPS tutorial.
        if (ppsEquipmentLevels[(int)itemToUpgrade] >= PPSGear.FinalLevelForItem(itemToUpgrade))
        {
            return false;
        }

        if(AttemptToSpendCurrency(iCost, Struts.ItemType.Equipment))
        {
            ppsEquipmentLevels[(int)itemToUpgrade]++;
            ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.PPSGearBuy, 0f);
            ResourceManager.mainGUI.pulsePPSText();
            updatePPS();

            //Quickly handle the breadcrumbs for the very first PPS item (boots).
            if (itemToUpgrade == Struts.PPSEquipment.Boots && ppsEquipmentLevels[(int)itemToUpgrade] == 1)
            {
                DisableTutorial(Struts.TutorialType.PPS);
                ResourceManager.breadcrumbGUI.ClearSpecialCrumb(BreadcrumbGUI.SpecialCrumbs.Boots);
                ResourceManager.TutorialController.ReleaseTutorialLock(); //Default direction at this point
                AppEventsLogger.LogTutorial(Struts.TutorialType.PPS, true);
            }

            AppEventsLogger.LogGearUnlock(itemToUpgrade, ppsEquipmentLevels[(int)itemToUpgrade]);
            return true;
        }

        ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.InsufficientFunds, 0f);
        return false;
    }

    // ************* Companions *************** //
    public static void AwardUnlockablePPSItem(Struts.PPSCompanion item)
    {
        // Free level gain with no cap; updatePPS follows so the new level counts immediately.
        // AwardUnlockableSeasonalItem below works the same way.
        ppsCompanionLevels[(int)item] ++;
        updatePPS();
    }

    // **************** Seasonal Items **************** // 
    public static void AwardUnlockableSeasonalItem(Struts.SeasonalItem item)
    {
        seasonalItemLevels[(int)item] ++;
        updatePPS();
    }


    //
    // Unlockables sold by Thor for Blocks 
    //
    public static void generateRandomPPSForPurchase()
    {
        // Builds the random companion offer. A block is drawn uniformly from the combined entries
        // of both lists up to the highest contiguous unlocked biome. A block found in
        // rareBlockList costs 400 to 700 (4 to 7 times 100), and one found only in commonBlockList
        // costs 20 to 80; both ranges exclude Random.Range's upper bound.
        Struts.Biomes topBiome = (Struts.Biomes)TopBiomeIndex();
        var rareBlockList = Inventory.Common_UpToBiome(topBiome);
        var commonBlockList = Inventory.Rare_UpToBiome(topBiome);

        //Discover top available block
        var tempList = new List<BlockIndex>();
        foreach (var blk in rareBlockList)
        {
            tempList.Add(blk);
        }
        foreach (var blk in commonBlockList)
        {
            tempList.Add(blk);
        }
        
        var tBlock = tempList[UnityEngine.Random.Range(0, tempList.Count)];

        //Decide the cost
        var price = 800;
		int chestCost = GameData.CHEST_COST;
        if (rareBlockList.Contains(tBlock))
        {
            //		COST is equal to chestcost*(rand(4,8))
			price = UnityEngine.Random.Range(4, 8) * chestCost;
        }
        else if (commonBlockList.Contains(tBlock))
        {
            //		COST is equal to (rand(2,9)*10)
            price = UnityEngine.Random.Range(2, 9) * 10;
        }

        //Decide the item
        var possibleItems = Struts.GetEnumValues(typeof(Struts.PPSCompanion));
        // The companion is drawn from all PPSCompanion values, independently of the block chosen
        // above.
        randPPSitem = possibleItems[UnityEngine.Random.Range(0, possibleItems.Count)];
        randBlockPPSitemIndex = (int)tBlock;
        randPPSitemCost = price;
    }

    /// <summary>
    /// A successful purchase raises the companion level and immediately rolls a new offer,
    /// replacing the one just bought.
    /// </summary>
    public static bool purchaseRandPPSItem(Struts.PPSCompanion ppsItem, Inventory.ItemCost iCost)
    {
        if (AttemptToSpendCurrency(iCost, Struts.ItemType.Companion))
        {
            AwardUnlockablePPSItem(ppsItem);
            ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.ChestItem, 0f);
            generateRandomPPSForPurchase();
            AppEventsLogger.LogRandomPPSUnlock(ppsItem, ppsCompanionLevels[(int)ppsItem], iCost);
            return true;
        }

        ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.InsufficientFunds, 0f);
        return false;
    }

    /// <summary>
    /// Credits both the lifetime total and the spendable balance; no upper limit is applied.
    /// </summary>
    public static void earnPicks(double newPicks)
    {
        totalPicks += newPicks;
        currentPicks += newPicks;
    }

    /// <summary>
    /// Clears pendingPicks before crediting, because HandleIdlePPSgain has already added any
    /// pending amount into the value passed in.
    /// </summary>
    public static void earnIdlePicks(double picks)
    {
        pendingPicks = 0;
        earnPicks(picks);
    }

    /// <summary>
    /// No balance check is made here. The small chest compares currentPicks with its price in
    /// smallChestBuyClicked before OpenChest spends.
    /// </summary>
    public static void spendPicks(double cost)
    {
        currentPicks -= cost;            
    }

    /// <summary>
    /// Counts a tap at most once every 50 ms; taps inside that window return without damage or
    /// picks. A counted tap restarts the stopwatch, damages the block, earns the hit's picks (five
    /// times while on fire) and shows the pick popup.
    /// </summary>
    public static void touchPick() //left tap
    {
        // Idea here is to limit how quick you can touch so it can't break the limache
        if (touchLimitStopwatch.ElapsedMilliseconds < touchSpeedLimit_ms)
        {
            // A negative reading restarts the stopwatch rather than blocking taps.
            if (touchLimitStopwatch.ElapsedMilliseconds < 0)
            {
                touchLimitStopwatch.Reset();
                touchLimitStopwatch.Start();
            }
            return;
        }
        else
        {
            touchLimitStopwatch.Reset();
            touchLimitStopwatch.Start();
        }

        float totalDamage;
        int totalPicks;
        bool crit = Damage.HitFor(out totalDamage, out totalPicks);
        ResourceManager.BlockLevelManager.blockLevelHit(totalDamage, false);
        if (isOnFire)
        {
            totalPicks = totalPicks * 5;
        }

        earnPicks(totalPicks);
        touchPicks += 1;
        ResourceManager.GUI_pointsHUD.displayPickPlus(totalPicks, false, crit);
    }

    /// <summary>
    /// A true swing earns double picks when it is not a crit, and five times that while on fire: 7
    /// base picks become 14, or 70 on fire. Unlike touchPick, it has no rate limit and does not
    /// call blockLevelHit itself.
    /// </summary>
    public static void truePick()
    {
        float totalDamage;
        int totalPicks;
        bool crit = Damage.HitFor(out totalDamage, out totalPicks);
        if (!crit)
        {
            totalPicks = (int)(totalPicks * TRUE_SWING_PICK_MULTIPLIER);
            totalDamage *= TRUE_SWING_DAM_MULTIPLIER;
        }
        if (isOnFire)
        {
            totalPicks = totalPicks * 5;
        }
        earnPicks(totalPicks);
        truePicks += 1;
        ResourceManager.GUI_pointsHUD.displayPickPlus(totalPicks, true, crit);
    }

    /// <summary>
    /// Early-game pricing applies while pps is at most 100 and fewer than 15 chests have been
    /// opened; CheckForChestCostPopup also reads this.
    /// </summary>
    private static bool IsEarlyGameChestCalc()
    {
        return (picksPS <= 100.0 && chestsOpened < 15);
    }

    /// <summary>
    /// In the early game the first chest costs 500. Later ones cost 18000 × pps × the larger of
    /// pps/100 and chests/15, but never less than 500 × (chests + 1). With 3 chests and 2 pps that
    /// is 18000 × 2 × 0.2 = 7200, above the floor of 2000; with 0.1 pps it would be 360, so the
    /// floor of 2000 applies. After the early game, the cost is simply 18000 × pps.
    /// </summary>
    public static void updatePriceSmallChest()
    {
        double priceLocal = 0;

        if (IsEarlyGameChestCalc())
        {
            if (chestsOpened == 0)
            {
                priceLocal = 500;
            }
            else
            {
                // Final set of determination for cost to commence.
                float a = (float)(picksPS / 100.0);
                float b = chestsOpened / 15f;
                priceLocal = (SMCHEST_COST_BASE_RATE * picksPS) * Mathf.Max(b, a);
                double t = (500 * (chestsOpened + 1));
                priceLocal = priceLocal < t ? t : priceLocal;
            }
        }
        else
        {
            priceLocal = SMCHEST_COST_BASE_RATE * picksPS;
        }

        double a2;
        string b2;
        // Stores the rounded value rather than the raw price, so the charged cost matches the
        // displayed text.
        truncatePriceAndFormat(priceLocal, out a2, out b2);
        currentSMChestCost = a2;
        currentSMChestCostText = b2;
    }

    /// <summary>
    /// Rounds to one decimal in a unit chosen by digit count: up to 4 digits stay whole, 5–6 become
    /// K, 7–9 Mil, 10–12 Bil, and anything longer Tril. For example, 12345 gives "12.3 K" and a
    /// returned value of 12300. Anything below 1 yields 0.
    /// </summary>
    public static void truncatePriceAndFormat(double price, out double dPriceOUT, out string sPriceOUT)
    {
        if (price < 1)
        {
            dPriceOUT = 0;
            sPriceOUT = "0";
            return;
        }

        string sPrice = string.Empty;
        double digitCheck = Math.Log10(Math.Abs(price));
        switch ((int)Math.Floor(digitCheck))
        {
            case 0:
            case 1:
            case 2:
            case 3:
                price = (int)price;
                sPrice = price.ToString();
                break;
            case 4:
            case 5:
                price = Math.Round(price / 1000.0, 1);
                sPrice = price.ToString() + " K";
                price = price * 1000.0;
                break;
            case 6:
            case 7:
            case 8:
                price = Math.Round(price / 1000000.0, 1);
                sPrice = price.ToString() + " Mil";
                price = price * 1000000.0;
                break;
            case 9:
            case 10:
            case 11:
                price = Math.Round(price / 1000000000.0, 1);
                sPrice = price.ToString() + " Bil";
                price = price * 1000000000.0;
                break;
            default:
                price = Math.Round(price / 1000000000000.0, 1);
                sPrice = price.ToString() + " Tril";
                price = price * 1000000000000.0;
                break;
        }

        dPriceOUT = price;
        sPriceOUT = sPrice;
    }

    /// <summary>
    /// Enters the state machine at bigChestBuy; payment is not handled here.
    /// </summary>
    public static void publicRegisterBigChest()
    {
        Chest_stateMachine(Struts.Chest_state.bigChestBuy);
    }

    /// <summary>
    /// Runs one chest step and moves to the next by calling itself. A buy or gift state sets
    /// currentChestSize and goes to EnableChest, which spawns the matching prefab and continues to
    /// StartAnimation. OpenChest, ChestClose and DisableChest are reached only through direct calls
    /// with those states. The returned state is None in every branch.
    /// </summary>
    public static Struts.Chest_state Chest_stateMachine(Struts.Chest_state currentState)
    {
        // Looked up afresh on each call, so the recursive call into StartAnimation sees the object
        // EnableChest has just spawned.
        ChestAnimation chestScript = null;
        Struts.Chest_state nextState = Struts.Chest_state.None;

        // ********** Need this variable set for all cases, so we compensate using global vars in case of bad ref ********** //
        if (chest_gameObject != null && currentChestSize != Struts.ChestSize.none)
        {
            chestScript = chest_gameObject.GetComponent<ChestAnimation>();
        }

        switch (currentState)
        {
            case Struts.Chest_state.smallChestBuyClicked:
                //Checks to assure we can buy
                if (currentChestSize != Struts.ChestSize.none)
                {
                    break;
                }

                //Buy the item
                if (currentPicks >= currentSMChestCost)
                {
                    // Only affordability is checked here. The picks are deducted later in
                    // OpenChest, at whatever price is current then.
                    currentChestSize = Struts.ChestSize.small;
                    Chest_stateMachine(Struts.Chest_state.EnableChest);
                }
                break;

            // A gift sets the size without the none check, and OpenChest charges picks only for
            // the small size, so a gifted chest costs nothing.
            case Struts.Chest_state.smallChestGifted:
                currentChestSize = Struts.ChestSize.smallgift;
                Chest_stateMachine(Struts.Chest_state.EnableChest);
                break;

            case Struts.Chest_state.bigChestBuy:
                // Check to Assure we can buy
                if (currentChestSize != Struts.ChestSize.none)
                {
                    break;
                }

                // ** PURCHASING LOGIC HANDLED ELSEWHERE ** //
                currentChestSize = Struts.ChestSize.big;
                Chest_stateMachine(Struts.Chest_state.EnableChest);
                break;

            // Any size other than big, small or gift stops here without spawning a chest.
            case Struts.Chest_state.EnableChest:
                PickaxeHeat.resetProgress(true);
                ResourceManager.mainGUI.returnToDefaultGUI();
                mainGUI.ToggleGUIState(mainGUI.GUIState.PickaxeAndChest, true);

                if (currentChestSize == Struts.ChestSize.big)
                {
                    chest_gameObject = GameObject.Instantiate(Resources.Load("Prefabs/Chest_big")) as GameObject;
                }
                else if (currentChestSize == Struts.ChestSize.small || currentChestSize == Struts.ChestSize.smallgift)
                {
                    chest_gameObject = GameObject.Instantiate(Resources.Load("Prefabs/Chest_small")) as GameObject;
                }
                else
                {
                    nextState = Struts.Chest_state.None;
                    break;
                }

                Chest_stateMachine(Struts.Chest_state.StartAnimation);
                break;

            case Struts.Chest_state.StartAnimation:
                chestScript.SpinGrowIn(currentChestSize);
                ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.ChestBigEnter, 2.35f);
                break;

            case Struts.Chest_state.OpenChest:
                ResourceManager.mainGUI.returnToDefaultGUI();
                mainGUI.ToggleGUIState(mainGUI.GUIState.PickaxeAndChest, true);

                // Only the bought small chest costs picks; gifted and big chests are already
                // settled at this point.
                if (currentChestSize == Struts.ChestSize.small)
                {
                    spendPicks(currentSMChestCost);
                    AppEventsLogger.LogPicksSpent(currentSMChestCost, "SmallChest");
                }

                //The chest returned will be a structure which will store what drops should be gained from this open
                ChestDrops newChestDrop = new ChestDrops(currentChestSize);

                // Disable the background while the chest is open, to assure the player doesn't pick center animation
                ResourceManager.Quad_ScreenBlock.SetActive(false);
				
				// ************** Victory sequence ************** //
				chestScript.OpenChest(currentChestSize);
				
                // Incremented before handleChestDrops, so achievements, the small chest price and
                // the first-chest log all see the new count.
                ++chestsOpened;

                handleChestDrops(newChestDrop);
                chestScript.sendChestToGUI(newChestDrop);
                break;

            case Struts.Chest_state.ChestClose:
                // Closing a small chest completes the chest tutorial if it or its breadcrumb is
                // still active.
                if (currentChestSize == Struts.ChestSize.small)
                {
                    if (IsTutorialEnabled(Struts.TutorialType.Chest) || ResourceManager.breadcrumbGUI.IsSpecialCrumbEnabled(BreadcrumbGUI.SpecialCrumbs.Chest))
                    {
                        DisableTutorial(Struts.TutorialType.Chest);
                        ResourceManager.breadcrumbGUI.ClearSpecialCrumb(BreadcrumbGUI.SpecialCrumbs.Chest);
                        ResourceManager.TutorialController.ReleaseTutorialLock();
                        AppEventsLogger.LogTutorial(Struts.TutorialType.Chest, true);
                    }
                }

                chestScript.clearChestGUI();
                chestScript.CloseChest();

                //CHECK FOR ANY POPUPS.  THESE ARE PRETTY MUCH ONLY FOR NEW PLAYERS TO THE GAME
                // If None were displayed, Notif Prompt Logic gets a shot. If not, AMP Codes
                if (currentChestSize != Struts.ChestSize.big)
                {
                    // Big chests skip all three prompts, and because CheckForNotifPrompt counts
                    // down only when it is reached, big chest closes do not advance its countdown.
                    if (!CheckForChestCostPopup())
                    {
                        if (!CheckForNotifPrompt())
                        {
                            CheckForAMPPrompt();
                        }
                    }
                }
                break;

            // This is the only state that returns currentChestSize to none, which lets a new chest
            // be bought.
            case Struts.Chest_state.DisableChest:
                // Reinstate the background
                ResourceManager.Quad_ScreenBlock.SetActive(true);

                GameObject.Destroy(chest_gameObject);
                chest_gameObject = null;
                ResourceManager.PickaxeScript.UnFreezeGUI();
                currentChestSize = Struts.ChestSize.none;
                break;

            case Struts.Chest_state.None:
            default:
                nextState = Struts.Chest_state.None;
                break;
        }

        return nextState;
    }

    // ********** Everything went OK, pass on the transaction info ********** //
    private static void handleChestDrops(ChestDrops newChest)
    {
        // Credits each of the chest's block slots to both inventories and to the lifetime block
        // total.
        for (int i = 0; i < ChestAnimation.NUM_OF_BLOCKS_IN_CHEST; i ++)
        {
            activeBlockInventory[(int)newChest.generatedBlocks[i]] += newChest.blockQuantity[i];
            totalBlockInventory[(int)newChest.generatedBlocks[i]] += newChest.blockQuantity[i];
            totalBlocks += newChest.blockQuantity[i];
        }

        // A chest grants a companion or a seasonal item, never both, and likewise a chest treasure
        // or a seasonal treasure. A treasure already owned is simply set to true again.
        if (newChest.genPPScompanion.HasValue)
        {
            ppsCompanionLevels[(int)newChest.genPPScompanion.Value]++;
        }
        else if (newChest.genSeasonalItem.HasValue)
        {
            seasonalItemLevels[(int)newChest.genSeasonalItem.Value]++;
            Achievements.EventSeason();
        }

        if (newChest.genChestTreasure.HasValue)
        {
            chestTreasures[(int)newChest.genChestTreasure.Value] = true;
            if (newChest.genChestTreasure == Struts.ChestTreasure.TNT)
            {
                Achievements.UnlockSpecial(Achievements.SpecialEvent.TNT, 0);
            }
        }
        else if (newChest.genSeasonalTreasure.HasValue)
        {
            seasonalTreasures[(int)newChest.genSeasonalTreasure.Value] = true;
            Achievements.EventSeason();
        }

        if (newChest.genPickaxe.HasValue)
        {
            PickaxeController.UnlockPickaxe(newChest.genPickaxe.Value);
            Achievements.PickaxeUnlock(newChest.genPickaxe.Value);

            AppEventsLogger.LogPickaxeUnlock(newChest.genPickaxe.Value, (newChest.size == Struts.ChestSize.big) ? "large_chest" : "small_chest");
        }

        // pps is recomputed because the items and treasures above feed it. The small chest price
        // is refreshed only after a small chest.
        updatePPS();
        if (currentChestSize == Struts.ChestSize.small)
        {
            updatePriceSmallChest();
        }

        IsChestPending = false;
        Achievements.EventChest(chestsOpened);

        // chestsOpened was raised before this call, so 1 means this was the first chest ever
        // opened.
        if (chestsOpened == 1)
        {
            AppEventsLogger.LogTutorial(Struts.TutorialType.Chest, true);
        }

        AppEventsLogger.LogChestOpen(newChest);
    }

    /// <summary>
    /// Opens the store page on Android or iOS; on any other platform it does nothing.
    /// </summary>
    public static void OpenStoreForUpdate()
    {
        switch (UnityEngine.Application.platform)
        {
            case UnityEngine.RuntimePlatform.Android:
                UnityEngine.Application.OpenURL(GoogleRateURL);
                break;
            case UnityEngine.RuntimePlatform.IPhonePlayer:
                UnityEngine.Application.OpenURL(iOSRateURL);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Shown once, on the first eligible close after early-game pricing ends, to explain that the
    /// price now scales with pps.
    /// </summary>
    private static bool CheckForChestCostPopup()
    {
        if (IsTutorialEnabled(Struts.TutorialType.ChestCost) && !IsEarlyGameChestCalc())
        {
            DisableTutorial(Struts.TutorialType.ChestCost);
            ResourceManager.PopupViewController.ShowPopupAfterDelay(new SimplePopup("Small Chest Scaling", "As you progress and unlock\nnew biomes the small chest\nwill become <color=orange>stronger</color> and\ndrop different blocks.\n\nThe cost of the small chest\nwill <color=orange>increase</color> as you gain PPS.", false), 2f, false);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Until permission is requested, the counter drops by one on each eligible close. Starting
    /// from 1, the first eligible close only decrements it and the next one shows the prompt; after
    /// that, every fourth eligible close shows it again.
    /// </summary>
    private static bool CheckForNotifPrompt()
    {
        if (!pushNotifPermRequested)
        {
            if (pushNotifPermPromptChestsRemaining < 1)
            {
                pushNotifPermPromptChestsRemaining = 3;
                ResourceManager.PopupViewController.ShowPopupAfterDelay(new NotifPermPopup(), 2f, false);
                return true;
            }
            else
            {
                pushNotifPermPromptChestsRemaining--;
            }
        }
        return false;
    }

    /// <summary>
    /// Shown once, only on Android, after at least two chests and once the Desert biome is
    /// unlocked.
    /// </summary>
    private static bool CheckForAMPPrompt()
    {
        if ((UnityEngine.Application.platform != UnityEngine.RuntimePlatform.Android) || chestsOpened < 2 || !biomesUnlocked[(int)Struts.Biomes.Desert] || ampCodesPromptShown)
        {
            return false;
        }

        ampCodesPromptShown = true;
        ResourceManager.PopupViewController.ShowPopupAfterDelay(new AMPPopup(), 2f, false);
        return true;
    }
    
    // ************************************ //
    // ******  Season Check & Update  ***** //
    // ************************************ //

    public static void ProcessVersionAndEvents()
    {
        // A required update only shows the popup here; event processing carries on regardless.
        if (updateRequired)
        {
            PFVersionCheck.ShowVersionPopup(true, "Now", "A required update to PickCrafter is now available. You must update to continue playing.");
        }

        //Extra metro events (processing)
        specialEventListProcessed.Clear();

        var now = UnbiasedTime.Instance.UtcNow();

        // specialEventList is read as comma-separated code:time entries. Entries without exactly
        // one colon, or with a non-digit time, are logged and skipped; an empty list yields one
        // empty entry, which is logged as malformed.
        char[] delimiterChars = { ',' };
        string[] eventX = specialEventList.Split(delimiterChars);

        Dictionary<string, string> eventList = new Dictionary<string, string>();
        foreach (string ev in eventX)
        {
            string[] temp = ev.Split(':');
            if (temp.Length != 2)
            {
                AppEventsLogger.LogError("ProcessEvents-malformed");
                continue;
            }
            else if (!Fentetix.Common.IsDigitsOnly(temp[1]))
            {
                AppEventsLogger.LogError("ProcessEvents-nondigits");
                continue;
            }
            else
            {
                eventList.Add(temp[0], temp[1]);
            }
        }

        // Only events whose Unix end time lies after now are activated.
        foreach (string key in eventList.Keys)
        {
            DateTime epoch = Fentetix.Common.FromUnixTime(Int64.Parse(eventList[key]));
            if (epoch > now)
            {
                SetActiveEvent(key);
            }
        }

        //Reset seasons
        if (ACTIVE_SEASON != Struts.SpecialEvent.None)
        {
            // The active season survives only if at least one code from Struts.SEASON_LIST was
            // applied in this pass.
            bool seasonMissing = true;
            foreach (string s in Struts.SEASON_LIST)
            {
                if (specialEventListProcessed.Contains(s))
                {
                    seasonMissing = false;
                    break;
                }
            }
            if (seasonMissing)
            {
                ResetSeasons();
            }
        }

        Struts.populateSeasonalItemAvailability(ACTIVE_SEASON);
    }

    /// <summary>
    /// Applies each code once per pass; winter also starts snowfall if the player is in the Snow
    /// biome. Any code, including one this switch does not recognise, rebuilds the seasonal block
    /// lists and is recorded as processed.
    /// </summary>
    private static void SetActiveEvent(string eventCode)
    {
        if (!specialEventListProcessed.Contains(eventCode))
        {
            switch (eventCode)
            {
                case "winter":
                    ACTIVE_SEASON = Struts.SpecialEvent.Winter;
                    if (GameData.currentBiome.biomeLocation == Struts.Biomes.Snow && ResourceManager.particleSnowFall.isStopped)
                    {
                        ResourceManager.particleSnowFall.Play();
                    }
                    break;

                case "harvest":
                    ACTIVE_SEASON = Struts.SpecialEvent.Harvest;
                    break;
                default:
                    break;
            }
            Inventory.ProcessSeasonalBlockLists();
            specialEventListProcessed.Add(eventCode);
        }
    }

    /// <summary>
    /// Stops snowfall if it is playing, clears the season and restores the normal block lists.
    /// </summary>
    private static void ResetSeasons()
    {
        if (ResourceManager.particleSnowFall != null && ResourceManager.particleSnowFall.isPlaying)
        {
            ResourceManager.particleSnowFall.Stop();
        }
        ACTIVE_SEASON = Struts.SpecialEvent.None;
        Inventory.ResetSeasonalBlockLists();
    }

    /// <summary>
    /// Hands the change to psBiomeChange with the given delay and marks it in progress;
    /// setActiveBiome clears the flag once the new biome is built. The GUI reset and mob clear
    /// happen even when the biome is locked or already active.
    /// </summary>
    public static void setActiveBiomeWithEffect(Struts.Biomes biomeRequested, float delay = 0f)
    {
        //Ends up disabling the powerups entirely
        ResourceManager.mainGUI.returnToDefaultGUI();

        //Clears the active mob
        ResourceManager.MobController.ClearMob();

        if (biomesUnlocked[(int)biomeRequested])
        {
            if (currentBiome == null || currentBiome.biomeLocation != biomeRequested)
            {
                biomeChangeInProgress = true;
                ResourceManager.psBiomeChange.changeBiome(biomeRequested, delay);
                ResourceManager.gameLogic.StartCoroutineProxy(ResourceManager.gameLogic.EnableCloudSavePopupCheck());
            }
        }
        else
        {
            //Something has gone very wrong if the player manages to select a locked biome!
        }
    }

    /// <summary>
    /// Ignores locked biomes. A new biome object is built only when none exists or a different one
    /// is requested, and during the Winter season Snow is built as the Winter variant with
    /// snowfall. Afterwards idle hit damage is recomputed from the new thresholds, the level
    /// manager switches, BiomeChange is raised and the in-progress flag is cleared.
    /// </summary>
    public static void setActiveBiome(Struts.Biomes biomeRequested, bool isFirstLaunch = false)
    {
        if (!biomesUnlocked[(int)biomeRequested])
        {
            return;
        }

        // On first launch, the current biome's block data is initialised before any switch; this
        // requires currentBiome to be set already.
        if (isFirstLaunch)
        {
            currentBiome.InitBlockData();
        }

        if (currentBiome == null || currentBiome.biomeLocation != biomeRequested)
        {
            switch (biomeRequested)
            {
                case Struts.Biomes.Plain:
                    currentBiome = new Plain();
                    break;
                case Struts.Biomes.Desert:
                    currentBiome = new Desert();
                    break;
                case Struts.Biomes.Snow:
                    if (ACTIVE_SEASON == Struts.SpecialEvent.Winter)
                    {
                        currentBiome = new Winter();
                        ResourceManager.particleSnowFall.Play();
                    }
                    else
                    {
                        currentBiome = new Snow();
                    }
                    break;
                case Struts.Biomes.Cave:
                    currentBiome = new Cave();
                    break;
                case Struts.Biomes.Nether:
                    currentBiome = new Nether();
                    break;
                case Struts.Biomes.Mesa:
                    currentBiome = new Mesa();
                    break;
                case Struts.Biomes.Jungle:
                    currentBiome = new Jungle();
                    break;
                case Struts.Biomes.Ocean:
                    currentBiome = new Ocean();
                    break;
                case Struts.Biomes.Moon:
                    currentBiome = new Moon();
                    break;
                // An unrecognised value leaves currentBiome as it was, but the updates below still
                // run.
                default:
                    break;
            }

            updateIdleHitDamage();
            ResourceManager.BlockLevelManager.setActiveLevel(currentBiome);

            if (BiomeChange != null)
            {
                BiomeChange();
            }

            biomeChangeInProgress = false;
        }
    }

    /// <summary>
    /// Returns the last index of the leading run of unlocked biomes: {true, true, false, true}
    /// gives 1, so an unlocked biome after a gap is ignored. If index 0 is locked, the result is
    /// still 0.
    /// </summary>
    public static int TopBiomeIndex()
    {
        int topIndex = 0;
        for (int i = 0; i < biomesUnlocked.Length; i++)
        {
            if (biomesUnlocked[i])
            {
                topIndex = i;
            }
            else
            {
                return topIndex;
            }
        }
        return topIndex;
    }

    /// <summary>
    /// The click plays even for rejected input, and only 0, 1 and 2 are applied. Level 0 targets 30
    /// fps, level 1 targets 45 fps (60 on iOS) and level 2 targets 60 fps. Each also sets Unity's
    /// quality level from the enum's integer value, and QualityChange is raised afterwards.
    /// </summary>
    public static void SetGFXQualityLevel(int newLevel)
    {
        ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.TabSmallClick);

        if (!(newLevel >= 0 && newLevel <= 2))
        {
            //Bad data
            return;
        }

        //Valid data is updated globally
        gfxQualitySetting = newLevel;
        switch (newLevel)
        {
            case 0:
                UnityEngine.QualitySettings.SetQualityLevel((int)UnityEngine.QualityLevel.Fastest);
                UnityEngine.Application.targetFrameRate = 30;
                break;
            case 1:
                if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer)
                {
                    UnityEngine.Application.targetFrameRate = 60;
                }
                else
                {
                    UnityEngine.Application.targetFrameRate = 45;
                }
                UnityEngine.QualitySettings.SetQualityLevel((int)UnityEngine.QualityLevel.Simple);
                break;
            case 2:
                UnityEngine.QualitySettings.SetQualityLevel((int)UnityEngine.QualityLevel.Good);
                UnityEngine.Application.targetFrameRate = 60;
                break;
            default:
                break;
        }

        if (QualityChange != null)
        {
            QualityChange();
        }
    }

    /// <summary>
    /// Applies a decoded save over the default state; a null save changes nothing and leaves
    /// loadSucceeded false. Scalars are copied first, then prestige and runic, then abilities and
    /// item arrays, and then legacy fields are migrated. updatePPS replaces the saved picksPS, and
    /// seasonal events, the active pickaxe and the biome are applied before offline earnings, which
    /// read the final rate and chest price.
    /// </summary>
    public static void LoadData(EncryptPrefs encprefs, bool fromCloud = false)
    {
        if (encprefs != null)
        {
            updateRequired = encprefs.updateRequired;

            totalPicks = encprefs.totalPicks;
            currentPicks = encprefs.currentPicks;
            truePicks = encprefs.truePicks;

            pendingPicks = encprefs.pendingPicks;
            totalBlocks = encprefs.totalBlocks;
            picksPS = encprefs.picksPS;
            totalBlocksBroken = encprefs.totalBlocksBroken;
            chestsOpened = encprefs.chestsOpened;
            glassPicksBroken = encprefs.glassPicksBroken;
            onFireCount = encprefs.onFireCount;

            creepersExploded = encprefs.creepersExploded;
            tumbleweedKilled = encprefs.tumbleweedKilled;
            starfishKilled = encprefs.starfishKilled;
            guardianKilled = encprefs.guardianKilled;
            asteroidKilled = encprefs.asteroidKilled;

            audioEnabled = encprefs.audioEnabled;
            AudioListener.volume = encprefs.audioEnabled ? 1 : 0;
            vibrateEnabled = encprefs.vibrate;
            vibrateCreepEnabled = encprefs.vibrateCreepEnabled;
            chestNotifEnabled = encprefs.chestNotifEnabled;
            // Routed through SetGFXQualityLevel, so an out-of-range saved value keeps the default
            // and a valid one is applied to Unity at once.
            SetGFXQualityLevel(encprefs.gfxQualitySetting);

            // The saved small chest price is used as it is, not recomputed.
            currentSMChestCost = encprefs.currentSMChestCost;
            currentSMChestCostText = encprefs.currentSMChestCostText;

            IsChestPending = encprefs.IsChestPending;

            rateDismissCount = encprefs.rateDismissCount;
            rateDisabled = encprefs.rateDisabled;

            FuelMultiplier = encprefs.FuelMultiplier;
            LighterMultiplier = encprefs.LighterMultiplier;
            BlockDoublerLevel = encprefs.BlockDoublerLevel;

            lastAdDayOfTheYear = encprefs.lastAdDayOfTheYear;
            lastShareDayOfTheYear = encprefs.lastShareDayOfTheYear;

            randPPSitem = encprefs.randPPSitem;
            randBlockPPSitemIndex = encprefs.randBlockPPSitemIndex;
            randPPSitemCost = encprefs.randPPSitemCost;

            UserAchievementAuth = encprefs.achievementAuth;
            AchievementPopUpReply = encprefs.achievementPopup;
            gamingPlatformLinked = encprefs.gamingPlatformLinked;
            facebookLinked = encprefs.facebookLinked;
            CloudPopupReply = encprefs.CloudPopupReply;

            cooldownSecondsRemain = encprefs.onFireCoolDown;

            ratePopUpDayOfYear = encprefs.lastRatePopUpDayOfTheYear;
            RateStatus = encprefs.ratePopupStatus;

            iAPsPurchased = encprefs.iAPsPurchased;
            totalRunicEarned = encprefs.totalRunicEarned;
            validatedIAPpurchased = encprefs.validatedIAPpurchased;
            runicSaleOffered = encprefs.runicSaleOffered;
            runicSaleEnabled = encprefs.runicSaleEnabled;

            timeTravelCount = encprefs.timeTravelCount;

            pushNotifPermRequested = encprefs.pushNotifPermRequested;
            pushNotifPermPromptChestsRemaining = encprefs.pushNotifPermPromptChestsRemaining;

            ampCodesPromptShown = encprefs.ampCodesPromptShown;

            specialEventList = encprefs.specialEventList;

            // Assigned before loadSucceeded is set, so an empty saved ID stays empty until the
            // getter is read after loading completes.
            userID = encprefs.user_guid;

            //Prestige data (runic initializer as well)
            PrestigeController.SetupPrestige(encprefs.prestigeLevel);
            RunicDust.SetupRunic(encprefs.runicDust, encprefs.runicHash);

            PlayerController.Potion.SetLevel(encprefs.potionLevel);
            PlayerController.Potion.SetCoolDown(encprefs.potionCoolDown);

            PlayerController.EnchantSpell.SetLevel(encprefs.enchantLevel);
            PlayerController.EnchantSpell.SetCoolDown(encprefs.enchantCoolDown);

            PlayerController.TNT.SetLevel(encprefs.tntLevel);
            PlayerController.TNT.SetCoolDown(encprefs.tntCoolDown);

            PlayerController.Drill.SetLevel(encprefs.drillLevel);
            PlayerController.Drill.SetCoolDown(encprefs.drillCoolDown);
            AbilityDrillUsageCounter = encprefs.drillUsageCounter;
            AbilityPotionCritHitCounter = encprefs.critHitPotionCounter;

            // Array.Copy copies as many entries as the saved array holds into the arrays sized by
            // the constructor; entries past the end of a shorter save keep their defaults.
            Array.Copy(encprefs.biomesUnlocked, biomesUnlocked, encprefs.biomesUnlocked.Length);
            Array.Copy(encprefs.activeBlockInventory, activeBlockInventory, encprefs.activeBlockInventory.Length);
            Array.Copy(encprefs.totalBlockInventory, totalBlockInventory, encprefs.totalBlockInventory.Length);

            Array.Copy(encprefs.pickAxesUnlocked, pickaxesUnlocked, encprefs.pickAxesUnlocked.Length);
            Array.Copy(encprefs.pickaxeLevels, pickaxeLevels, encprefs.pickaxeLevels.Length);

            Array.Copy(encprefs.ppsEquipmentLevels, ppsEquipmentLevels, encprefs.ppsEquipmentLevels.Length);
            Array.Copy(encprefs.ppsCompanionLevels, ppsCompanionLevels, encprefs.ppsCompanionLevels.Length);
            Array.Copy(encprefs.seasonalItemLevels, seasonalItemLevels, encprefs.seasonalItemLevels.Length);
            Array.Copy(encprefs.chestTreasures, chestTreasures, encprefs.chestTreasures.Length);
            Array.Copy(encprefs.seasonalTreasures, seasonalTreasures, encprefs.seasonalTreasures.Length);

            Array.Copy(encprefs.biomesUnlocked, biomesUnlocked, encprefs.biomesUnlocked.Length);
            Array.Copy(encprefs.biomeItems, biomeItems, encprefs.biomeItems.Length);

            Array.Copy(encprefs.achievementsEarned, achievementsEarned, encprefs.achievementsEarned.Length);
            Array.Copy(encprefs.GachievementsEarned, GachievementsEarned, encprefs.GachievementsEarned.Length);

            Array.Copy(encprefs.tutorialStates, tutorialStates, encprefs.tutorialStates.Length);

            // Migration runs after the copies because it overwrites some of them with converted
            // legacy data.
            newParametersMigration(encprefs);

            updatePPS();
            ProcessVersionAndEvents();
            PickaxeGO_Controller.setActivePickaxe(encprefs.activePickaxe, false, false);
            setActiveBiome(encprefs.activeBiome, true);

            long temp;
            // Offline earnings and cooldown catch-up are applied only to a local save;
            // lastSaveTime is stored as a Windows file time.
            if (!fromCloud && long.TryParse(encprefs.lastSaveTime, out temp))
            {
                lastSaveTime = DateTime.FromFileTimeUtc(temp);
                HandleIdlePPSgain(lastSaveTime);
                PlayerController.UpdateCoolDownTimers(lastSaveTime);
            }
            if (long.TryParse(encprefs.firstLaunch, out temp))
            {
                firstLaunchDate = DateTime.FromFileTimeUtc(temp);
            }
            // A new app version resets the rating prompt status.
            if (encprefs.AppVersion != UnityEngine.Application.version)
            {
                RateStatus = Struts.RatePopUp.NotNow;
            }
            // Saves at version 1.18 receive 20 runic and the welcome popup.
            if (encprefs.SaveVersion == "1.18")
            {
                RunicDust.AwardRunic(20);
                ResourceManager.PopupViewController.ShowPopup(new WelcomeV2Popup(), true);
            }
            if (encprefs.fontSizes != null)
            {
                GUIUtil.SetupFonts(encprefs.fontSizes);
            }

            ResourceManager.PreCachePickaxeTextures();

            // Reached only with a non-null save; the userID getter depends on this flag.
            loadSucceeded = true;
        }

    }

    /// <summary>
    /// Converts fields from older save layouts into the current arrays. Each step runs only when
    /// its legacy field is present, and the method ends by unlocking each ability whose biome is
    /// unlocked.
    /// </summary>
    private static void newParametersMigration(EncryptPrefs encPrefs)
    {
        // The old boolean doubler becomes level 1 unless a higher level is already set.
        if (encPrefs.blockDoublerEnabled && BlockDoublerLevel < 1)
        {
            BlockDoublerLevel = 1;
        }

        // For saves older than V2, unlocked pickaxes are remapped from their old index to the new
        // enum through the table below, and all pickaxe levels restart at zero. Old indices
        // without a table entry are dropped, and Wood stays unlocked either way.
        if (EncryptPrefs.IsOlderThenV2(encPrefs.SaveVersion))
        {
            //539 upgrade migration for pickaxes based on new PickaxeEnum
            Dictionary<int, Pickaxe> migratePickaxes = new Dictionary<int, Pickaxe>()
            {
                { 0, Pickaxe.Wood }, { 1, Pickaxe.Stone }, { 2, Pickaxe.Iron }, { 3, Pickaxe.Gold }, { 4, Pickaxe.Diamond }, { 5, Pickaxe.Emerald }, { 6, Pickaxe.Ruby }, { 7, Pickaxe.Glass }, { 8, Pickaxe.Bone }, { 9, Pickaxe.Cactus }, { 10, Pickaxe.BlackAndWhite }, { 11, Pickaxe.Chest }, { 12, Pickaxe.Fire }, { 13, Pickaxe.Pumpkin }, { 14, Pickaxe.Obsidian }, { 15, Pickaxe.CookieStaff }, { 16, Pickaxe.Torch }, { 17, Pickaxe.Candy }
            };

            pickaxesUnlocked = new bool[Enum.GetNames(typeof(Pickaxe)).Length];
            pickaxeLevels = new int[Enum.GetNames(typeof(Pickaxe)).Length];
            pickaxesUnlocked[(int)Pickaxe.Wood] = true;
            for (int i = 0; i < encPrefs.pickAxesUnlocked.Length; i ++)
            {
                if (encPrefs.pickAxesUnlocked[i])
                {
                    Pickaxe localPick = Pickaxe.Wood;
                    if (migratePickaxes.TryGetValue(i, out localPick))
                    {
                        pickaxesUnlocked[(int)localPick] = true;
                    }
                }
            }
        }

        //This var could end up as being set as a faulty value because it isn't protected on a loop that's fixing things like the poor ones above
        for (int i = 0; i < pickaxesUnlocked.Length; i ++)
        {
            // Every unlocked pickaxe at level 0, including each one migrated above, is raised to
            // level 1.
            if (pickaxesUnlocked[i] && pickaxeLevels[i] == 0)
            {
                pickaxeLevels[i] = 1;
            }
        }

        // Legacy gear levels are remapped only when the old array has exactly 8 entries.
        int[] temp = encPrefs.ppsItemLevels;
        //542 upgrade migration of ppsEquipmentLevels based on new PPSEquipment Enum
        /*
         *  0555upgrade: no change to pickaxeLvl/PPSitems
         *  Boots,       0-8  / both 1
         *  Leggings,    9-15 / ++ 
         *  Chestplate,  16-26/ +3
         *  Helmet, 27-37    / +4
         *  Puffy Vest,54-59 / 44 63  
        **/
        if ((temp != null) && temp.Length == 8)
        {
            // First four items: 2 becomes 3, 3 to 7 gain 3 (so 5 becomes 8), and 8 becomes 12; 0
            // and 1 stay as they are.
            for (int i = 0; i < 4; i++)
            {
                if (temp[i] == 2)
                {
                    temp[i] += 1;
                }
                else if(temp[i] > 2 && temp[i] <= 7)
                {
                    temp[i] += 3;
                }
                else if (temp[i] == 8)
                {
                    temp[i] += 4;
                }
            }

            // Last four items: 2 to 6 gain 4, and 7 becomes 12; 0 and 1 stay as they are.
            for (int i = 4; i < 8; i++)
            {
                if (temp[i] > 1 && temp[i] <= 6)
                {
                    temp[i] += 4;
                }
                else if (temp[i] == 7)
                {
                    temp[i] += 5;
                }
            }

            // The converted values fill the first eight entries of ppsEquipmentLevels; the legacy
            // array itself was changed in place.
            for (int i = 0; i < 8; i ++)
            {
                ppsEquipmentLevels[i] = temp[i];
            }
        }

        // ********** Migration part for Seasonal ppsUnlocks into one type ********** //
        int[] tempUnlocks = encPrefs.ppsUnlocksLevels;

        // The old flat unlock array is split by position. The first ppsCompanionLevels.Length
        // entries go to companions, the next seasonalItemLevels.Length entries to seasonal items,
        // and anything beyond is dropped. For example, with 3 companions, index 4 lands in
        // seasonal item 1.
        if (tempUnlocks != null)
        {
            for (int i = 0; i < tempUnlocks.Length; i++)
            {
                if (i < ppsCompanionLevels.Length)
                {
                    ppsCompanionLevels[i] = tempUnlocks[i];
                }
                else if (i < (ppsCompanionLevels.Length + seasonalItemLevels.Length) && i >= ppsCompanionLevels.Length)
                {
                    seasonalItemLevels[i - ppsCompanionLevels.Length] = tempUnlocks[i];
                }
            }

            // A new random offer is rolled once these levels are in place.
            generateRandomPPSForPurchase();
        }

        // ********** Migration step part for chest treasure ********** //
        bool[] tempTreasure = encPrefs.upgradeItemsUnlocked;

        // The first nine old flags map directly onto chestTreasures. Index 9 becomes Jack when
        // present, and indices 10 and 11 become IceCrystal and SnowflakeScroll only when the old
        // array has at least 12 entries.
        if (tempTreasure != null)
        {
            chestTreasures[0] = tempTreasure[0];
            chestTreasures[1] = tempTreasure[1];
            chestTreasures[2] = tempTreasure[2];
            chestTreasures[3] = tempTreasure[3];
            chestTreasures[4] = tempTreasure[4];
            chestTreasures[5] = tempTreasure[5];
            chestTreasures[6] = tempTreasure[6];
            chestTreasures[7] = tempTreasure[7];
            chestTreasures[8] = tempTreasure[8];
            if (tempTreasure.Length > 9)
            {
                seasonalTreasures[(int)Struts.SeasonalTreasure.Jack] = tempTreasure[9];
            }
            if (tempTreasure.Length > 11)
            {
                seasonalTreasures[(int)Struts.SeasonalTreasure.IceCrystal] = tempTreasure[10];
                seasonalTreasures[(int)Struts.SeasonalTreasure.SnowflakeScroll] = tempTreasure[11];
            }
            // The magicCrumbs flag is converted only inside this legacy branch.
            if (encPrefs.magicCrumbs)
            {
                seasonalTreasures[(int)Struts.SeasonalTreasure.AramesWand] = true;
            }
        }

        // ********** Unlock player abilities if they have the respective biome ********** //

        for (int i = 0; i < encPrefs.biomesUnlocked.Length; i++)
        {
            // The ability at index i follows the biome at index i + 1, so the starting biome
            // unlocks no ability; abilities already unlocked are left alone.
            if (i < PlayerController.AbilityArray.Length && encPrefs.biomesUnlocked[i + 1] && !PlayerController.AbilityArray[i].IsUnlocked())
            {
                PlayerController.AbilityArray[i].UnlockAbility();
            }
        }
    }

    /// <summary>
    /// Credits offline earnings only when the CarrotOnStick biome item is owned. Time away is
    /// capped at 604800 seconds, or 18000 when UnbiasedTime falls back to system time. Earnings run
    /// at 60 percent of pps until the small chest would become affordable, then at 30 percent for
    /// the next 6 hours, 15 percent for the 6 hours after, and 10 percent beyond that.
    /// </summary>
    public static void HandleIdlePPSgain(DateTime lastSave)
    {
        if (biomeItems[(int)Struts.BiomeItem.CarrotOnStick] < 1)
        {
            return;
        }

        DateTime d = UnbiasedTime.Instance.UtcNow();
        if (d > lastSave)
        {
            TimeSpan span = d.Subtract(lastSave);
            int seconds = (span.TotalSeconds > 0) ? (int)span.TotalSeconds : 0;
            if (seconds > 604800)
            {
                seconds = 604800;
            }
            if (UnbiasedTime.Instance.IsUsingSystemTime())
            {
                seconds = seconds > 18000 ? 18000 : seconds;
            }

            // Seconds needed at 60 percent to cover the gap to the small chest price; 0 when the
            // chest is already affordable.
            int purchaseSecondsAway = 0;
            if (currentPicks < currentSMChestCost)
            {
                double cpNeeded = currentSMChestCost - currentPicks;
                purchaseSecondsAway = (int)(cpNeeded / (picksPS * GameData.IDLE_EFFICIENCY));
            }

            double earnedTemp = 0;
            int fullPeriod = seconds;
            if (seconds > purchaseSecondsAway)
            {
                seconds = seconds - purchaseSecondsAway;
                earnedTemp = purchaseSecondsAway * picksPS * GameData.IDLE_EFFICIENCY;
            }
            else
            {
                earnedTemp = seconds * picksPS * GameData.IDLE_EFFICIENCY;
                seconds = 0;
            }

            // Trace for 10 hours at 10 pps with the chest already affordable: 21600 s at 0.3 gives
            // 64800, and the remaining 14400 s at 0.15 gives 21600, for 86400 in total. Once multi
            // halves below 0.1, it is held at 0.1 and every remaining second is paid at that rate.
            double multi = 0.3;
            while (seconds > 0)
            {
                if (seconds > 21600) //6 hours
                {
                    seconds -= 21600;
                    earnedTemp += 6 * 60 * 60 * picksPS * multi;
                }
                else
                {
                    earnedTemp += seconds * picksPS * multi;
                    seconds = 0;
                }

                multi = multi / 2;
                if (multi < 0.1)
                {
                    multi = 0.1;
                    earnedTemp += (seconds * picksPS * multi);
                    seconds = 0;
                    break;
                }
            }

            // Earnings still pending from an earlier absence are added, so they carry forward
            // instead of being replaced.
            earnedTemp += pendingPicks;

            // Absences of 30 minutes or more, or any pending amount, go through the reward GUI and
            // stay in pendingPicks until collected; shorter absences are credited at once.
            if (fullPeriod >= 1800 || pendingPicks > 0) // 30 min
            {
                pendingPicks = earnedTemp;
                GameObject returnReward = new GameObject("rewardGUI");
                var goScript = returnReward.AddComponent<ReturnRewardGUI>();
                goScript.setReward(earnedTemp);
            }
            else
            {
                ResourceManager.GUI_pointsHUD.displayPickPlus(((int)earnedTemp), true, false);
                earnIdlePicks(earnedTemp);
            }
        }
        else
        {
            // A clock reading at or before the last save counts as time travel and earns nothing.
            timeTravelCount++;
            AppEventsLogger.LogTimeTraveler();
        }
    }
}

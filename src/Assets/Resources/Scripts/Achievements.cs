/*
 * Turns in-game milestones into platform achievements and leaderboard scores through Unity's
 * Social API, backed by Google Play Games. The static constructor activates the platform and signs
 * in only when GameData.UserAchievementAuth is already true. Authenticate and Load then maintain
 * that flag and AState, and run an optional callback once achievements are ready. Game code calls
 * the Event, Unlock and Check methods with current counters. Each maps its values to AcIds members
 * and sends them through GetAchievement, which records the id in GameData.achievementsEarned and
 * then either shows AchievePopup or passes the id to Task.
 */
using System;
using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public static partial class Achievements
{
    /// <summary>
    /// Member positions matter. The int value indexes GameData.achievementsEarned. EventTotalPick
    /// computes HundredPicks..TenBillionPicks as digit count plus 3 (values 6..14).
    /// AchievementEventBlock computes OneHundredBlocks..OneMillionBlocks as string length minus 2
    /// (values 1..5). Inserting or reordering members therefore shifts those results.
    /// achievement_pickcrafter_novice_miner has no AcDict entry, so AcIDforAchievementString never
    /// returns it.
    /// </summary>
    public enum AcIds { TwentyFiveBlocks, OneHundredBlocks, OneThousandBlocks, TenThousandBlocks, HundredThousandBlocks, OneMillionBlocks, HundredPicks, OneThousandPicks, TenThousandPicks, HundredThousandPicks, OneMillionPicks, TenMillionPicks, HundredMillionPicks, OneBillionPicks, TenBillionPicks, BiomeUnlockDesert, BiomeUnlockSnow, BiomeUnlockCave, BiomeUnlockNether, TruePicks500, TruePicks1000, TruePicks10000, OneHundredLapis, OneHundredEndStone, PumpkinPickaxe, StonePickaxe, IronPickaxe, GoldPickaxe, DiamondPickaxe, EmeraldPickaxe, RubyPickaxe, GlassPickaxeBreak, FirePickaxe, AllCorePickaxes, AllClothArmor, AllLeatherArmor, AllChainArmor, AllIronArmor, AllGoldArmor, AllDiamondArmor, AllEmeraldArmor, AllRubyArmor, TNT, PPS100, PPS500, PPS1000, PPS2500, FirstChest, HundredChest, FirstCreeper, FiftyCreepers, OnFireFirstTime, HarvestEvent, WinterEvent, SpecialCandyWinter, CollectBothSpongeAndStarfish, BiomeUnlockMesa, BiomeUnlockJungle, BiomeUnlockOcean, BiomeUnlockMoon, FindCheese, CraftAsteroidKey, PrestigeFirstTime, PrestigeEighthTime, TNTOnBedrockBlock, DrillUse500Times, Get10000CritHitsPotion, MultiplyRunicBlockEnchant, achievement_pickcrafter_novice_miner };
    public enum WorkerTask { SignIn, ViewAchievements, ViewLeaderboards,  getAchievement }
    /// <summary>
    /// Load moves AState from NotLoaded to Loaded or Error. Once Error is set, Load neither queries
    /// again nor runs its callback.
    /// </summary>
    public enum AchievementState { NotLoaded, Loaded, Error}
    /// <summary>
    /// Each member has its own case in UnlockSpecial; only Creeper uses the count argument.
    /// </summary>
    public enum SpecialEvent { GlassPickBreak, OnFireFirst, Creeper, TNT, CandyPickaxeonCandyBlock, TNTAbilityOnBedrock, EnchantRunicBlock}

    /// <summary>
    /// Shared threshold of 100. EventChest switches from FirstChest to HundredChest at this value,
    /// and AchievementEventBlock uses it for the Lapis and EndStone counts.
    /// </summary>
    private const int RAREBLOCKMAX = 100;

    /// <summary>
    /// Only Load writes this in the code here; it is public so other code can tell whether
    /// achievements are ready.
    /// </summary>
    public static AchievementState AState = AchievementState.NotLoaded;
    /// <summary>
    /// Pickaxes without an entry here, such as Candy, get no per-pickaxe achievement in
    /// PickaxeUnlock. They still count toward AllCorePickaxes and the seasonal checks.
    /// </summary>
    private static Dictionary<Pickaxe, AcIds> PickaxeToAcId = new Dictionary<Pickaxe, AcIds>
                                                                   { {Pickaxe.Stone, AcIds.StonePickaxe},
                                                                       { Pickaxe.Iron, AcIds.IronPickaxe },
                                                                       { Pickaxe.Gold, AcIds.GoldPickaxe },
                                                                       { Pickaxe.Diamond, AcIds.DiamondPickaxe },
                                                                       { Pickaxe.Emerald, AcIds.EmeraldPickaxe },
                                                                       { Pickaxe.Ruby, AcIds.RubyPickaxe },
                                                                       { Pickaxe.Fire, AcIds.FirePickaxe },
                                                                       { Pickaxe.Pumpkin, AcIds.PumpkinPickaxe }
                                                                   };



    //THESE IDS for android
    private static string leaderboard = "LEADERBOARD_ID_TOTAL_PICKS";
    /// <summary>
    /// Board id for the picks-per-second score in submitLeaderboard; leaderboard above receives the
    /// total picks.
    /// </summary>
    private static string leaderboardPPS = "LEADERBOARD_ID_PICKS_PER_SECOND";

    /// <summary>
    /// Maps every AcIds member except achievement_pickcrafter_novice_miner to its platform id
    /// string. AcIDforAchievementString and AlreadyUnlocked look entries up by value, so those
    /// lookups scan the whole dictionary.
    /// </summary>
    private static Dictionary<AcIds?, string> AcDict = new Dictionary<AcIds?, string>{
            { AcIds.TwentyFiveBlocks, "ACHIEVEMENT_ID_TWENTY_FIVE_BLOCKS"},
            { AcIds.OneHundredBlocks, "ACHIEVEMENT_ID_ONE_HUNDRED_BLOCKS" },
            { AcIds.OneThousandBlocks, "ACHIEVEMENT_ID_ONE_THOUSAND_BLOCKS" },
            { AcIds.TenThousandBlocks, "ACHIEVEMENT_ID_TEN_THOUSAND_BLOCKS" },
            { AcIds.HundredThousandBlocks, "ACHIEVEMENT_ID_HUNDRED_THOUSAND_BLOCKS" },
            { AcIds.OneMillionBlocks, "ACHIEVEMENT_ID_ONE_MILLION_BLOCKS" },
            { AcIds.HundredPicks, "ACHIEVEMENT_ID_HUNDRED_PICKS" },
            { AcIds.OneThousandPicks, "ACHIEVEMENT_ID_ONE_THOUSAND_PICKS" },
            { AcIds.TenThousandPicks, "ACHIEVEMENT_ID_TEN_THOUSAND_PICKS" },
            { AcIds.HundredThousandPicks, "ACHIEVEMENT_ID_HUNDRED_THOUSAND_PICKS" },
            { AcIds.OneMillionPicks, "ACHIEVEMENT_ID_ONE_MILLION_PICKS" },
            { AcIds.TenMillionPicks, "ACHIEVEMENT_ID_TEN_MILLION_PICKS" },
            { AcIds.HundredMillionPicks, "ACHIEVEMENT_ID_HUNDRED_MILLION_PICKS" },
            { AcIds.OneBillionPicks, "ACHIEVEMENT_ID_ONE_BILLION_PICKS" },
            { AcIds.TenBillionPicks, "ACHIEVEMENT_ID_TEN_BILLION_PICKS" },
            { AcIds.BiomeUnlockDesert, "ACHIEVEMENT_ID_BIOME_UNLOCK_DESERT" },
            { AcIds.BiomeUnlockSnow, "ACHIEVEMENT_ID_BIOME_UNLOCK_SNOW" },
            { AcIds.BiomeUnlockCave, "ACHIEVEMENT_ID_BIOME_UNLOCK_CAVE" },
            { AcIds.BiomeUnlockNether, "ACHIEVEMENT_ID_BIOME_UNLOCK_NETHER" },
            { AcIds.BiomeUnlockMesa, "ACHIEVEMENT_ID_BIOME_UNLOCK_MESA" },
            { AcIds.BiomeUnlockJungle, "ACHIEVEMENT_ID_BIOME_UNLOCK_JUNGLE" },
            { AcIds.BiomeUnlockOcean, "ACHIEVEMENT_ID_BIOME_UNLOCK_OCEAN" },
            { AcIds.BiomeUnlockMoon, "ACHIEVEMENT_ID_BIOME_UNLOCK_MOON" },
            { AcIds.TruePicks500, "ACHIEVEMENT_ID_TRUE_PICKS_500" },
            { AcIds.TruePicks1000, "ACHIEVEMENT_ID_TRUE_PICKS_1000" },
            { AcIds.TruePicks10000, "ACHIEVEMENT_ID_TRUE_PICKS_10000" },
            { AcIds.OneHundredLapis, "ACHIEVEMENT_ID_ONE_HUNDRED_LAPIS" },
            { AcIds.OneHundredEndStone, "ACHIEVEMENT_ID_ONE_HUNDRED_END_STONE" },
            { AcIds.PumpkinPickaxe, "ACHIEVEMENT_ID_PUMPKIN_PICKAXE" },
            { AcIds.StonePickaxe,"ACHIEVEMENT_ID_STONE_PICKAXE" },
            { AcIds.IronPickaxe,"ACHIEVEMENT_ID_IRON_PICKAXE" },
            { AcIds.GoldPickaxe,"ACHIEVEMENT_ID_GOLD_PICKAXE" },
            { AcIds.DiamondPickaxe,"ACHIEVEMENT_ID_DIAMOND_PICKAXE" },
            { AcIds.EmeraldPickaxe,"ACHIEVEMENT_ID_EMERALD_PICKAXE" },
            { AcIds.RubyPickaxe,"ACHIEVEMENT_ID_RUBY_PICKAXE" },
            { AcIds.GlassPickaxeBreak, "ACHIEVEMENT_ID_GLASS_PICKAXE_BREAK" },
            { AcIds.FirePickaxe, "ACHIEVEMENT_ID_FIRE_PICKAXE" },
            { AcIds.AllCorePickaxes, "ACHIEVEMENT_ID_ALL_CORE_PICKAXES" },
            { AcIds.AllClothArmor, "ACHIEVEMENT_ID_ALL_CLOTH_ARMOR" },
            { AcIds.AllLeatherArmor, "ACHIEVEMENT_ID_ALL_LEATHER_ARMOR" },
            { AcIds.AllChainArmor, "ACHIEVEMENT_ID_ALL_CHAIN_ARMOR" },
            { AcIds.AllIronArmor, "ACHIEVEMENT_ID_ALL_IRON_ARMOR" },
            { AcIds.AllGoldArmor, "ACHIEVEMENT_ID_ALL_GOLD_ARMOR" },
            { AcIds.AllDiamondArmor, "ACHIEVEMENT_ID_ALL_DIAMOND_ARMOR" },
            { AcIds.AllEmeraldArmor, "ACHIEVEMENT_ID_ALL_EMERALD_ARMOR" },
            { AcIds.AllRubyArmor, "ACHIEVEMENT_ID_ALL_RUBY_ARMOR" },
            { AcIds.TNT, "ACHIEVEMENT_ID_TNT" },
            { AcIds.PPS100, "ACHIEVEMENT_ID_PPS_100" },
            { AcIds.PPS500, "ACHIEVEMENT_ID_PPS_500" },
            { AcIds.PPS1000, "ACHIEVEMENT_ID_PPS_1000" },
            { AcIds.PPS2500, "ACHIEVEMENT_ID_PPS_2500" },
            { AcIds.FirstChest, "ACHIEVEMENT_ID_FIRST_CHEST" },
            { AcIds.HundredChest, "ACHIEVEMENT_ID_HUNDRED_CHEST" },
            { AcIds.FirstCreeper, "ACHIEVEMENT_ID_FIRST_CREEPER" },
            { AcIds.FiftyCreepers, "ACHIEVEMENT_ID_FIFTY_CREEPERS" },
            { AcIds.OnFireFirstTime, "ACHIEVEMENT_ID_ON_FIRE_FIRST_TIME" },
            { AcIds.HarvestEvent, "ACHIEVEMENT_ID_HARVEST_EVENT" },
            { AcIds.WinterEvent, "ACHIEVEMENT_ID_WINTER_EVENT" },
            { AcIds.SpecialCandyWinter, "ACHIEVEMENT_ID_SPECIAL_CANDY_WINTER" },
            { AcIds.CollectBothSpongeAndStarfish, "ACHIEVEMENT_ID_SPONGE_AND_STARFISH" },
            { AcIds.FindCheese, "ACHIEVEMENT_ID_FIND_CHEESE" },
            { AcIds.CraftAsteroidKey, "ACHIEVEMENT_ID_CRAFT_ASTEROID_KEY" },
            { AcIds.PrestigeFirstTime, "ACHIEVEMENT_ID_PRESTIGE_FIRST_TIME" },
            { AcIds.PrestigeEighthTime, "ACHIEVEMENT_ID_PRESTIGE_EIGHTH_TIME" },
            { AcIds.TNTOnBedrockBlock, "ACHIEVEMENT_ID_TNT_ON_BEDROCK_BLOCK" },
            { AcIds.DrillUse500Times, "ACHIEVEMENT_ID_DRILL_USE_500_TIMES" },
            { AcIds.Get10000CritHitsPotion, "ACHIEVEMENT_ID_10000_CRIT_HITS_POTION" },
            { AcIds.MultiplyRunicBlockEnchant, "ACHIEVEMENT_ID_MULTIPLY_RUNIC_BLOCK_ENCHANT" }
        };


    public static bool ViewCallFromGUI = false;


    static Action<bool> wh ;


    // ============================== Initialize ============================== (Operational)
    static Achievements()
    {
        // Activate the Google Play Games platform
        PlayGamesClientConfiguration config =
            new PlayGamesClientConfiguration.Builder().EnableSavedGames().Build ();

        // InitializeInstance runs before Activate so that the platform instance Activate installs
        // for Social is built with this configuration.
        PlayGamesPlatform.InitializeInstance (config);

        PlayGamesPlatform.Activate ();

        // In the editor the flag is forced off, so the check below never starts a sign-in there.
        if (Application.isEditor)
        {
            GameData.UserAchievementAuth = false;
        }
        // An automatic sign-in happens here only when the flag is already true. Otherwise sign-in
        // waits for an explicit Authenticate or AuthenticateCallback call.
        if (GameData.UserAchievementAuth)
        {
            Authenticate();
        }
    }


    /// <summary>
    /// Cuts the first eight characters from both leaderboard ids and from every AcDict value, in
    /// place. Each call cuts again, so two calls would remove sixteen characters.
    /// </summary>
    private static void ConditionAchievementLeaderboards()
    {
        leaderboard = leaderboard.Substring(8);
        leaderboardPPS = leaderboardPPS.Substring(8);

        // The keys are copied into a list first because assigning through the indexer while
        // enumerating AcDict.Keys would invalidate the enumerator and throw.
        List<AcIds?> keys = new List<AcIds?>(AcDict.Keys);
        foreach (AcIds? k in keys)
        {
            AcDict[k] = AcDict[k].Substring(8);
        }
    }

    /// <summary>
    /// Copies the current sign-in state into the flag without starting a sign-in, so this can also
    /// switch the flag off.
    /// </summary>
    public static void InitPlatform()
    {
        GameData.UserAchievementAuth = Social.localUser.authenticated;
    }
    /// <summary>
    /// Reverse lookup by linear scan over AcDict. On a match it returns true with the enum's int
    /// value in acid. An unknown string returns false with acid set to -1.
    /// </summary>
    public static bool AcIDforAchievementString(string achivementString, out int acid)
    {
        foreach (AcIds? a in AcDict.Keys)
        {
            // The cast from AcIds? cannot fail here because every key in the initializer is
            // non-null.
            AcIds aId = (AcIds)a;
            if (AcDict[aId] == achivementString)
            {
                acid = (int)aId;
                return true;
            }
        }
        acid = -1;
        return false;
    }

    // ============================== Authentication ============================== (Operational)
    public static void AuthenticateCallback(Action<bool> callback)
    {
        // On failure the flag is left unchanged rather than cleared. The platform link and the
        // callback run in both cases, so callback must not be null.
        Social.localUser.Authenticate(result =>
        {
            if (result)
            {
                GameData.UserAchievementAuth = true;
            }
            PFAuthController.GamingPlatformLink();
            callback(result);
        });

    }

    /// <summary>
    /// Signs in if needed, then calls Load, which runs callbackTask with wTask and acid once
    /// achievements are ready. The three arguments are only forwarded, so null is allowed for each.
    /// </summary>
    public static void Authenticate(Action<WorkerTask?, AcIds?> callbackTask = null, WorkerTask? wTask = null, AcIds? acid = null)
    {
        // Fast path for Android when already signed in. No new sign-in is attempted, and Load on
        // Android marks the state Loaded and runs the callback at once.
        if (Application.platform == RuntimePlatform.Android && Social.localUser.authenticated)
        {

            GameData.UserAchievementAuth = true;


            Load(callbackTask, wTask, acid);
            PFAuthController.GamingPlatformLink();
            return;
        }

        // The flag is cleared before the asynchronous attempt, so code checking it during sign-in
        // sees false until the result arrives.
        GameData.UserAchievementAuth = false;
        Social.localUser.Authenticate(result =>
        {
            if (result)
            {
                GameData.UserAchievementAuth = true;

                // Load runs before the platform link, so a callback waiting on achievements fires
                // first.
                Load(callbackTask, wTask, acid);
                PFAuthController.GamingPlatformLink();

            }
            else
            {

                // The popup text is chosen in order. No network takes precedence over the iPhone
                // GameCenter message, and every other platform gets the generic permissions
                // message.
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    ResourceManager.PopupViewController.ShowPopup(
                        new SimplePopup("Error", "Error loading achievements\n\nNo network detected", true));
                }
                else if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    ResourceManager.PopupViewController.ShowPopup(
                        new SimplePopup("Error", "Error loading achievements\n\nCheck:\nGameCenter Permissions", true));

                }
                else
                {
                    ResourceManager.PopupViewController.ShowPopup(
                        new SimplePopup("Error", "Error loading achievements\n\nCheck:\nApplication Permissions", true));

                }
                GameData.UserAchievementAuth = false;

            }
        });
    }
    private static void acAuthorizationPopup(AcIds acid)
    {
        // While on fire the popup is skipped for this call. Nothing is queued, and GetAchievement
        // has already marked the id earned.
        if (GameData.isOnFire) //Need to wait until isOnFire is overrwritten before popup ac. 
            return;
        ResourceManager.PopupViewController.ShowPopup(new AchievePopup());
    }


    /// <summary>
    /// Marks every AcDict entry whose platform id equals acid in GameData.GachievementsEarned.
    /// IsAchievementEarned and GetAchievement use a different array, GameData.achievementsEarned. A
    /// string with no match changes nothing.
    /// </summary>
    public static void AlreadyUnlocked(string acid)
    {
        foreach (KeyValuePair<AcIds?, string> kvp in AcDict)
        {
            if (kvp.Value == acid)
            {
                GameData.GachievementsEarned[(int)kvp.Key] = true;
            }
        }
    }


    // ============================== Load All ============================== (Operational)
    private static void Load(Action<WorkerTask?, AcIds?> callBack = null, WorkerTask? wTask = null, AcIds? acid = null)
    {
        // Android skips the LoadAchievements query entirely. The state becomes Loaded and the
        // callback runs immediately.
        if (Application.platform == RuntimePlatform.Android)
        {
            AState = AchievementState.Loaded;

            if (callBack != null)
            {
                callBack(wTask, acid);
            }

            return;
        }

        // The platform is queried only from NotLoaded. A Loaded state just runs the callback, and
        // an Error state drops the request without calling back.
        if (AState == AchievementState.NotLoaded)
        {
            Social.LoadAchievements(achievements =>
            {
                // An empty result is handled per platform. On iPhone the state stays NotLoaded so
                // a later Load queries again, and the callback still runs. Elsewhere the state
                // becomes Error, the failure is logged and the callback is skipped.
                if (achievements.Length == 0)
                {
                    if (Application.platform == RuntimePlatform.IPhonePlayer)
                    {
                        AState = AchievementState.NotLoaded;
                    }
                    else
                    {
                        AState = AchievementState.Error;
                        AppEventsLogger.LogError("Achieve-ErrorLoading");
                        return;
                    }
                }
                else
                {
                    AState = AchievementState.Loaded;
                }

                if (callBack != null)
                {
                    callBack(wTask, acid);
                }
            });
        }
        else if (AState == AchievementState.Loaded)
        {
            if (callBack != null)
            {
                callBack(wTask, acid);
            }
        }

    }

    // ============================== CHECKS ============================== (Operational)
    public static void EventChest(int chestsOpened)
    {
        // achievement occurs as a milestone of opening chest

        AcIds acid = (chestsOpened < RAREBLOCKMAX) ? AcIds.FirstChest : AcIds.HundredChest;
        // Fewer than 100 opened chests requests FirstChest; 100 or more requests only
        // HundredChest. For example, 1 gives FirstChest and 100 gives HundredChest. Repeat calls
        // do no harm because GetAchievement ignores ids already earned.
        GetAchievement(acid);

    }
    /// <summary>
    /// Awards the active season's achievement once all of that season's items have a non-zero
    /// level, all its treasures are collected and all its pickaxes are unlocked. No season, or a
    /// season other than Harvest or Winter, returns at once.
    /// </summary>
    public static void EventSeason()
    {
        if (GameData.ACTIVE_SEASON == Struts.SpecialEvent.None)
            return;

        List<Struts.SeasonalItem> sItems;
        List<Struts.SeasonalTreasure> sTreasures;
        List<Pickaxe> sPicks;
        AcIds sUnlockAcId;

        switch (GameData.ACTIVE_SEASON)
        {
            case Struts.SpecialEvent.Harvest:
                sItems = Struts.SeasonHarvest_Items;
                sTreasures = Struts.SeasonHarvest_Treasures;
                sPicks = new List<Pickaxe> { Pickaxe.Pumpkin };
                sUnlockAcId = AcIds.HarvestEvent;
                break;
            case Struts.SpecialEvent.Winter:
                sItems = Struts.SeasonWinter_Items;
                sTreasures = Struts.SeasonWinter_Treasures;
                sPicks = new List<Pickaxe> { Pickaxe.Candy };
                sUnlockAcId = AcIds.WinterEvent;
                break;
            default:
                return;
        }


        // Returning early on an earned achievement avoids scanning the seasonal lists on every
        // PPSUnlock and PickaxeUnlock call.
        if (IsAchievementEarned(sUnlockAcId))
            return;

        // Each loop returns on the first missing piece. An empty list passes its loop, so only the
        // non-empty lists decide the result.
        foreach (Struts.SeasonalItem si in sItems)
        {
            if (GameData.seasonalItemLevels[(int)si] == 0)
            {
                return;
            }
        }
        foreach (Struts.SeasonalTreasure st in sTreasures)
        {
            if (GameData.seasonalTreasures[(int)st] == false)
            {
                return;
            }
        }
        foreach (Pickaxe sp in sPicks)
        {
            if (PickaxeController.IsLocked(sp))
                return;
        }

        GetAchievement(sUnlockAcId);
    }
    /// <summary>
    /// The two thresholds are checked independently, so one call can request both achievements. The
    /// counters are read from GameData, not passed in.
    /// </summary>
    public static void EventAbilityUsage()
    {
        if (GameData.AbilityDrillUsageCounter >= 500)
            GetAchievement(AcIds.DrillUse500Times);

        if (GameData.AbilityPotionCritHitCounter >= 10000f)
            GetAchievement(AcIds.Get10000CritHitsPotion);
    }
    /// <summary>
    /// Runs both biome-item checks; each grants its own achievement independently.
    /// </summary>
    public static void BiomeItemCheck()
    {
        EventAsteroidKeyCheck();
        SpongeAndStarfishCheck();
    }
    public static void EventAsteroidKeyCheck()
    {
        if (GameData.biomeItems[(int)Struts.BiomeItem.AsteroidKey] > 0)
        {
            GetAchievement(AcIds.CraftAsteroidKey);
        }
    }
    public static void SpongeAndStarfishCheck()
    {
        // Both are needed: a positive Sponge block count and at least one Starfish biome item.
        if ( GameData.totalBlockInventory[(int)BlockIndex.Sponge] > 0 && GameData.biomeItems[(int)Struts.BiomeItem.Starfish] > 0)
        {
            GetAchievement(AcIds.CollectBothSpongeAndStarfish);
        }
    }

    /// <summary>
    /// Only the exact levels 1 and 8 match. A call made while the level is 2..7, or 9 and above,
    /// requests nothing.
    /// </summary>
    public static void EventPrestigeCheck()
    {
        if (PrestigeController.Level == 1)
        {
            GetAchievement(AcIds.PrestigeFirstTime);
        }
        else if (PrestigeController.Level == 8)
        {
            GetAchievement(AcIds.PrestigeEighthTime);
        }
    }

    /// <summary>
    /// A biome value without a case here requests nothing.
    /// </summary>
    public static void EventBiomeUnlock(Struts.Biomes biome)
    {
        switch (biome)
        {
            case Struts.Biomes.Desert:
                GetAchievement(AcIds.BiomeUnlockDesert);
                break;
            case Struts.Biomes.Snow:
                GetAchievement(AcIds.BiomeUnlockSnow);

                break;
            case Struts.Biomes.Cave:
                GetAchievement(AcIds.BiomeUnlockCave);

                break;
            case Struts.Biomes.Nether:
                GetAchievement(AcIds.BiomeUnlockNether);

                break;
            case Struts.Biomes.Mesa:
                GetAchievement(AcIds.BiomeUnlockMesa);

                break;
            case Struts.Biomes.Jungle:
                GetAchievement(AcIds.BiomeUnlockJungle);

                break;
            case Struts.Biomes.Ocean:
                GetAchievement(AcIds.BiomeUnlockOcean);

                break;
            case Struts.Biomes.Moon:
                GetAchievement(AcIds.BiomeUnlockMoon);

                break;

        }
    }

    public static void EventTotalPick(double totalPicks)
    {
        // Counts the digits before the decimal point using fixed-point formatting, which has no
        // exponent form. For example, 12345.0 gives "12345" and a count of 5.
        int totalpchar = (totalPicks.ToString("F99").Split('.'))[0].Length;

        // Only 3 to 11 digits (100 up to 99,999,999,999) map to a pick tier; smaller or larger
        // totals request nothing.
        if (totalpchar > 2 && totalpchar < 12)
        {
            int acOffset = 3;
            // Digit count plus 3 lands on the tier's enum value. For example, 3 digits give 6
            // (HundredPicks), 5 give 8 (TenThousandPicks) and 11 give 14 (TenBillionPicks).
            AcIds acid = (AcIds)(totalpchar + acOffset);

            // If the current tier is already earned, the lower tiers are assumed to have been
            // requested along with it, and the cascade is skipped.
            if (IsAchievementEarned(acid))
                return;

            // Each case requests its tier and then jumps to the next lower one, so reaching a tier
            // also requests every smaller pick tier. For example, 12,345 picks requests
            // TenThousandPicks, OneThousandPicks and HundredPicks.
            switch (acid)
            {
                case AcIds.TenBillionPicks:
                    GetAchievement(AcIds.TenBillionPicks);
                    goto case AcIds.OneBillionPicks;

                case AcIds.OneBillionPicks:
                    GetAchievement(AcIds.OneBillionPicks);
                    goto case AcIds.HundredMillionPicks;

                case AcIds.HundredMillionPicks:
                    GetAchievement(AcIds.HundredMillionPicks);
                    goto case AcIds.TenMillionPicks;

                case AcIds.TenMillionPicks:
                    GetAchievement(AcIds.TenMillionPicks);
                    goto case AcIds.OneMillionPicks;

                case AcIds.OneMillionPicks:
                    GetAchievement(AcIds.OneMillionPicks);
                    goto case AcIds.HundredThousandPicks;

                case AcIds.HundredThousandPicks:
                    GetAchievement(AcIds.HundredThousandPicks);
                    goto case AcIds.TenThousandPicks;

                case AcIds.TenThousandPicks:
                    GetAchievement(AcIds.TenThousandPicks);
                    goto case AcIds.OneThousandPicks;

                case AcIds.OneThousandPicks:
                    GetAchievement(AcIds.OneThousandPicks);
                    goto case AcIds.HundredPicks;

                case AcIds.HundredPicks:
                    GetAchievement(AcIds.HundredPicks);
                    break;
                default:
                    break;
            }
        }
    }

    public static void EventTruePick(double truePicks)
    {
        // Values below 500 request nothing. From there each higher threshold adds its own id, so
        // 1,200 requests TruePicks1000 and TruePicks500.
        if (truePicks < 500d)
            return;
        if (truePicks >= 10000d)
        {
            GetAchievement(AcIds.TruePicks10000);
        }

        if (truePicks >= 1000d)
        {
            GetAchievement(AcIds.TruePicks1000);
        }
        if (truePicks >= 500d)
        {
            GetAchievement(AcIds.TruePicks500);
        }

    }

    public static void PPSUnlock(double ppsValue)
    {
        // Tier i is granted when all four equipment slots have reached level i, so the lowest slot
        // decides the count. For example, levels {3,5,4,3} request Cloth, Leather and Chain.
        // GameData.ppsEquipmentLevels needs at least four entries.
        for (int i = 1; i <= 8; i++)
        {
            if (GameData.ppsEquipmentLevels[0] >= i && GameData.ppsEquipmentLevels[1] >= i && GameData.ppsEquipmentLevels[2] >= i && GameData.ppsEquipmentLevels[3] >= i)
            {
                switch (i)
                {
                    case 1:
                        GetAchievement(AcIds.AllClothArmor);
                        break;
                    case 2:
                        GetAchievement(AcIds.AllLeatherArmor);
                        break;
                    case 3:
                        GetAchievement(AcIds.AllChainArmor);
                        break;
                    case 4:
                        GetAchievement(AcIds.AllIronArmor);
                        break;
                    case 5:
                        GetAchievement(AcIds.AllGoldArmor);
                        break;
                    case 6:
                        GetAchievement(AcIds.AllDiamondArmor);
                        break;
                    case 7:
                        GetAchievement(AcIds.AllEmeraldArmor);
                        break;
                    case 8:
                        GetAchievement(AcIds.AllRubyArmor);
                        break;
                }
            }
        }
        // Thresholds are checked independently, highest first. For example, 1,200 picks per second
        // requests PPS1000, PPS500 and PPS100.
        if (ppsValue >= 2500d)
        {
            if (!IsAchievementEarned(AcIds.PPS2500))
            {
                GetAchievement(AcIds.PPS2500);
            }
        }

        if (ppsValue >= 1000d)
        {
            if (!IsAchievementEarned(AcIds.PPS1000))
            {
                GetAchievement(AcIds.PPS1000);
            }
        }

        if (ppsValue >= 500)
        {
            if (!IsAchievementEarned(AcIds.PPS500))
            {
                GetAchievement(AcIds.PPS500);
            }
        }

        if (ppsValue >= 100)
        {
            if (!IsAchievementEarned(AcIds.PPS100))
            {
                GetAchievement(AcIds.PPS100);
            }
        }

        // Seasonal completion is rechecked here, so reaching the last seasonal requirement through
        // equipment upgrades triggers it without a separate call.
        EventSeason(); // Check Seasonal Achievements in DataFlow of this event.
    }
    /// <summary>
    /// Requests the mapped achievement for the pickaxe just unlocked, then checks the all-pickaxes
    /// achievement and the seasonal set.
    /// </summary>
    public static void PickaxeUnlock(Pickaxe pickaxe)
    {
        // Despite its name, this is set to true when a locked pickaxe is found, and that blocks
        // AllCorePickaxes.
        bool unlocked = false;


        if (PickaxeToAcId.ContainsKey(pickaxe))
        {
            GetAchievement(PickaxeToAcId[pickaxe]);
        }

        if (!IsAchievementEarned(AcIds.AllCorePickaxes))
        {
            // Scans the Pickaxe enum values 0 through 12 inclusive. A single locked one stops the
            // scan and prevents the award.
            for (int i = 0; i <= 12; i++)
            {
                if (PickaxeController.IsLocked((Pickaxe)i))
                {
                    unlocked = true;
                    break;
                }
            }
            if (!unlocked)
            {
                GetAchievement(AcIds.AllCorePickaxes);
            }
        }

        // The seasonal check is repeated here because a seasonal pickaxe, such as Pumpkin or
        // Candy, may be the last requirement of the active season.
        EventSeason(); // Check Pumpkin Pick for AC
    }
    public static void UnlockSpecial(SpecialEvent spEvent, int creeperCount = 0)
    {
        switch (spEvent)
        {
            case SpecialEvent.GlassPickBreak:
                GetAchievement(AcIds.GlassPickaxeBreak);
                break;
            case SpecialEvent.Creeper:
                // 50 or more creepers requests FiftyCreepers; any lower count, including the
                // default 0, requests FirstCreeper.
                AcIds CreeperAc = (creeperCount >= 50) ? AcIds.FiftyCreepers : AcIds.FirstCreeper;
                GetAchievement(CreeperAc);
                break;
            case SpecialEvent.OnFireFirst:
                GetAchievement(AcIds.OnFireFirstTime);
                break;
            case SpecialEvent.TNT:
                GetAchievement(AcIds.TNT);
                break;
            case SpecialEvent.CandyPickaxeonCandyBlock:
                GetAchievement(AcIds.SpecialCandyWinter);
                break;
            case SpecialEvent.TNTAbilityOnBedrock:
                GetAchievement(AcIds.TNTOnBedrockBlock);
                break;
            case SpecialEvent.EnchantRunicBlock:
                GetAchievement(AcIds.MultiplyRunicBlockEnchant);
                break;
            default:
                break;
        }

    }
    /// <summary>
    /// Requests the rare-block achievements first and then a cascade of total-block tiers. The tier
    /// comes from the length of totalBlocks' default string form, which assumes a whole number
    /// written without separators.
    /// </summary>
    public static void AchievementEventBlock(double totalBlocks) // this will need to changed if the format of doubles change.
    {
        int offset = 2;

        string doubleString = totalBlocks.ToString();

        AcIds acid = AcIds.TwentyFiveBlocks;




        // The rare-block checks come before the 25-block cutoff, so they run even when the total
        // is still small.
        if (GameData.totalBlockInventory[(int)BlockIndex.EndStone] >= RAREBLOCKMAX)
        {
            GetAchievement(AcIds.OneHundredEndStone);
        }

        if (GameData.totalBlockInventory[(int)BlockIndex.Cheese] > 0)
        {
            GetAchievement(AcIds.FindCheese);
        }
        if (GameData.totalBlockInventory[(int)BlockIndex.Lapis] >= RAREBLOCKMAX)
        {
            GetAchievement(AcIds.OneHundredLapis);
        }

        if (totalBlocks < 25)
        {
            return;
        }

        
        // The value 25 itself is not caught here. It falls through with length 2 and keeps the
        // default acid, TwentyFiveBlocks, as do strings longer than seven characters.
        if (totalBlocks > 25 && totalBlocks < 100)
        {
            acid = AcIds.TwentyFiveBlocks;
        }
        else if (doubleString.Length == 3 && doubleString.Length <= 6)
        {
            // Length minus 2 gives the tier. For example, "150" gives 1 (OneHundredBlocks) and
            // "4321" gives 2 (OneThousandBlocks). A seven-character string gives 5
            // (OneMillionBlocks).
            acid = (AcIds)(doubleString.Length - offset);
        }

        else if (doubleString.Length >= 4 && doubleString.Length <= 7)
        {
            acid = (AcIds)(doubleString.Length - offset);
        }



        // Each case requests its tier and then jumps to the next lower one. For example, 4,321
        // blocks requests OneThousandBlocks, OneHundredBlocks and TwentyFiveBlocks.
        switch (acid)
        {
            case AcIds.OneMillionBlocks:
                GetAchievement(AcIds.OneMillionBlocks);
                goto case AcIds.HundredThousandBlocks;

            case AcIds.HundredThousandBlocks:
                GetAchievement(AcIds.HundredThousandBlocks);
                goto case AcIds.TenThousandBlocks;

            case AcIds.TenThousandBlocks:
                GetAchievement(AcIds.TenThousandBlocks);
                goto case AcIds.OneThousandBlocks;

            case AcIds.OneThousandBlocks:
                GetAchievement(AcIds.OneThousandBlocks);
                goto case AcIds.OneHundredBlocks;

            case AcIds.OneHundredBlocks:
                GetAchievement(AcIds.OneHundredBlocks);
                goto case AcIds.TwentyFiveBlocks;
            case AcIds.TwentyFiveBlocks:
                GetAchievement(AcIds.TwentyFiveBlocks);
                break;
            default:
                break;

        }



    }




    /// <summary>
    /// The single path for granting. An id already earned is ignored unless Online is true, which
    /// CompletePendingAC uses to push an id through again.
    /// </summary>
    private static void GetAchievement(AcIds aCode, bool Online = false)
    {
        if (!IsAchievementEarned(aCode) || Online)
        {
            // The id is marked earned before any popup or report. A later call for the same id
            // therefore does nothing unless Online is set.
            GameData.achievementsEarned[(int)aCode] = true;

            // Without a popup reply, the popup is shown only once the Chest tutorial is off and at
            // least two chests have been opened. Otherwise the id stays marked locally and nothing
            // is shown or sent.
            if (!GameData.AchievementPopUpReply)
            {
                if (!GameData.IsTutorialEnabled(Struts.TutorialType.Chest) && GameData.chestsOpened >= 2)
                {
                    acAuthorizationPopup(aCode);
                }
            }
            else if (GameData.UserAchievementAuth)
            {
                // With a popup reply and a signed-in user, the id goes to Task with no worker
                // task.
                Task(null, aCode);
            }
        }
    }
    /// <summary>
    /// Does nothing unless the user is signed in. Otherwise it reports two scores: picks and
    /// GameData.picksPS, each cast to long. The cast drops any fraction, so 1234.9 is reported as
    /// 1234.
    /// </summary>
    public static void submitLeaderboard(double picks)
    {
        if (GameData.UserAchievementAuth)
        {
            Social.ReportScore((long)picks, leaderboard, result =>
            {
                if (result)
                {
                    
                }
            });
            Social.ReportScore((long)GameData.picksPS, leaderboardPPS, result =>
            {
                if (result)
                {
                    
                }
            });
        }
    }
    /// <summary>
    /// acidInt must be a valid AcIds value. Online is true so the id passes GetAchievement's earned
    /// check even when it is already marked locally.
    /// </summary>
    public static void CompletePendingAC(int acidInt)
    {
        GetAchievement((AcIds)acidInt, true);
    }
    private static bool IsAchievementEarned(AcIds? aCode)
    {
        // aCode must not be null, because casting a null AcIds? to int throws
        // InvalidOperationException. The int also has to be within the bounds of
        // GameData.achievementsEarned.
        return GameData.achievementsEarned[(int)aCode];
    }
}

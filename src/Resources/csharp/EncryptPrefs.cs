// The save file: a snapshot of GameData written as XML with a salted hash of its fields (pc-<filetime>.xml in GameData.StoragePath)
using UnityEngine;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;

/// <summary>
/// Every public instance field is both written to the XML by XmlSerializer and included in
/// ComputeHash through reflection. A new public field therefore joins the file and the hash
/// together. While such a field holds its blank value, it leaves the hash of older saves unchanged.
/// </summary>
public class EncryptPrefs
{
    /// <summary>
    /// Appended to the field text before hashing, so the hash cannot be rebuilt from the field
    /// values alone.
    /// </summary>
    private const string SALT = "PickCrafter-EncryptPrefs-7f3a91";
    /// <summary>
    /// Built once for the type and shared by every read and write.
    /// </summary>
    private static readonly XmlSerializer serializer = new XmlSerializer(typeof(EncryptPrefs));

    /// <summary>
    /// Left out of its own digest; an empty hash makes checkHash refuse the save.
    /// </summary>
    public string hash = string.Empty;
    public string SaveVersion;
    public string AppVersion;
    public string user_guid;
    /// <summary>
    /// Both times are stored as UTC FILETIME tick counts (100 ns units since 1601), written as
    /// strings.
    /// </summary>
    public string lastSaveTime;
    public string firstLaunch;
    public bool updateRequired;

    public double totalPicks;
    public double currentPicks;
    public double truePicks;
    public double pendingPicks;
    public double totalBlocks;
    public double picksPS;
    public double totalBlocksBroken;
    public int chestsOpened;
    public int glassPicksBroken;
    public int onFireCount;
    public int creepersExploded;
    public int tumbleweedKilled;
    public int starfishKilled;
    public int guardianKilled;
    public int asteroidKilled;
    public int timeTravelCount;

    public bool audioEnabled;
    public bool vibrate;
    public bool vibrateCreepEnabled;
    public bool chestNotifEnabled;
    public int gfxQualitySetting;
    /// <summary>
    /// Null when GUIUtil.fontSizes is null; IsBlank treats null as blank, so it then adds nothing
    /// to the hash.
    /// </summary>
    public int[] fontSizes;

    public double currentSMChestCost;
    public string currentSMChestCostText;
    public bool IsChestPending;

    public int rateDismissCount;
    public bool rateDisabled;
    public int lastRatePopUpDayOfTheYear;
    /// <summary>
    /// Enums are written by name in the XML and in the hash text, so renaming a member changes both
    /// for saves that hold it.
    /// </summary>
    public Struts.RatePopUp ratePopupStatus;

    public float FuelMultiplier;
    public float LighterMultiplier;
    public int BlockDoublerLevel;
    /// <summary>
    /// Not separate state: the snapshot derives it from BlockDoublerLevel being above 0.
    /// </summary>
    public bool blockDoublerEnabled;
    public bool magicCrumbs;

    public int lastAdDayOfTheYear;
    public int lastShareDayOfTheYear;

    public int randPPSitem;
    public int randBlockPPSitemIndex;
    public int randPPSitemCost;

    public bool achievementAuth;
    public bool achievementPopup;
    public bool gamingPlatformLinked;
    public bool facebookLinked;
    public bool CloudPopupReply;

    public float onFireCoolDown;

    public int iAPsPurchased;
    public int totalRunicEarned;
    public bool validatedIAPpurchased;
    public bool runicSaleOffered;
    public bool runicSaleEnabled;

    public bool pushNotifPermRequested;
    public int pushNotifPermPromptChestsRemaining;
    public bool ampCodesPromptShown;
    public string specialEventList;

    public int prestigeLevel;
    public int runicDust;
    /// <summary>
    /// Kept next to runicDust; both come from RunicDust.GetRunicAndHash.
    /// </summary>
    public string runicHash;

    public int potionLevel;
    public int potionCoolDown;
    public int enchantLevel;
    public int enchantCoolDown;
    public int tntLevel;
    public int tntCoolDown;
    public int drillLevel;
    public int drillCoolDown;
    public int drillUsageCounter;
    public float critHitPotionCounter;

    public Pickaxe activePickaxe;
    public Struts.Biomes activeBiome;

    public bool[] biomesUnlocked;
    public int[] activeBlockInventory;
    public int[] totalBlockInventory;
    public bool[] pickAxesUnlocked;
    public int[] pickaxeLevels;
    public int[] ppsEquipmentLevels;
    public int[] ppsCompanionLevels;
    public int[] seasonalItemLevels;
    public bool[] chestTreasures;
    public bool[] seasonalTreasures;
    public int[] biomeItems;
    public bool[] achievementsEarned;
    public bool[] GachievementsEarned;
    public bool[] tutorialStates;

    //fields of saves older than v2, read only by the migration in GameData
    public int[] ppsItemLevels;
    /// <summary>
    /// A new snapshot leaves these null, so they are blank and add nothing to its hash.
    /// </summary>
    public int[] ppsUnlocksLevels;
    public bool[] upgradeItemsUnlocked;

    /// <summary>
    /// For the XmlSerializer: what a save from an older version lacks stays blank (newParametersMigration fills the arrays)
    /// </summary>
    public EncryptPrefs()
    {
        // Each array gets one slot per enum member; the block inventories get one slot more than
        // BlockIndex has names. Elements missing from an old file leave these all-zero arrays,
        // which are blank and so keep that file's hash. An element present in the file replaces
        // the array with the file's contents and length.
        biomesUnlocked = new bool[Enum.GetNames(typeof(Struts.Biomes)).Length];
        activeBlockInventory = new int[Enum.GetNames(typeof(BlockIndex)).Length + 1];
        totalBlockInventory = new int[Enum.GetNames(typeof(BlockIndex)).Length + 1];
        pickAxesUnlocked = new bool[Enum.GetNames(typeof(Pickaxe)).Length];
        pickaxeLevels = new int[Enum.GetNames(typeof(Pickaxe)).Length];
        ppsEquipmentLevels = new int[Enum.GetNames(typeof(Struts.PPSEquipment)).Length];
        ppsCompanionLevels = new int[Enum.GetNames(typeof(Struts.PPSCompanion)).Length];
        seasonalItemLevels = new int[Enum.GetNames(typeof(Struts.SeasonalItem)).Length];
        chestTreasures = new bool[Enum.GetNames(typeof(Struts.ChestTreasure)).Length];
        seasonalTreasures = new bool[Enum.GetNames(typeof(Struts.SeasonalTreasure)).Length];
        biomeItems = new int[Enum.GetNames(typeof(Struts.BiomeItem)).Length];
        achievementsEarned = new bool[Enum.GetNames(typeof(Achievements.AcIds)).Length];
        GachievementsEarned = new bool[Enum.GetNames(typeof(Achievements.AcIds)).Length];
        tutorialStates = new bool[Enum.GetNames(typeof(Struts.TutorialType)).Length];
        specialEventList = string.Empty;
    }

    /// <summary>
    /// Snapshot of the running game
    /// </summary>
    public EncryptPrefs(bool fromGameData)
    {
        if (!fromGameData)
        {
            // With false, the instance keeps its field defaults and an empty hash, so checkHash
            // rejects it.
            return;
        }

        SaveVersion = GameData.SAVEVERSION;
        AppVersion = Application.version;
        user_guid = GameData.userID;
        lastSaveTime = GameData.lastSaveTime.ToFileTimeUtc().ToString();
        firstLaunch = GameData.firstLaunchDate.ToFileTimeUtc().ToString();
        updateRequired = GameData.updateRequired;

        totalPicks = GameData.totalPicks;
        currentPicks = GameData.currentPicks;
        truePicks = GameData.truePicks;
        pendingPicks = GameData.pendingPicks;
        totalBlocks = GameData.totalBlocks;
        picksPS = GameData.picksPS;
        totalBlocksBroken = GameData.totalBlocksBroken;
        chestsOpened = GameData.chestsOpened;
        glassPicksBroken = GameData.glassPicksBroken;
        onFireCount = GameData.onFireCount;
        creepersExploded = GameData.creepersExploded;
        tumbleweedKilled = GameData.tumbleweedKilled;
        starfishKilled = GameData.starfishKilled;
        guardianKilled = GameData.guardianKilled;
        asteroidKilled = GameData.asteroidKilled;
        timeTravelCount = GameData.timeTravelCount;

        audioEnabled = GameData.audioEnabled;
        vibrate = GameData.vibrateEnabled;
        vibrateCreepEnabled = GameData.vibrateCreepEnabled;
        chestNotifEnabled = GameData.chestNotifEnabled;
        gfxQualitySetting = GameData.gfxQualitySetting;
        // A null font-size list is stored as null.
        fontSizes = GUIUtil.fontSizes != null ? GUIUtil.fontSizes.ToArray() : null;

        currentSMChestCost = GameData.currentSMChestCost;
        currentSMChestCostText = GameData.currentSMChestCostText;
        IsChestPending = GameData.IsChestPending;

        rateDismissCount = GameData.rateDismissCount;
        rateDisabled = GameData.rateDisabled;
        lastRatePopUpDayOfTheYear = GameData.ratePopUpDayOfYear;
        ratePopupStatus = GameData.RateStatus;

        FuelMultiplier = GameData.FuelMultiplier;
        LighterMultiplier = GameData.LighterMultiplier;
        BlockDoublerLevel = GameData.BlockDoublerLevel;
        blockDoublerEnabled = GameData.BlockDoublerLevel > 0;
        magicCrumbs = GameData.magicCrumbs;

        lastAdDayOfTheYear = GameData.lastAdDayOfTheYear;
        lastShareDayOfTheYear = GameData.lastShareDayOfTheYear;

        randPPSitem = GameData.randPPSitem;
        randBlockPPSitemIndex = GameData.randBlockPPSitemIndex;
        randPPSitemCost = GameData.randPPSitemCost;

        achievementAuth = GameData.UserAchievementAuth;
        achievementPopup = GameData.AchievementPopUpReply;
        gamingPlatformLinked = GameData.gamingPlatformLinked;
        facebookLinked = GameData.facebookLinked;
        CloudPopupReply = GameData.CloudPopupReply;

        onFireCoolDown = GameData.cooldownSecondsRemain;

        iAPsPurchased = GameData.iAPsPurchased;
        totalRunicEarned = GameData.totalRunicEarned;
        validatedIAPpurchased = GameData.validatedIAPpurchased;
        runicSaleOffered = GameData.runicSaleOffered;
        runicSaleEnabled = GameData.runicSaleEnabled;

        pushNotifPermRequested = GameData.pushNotifPermRequested;
        pushNotifPermPromptChestsRemaining = GameData.pushNotifPermPromptChestsRemaining;
        ampCodesPromptShown = GameData.ampCodesPromptShown;
        specialEventList = GameData.specialEventList;

        prestigeLevel = PrestigeController.Level;
        // Both out parameters are filled by RunicDust.
        RunicDust.GetRunicAndHash(out runicDust, out runicHash);

        potionLevel = PlayerController.Potion.Level;
        potionCoolDown = PlayerController.Potion.CoolDown;
        enchantLevel = PlayerController.EnchantSpell.Level;
        enchantCoolDown = PlayerController.EnchantSpell.CoolDown;
        tntLevel = PlayerController.TNT.Level;
        tntCoolDown = PlayerController.TNT.CoolDown;
        drillLevel = PlayerController.Drill.Level;
        drillCoolDown = PlayerController.Drill.CoolDown;
        drillUsageCounter = GameData.AbilityDrillUsageCounter;
        critHitPotionCounter = GameData.AbilityPotionCritHitCounter;

        activePickaxe = PickaxeController.activePickaxe;
        activeBiome = GameData.currentBiome.biomeLocation;

        // Clone gives each value-type array its own copy, so the game changing its arrays later
        // does not alter this snapshot.
        biomesUnlocked = (bool[])GameData.biomesUnlocked.Clone();
        activeBlockInventory = (int[])GameData.activeBlockInventory.Clone();
        totalBlockInventory = (int[])GameData.totalBlockInventory.Clone();
        pickAxesUnlocked = (bool[])GameData.pickaxesUnlocked.Clone();
        pickaxeLevels = (int[])GameData.pickaxeLevels.Clone();
        ppsEquipmentLevels = (int[])GameData.ppsEquipmentLevels.Clone();
        ppsCompanionLevels = (int[])GameData.ppsCompanionLevels.Clone();
        seasonalItemLevels = (int[])GameData.seasonalItemLevels.Clone();
        chestTreasures = (bool[])GameData.chestTreasures.Clone();
        seasonalTreasures = (bool[])GameData.seasonalTreasures.Clone();
        biomeItems = (int[])GameData.biomeItems.Clone();
        achievementsEarned = (bool[])GameData.achievementsEarned.Clone();
        GachievementsEarned = (bool[])GameData.GachievementsEarned.Clone();
        tutorialStates = (bool[])GameData.tutorialStates.Clone();

        // The hash must be computed last. A field assigned after this line would make the saved
        // hash stop matching.
        hash = ComputeHash(this);
    }

    /// <summary>
    /// Writes this snapshot as a new file pc-(time).xml; GameLogic.purgeOldSaves keeps the newest ones
    /// </summary>
    public void SaveToDisk()
    {
        // Does nothing if the folder already exists.
        Directory.CreateDirectory(GameData.StoragePath);
        // Each save writes a new file named by the current UTC FILETIME; older files are left in
        // place.
        string path = Path.Combine(GameData.StoragePath, "pc-" + DateTime.UtcNow.ToFileTimeUtc().ToString() + ".xml");
        File.WriteAllBytes(path, ToBytes());
    }

    /// <summary>
    /// Newest save file that passes the hash check; with none, the untouched game as a new save
    /// </summary>
    public static EncryptPrefs LoadFromDisk(out Struts.ErrorCode error)
    {
        error = Struts.ErrorCode.S_OK;
        // A missing folder means no files, which leads to a fresh snapshot below.
        FileInfo[] files = Directory.Exists(GameData.StoragePath) ? new DirectoryInfo(GameData.StoragePath).GetFiles("pc*") : new FileInfo[0];
        // Newest write time is tried first. Ties are broken by name, descending and ordinal. The
        // "pc*" pattern also matches files that are not saves; these fail to load and are passed
        // over.
        foreach (FileInfo file in files.OrderByDescending(f => f.LastWriteTimeUtc).ThenByDescending(f => f.Name, StringComparer.Ordinal))
        {
            // A damaged or altered newer file falls back to the next older one.
            EncryptPrefs prefs = LoadSingleFileFromDisk(file.FullName);
            if (prefs != null)
            {
                return prefs;
            }
        }
        // Built from GameData as it stands at this call, with its own valid hash.
        return new EncryptPrefs(true);
    }

    public static EncryptPrefs LoadSingleFileFromDisk(string path)
    {
        try
        {
            // Read errors and parse errors end in the catch below, which returns null.
            EncryptPrefs prefs = CreateFromBytes(File.ReadAllBytes(path));
            if (prefs == null)
            {
                Debug.LogWarning("Save file refused (hash check failed): " + path);
            }
            return prefs;
        }
        catch (Exception e)
        {
            Debug.LogWarning("Save file refused (" + e.Message + "): " + path);
            return null;
        }
    }

    /// <summary>
    /// A save from its file bytes (local or cloud); null when it cannot be read or fails the hash check
    /// </summary>
    public static EncryptPrefs CreateFromBytes(byte[] bytes)
    {
        // Null or empty input returns null without logging a hash failure.
        if (bytes == null || bytes.Length == 0)
        {
            return null;
        }
        try
        {
            EncryptPrefs prefs;
            using (MemoryStream ms = new MemoryStream(bytes))
            {
                // XML that does not match this type throws and ends in the catch, so a broken file
                // is not logged as a hash failure.
                prefs = serializer.Deserialize(ms) as EncryptPrefs;
            }
            // Any change to a hashed field, or a missing hash, rejects the whole save.
            if (!checkHash(prefs))
            {
                AppEventsLogger.LogHashFailure("save-file");
                return null;
            }
            return prefs;
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// The running game as save file bytes (for the cloud); null until a save has loaded
    /// </summary>
    public static byte[] GetSaveFileInBytes()
    {
        if (!GameData.loadSucceeded)
        {
            return null;
        }
        // A fresh snapshot carries a newly computed hash, so these bytes pass CreateFromBytes.
        return new EncryptPrefs(true).ToBytes();
    }

    public static bool checkHash(EncryptPrefs prefs)
    {
        // The comparison is exact. ComputeHash writes lowercase hex, so the same digest in
        // uppercase fails.
        return prefs != null && !string.IsNullOrEmpty(prefs.hash) && prefs.hash == ComputeHash(prefs);
    }

    public static bool IsOlderThenV2(string version)
    {
        double v;
        // Read with invariant culture: "1.9" is older, "2.0" and "2.1" are not. A null or
        // unparsable version counts as older.
        if (!double.TryParse(version, NumberStyles.Float, CultureInfo.InvariantCulture, out v))
        {
            return true;
        }
        return v < 2.0;
    }

    /// <summary>
    /// Time since the first launch
    /// </summary>
    public static TimeSpan GetTotalPlayTime()
    {
        TimeSpan span = UnbiasedTime.Instance.UtcNow() - GameData.firstLaunchDate;
        // If the clock reads earlier than the first launch, the span is clamped to zero instead of
        // going negative.
        return span.Ticks > 0 ? span : TimeSpan.Zero;
    }

    private byte[] ToBytes()
    {
        using (MemoryStream ms = new MemoryStream())
        {
            serializer.Serialize(ms, this);
            return ms.ToArray();
        }
    }

    /// <summary>
    /// SHA-256 of every field but the hash (name=value, by name; fields at their blank value are left out, so a save
    /// written before a field existed keeps its hash), plus the salt
    /// </summary>
    private static string ComputeHash(EncryptPrefs prefs)
    {
        StringBuilder text = new StringBuilder();
        // Sorting by name with ordinal comparison makes the text independent of the order
        // reflection returns fields in. Uppercase names sort first, so "GachievementsEarned" comes
        // before "achievementAuth".
        foreach (FieldInfo field in typeof(EncryptPrefs).GetFields(BindingFlags.Public | BindingFlags.Instance).OrderBy(f => f.Name, StringComparer.Ordinal))
        {
            object value = field.GetValue(prefs);
            // Blank values are skipped. chestsOpened = 0 adds nothing, while chestsOpened = 3 adds
            // "chestsOpened=3;".
            if (field.Name != "hash" && !IsBlank(value))
            {
                text.Append(field.Name).Append('=').Append(Format(value)).Append(';');
            }
        }

        byte[] digest;
        using (SHA256 sha = SHA256.Create())
        {
            // The digest covers the UTF-8 bytes of the field text followed by the salt.
            digest = sha.ComputeHash(Encoding.UTF8.GetBytes(text.ToString() + SALT));
        }
        StringBuilder hex = new StringBuilder(digest.Length * 2);
        for (int i = 0; i < digest.Length; i++)
        {
            // Each of the 32 digest bytes becomes two lowercase hex digits, giving 64 characters.
            hex.Append(digest[i].ToString("x2"));
        }
        return hex.ToString();
    }

    private static bool IsBlank(object value)
    {
        if (value == null || value is string)
        {
            // A null of any field type reaches this branch, and IsNullOrEmpty(null) is true, so
            // null always counts as blank.
            return string.IsNullOrEmpty((string)value);
        }
        if (value is Array)
        {
            // An array is blank when every element is blank, and an empty array is blank too. A
            // null array and new bool[3] therefore hash the same.
            return ((Array)value).Cast<object>().All(IsBlank);
        }
        // Value types are compared with their default: 0, 0.0, false, or the enum member whose
        // value is 0.
        return value.Equals(Activator.CreateInstance(value.GetType()));
    }

    private static string Format(object value)
    {
        if (value is Array)
        {
            // Array elements are formatted in turn and joined by commas: { true, false } gives
            // "True,False".
            return string.Join(",", ((Array)value).Cast<object>().Select(Format).ToArray());
        }
        // Invariant culture keeps the decimal point as '.' on every system locale, so the hash
        // does not depend on the device's language.
        return Convert.ToString(value, CultureInfo.InvariantCulture);
    }
}

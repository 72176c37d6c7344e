/*
 * Gathers the game's enums, the fixed strength tables keyed by them, the lists of seasonal chest
 * contents, and the in-app purchase lookups. Several enums serve elsewhere as array indexes or
 * save positions, so reordering their members changes meaning. The mutable seasonal lists hold the
 * pool for the current season and are refilled by populateSeasonalItemAvailability. The IAP region
 * maps each purchase to its reward, price and store ids in both directions, and it swaps in market
 * price strings once UpdateCurrencyData supplies them. GetEnumDescription lets display code show
 * [Description] text in place of member names.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

// The game's shared enums, item tables and store helpers.
public static class Struts
{
    /// <summary>
    /// The only member is the success value.
    /// </summary>
    public enum ErrorCode { S_OK }

    // Order matters: indexes GameData.biomesUnlocked; ability i unlocks with biome i + 1.
    public enum Biomes
    {
        /// <summary>
        /// Plain is 0, the lowest value, which is why Inventory's up-to-biome lists start from it.
        /// Inserting a biome shifts the value of every later one, and with it Inventory's
        /// conversion steps.
        /// </summary>
        Plain,
        Desert,
        /// <summary>
        /// Shown as "Tundra" through GetEnumDescription, while code keeps using the name Snow.
        /// </summary>
        [Description("Tundra")] Snow,
        Cave,
        Nether,
        Mesa,
        Jungle,
        Ocean,
        Moon
    }

    /// <summary>
    /// PlayerController passes None when it spends runic on an ability upgrade.
    /// </summary>
    public enum ItemType { None, Pickaxe, Equipment, Companion, SeasonalItem, SeasonalTreasure, Treasure, BiomeSpecific, BiomeUnlock, Chest, Special, StorePowerup }

    /// <summary>
    /// The members are lower-case, so ToString returns lower-case names.
    /// </summary>
    public enum ChestSize { none, small, smallgift, big }

    public enum Chest_state { None, smallChestBuyClicked, smallChestGifted, bigChestBuy, EnableChest, StartAnimation, OpenChest, ChestClose, DisableChest }

    public enum TutorialType { General, Chest, ChestCost, PPS, PickaxeUnlock, Carrot, Biome, AbilityUpgrade, PickaxeUpgrade, PrestigeInfo }

    /// <summary>
    /// None means no season: populateSeasonalItemAvailability then leaves both available lists
    /// empty.
    /// </summary>
    public enum SpecialEvent { None, Harvest, Winter }

    /// <summary>
    /// Every member needs an entry in iapRunic, iapCents and iapSoomlaIds, because
    /// RunicRewardForIAP, CostIntForIAP and SoomlaIDforIAP index them directly and throw
    /// KeyNotFoundException for a missing key. The descriptions are display names.
    /// </summary>
    public enum IAP
    {
        [Description("Pouch of Runic")] RunicSmall,
        [Description("Bag of Runic")] RunicMed,
        [Description("Chest of Runic")] RunicLarge,
        [Description("Vault of Runic")] RunicXLarge
    }

    /// <summary>
    /// These values are found only through checkForDeprecatedIAPfromSoomlaID, by their store ids.
    /// </summary>
    public enum deprecatedIAP { BlockDoubler, BonePickaxe, BWPickaxe, ChestPickaxe, CookiePickaxe, TorchPickaxe }

    public enum StorePowerups { [Description("Instant Creep")] InstantCreep, [Description("Instant Fire")] InstantFire }

    public enum RatePopUp { NotNow, ShowTitle, HasRated, RateDisabled, NotYetEligible }

    // Armour below PPSArmorWeaponSplit, weapons from it (PPSGear prices and damage tables are indexed by these).
    public const int PPSArmorWeaponSplit = 4;
    /// <summary>
    /// Adding an armour piece before Axe also means raising PPSArmorWeaponSplit, or Axe would be
    /// classed as armour.
    /// </summary>
    public enum PPSEquipment { Chestpiece, Helmet, Shirt, Boots, Axe, Bow, Sword, Mace }

    /// <summary>
    /// Each companion's PPS strength comes from getPPSCompanionStrength.
    /// </summary>
    public enum PPSCompanion { Wolf, Ocelot, Pig, Chicken, Cow, Sheep, Horse, Rabbit }

    public enum SeasonalItem
    {
        [Description("Pumpkin Patch")] Pumpkin,
        Cornucopia,
        Snowflake
    }

    public enum SeasonalTreasure
    {
        [Description("Jack O' Lantern")] Jack,
        [Description("Ice Crystal")] IceCrystal,
        [Description("Snowflake Scroll")] SnowflakeScroll,
        [Description("Magic Crumbs")] MagicCrumbs,
        [Description("Arame's Wand")] AramesWand,
        [Description("Pumpkin Pie")] PumpkinPie,
        [Description("Corpse Head")] CorpseHead,
        [Description("Hay Head")] HayHead,
        [Description("Santa Hat")] SantaHat,
        [Description("Santa Hat Hunt")] SantaHatActive,
        /// <summary>
        /// SantaHatActive has strength 0 and appears in no season list.
        /// </summary>
        [Description("Snow Golem")] SnowGolem
    }

    // The first nine keep the order of the old upgradeItemsUnlocked save array (GameData migration copies 0-8).
    public enum ChestTreasure
    {
        Saddle,
        Compass,
        Clock,
        [Description("Name Tag")] NameTag,
        Map,
        Cake,
        [Description("Enchanted Book")] EnchantedBook,
        [Description("Golden Apple")] GoldenApple,
        /// <summary>
        /// GoldenApple and TNT, the last two, are also listed in ChestTreasureRares.
        /// </summary>
        TNT
    }

    public enum SpecialItem
    {
        Fuel,
        Lighter,
        [Description("Block Doubler")] BlockDoubler,
        [Description("Boss Costume")] BossCostumeHalloween
    }

    // Order of PPSBiomeItems' tables; 0 (CarrotOnStick) collects picks in the background, 38 (AsteroidKey) is the secret item.
    public enum BiomeItem
    {
        [Description("Carrot on a Stick")] CarrotOnStick,
        [Description("Clay Pot")] ClayPot,
        Paper,
        [Description("Pumpkin Spice")] PumpkinSpice,
        [Description("Water Canteen")] WaterCanteen,
        [Description("Head Scarf")] HeadScarf,
        Binoculars,
        [Description("Cactus Shield")] CactusShield,
        [Description("Winter Gloves")] WinterGloves,
        Snowball,
        [Description("Ice Sculpture")] IceSculpture,
        [Description("Snow Cone")] SnowCone,
        [Description("Mining Lamp")] MiningLamp,
        [Description("Sifting Pan")] SiftingPan,
        [Description("Iron Bucket")] IronBucket,
        [Description("Gold Clock")] GoldClock,
        [Description("Obsidian Amulet")] ObsidianAmulet,
        [Description("Nether Wart")] NetherWart,
        [Description("Nether Star")] NetherStar,
        [Description("Blaze Rod")] BlazeRod,
        [Description("Ancient Map")] AncientMap,
        Lead,
        [Description("Topaz Idol")] TopazIdol,
        [Description("Hardened Clay Bowl")] HardenedClayBowl,
        [Description("Jungle Spear")] JungleSpear,
        [Description("Orchid Flower")] OrchidFlower,
        [Description("Dandelion Flower")] DandelionFlower,
        Coffee,
        [Description("Dino Egg")] DinoEgg,
        [Description("Diving Helmet")] DivingHelmet,
        Seashell,
        [Description("Magic Conch")] MagicConch,
        Harpoon,
        Starfish,
        [Description("Space Helmet")] SpaceHelmet,
        [Description("Golden Record")] GoldenRecord,
        [Description("Tin Foil Hat")] TinFoilHat,
        [Description("Alien Egg")] AlienEgg,
        [Description("Asteroid Key")] AsteroidKey
    }

    // Event codes of the title data's event list (GameData.SetActiveEvent) that start a season.
    public static readonly List<string> SEASON_LIST = new List<string> { "harvest", "winter" };

    /// <summary>
    /// populateSeasonalItemAvailability copies these per-season tables into the available lists and
    /// leaves the tables themselves unchanged.
    /// </summary>
    public static List<SeasonalItem> SeasonHarvest_Items = new List<SeasonalItem> { SeasonalItem.Pumpkin, SeasonalItem.Cornucopia };
    public static List<SeasonalItem> SeasonWinter_Items = new List<SeasonalItem> { SeasonalItem.Snowflake };
    public static List<SeasonalTreasure> SeasonHarvest_Treasures = new List<SeasonalTreasure> {
        SeasonalTreasure.Jack, SeasonalTreasure.PumpkinPie, SeasonalTreasure.CorpseHead, SeasonalTreasure.HayHead };
    public static List<SeasonalTreasure> SeasonWinter_Treasures = new List<SeasonalTreasure> {
        SeasonalTreasure.IceCrystal, SeasonalTreasure.SnowflakeScroll, SeasonalTreasure.MagicCrumbs, SeasonalTreasure.AramesWand,
        SeasonalTreasure.SantaHat, SeasonalTreasure.SnowGolem };

    // What the active season lets chests give (populateSeasonalItemAvailability) and what chests never give.
    public static List<SeasonalItem> SeasonalItem_availableList = new List<SeasonalItem>();
    public static List<SeasonalTreasure> SeasonalTreasure_availableList = new List<SeasonalTreasure>();
    /// <summary>
    /// Cornucopia is marked unstackable and is also in SeasonalItem_ChestBlacklist.
    /// </summary>
    public static List<SeasonalItem> SeasonalItem_unstackables = new List<SeasonalItem> { SeasonalItem.Cornucopia };
    /// <summary>
    /// Starts empty, so no seasonal item is barred from small chests in particular.
    /// </summary>
    public static List<SeasonalItem> SeasonalItem_smChestBlacklist = new List<SeasonalItem>();
    public static List<SeasonalItem> SeasonalItem_ChestBlacklist = new List<SeasonalItem> { SeasonalItem.Cornucopia };
    /// <summary>
    /// SantaHatActive is blacklisted here as well as being missing from both season treasure lists.
    /// </summary>
    public static List<SeasonalTreasure> SeasonalTreasure_ChestBlacklist = new List<SeasonalTreasure> {
        SeasonalTreasure.PumpkinPie, SeasonalTreasure.SnowGolem, SeasonalTreasure.MagicCrumbs, SeasonalTreasure.SantaHat, SeasonalTreasure.SantaHatActive };
    public static List<ChestTreasure> ChestTreasureRares = new List<ChestTreasure> { ChestTreasure.GoldenApple, ChestTreasure.TNT };

    public static void populateSeasonalItemAvailability(SpecialEvent season)
    {
        // Both lists are cleared first, so switching seasons keeps nothing from the previous one,
        // and None leaves them empty.
        SeasonalItem_availableList.Clear();
        SeasonalTreasure_availableList.Clear();
        if (season == SpecialEvent.Harvest)
        {
            // Harvest adds Pumpkin and Cornucopia, plus four treasures.
            SeasonalItem_availableList.AddRange(SeasonHarvest_Items);
            SeasonalTreasure_availableList.AddRange(SeasonHarvest_Treasures);
        }
        else if (season == SpecialEvent.Winter)
        {
            // Winter adds Snowflake, plus six treasures.
            SeasonalItem_availableList.AddRange(SeasonWinter_Items);
            SeasonalTreasure_availableList.AddRange(SeasonWinter_Treasures);
        }
    }

    // Fractions of PPS added while a treasure is owned.
    public static double getTreasureStrength(ChestTreasure treasure)
    {
        // Every ChestTreasure member has its own case; default returns 0 only for a value cast
        // from outside the enum.
        switch (treasure)
        {
            case ChestTreasure.Saddle: return 0.05;
            case ChestTreasure.Compass: return 0.05;
            case ChestTreasure.Clock: return 0.05;
            case ChestTreasure.NameTag: return 0.05;
            case ChestTreasure.Map: return 0.1;
            case ChestTreasure.Cake: return 0.1;
            case ChestTreasure.EnchantedBook: return 0.15;
            case ChestTreasure.GoldenApple: return 0.25;
            case ChestTreasure.TNT: return 0.25;
            default: return 0;
        }
    }

    public static double getSeasonalTreasureStrength(SeasonalTreasure treasure)
    {
        switch (treasure)
        {
            // Needs its own case because otherwise the default would give it 0.05.
            case SeasonalTreasure.SantaHatActive: return 0;
            case SeasonalTreasure.PumpkinPie:
            case SeasonalTreasure.SnowGolem:
            case SeasonalTreasure.SantaHat:
            case SeasonalTreasure.AramesWand: return 0.1;
            // The default covers Jack, IceCrystal, SnowflakeScroll, MagicCrumbs, CorpseHead and
            // HayHead.
            default: return 0.05;
        }
    }

    // PPS per level.
    public static double getSeasonalItemStrength(SeasonalItem item)
    {
        switch (item)
        {
            case SeasonalItem.Pumpkin: return 50;
            // Cornucopia is the strongest, at 500 per level against 50 for Pumpkin.
            case SeasonalItem.Cornucopia: return 500;
            case SeasonalItem.Snowflake: return 75;
            default: return 0;
        }
    }

    public static double getPPSCompanionStrength(PPSCompanion companion)
    {
        switch (companion)
        {
            // A value outside the eight members falls to the default of 0.
            case PPSCompanion.Wolf: return 25;
            case PPSCompanion.Ocelot: return 40;
            case PPSCompanion.Pig: return 10;
            case PPSCompanion.Chicken: return 5;
            case PPSCompanion.Cow: return 15;
            case PPSCompanion.Sheep: return 15;
            case PPSCompanion.Horse: return 30;
            case PPSCompanion.Rabbit: return 20;
            default: return 0;
        }
    }

    // Runic dust given per block when the inventory is converted on prestige (every inventory block has a rate).
    public static readonly Dictionary<BlockIndex, double> blockConversionRate = Inventory.BuildConversionRates();

    #region IAP
    // Store data: runic reward, price in US cents, market product id and Soomla item id (agree with pStoreAssets).
    private static readonly Dictionary<IAP, int> iapRunic = new Dictionary<IAP, int> {
        { IAP.RunicSmall, 300 }, { IAP.RunicMed, 1000 }, { IAP.RunicLarge, 2500 }, { IAP.RunicXLarge, 7000 } };
    /// <summary>
    /// Prices in US cents, so 299 stands for $2.99. CostStringForIAP formats them only until a
    /// market string arrives.
    /// </summary>
    private static readonly Dictionary<IAP, int> iapCents = new Dictionary<IAP, int> {
        { IAP.RunicSmall, 299 }, { IAP.RunicMed, 899 }, { IAP.RunicLarge, 1999 }, { IAP.RunicXLarge, 4999 } };
    /// <summary>
    /// Each product id is read from Soomla.Store.pStoreAssets, and IAPforProductID searches these
    /// values.
    /// </summary>
    private static readonly Dictionary<IAP, string> iapProductIds = new Dictionary<IAP, string> {
        { IAP.RunicSmall, Soomla.Store.pStoreAssets.RUNIC_SMALL_PRODUCT_ID }, { IAP.RunicMed, Soomla.Store.pStoreAssets.RUNIC_MED_PRODUCT_ID },
        { IAP.RunicLarge, Soomla.Store.pStoreAssets.RUNIC_LARGE_PRODUCT_ID }, { IAP.RunicXLarge, Soomla.Store.pStoreAssets.RUNIC_XLARGE_PRODUCT_ID } };
    /// <summary>
    /// IAPforSoomlaID searches these values, and SoomlaIDforIAP reads them.
    /// </summary>
    private static readonly Dictionary<IAP, string> iapSoomlaIds = new Dictionary<IAP, string> {
        { IAP.RunicSmall, "runic_small" }, { IAP.RunicMed, "runic_med" }, { IAP.RunicLarge, "runic_large" }, { IAP.RunicXLarge, "runic_xlarge" } };
    /// <summary>
    /// Store ids of retired products, keyed by id so one lookup finds them.
    /// </summary>
    private static readonly Dictionary<string, deprecatedIAP> deprecatedSoomlaIds = new Dictionary<string, deprecatedIAP> {
        { "block_doubler", deprecatedIAP.BlockDoubler }, { "bonepickaxe", deprecatedIAP.BonePickaxe }, { "bwpickaxe", deprecatedIAP.BWPickaxe },
        { "chestpickaxe", deprecatedIAP.ChestPickaxe }, { "cookiepickaxe", deprecatedIAP.CookiePickaxe }, { "torchpickaxe", deprecatedIAP.TorchPickaxe } };
    // Local price strings reported by the market (UpdateCurrencyData); US dollars until then.
    private static readonly Dictionary<IAP, string> iapPriceStrings = new Dictionary<IAP, string>();

    public static int RunicRewardForIAP(IAP iap)
    {
        return iapRunic[iap];
    }

    public static int CostIntForIAP(IAP iap)
    {
        return iapCents[iap];
    }

    public static string CostStringForIAP(IAP iap)
    {
        string price;
        // Once the market has reported a price string for this IAP, that string is returned as is.
        if (iapPriceStrings.TryGetValue(iap, out price))
            return price;
        int cents = iapCents[iap];
        // Fallback: whole dollars, then cents padded to two digits. 4999 gives "$49.99", and 905
        // would give "$9.05".
        return "$" + (cents / 100) + "." + (cents % 100).ToString("00");
    }

    public static void UpdateCurrencyData(IAP iap, string marketPriceAndCurrency)
    {
        // A null or empty value is ignored, so the earlier string or the dollar fallback stays in
        // use.
        if (!string.IsNullOrEmpty(marketPriceAndCurrency))
            iapPriceStrings[iap] = marketPriceAndCurrency;
    }

    public static string SoomlaIDforIAP(IAP iap)
    {
        return iapSoomlaIds[iap];
    }

    /// <summary>
    /// Linear search over the product ids. The nullable return lets callers tell "not one of ours"
    /// (null) from any IAP value.
    /// </summary>
    public static IAP? IAPforProductID(string productId)
    {
        foreach (KeyValuePair<IAP, string> kv in iapProductIds)
        {
            if (kv.Value == productId)
                return kv.Key;
        }
        return null;
    }

    public static bool IAPforSoomlaID(string soomlaId, out IAP iap)
    {
        foreach (KeyValuePair<IAP, string> kv in iapSoomlaIds)
        {
            if (kv.Value == soomlaId)
            {
                iap = kv.Key;
                return true;
            }
        }
        // An out parameter must be assigned, so RunicSmall is set on failure. Callers have to
        // check the bool before using it.
        iap = IAP.RunicSmall;
        return false;
    }

    public static bool checkForDeprecatedIAPfromSoomlaID(string soomlaId, out deprecatedIAP iap)
    {
        // null is replaced by an empty string because Dictionary.TryGetValue throws
        // ArgumentNullException on a null key. No listed id is empty, so null input gives false.
        return deprecatedSoomlaIds.TryGetValue(soomlaId ?? string.Empty, out iap);
    }
    #endregion

    public static List<int> GetEnumValues(Type enumType)
    {
        List<int> values = new List<int>();
        // Enum.GetValues returns values sorted by underlying value. For enums with no explicit
        // values, like those here, that is declaration order.
        foreach (object v in Enum.GetValues(enumType))
        {
            // Convert.ToInt32 throws OverflowException for an enum whose values exceed the int
            // range.
            values.Add(Convert.ToInt32(v));
        }
        return values;
    }

    // The [Description] of an enum value, else its name.
    public static string GetEnumDescription(this Enum value)
    {
        string name = value.ToString();
        // ToString gives a number or a comma list for an undefined or combined value. GetField
        // then returns null and that text is returned unchanged.
        FieldInfo field = value.GetType().GetField(name);
        if (field != null)
        {
            // Members without a [Description] get null here and fall through to their plain name.
            DescriptionAttribute attr = (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
            if (attr != null)
                return attr.Description;
        }
        return name;
    }
}

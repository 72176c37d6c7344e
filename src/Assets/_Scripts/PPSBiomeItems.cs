/*
 * Static tables keyed by biome item hold each item's per-level production strength, its price in
 * one block type, and the biome it belongs to. Availability combines these tables with saved game
 * state: the owned count in GameData.biomeItems, the prestige level and the unlocked biomes. A
 * purchase checks availability, spends currency, raises the owned count and then recomputes
 * production, so the count read by IsAvailable stays in step with what was paid.
 * GetIntIndexesForBiome groups item indexes by biome, and DataValidation pauses the editor when an
 * enum value is missing from a table.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using BiomeItem = Struts.BiomeItem;
using Biomes = Struts.Biomes;
using ItemType = Struts.ItemType;
using TutorialType = Struts.TutorialType;

public static class PPSBiomeItems
{
    /// <summary>
    /// Production per level of each item; GetPPSrateForItem multiplies this by the level, so
    /// CarrotOnStick at 0 adds nothing at any level. Every BiomeItem needs an entry here, or the
    /// lookup throws KeyNotFoundException.
    /// </summary>
    private static Dictionary<BiomeItem, int> itemStrengths = new Dictionary<BiomeItem, int>()
    {
        [BiomeItem.CarrotOnStick] = 0,
        [BiomeItem.ClayPot] = 20,
        [BiomeItem.Paper] = 5,
        [BiomeItem.PumpkinSpice] = 200,
        [BiomeItem.WaterCanteen] = 90,
        [BiomeItem.HeadScarf] = 45,
        [BiomeItem.Binoculars] = 250,
        [BiomeItem.CactusShield] = 65,
        [BiomeItem.WinterGloves] = 200,
        [BiomeItem.Snowball] = 95,
        [BiomeItem.IceSculpture] = 150,
        [BiomeItem.SnowCone] = 100,
        [BiomeItem.MiningLamp] = 400,
        [BiomeItem.SiftingPan] = 600,
        [BiomeItem.IronBucket] = 530,
        [BiomeItem.GoldClock] = 570,
        [BiomeItem.ObsidianAmulet] = 900,
        [BiomeItem.NetherWart] = 770,
        [BiomeItem.NetherStar] = 850,
        [BiomeItem.BlazeRod] = 800,
        [BiomeItem.AncientMap] = 1015,
        [BiomeItem.Lead] = 1000,
        [BiomeItem.TopazIdol] = 1200,
        [BiomeItem.HardenedClayBowl] = 1100,
        [BiomeItem.JungleSpear] = 760,
        [BiomeItem.OrchidFlower] = 1200,
        [BiomeItem.DandelionFlower] = 400,
        [BiomeItem.Coffee] = 500,
        [BiomeItem.DinoEgg] = 2300,
        [BiomeItem.DivingHelmet] = 2750,
        [BiomeItem.Seashell] = 2500,
        [BiomeItem.MagicConch] = 3800,
        [BiomeItem.Harpoon] = 2600,
        [BiomeItem.Starfish] = 2500,
        [BiomeItem.SpaceHelmet] = 5780,
        [BiomeItem.GoldenRecord] = 9800,
        [BiomeItem.TinFoilHat] = 6500,
        [BiomeItem.AlienEgg] = 11300,
        [BiomeItem.AsteroidKey] = 12000
    };

    /// <summary>
    /// Each item is priced in one block type, and GetCost returns the same entry on every call, so
    /// the price does not rise with the owned count: ClayPot costs 500 Clay for the first and for
    /// every later purchase.
    /// </summary>
    private static Dictionary<BiomeItem, Inventory.ItemCost> itemCosts = new Dictionary<BiomeItem, Inventory.ItemCost>()
    {
        [BiomeItem.CarrotOnStick] = new Inventory.ItemCost(BlockIndex.Wood, 10),
        [BiomeItem.ClayPot] = new Inventory.ItemCost(BlockIndex.Clay, 500),
        [BiomeItem.Paper] = new Inventory.ItemCost(BlockIndex.Wood, 250),
        [BiomeItem.PumpkinSpice] = new Inventory.ItemCost(BlockIndex.Pumpkin, 75),
        [BiomeItem.WaterCanteen] = new Inventory.ItemCost(BlockIndex.Sand, 1000),
        [BiomeItem.HeadScarf] = new Inventory.ItemCost(BlockIndex.Sand, 500),
        [BiomeItem.Binoculars] = new Inventory.ItemCost(BlockIndex.Glass, 50),
        [BiomeItem.CactusShield] = new Inventory.ItemCost(BlockIndex.Cactus, 750),
        [BiomeItem.WinterGloves] = new Inventory.ItemCost(BlockIndex.Ice, 1000),
        [BiomeItem.Snowball] = new Inventory.ItemCost(BlockIndex.Snow, 850),
        [BiomeItem.IceSculpture] = new Inventory.ItemCost(BlockIndex.Ice, 750),
        [BiomeItem.SnowCone] = new Inventory.ItemCost(BlockIndex.Snow, 1000),
        [BiomeItem.MiningLamp] = new Inventory.ItemCost(BlockIndex.Gold, 500),
        [BiomeItem.SiftingPan] = new Inventory.ItemCost(BlockIndex.Bedrock, 75),
        [BiomeItem.IronBucket] = new Inventory.ItemCost(BlockIndex.Iron, 1000),
        [BiomeItem.GoldClock] = new Inventory.ItemCost(BlockIndex.Redstone, 500),
        [BiomeItem.ObsidianAmulet] = new Inventory.ItemCost(BlockIndex.NetherQuartz, 650),
        [BiomeItem.NetherWart] = new Inventory.ItemCost(BlockIndex.Hellsand, 1750),
        [BiomeItem.NetherStar] = new Inventory.ItemCost(BlockIndex.Hellrock, 450),
        [BiomeItem.BlazeRod] = new Inventory.ItemCost(BlockIndex.GlowStone, 800),
        [BiomeItem.AncientMap] = new Inventory.ItemCost(BlockIndex.RedSand, 500),
        [BiomeItem.Lead] = new Inventory.ItemCost(BlockIndex.TumbleWeed, 250),
        [BiomeItem.TopazIdol] = new Inventory.ItemCost(BlockIndex.Topaz, 300),
        [BiomeItem.HardenedClayBowl] = new Inventory.ItemCost(BlockIndex.HardenedClay, 500),
        [BiomeItem.JungleSpear] = new Inventory.ItemCost(BlockIndex.JungleLog, 2500),
        [BiomeItem.OrchidFlower] = new Inventory.ItemCost(BlockIndex.OrchidSeeds, 2500),
        [BiomeItem.DandelionFlower] = new Inventory.ItemCost(BlockIndex.DandelionSeeds, 2500),
        [BiomeItem.Coffee] = new Inventory.ItemCost(BlockIndex.CoffeeBeans, 2500),
        [BiomeItem.DinoEgg] = new Inventory.ItemCost(BlockIndex.Podzol, 10000),
        [BiomeItem.DivingHelmet] = new Inventory.ItemCost(BlockIndex.Prismarine, 500),
        [BiomeItem.Seashell] = new Inventory.ItemCost(BlockIndex.LiveRock, 1000),
        [BiomeItem.MagicConch] = new Inventory.ItemCost(BlockIndex.Sponge, 2000),
        [BiomeItem.Harpoon] = new Inventory.ItemCost(BlockIndex.Coral, 2000),
        [BiomeItem.Starfish] = new Inventory.ItemCost(BlockIndex.StarfishShard, 500),
        [BiomeItem.SpaceHelmet] = new Inventory.ItemCost(BlockIndex.MoonRock, 750),
        [BiomeItem.GoldenRecord] = new Inventory.ItemCost(BlockIndex.Diorite, 750),
        [BiomeItem.TinFoilHat] = new Inventory.ItemCost(BlockIndex.Aluminum, 750),
        [BiomeItem.AlienEgg] = new Inventory.ItemCost(BlockIndex.AlienOoze, 1250),
        [BiomeItem.AsteroidKey] = new Inventory.ItemCost(BlockIndex.AsteroidShard, 750)
    };

    /// <summary>
    /// Biome of each item; IsAvailable turns it into an int to index GameData.biomesUnlocked, and
    /// GetIntIndexesForBiome filters on it.
    /// </summary>
    private static Dictionary<BiomeItem, Biomes> biomeMappings = new Dictionary<BiomeItem, Biomes>()
    {
        [BiomeItem.CarrotOnStick] = Biomes.Plain,
        [BiomeItem.ClayPot] = Biomes.Plain,
        [BiomeItem.Paper] = Biomes.Plain,
        [BiomeItem.PumpkinSpice] = Biomes.Plain,
        [BiomeItem.WaterCanteen] = Biomes.Desert,
        [BiomeItem.HeadScarf] = Biomes.Desert,
        [BiomeItem.Binoculars] = Biomes.Desert,
        [BiomeItem.CactusShield] = Biomes.Desert,
        [BiomeItem.WinterGloves] = Biomes.Snow,
        [BiomeItem.Snowball] = Biomes.Snow,
        [BiomeItem.IceSculpture] = Biomes.Snow,
        [BiomeItem.SnowCone] = Biomes.Snow,
        [BiomeItem.MiningLamp] = Biomes.Cave,
        [BiomeItem.SiftingPan] = Biomes.Cave,
        [BiomeItem.IronBucket] = Biomes.Cave,
        [BiomeItem.GoldClock] = Biomes.Cave,
        [BiomeItem.ObsidianAmulet] = Biomes.Nether,
        [BiomeItem.NetherWart] = Biomes.Nether,
        [BiomeItem.NetherStar] = Biomes.Nether,
        [BiomeItem.BlazeRod] = Biomes.Nether,
        [BiomeItem.AncientMap] = Biomes.Mesa,
        [BiomeItem.Lead] = Biomes.Mesa,
        [BiomeItem.TopazIdol] = Biomes.Mesa,
        [BiomeItem.HardenedClayBowl] = Biomes.Mesa,
        [BiomeItem.JungleSpear] = Biomes.Jungle,
        [BiomeItem.OrchidFlower] = Biomes.Jungle,
        [BiomeItem.DandelionFlower] = Biomes.Jungle,
        [BiomeItem.Coffee] = Biomes.Jungle,
        [BiomeItem.DinoEgg] = Biomes.Jungle,
        [BiomeItem.DivingHelmet] = Biomes.Ocean,
        [BiomeItem.Seashell] = Biomes.Ocean,
        [BiomeItem.MagicConch] = Biomes.Ocean,
        [BiomeItem.Harpoon] = Biomes.Ocean,
        [BiomeItem.Starfish] = Biomes.Ocean,
        [BiomeItem.SpaceHelmet] = Biomes.Moon,
        [BiomeItem.GoldenRecord] = Biomes.Moon,
        [BiomeItem.TinFoilHat] = Biomes.Moon,
        [BiomeItem.AlienEgg] = Biomes.Moon,
        [BiomeItem.AsteroidKey] = Biomes.Moon
    };

    /// <summary>
    /// Items that may be owned at most once; IsAvailable checks this list before the prestige cap,
    /// so these items stop at one even at high prestige.
    /// </summary>
    private static List<BiomeItem> specialSinglePurchaseBiomeItems = new List<BiomeItem>()
    {
        BiomeItem.CarrotOnStick,
        BiomeItem.AsteroidKey
    };

    /// <summary>
    /// The owned count is read from GameData.biomeItems by the enum's integer value, so that array
    /// must have a slot for every BiomeItem value.
    /// </summary>
    public static bool IsAvailable(BiomeItem item)
    {
        // Once a listed item has a count of 1 or more it is refused, whatever the prestige level.
        if (specialSinglePurchaseBiomeItems.Contains(item) && GameData.biomeItems[(int)item] >= 1)
        {
            // Those items can be only available once
            return false;
        }

        // The count may reach PrestigeController.Level plus one. With Level 2, counts 0, 1 and 2
        // all pass (2 > 2 is false), so a third purchase is allowed; after it the count is 3 and 3
        // > 2 refuses a fourth. At Level 0 one purchase is allowed.
        if (GameData.biomeItems[(int)item] > PrestigeController.Level)
        {
            // Maxing out upgrade
            return false;
        }

        // Last gate: even an item under its cap stays unavailable until its biome is unlocked.
        return GameData.biomesUnlocked[(int)biomeMappings[item]];
    }

    public static bool IsSinglePurchase(BiomeItem item)
    {
        return specialSinglePurchaseBiomeItems.Contains(item);
    }

    /// <summary>
    /// The rate is linear in level and computed in int before becoming float: Binoculars at level 3
    /// gives 250 * 3 = 750.
    /// </summary>
    public static float GetPPSrateForItem(BiomeItem item, int level)
    {
        return itemStrengths[item] * level;
    }

    public static Inventory.ItemCost GetCost(BiomeItem item)
    {
        return itemCosts[item];
    }

    /// <summary>
    /// Returns true only after a completed purchase; an unavailable item returns false with no
    /// sound, while a failed spend plays the insufficient-funds sound.
    /// </summary>
    public static bool AttemptPurchase(BiomeItem item)
    {
        //Check Item Requirements
        if (!IsAvailable(item))
        {
            return false;
        }
        // The owned count is raised only when spending reports success, so a failed spend leaves
        // the count and production unchanged.
        if (GameData.AttemptToSpendCurrency(GetCost(item), ItemType.BiomeSpecific))
        {
            GameData.biomeItems[(int)item]++;
            // Called after the increment so the recomputed production includes the new level.
            GameData.updatePPS();
            ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.ChestItemSpecial);


            // Buying the carrot while its special crumb is shown finishes the carrot tutorial: the
            // crumb is cleared, the tutorial disabled, the tutorial lock released and the step
            // logged, in that order. Since CarrotOnStick is single-purchase, this branch can run
            // for at most one purchase.
            if (item == BiomeItem.CarrotOnStick && ResourceManager.breadcrumbGUI.IsSpecialCrumbEnabled(BreadcrumbGUI.SpecialCrumbs.Carrot))
            {
                ResourceManager.breadcrumbGUI.ClearSpecialCrumb(BreadcrumbGUI.SpecialCrumbs.Carrot);
                GameData.DisableTutorial(TutorialType.Carrot);
                ResourceManager.TutorialController.ReleaseTutorialLock();
                AppEventsLogger.LogTutorial(TutorialType.Carrot);
            }

            return true;
        }

        // Reached only when the spend failed; unavailable items already returned above.
        ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.InsufficientFunds);
        return false;
    }

    /// <summary>
    /// Walks every BiomeItem value in ascending value order and keeps the integer values of those
    /// mapped to the given biome; for Biomes.Plain that is CarrotOnStick, ClayPot, Paper and
    /// PumpkinSpice. An enum value without a biomeMappings entry makes the lookup throw.
    /// </summary>
    public static int[] GetIntIndexesForBiome(Biomes biome)
    {
        List<int> validItems = new List<int>();
        foreach (BiomeItem item in Enum.GetValues(typeof(BiomeItem)))
        {
            if (biomeMappings[item] == biome)
            {
                validItems.Add((int)item);
            }
        }
        return validItems.ToArray();
    }

    private static void DataValidation()
    {
        // The check casts 0 to count minus 1 to BiomeItem, so it covers the enum only if its
        // values run from 0 with no gaps.
        int length = Enum.GetNames(typeof(BiomeItem)).Length;
        for (int i = 0; i < length; ++i)
        {
            if (!itemStrengths.ContainsKey((BiomeItem)i) || !itemCosts.ContainsKey((BiomeItem)i) || !biomeMappings.ContainsKey((BiomeItem)i))
            {
                // Debug.Break pauses the Unity editor rather than throwing, and the loop goes on,
                // so every missing item is reached in one pass.
                Debug.Break();
            }
        }
    }
}

/*
 * Holds one fixed table of Entry rows, and a row's position in the table is that block's inventory
 * index. Lookups by index, such as names and texture paths, read the table directly. Lookups by
 * block search static_BlockIDs, and retry through Block.CurrentBlockToRealBlock when the first
 * search fails. The biome queries filter rows by kind and by a range of Struts.Biomes values, so
 * the enum's order decides which biomes fall inside "up to" a given biome. Seasonal blocks join
 * the rare lists only after ProcessSeasonalBlockLists adds them, and ResetSeasonalBlockLists
 * removes them again.
 */
using System;
using System.Collections.Generic;

// The block inventory: which blocks are kept, their names and icons, and the common/rare blocks of each biome.
public static class Inventory
{
    /// <summary>
    /// A price paid in one block type: the block that serves as currency and how many of it are
    /// needed.
    /// </summary>
    public class ItemCost
    {
        public BlockIndex currencyBlock;
        public int cost;

        /// <summary>
        /// The parameterless constructor leaves currencyBlock at the enum default and cost at 0.
        /// </summary>
        public ItemCost() { }

        public ItemCost(BlockIndex block, int blockCost)
        {
            currencyBlock = block;
            cost = blockCost;
        }
    }

    // Common and Rare blocks are what chests and Thor hand out; Drop blocks only come from mobs or luck.
    private enum Kind { Common, Rare, Seasonal, Drop, Special }

    /// <summary>
    /// One table row. Its kind decides which biome lists the block joins and which conversion rate
    /// BuildConversionRates gives it.
    /// </summary>
    private class Entry
    {
        public BlockIndex block;
        public string name, shortName;
        public Struts.Biomes biome;
        public Kind kind;

        public Entry(BlockIndex b, string n, string sn, Struts.Biomes bi, Kind k)
        {
            block = b; name = n; shortName = sn; biome = bi; kind = k;
        }
    }

    /// <summary>
    /// The order of this array fixes every inventory index, so inserting or moving a row shifts the
    /// indexes of all later rows. Each block should appear only once, because Array.IndexOf in
    /// GetInventoryIndexForBlock returns the first match.
    /// </summary>
    private static readonly Entry[] entries = {
        new Entry(BlockIndex.Runic, "Runic Dust", "Runic", Struts.Biomes.Plain, Kind.Special),
        new Entry(BlockIndex.Dirt, "Dirt", "Dirt", Struts.Biomes.Plain, Kind.Common),
        new Entry(BlockIndex.Wood, "Wood", "Wood", Struts.Biomes.Plain, Kind.Common),
        new Entry(BlockIndex.Clay, "Clay", "Clay", Struts.Biomes.Plain, Kind.Common),
        new Entry(BlockIndex.Pumpkin, "Pumpkin", "Pumpkin", Struts.Biomes.Plain, Kind.Rare),
        new Entry(BlockIndex.Sand, "Sand", "Sand", Struts.Biomes.Desert, Kind.Common),
        new Entry(BlockIndex.Cactus, "Cactus", "Cactus", Struts.Biomes.Desert, Kind.Common),
        new Entry(BlockIndex.Sandstone, "Sandstone", "Sandstone", Struts.Biomes.Desert, Kind.Common),
        new Entry(BlockIndex.Glass, "Glass", "Glass", Struts.Biomes.Desert, Kind.Rare),
        new Entry(BlockIndex.Snow, "Snow", "Snow", Struts.Biomes.Snow, Kind.Common),
        new Entry(BlockIndex.Ice, "Ice", "Ice", Struts.Biomes.Snow, Kind.Common),
        new Entry(BlockIndex.Stone, "Stone", "Stone", Struts.Biomes.Snow, Kind.Common),
        new Entry(BlockIndex.Candy, "Candy Cane", "Candy", Struts.Biomes.Snow, Kind.Seasonal),
        new Entry(BlockIndex.Gravel, "Gravel", "Gravel", Struts.Biomes.Cave, Kind.Common),
        new Entry(BlockIndex.Coal, "Coal", "Coal", Struts.Biomes.Cave, Kind.Common),
        new Entry(BlockIndex.Iron, "Iron", "Iron", Struts.Biomes.Cave, Kind.Common),
        new Entry(BlockIndex.Redstone, "Redstone", "Redstone", Struts.Biomes.Cave, Kind.Common),
        new Entry(BlockIndex.Lapis, "Lapis Lazuli", "Lapis", Struts.Biomes.Cave, Kind.Common),
        new Entry(BlockIndex.Gold, "Gold", "Gold", Struts.Biomes.Cave, Kind.Rare),
        new Entry(BlockIndex.Diamond, "Diamond", "Diamond", Struts.Biomes.Cave, Kind.Rare),
        new Entry(BlockIndex.Emerald, "Emerald", "Emerald", Struts.Biomes.Cave, Kind.Rare),
        new Entry(BlockIndex.Obsidian, "Obsidian", "Obsidian", Struts.Biomes.Cave, Kind.Rare),
        new Entry(BlockIndex.Bedrock, "Bedrock", "Bedrock", Struts.Biomes.Cave, Kind.Rare),
        new Entry(BlockIndex.GunPowder, "Gunpowder", "Gunpowder", Struts.Biomes.Cave, Kind.Drop),
        new Entry(BlockIndex.NetherQuartz, "Nether Quartz", "Quartz", Struts.Biomes.Nether, Kind.Common),
        new Entry(BlockIndex.Hellrock, "Hellrock", "Hellrock", Struts.Biomes.Nether, Kind.Common),
        new Entry(BlockIndex.Hellsand, "Hellsand", "Hellsand", Struts.Biomes.Nether, Kind.Common),
        new Entry(BlockIndex.NetherBrick, "Nether Brick", "N. Brick", Struts.Biomes.Nether, Kind.Common),
        new Entry(BlockIndex.GlowStone, "Glowstone", "Glowstone", Struts.Biomes.Nether, Kind.Common),
        new Entry(BlockIndex.EndStone, "End Stone", "End Stone", Struts.Biomes.Nether, Kind.Rare),
        new Entry(BlockIndex.Ruby, "Ruby", "Ruby", Struts.Biomes.Nether, Kind.Rare),
        new Entry(BlockIndex.RedSand, "Red Sand", "Red Sand", Struts.Biomes.Mesa, Kind.Common),
        new Entry(BlockIndex.RedSandstone, "Red Sandstone", "R. Sandstone", Struts.Biomes.Mesa, Kind.Common),
        new Entry(BlockIndex.HardenedClay, "Hardened Clay", "H. Clay", Struts.Biomes.Mesa, Kind.Common),
        new Entry(BlockIndex.Topaz, "Topaz", "Topaz", Struts.Biomes.Mesa, Kind.Rare),
        new Entry(BlockIndex.TumbleWeed, "Tumbleweed", "Tumbleweed", Struts.Biomes.Mesa, Kind.Drop),
        new Entry(BlockIndex.Podzol, "Podzol", "Podzol", Struts.Biomes.Jungle, Kind.Common),
        new Entry(BlockIndex.JungleLog, "Jungle Log", "Jungle Log", Struts.Biomes.Jungle, Kind.Common),
        new Entry(BlockIndex.CoffeeBeans, "Coffee Beans", "Coffee", Struts.Biomes.Jungle, Kind.Common),
        new Entry(BlockIndex.DandelionSeeds, "Dandelion Seeds", "Dandelion", Struts.Biomes.Jungle, Kind.Common),
        new Entry(BlockIndex.OrchidSeeds, "Orchid Seeds", "Orchid", Struts.Biomes.Jungle, Kind.Common),
        new Entry(BlockIndex.Jade, "Jade", "Jade", Struts.Biomes.Jungle, Kind.Rare),
        new Entry(BlockIndex.Sponge, "Sponge", "Sponge", Struts.Biomes.Ocean, Kind.Common),
        new Entry(BlockIndex.Coral, "Coral", "Coral", Struts.Biomes.Ocean, Kind.Common),
        new Entry(BlockIndex.Prismarine, "Prismarine", "Prismarine", Struts.Biomes.Ocean, Kind.Common),
        new Entry(BlockIndex.LiveRock, "Live Rock", "Live Rock", Struts.Biomes.Ocean, Kind.Common),
        new Entry(BlockIndex.Pearl, "Pearl", "Pearl", Struts.Biomes.Ocean, Kind.Rare),
        new Entry(BlockIndex.StarfishShard, "Starfish Shard", "Starfish", Struts.Biomes.Ocean, Kind.Drop),
        new Entry(BlockIndex.MoonRock, "Moon Rock", "Moon Rock", Struts.Biomes.Moon, Kind.Common),
        new Entry(BlockIndex.Aluminum, "Aluminum", "Aluminum", Struts.Biomes.Moon, Kind.Common),
        new Entry(BlockIndex.Diorite, "Diorite", "Diorite", Struts.Biomes.Moon, Kind.Common),
        new Entry(BlockIndex.Meteor, "Meteor", "Meteor", Struts.Biomes.Moon, Kind.Common),
        new Entry(BlockIndex.AlienOoze, "Alien Ooze", "Ooze", Struts.Biomes.Moon, Kind.Rare),
        new Entry(BlockIndex.Cheese, "Cheese", "Cheese", Struts.Biomes.Moon, Kind.Drop),
        new Entry(BlockIndex.AsteroidShard, "Asteroid Shard", "Asteroid", Struts.Biomes.Moon, Kind.Drop),
        new Entry(BlockIndex.SMChest, "Small Chest", "Chest", Struts.Biomes.Plain, Kind.Special),
    };

    // Inventory index -> block value (indexes GameData.activeBlockInventory).
    public static readonly int[] static_BlockIDs = Array.ConvertAll(entries, e => (int)e.block);
    /// <summary>
    /// Equal to the table length, and so also to the length of static_BlockIDs.
    /// </summary>
    public static readonly int numOfBlocks = entries.Length;

    // Seasonal blocks join their biome's rares while the season runs.
    private static readonly List<BlockIndex> activeSeasonalBlocks = new List<BlockIndex>();

    public static string getName(int inventoryIndex)
    {
        // The index is not range-checked, so a value outside 0..numOfBlocks-1 throws
        // IndexOutOfRangeException. The same holds for getShortName and getResPath.
        return entries[inventoryIndex].name;
    }

    public static string getShortName(int inventoryIndex)
    {
        return entries[inventoryIndex].shortName;
    }

    public static string getResPath(int inventoryIndex)
    {
        // The path is built from the enum member name lower-cased with the invariant culture, not
        // from the display name. For example, BlockIndex.NetherQuartz gives
        // "Textures/Inventory/netherquartz".
        return "Textures/Inventory/" + entries[inventoryIndex].block.ToString().ToLowerInvariant();
    }

    public static int GetInventoryIndexForBlock(BlockIndex block)
    {
        // Array.IndexOf returns -1 when the block's value is not in the table.
        int index = Array.IndexOf(static_BlockIDs, (int)block);
        if (index < 0)
            index = Array.IndexOf(static_BlockIDs, (int)Block.CurrentBlockToRealBlock(block));
        return index;
    }

    public static int BiomeIndexForBlock(BlockIndex block)
    {
        int index = GetInventoryIndexForBlock(block);
        // An unknown block falls back to biome 0, which is Plain. Ruby, for example, is a Nether
        // row and gives 4.
        return index < 0 ? 0 : (int)entries[index].biome;
    }

    public static bool IsBlockRare(BlockIndex block)
    {
        int index = GetInventoryIndexForBlock(block);
        // A Seasonal row counts as rare here even when its season is not active, unlike Collect.
        // Candy returns true all year, and an unknown block returns false.
        return index >= 0 && (entries[index].kind == Kind.Rare || entries[index].kind == Kind.Seasonal);
    }

    public static List<BlockIndex> Common_FromBiome(Struts.Biomes biome)
    {
        // from and to are the same biome, so only that biome's commons are returned.
        return Collect(biome, biome, Kind.Common);
    }

    public static List<BlockIndex> Common_UpToBiome(Struts.Biomes biome)
    {
        // Plain is the lowest Biomes value, so the range runs from the first biome through the
        // given one. For example, Snow gives the commons of Plain, Desert and Snow.
        return Collect(Struts.Biomes.Plain, biome, Kind.Common);
    }

    public static List<BlockIndex> Rare_UpToBiome(Struts.Biomes biome)
    {
        // Rare rows from Plain through the given biome, plus any seasonal blocks that are
        // currently active.
        return Collect(Struts.Biomes.Plain, biome, Kind.Rare);
    }

    private static List<BlockIndex> Collect(Struts.Biomes from, Struts.Biomes to, Kind kind)
    {
        List<BlockIndex> blocks = new List<BlockIndex>();
        foreach (Entry e in entries)
        {
            // A Seasonal row is wanted only when rares are asked for and only while its block is
            // in activeSeasonalBlocks. During Winter, Rare_UpToBiome(Snow) yields Pumpkin, Glass
            // and Candy, in table order.
            bool wanted = e.kind == kind || (kind == Kind.Rare && e.kind == Kind.Seasonal && activeSeasonalBlocks.Contains(e.block));
            // The range test compares enum values, so it relies on the member order of
            // Struts.Biomes.
            if (wanted && e.biome >= from && e.biome <= to)
                blocks.Add(e.block);
        }
        return blocks;
    }

    public static void ProcessSeasonalBlockLists()
    {
        // Only Winter adds a block, Candy. The Contains check stops repeated calls from adding it
        // twice. Nothing is removed here when the season changes; that is left to
        // ResetSeasonalBlockLists.
        if (GameData.ACTIVE_SEASON == Struts.SpecialEvent.Winter && !activeSeasonalBlocks.Contains(BlockIndex.Candy))
            activeSeasonalBlocks.Add(BlockIndex.Candy);
    }

    public static void ResetSeasonalBlockLists()
    {
        // After clearing, the rare lists leave out every seasonal block until
        // ProcessSeasonalBlockLists runs again.
        activeSeasonalBlocks.Clear();
    }

    // Runic dust per block on prestige: rarer and later blocks are worth more.
    public static Dictionary<BlockIndex, double> BuildConversionRates()
    {
        // Builds a new dictionary on every call. Struts.blockConversionRate keeps the one built
        // when that class is first used.
        Dictionary<BlockIndex, double> rates = new Dictionary<BlockIndex, double>();
        foreach (Entry e in entries)
        {
            // step is the biome value plus one, so Plain gives 1 and Moon gives 9.
            double step = (int)e.biome + 1;
            switch (e.kind)
            {
                // A common row earns 0.002 per step. Iron is in Cave (value 3), so step 4 gives
                // 0.008.
                case Kind.Common: rates[e.block] = 0.002 * step; break;
                // A drop row earns 0.01 per step. Cheese is in Moon, so step 9 gives 0.09.
                case Kind.Drop: rates[e.block] = 0.01 * step; break;
                // Runic converts one for one, and the other Special row, the small chest, is worth
                // 0.
                case Kind.Special: rates[e.block] = (e.block == BlockIndex.Runic) ? 1 : 0; break;
                // Rare and Seasonal rows earn 0.02 per step. Diamond in Cave gives 0.08, and Candy
                // in Snow (step 3) gives 0.06.
                default: rates[e.block] = 0.02 * step; break;
            }
        }
        return rates;
    }
}

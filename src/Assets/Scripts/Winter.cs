using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Contains winter block definitions.
/// </summary>
public class Winter : Biome
{
    // Percent chance blocks will spawn (converted into a percentage range, each value indicates the upper bound "pick me if percent returned is less than this")
    double[][] convertedPercent;

    /// <summary>
    /// Weights in block order: snow, dirt, snow side, ice, birch, stone, candy cane 2. Runic is
    /// appended after them.
    /// </summary>
    double[] percentBlocks = { 30, 20, 9, 20, 15, 9, 2};

    public Winter()
	{
        // Gives the base class this init as its delegate, then runs it once now.
        subClassedInitFunction = InitBlockData;
        InitBlockData();
    }
    public override void InitBlockData()
    {
        ////////
        /// Default blocks / Same blocks that will spawn for each block - unique blocks are added
        /// after. Have to be added individually since weighting is variable
        /// 

        // Add in empty overall blocks list
        currentBlocks = new List<Block>();
        // Load in overall biome pp scap for combat point allocation
        biomeIdlePPScap = 500d;
        // Load in max hit for combat
        biomeIdleMaxHit = 10.0f;

        // Runic value is appended here
        double runicGained = 0.02;

        // Winter appends a 0.02 runic chance, lower than the 0.025 used by the jungle and the
        // moon.
        double[] percentWithRunic = addRunic(percentBlocks, runicGained, isRunicBoosted);

        // Convert values to percent chance ranges
        convertedPercent = convertPercentToRange(percentWithRunic);

        // Set health
        float snowDirtHealth = 125 * (float)PrestigeController.GetBlockHealthMultiplier();
        // The 25 health ice tier is also used by the candy cane.
        float iceHealth = 25 * (float)PrestigeController.GetBlockHealthMultiplier();
        float birchWoodHealth = 300 * (float)PrestigeController.GetBlockHealthMultiplier();
        float stoneHealth = 150 * (float)PrestigeController.GetBlockHealthMultiplier();
        float runicHealth = 3000 * (float)PrestigeController.GetBlockHealthMultiplier();

        // Pairs are {health, chance}. Snow's 30 less runic's 0.02 gives 29.98, and the other
        // chances match percentBlocks.
        float[,] blockHealthChanceRatio = { { snowDirtHealth, 29.98f }, { snowDirtHealth, 20 }, { snowDirtHealth, 9 }, { iceHealth, 20 }, { birchWoodHealth, 15 }, { stoneHealth, 9 }, { iceHealth, 2 }, { runicHealth, 0.02f } };
        CalculateBlockHealthRarity(blockHealthChanceRatio);
        biomeIdleMaxHit = BlockHealthRarityRatio * Biome.IdleDamagePercentCap;
        // Winter reads the Snow slot. biomeLocation below uses the same slot.
        CurrentPPSThresholdMax = (MaxGearWeaponPPSValue[Struts.Biomes.Snow] * 2 + PrestigeController.Level * Biome.MaxPPSValuePerPrestige);

        // Define blocks
        // Common 
        Block snow = new Block(BlockIndex.Snow, audioSnowDig, audioSnowBreak, snowDirtHealth, convertedPercent[0]);
        Block dirt = new Block(BlockIndex.Dirt, audioDirtDig, audioDirtBreak, snowDirtHealth, convertedPercent[1]);
        Block snowSide = new Block(BlockIndex.SnowSide, audioDirtDig, audioDirtBreak, snowDirtHealth, convertedPercent[2]);
        Block ice = new Block(BlockIndex.Ice, audioGlassDig, audioGlassBreak, iceHealth, convertedPercent[3]);
        Block birchWood = new Block(BlockIndex.BirchWood, audioTreeDig, audioTreeBreak, birchWoodHealth, convertedPercent[4]);
        Block stone = new Block(BlockIndex.Stone, audioStoneDig, audioStoneBreak, stoneHealth, convertedPercent[5]);
        // The candy cane uses ice health and glass sounds.
        Block candyCane = new Block(BlockIndex.Candy, audioGlassDig, audioGlassBreak, iceHealth, convertedPercent[6]);

        // Runic
        Block runic = new Block(BlockIndex.Runic, audioStoneDig, audioGlassBreak, runicHealth, convertedPercent[convertedPercent.Length - 1]);


        // Set default block
        currentBlock = snow;
        // Every block, runic last. Snow, the default, is first.
        currentBlocks.Add(snow);
        currentBlocks.Add(dirt);
        currentBlocks.Add(snowSide);
        currentBlocks.Add(ice);
        currentBlocks.Add(birchWood);
        currentBlocks.Add(stone);
        currentBlocks.Add(candyCane);
        currentBlocks.Add(runic);
        biomeLocation = Struts.Biomes.Snow;
    }
}

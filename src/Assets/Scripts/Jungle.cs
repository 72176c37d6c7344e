using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Contains jungle block definitions.
/// </summary>
public class Jungle : Biome
{
    // Percent chance blocks will spawn (converted into a percentage range, each value indicates the upper bound "pick me if percent returned is less than this")
    double[][] convertedPercent;

    /// <summary>
    /// One weight per block, read by position: [0] cocoa 24, [1]-[2] dandelion 15 each, [3] podzol
    /// 10, [4] podzol top 10, [5] log 15, [6]-[7] orchid 5 each, [8] jade 1. The total is 100, and
    /// runic is appended after these.
    /// </summary>
    double[] percentBlocks = { 24, 15, 15, 10, 10, 15, 5, 5, 1};

    public Jungle()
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
        double runicGained = 0.025;

        // Appends runic's 0.025 chance, adjusted by isRunicBoosted. Runic is therefore the last
        // entry of convertedPercent.
        double[] percentWithRunic = addRunic(percentBlocks, runicGained, isRunicBoosted);

        // Convert values to percent chance ranges
        convertedPercent = convertPercentToRange(percentWithRunic);

        // Set health
        float dirtTreeGrassHealth = 375 * (float)PrestigeController.GetBlockHealthMultiplier();
        float logLeavesHealth = 500 * (float)PrestigeController.GetBlockHealthMultiplier();
        float runicHealth = 9000 * (float)PrestigeController.GetBlockHealthMultiplier();

        // Each pair is {health, chance}, and the chances add to 100. Runic's 0.025 is taken from
        // the first entry: 24 - 0.025 = 23.975.
        float[,] blockHealthChanceRatio = { { dirtTreeGrassHealth, 23.975f }, { dirtTreeGrassHealth, 30 }, { dirtTreeGrassHealth, 20 }, { logLeavesHealth, 15 }, { dirtTreeGrassHealth, 10 }, { logLeavesHealth, 1 }, { runicHealth, 0.025f } };
        CalculateBlockHealthRarity(blockHealthChanceRatio);
        // This replaces the 10 set above, so the max hit follows the weighted block health.
        biomeIdleMaxHit = BlockHealthRarityRatio * Biome.IdleDamagePercentCap;
        // Twice the jungle's top gear value, plus a fixed allowance per prestige level.
        CurrentPPSThresholdMax = (MaxGearWeaponPPSValue[Struts.Biomes.Jungle] * 2 + PrestigeController.Level * Biome.MaxPPSValuePerPrestige);

        // Define blocks
        // Common 
        Block cocoaTrunk = new Block(BlockIndex.CoffeeBeans, audioTreeDig, audioTreeBreak, dirtTreeGrassHealth, convertedPercent[0]);
        // Each index must match that block's position in percentBlocks. Reordering one without the
        // other swaps the spawn chances.
        Block dandelionDirt = new Block(BlockIndex.DandelionDirt, audioDirtDig, audioDirtBreak, dirtTreeGrassHealth, convertedPercent[1]);
        Block dandelionTree = new Block(BlockIndex.DandelionTree, audioTreeDig, audioTreeBreak, dirtTreeGrassHealth, convertedPercent[2]);
        Block dirt = new Block(BlockIndex.Podzol, audioDirtDig, audioDirtBreak, dirtTreeGrassHealth, convertedPercent[3]);
        Block dirtTop = new Block(BlockIndex.PodzolTop, audioDirtDig, audioDirtBreak, dirtTreeGrassHealth, convertedPercent[4]);
        Block log = new Block(BlockIndex.JungleLog, audioTreeDig, audioTreeBreak, logLeavesHealth, convertedPercent[5]);
        Block orchidDirt = new Block(BlockIndex.OrchidDirt, audioDirtDig, audioDirtBreak, dirtTreeGrassHealth, convertedPercent[6]);
        Block orchidTree = new Block(BlockIndex.OrchidTree, audioTreeDig, audioTreeBreak, dirtTreeGrassHealth, convertedPercent[7]);

        // Common
        Block jade = new Block(BlockIndex.Jade, audioStoneDig, audioStoneBreak, logLeavesHealth, convertedPercent[8]);

        // Runic
        Block runic = new Block(BlockIndex.Runic, audioStoneDig, audioGlassBreak, runicHealth, convertedPercent[convertedPercent.Length - 1]);


        // Set default block
        currentBlock = dirtTop;
        // Every block, runic last. The default block set above is also in this list.
        currentBlocks.Add(cocoaTrunk);
        currentBlocks.Add(dandelionDirt);
        currentBlocks.Add(dandelionTree);
        currentBlocks.Add(dirt);
        currentBlocks.Add(dirtTop);
        currentBlocks.Add(log);
        currentBlocks.Add(orchidDirt);
        currentBlocks.Add(orchidTree);
        currentBlocks.Add(jade);
        currentBlocks.Add(runic);
        // Ties these definitions to the jungle slot used for the gear cap above.
        biomeLocation = Struts.Biomes.Jungle;
    }
}

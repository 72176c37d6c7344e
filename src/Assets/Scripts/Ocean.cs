using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Contains ocean block definitions.
/// </summary>
public class Ocean : Biome
{
    // Percent chance blocks will spawn (converted into a percentage range, each value indicates the upper bound "pick me if percent returned is less than this")
    double[][] convertedPercent;

    /// <summary>
    /// Spawn weights for sponge, coral, sand, dirt, prismarine bricks, dark and rough, live rock
    /// and pearl, in that order. They sum to 100, and each index must match its convertedPercent
    /// use below.
    /// </summary>
    double[] percentBlocks = { 20.5, 30, 19, 7, 3, 2, 2, 15.5, 1 };

    public Ocean()
	{
        // The setup is stored for reuse through the base field. The direct call below builds the
        // blocks at construction.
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

        // The runic entry is appended last, so runic reads the final range rather than a fixed
        // index.
        double[] percentWithRunic = addRunic(percentBlocks, runicGained, isRunicBoosted);

        // Convert values to percent chance ranges
        convertedPercent = convertPercentToRange(percentWithRunic);

        // Set health
        float spongeDirtHealth = 400 * (float)PrestigeController.GetBlockHealthMultiplier();
        float coralHealth = 480 * (float)PrestigeController.GetBlockHealthMultiplier();
        float sandGravelHealth = 350 * (float)PrestigeController.GetBlockHealthMultiplier();
        float blockHealth = 520 * (float)PrestigeController.GetBlockHealthMultiplier();
        float runicHealth = 9600 * (float)PrestigeController.GetBlockHealthMultiplier();

        // These weights are hand-kept copies of percentBlocks and must be updated with it. The 7
        // on the second coralHealth entry is prismarine's 3+2+2. 20.475 is sponge's 20.5 minus the
        // 0.025 given to runic, so the total stays 100.
        float[,] blockHealthChanceRatio = { { spongeDirtHealth, 20.475f }, { coralHealth, 30 }, { sandGravelHealth, 19 }, { spongeDirtHealth, 7 }, { coralHealth, 7 }, { blockHealth, 15.5f }, { blockHealth, 1 }, { runicHealth, 0.025f } };
        CalculateBlockHealthRarity(blockHealthChanceRatio);
        // This replaces the 10.0f set above and relies on CalculateBlockHealthRarity having just
        // run.
        biomeIdleMaxHit = BlockHealthRarityRatio * Biome.IdleDamagePercentCap;
        CurrentPPSThresholdMax = (MaxGearWeaponPPSValue[Struts.Biomes.Ocean] * 2 + PrestigeController.Level * Biome.MaxPPSValuePerPrestige);

        // Define blocks
        // Common 
        Block sponge = new Block(BlockIndex.Sponge, audioStoneDig, audioStoneBreak, spongeDirtHealth, convertedPercent[0]);
        Block coral = new Block(BlockIndex.Coral, audioStoneDig, audioStoneBreak, coralHealth, convertedPercent[1]);
        Block sand = new Block(BlockIndex.Sand, audioSandDig, audioSandBreak, sandGravelHealth, convertedPercent[2]);
        Block dirt = new Block(BlockIndex.Dirt, audioDirtDig, audioDirtBreak, spongeDirtHealth, convertedPercent[3]);
        Block prismarineBrick = new Block(BlockIndex.PrismarineBricks, audioStoneDig, audioStoneBreak, coralHealth, convertedPercent[4]);
        Block prismarineDark = new Block(BlockIndex.PrismarineDark, audioStoneDig, audioStoneBreak, coralHealth, convertedPercent[5]);
        Block prismarineRough = new Block(BlockIndex.PrismarineRough, audioStoneDig, audioStoneBreak, coralHealth, convertedPercent[6]);

        // Common
        Block liveRock = new Block(BlockIndex.LiveRock, audioStoneDig, audioStoneBreak, blockHealth, convertedPercent[7]);
        Block pearl = new Block(BlockIndex.Pearl, audioStoneDig, audioStoneBreak, blockHealth, convertedPercent[8]);

        // Runic
        Block runic = new Block(BlockIndex.Runic, audioStoneDig, audioGlassBreak, runicHealth, convertedPercent[convertedPercent.Length - 1]);


        // Set default block
        currentBlock = sand;
        currentBlocks.Add(liveRock);
        currentBlocks.Add(pearl);
        currentBlocks.Add(prismarineBrick);
        currentBlocks.Add(prismarineDark);
        currentBlocks.Add(prismarineRough);
        currentBlocks.Add(sponge);
        currentBlocks.Add(sand);
        currentBlocks.Add(dirt);
        currentBlocks.Add(coral);
        currentBlocks.Add(runic);
        biomeLocation = Struts.Biomes.Ocean;
    }
}

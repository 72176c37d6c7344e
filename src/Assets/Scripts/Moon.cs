using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Contains moon block definitions.
/// </summary>
public class Moon : Biome
{
    // Percent chance blocks will spawn (converted into a percentage range, each value indicates the upper bound "pick me if percent returned is less than this")
    double[][] convertedPercent;

    /// <summary>
    /// Weights in block order: moon rock, aluminum, gravel, diorite, alien ooze 1, meteor 5, cheese
    /// 0.001. They total 100 before runic is appended.
    /// </summary>
    double[] percentBlocks = { 33.999, 30, 10, 20, 1, 5, 0.001 };

    public Moon()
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

        // Appends runic's 0.025 chance, so runic is the last range in convertedPercent.
        double[] percentWithRunic = addRunic(percentBlocks, runicGained, isRunicBoosted);

        // Convert values to percent chance ranges
        convertedPercent = convertPercentToRange(percentWithRunic);

        // Set health
        float defaultBlockHealth = 450 * (float)PrestigeController.GetBlockHealthMultiplier();
        float aluminumHealth = 540 * (float)PrestigeController.GetBlockHealthMultiplier();
        float superDefaultBlockHealth = 600 * (float)PrestigeController.GetBlockHealthMultiplier();
        float runicHealth = 108000 * (float)PrestigeController.GetBlockHealthMultiplier();

        // Pairs are {health, chance}. Moon rock's 33.999 less runic's 0.025 gives 33.974. Meteor's
        // 5 is listed after cheese's 0.001, so these pairs follow a different order from
        // percentBlocks.
        float[,] blockHealthChanceRatio = { { defaultBlockHealth, 33.974f }, { aluminumHealth, 30 }, { defaultBlockHealth, 10 }, { defaultBlockHealth, 20 }, { defaultBlockHealth, 1 }, { defaultBlockHealth, 0.001f }, { superDefaultBlockHealth, 5 }, { runicHealth, 0.025f } };
        CalculateBlockHealthRarity(blockHealthChanceRatio);
        // This replaces the 10 set above with a value scaled by the weighted block health.
        biomeIdleMaxHit = BlockHealthRarityRatio * Biome.IdleDamagePercentCap;
        // Uses the moon's top gear value, doubled, plus the per-prestige allowance.
        CurrentPPSThresholdMax = (MaxGearWeaponPPSValue[Struts.Biomes.Moon] * 2 + PrestigeController.Level * Biome.MaxPPSValuePerPrestige);

        // Define blocks
        // Common 
        Block moonRock = new Block(BlockIndex.MoonRock, audioStoneDig, audioStoneBreak, defaultBlockHealth, convertedPercent[0]);
        // Aluminum alone takes the 540 health tier, 1.2 times the default 450.
        Block aluminum = new Block(BlockIndex.Aluminum, audioStoneDig, audioStoneBreak, aluminumHealth, convertedPercent[1]);
        Block gravel = new Block(BlockIndex.Gravel, audioDirtDig, audioDirtBreak, defaultBlockHealth, convertedPercent[2]);
        Block diorite = new Block(BlockIndex.Diorite, audioDirtDig, audioDirtBreak, defaultBlockHealth, convertedPercent[3]);
        Block alienOoze = new Block(BlockIndex.AlienOoze, audioStoneDig, audioStoneBreak, defaultBlockHealth, convertedPercent[4]);
        // Meteor is the only block with the 600 health tier.
        Block meteor = new Block(BlockIndex.Meteor, audioStoneDig, audioStoneBreak, superDefaultBlockHealth, convertedPercent[5]);
        Block cheese = new Block(BlockIndex.Cheese, audioStoneDig, audioStoneBreak, defaultBlockHealth, convertedPercent[6]);

        // Runic
        Block runic = new Block(BlockIndex.Runic, audioStoneDig, audioGlassBreak, runicHealth, convertedPercent[convertedPercent.Length - 1]);


        // Set default block
        currentBlock = moonRock;
        // The add order differs from percentBlocks. Each block already holds its own range from
        // construction, so this order does not change which weight it gets.
        currentBlocks.Add(alienOoze);
        currentBlocks.Add(cheese);
        currentBlocks.Add(meteor);
        currentBlocks.Add(aluminum);
        currentBlocks.Add(diorite);
        currentBlocks.Add(moonRock);
        currentBlocks.Add(gravel);
        currentBlocks.Add(runic);
        biomeLocation = Struts.Biomes.Moon;
    }
}

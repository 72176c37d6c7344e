/*
 * Sets up the plain biome. InitBlockData builds eight blocks with prestige-scaled health and
 * cumulative rarity ranges that include a 0.01 percent runic share, then derives the idle hit cap
 * and PPS threshold. The constructor registers InitBlockData for ResetRunicDropRate and runs it
 * once, and dirt is the starting block.
 */
using System.Collections.Generic;

using UnityEngine;

using static Struts;



public class Plain : Biome

{

    private double[][] convertedPercent;

    /// <summary>
    /// These sum to 100. Clay's 24 is the largest, so addRunic lowers it to 23.99 and appends the
    /// runic share at index 7.
    /// </summary>
    private double[] percentBlocks = new double[] { 16f, 16f, 13f, 20, 10, 1, 24 };



    public Plain()

    {

        subClassedInitFunction = InitBlockData;

        InitBlockData();

    }



    public override void InitBlockData()

    {

        currentBlocks = new List<Block>();



        // This is a percentage, so the runic range is 0.0001 wide unless isRunicBoosted swaps it
        // for 5.
        double runicChance = 0.01;



        double[] percent = addRunic(percentBlocks, runicChance, isRunicBoosted);



        convertedPercent = convertPercentToRange(percent);



        double blockMultiplier = PrestigeController.GetBlockHealthMultiplier();

        float dirtGrassHealth = 50f * (float)blockMultiplier;

        float woodHealth = 120f * (float)blockMultiplier;

        float pumpkinHealth = 100f * (float)blockMultiplier;

        float clayHealth = 60f * (float)blockMultiplier;

        float runicHealth = 1200f * (float)blockMultiplier;



        // Dirt, grass and grass top share one row (16 + 16 + 13 = 45), and wood and spruce share
        // another (20 + 10 = 30).
        float[,] percentHealth = {{dirtGrassHealth, 45f},

                 {woodHealth, 30f},

                 {pumpkinHealth, 1f},

                 {clayHealth, 23.99f},

                 {runicHealth, 0.01f}};



        CalculateBlockHealthRarity(percentHealth);



        // At multiplier 1 the ratio is 22.5 + 36 + 1 + 14.394 + 0.12 = 74.014, so the idle max hit
        // is about 2.22.
        biomeIdleMaxHit = BlockHealthRarityRatio * IdleDamagePercentCap;

        // At prestige level 0 this is 48.5 * 2 = 97.
        CurrentPPSThresholdMax = MaxGearWeaponPPSValue[Biomes.Plain] * 2 + PrestigeController.Level * MaxPPSValuePerPrestige;



        //Create Blocks

        Block dirt = new Block(BlockIndex.Dirt, audioDirtDig, audioDirtBreak, dirtGrassHealth, convertedPercent[0]);

        Block grass = new Block(BlockIndex.Grass, audioDirtDig, audioDirtBreak, dirtGrassHealth, convertedPercent[1]);

        Block grassTop = new Block(BlockIndex.GrassTop, audioGrassDig, audioGrassBreak, dirtGrassHealth, convertedPercent[2]);

        Block wood = new Block(BlockIndex.Wood, audioTreeDig, audioTreeBreak, woodHealth, convertedPercent[3]);

        Block treeSpruce = new Block(BlockIndex.TreeSpruce, audioTreeDig, audioTreeBreak, woodHealth, convertedPercent[4]);

        Block pumpkin = new Block(BlockIndex.Pumpkin, audioTreeDig, audioTreeBreak, pumpkinHealth, convertedPercent[5]);

        Block clay = new Block(BlockIndex.Clay, audioCactusDig, audioCactusBreak, clayHealth, convertedPercent[6]);

        // Runic reads the last range, which addRunic appended after the seven ordinary entries.
        Block runic = new Block(BlockIndex.Runic, audioStoneDig, audioGlassBreak, runicHealth, convertedPercent[convertedPercent.Length - 1]);



        //Default.

        currentBlock = dirt;



        currentBlocks.Add(dirt);

        currentBlocks.Add(grass);

        currentBlocks.Add(grassTop);

        currentBlocks.Add(wood);

        currentBlocks.Add(treeSpruce);

        currentBlocks.Add(pumpkin);

        currentBlocks.Add(clay);

        currentBlocks.Add(runic);



        biomeLocation = Biomes.Plain;

    }

}

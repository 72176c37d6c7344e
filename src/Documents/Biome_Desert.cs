/*
 * Sets up the desert biome. InitBlockData builds seven blocks with prestige-scaled health and
 * cumulative rarity ranges that include a 0.015 percent runic share. It then derives the idle hit
 * cap and PPS threshold from the average block health. The constructor registers InitBlockData for
 * ResetRunicDropRate and runs it once, and sand is the starting block.
 */
using System.Collections.Generic;

using UnityEngine;

using static Struts;



public class Desert : Biome

{

    private double[][] convertedPercent;

    /// <summary>
    /// These sum to 100. Sand's 59 is the largest, so addRunic lowers it to 58.985 and appends
    /// 0.015 as entry 6.
    /// </summary>
    private double[] percentBlocks = new double[] { 59, 20, 8, 6, 6, 1 };

    public Desert()

    {

        subClassedInitFunction = InitBlockData;

        InitBlockData();

    }



    public override void InitBlockData()

    {

        currentBlocks = new List<Block>();

        biomeIdlePPScap = 500;

        biomeIdleMaxHit = 10;



        Block sand = null;

        Block cactus = null;

        Block sandstoneSide = null;

        Block sandstoneCarved = null;

        Block sandstoneSmooth = null;

        Block glass = null;

        Block runic = null;



        //BlockHealth.csv

        double blockMultiplier = PrestigeController.GetBlockHealthMultiplier();

        float sandHealth = 75f * (float)blockMultiplier;

        float cactusHealth = 60f * (float)blockMultiplier;

        float sandstoneHealth = 82.5f * (float)blockMultiplier;

        float glassHealth = 15f * (float)blockMultiplier;

        float runicHealth = 1800f * (float)blockMultiplier;



        //BlockRarity.csv

        double[] percent = addRunic(percentBlocks, .015d, isRunicBoosted);



        convertedPercent = convertPercentToRange(percent);



        // Rows group blocks that share a health value. The sandstone row's 20 is 8 + 6 + 6 for the
        // three sandstone variants.
        float[,] percentHealth = {{sandHealth, 58.985f}, //Sand

                 {cactusHealth, 20f}, //Cactus

                 {sandstoneHealth, 20f}, //Sandstone

                 {glassHealth, 1f}, //Glass

                 {runicHealth, 0.015f}}; //Runic



        CalculateBlockHealthRarity(percentHealth);



        // At multiplier 1 the ratio is 44.24 + 12 + 16.5 + 0.15 + 0.27 = 73.16, so the idle max
        // hit is about 2.19.
        biomeIdleMaxHit = BlockHealthRarityRatio * IdleDamagePercentCap;

        // At prestige level 0 this is 128.5 * 2 = 257.
        CurrentPPSThresholdMax = MaxGearWeaponPPSValue[Biomes.Desert] * 2 + PrestigeController.Level * MaxPPSValuePerPrestige;



        //Create Blocks

        sand = new Block(BlockIndex.Sand, audioSandDig, audioSandBreak, sandHealth, convertedPercent[00]);

        cactus = new Block(BlockIndex.Cactus, audioCactusDig, audioCactusBreak, cactusHealth, convertedPercent[01]);

        sandstoneSide = new Block(BlockIndex.SandstoneSide, audioStoneDig, audioStoneBreak, sandstoneHealth, convertedPercent[02]);

        sandstoneCarved = new Block(BlockIndex.SandstoneCarved, audioStoneDig, audioStoneBreak, sandstoneHealth, convertedPercent[03]);

        sandstoneSmooth = new Block(BlockIndex.SandstoneSmooth, audioStoneDig, audioStoneBreak, sandstoneHealth, convertedPercent[04]);

        glass = new Block(BlockIndex.Glass, audioGlassDig, audioGlassBreak, glassHealth, convertedPercent[05]);

        // Runic reads the last range, the one addRunic appended.
        runic = new Block(BlockIndex.Runic, audioStoneDig, audioGlassBreak, runicHealth, convertedPercent[convertedPercent.Length - 1]);



        //Default level

        currentBlock = sand;



        currentBlocks.Add(sand);

        currentBlocks.Add(cactus);

        currentBlocks.Add(sandstoneSide);

        currentBlocks.Add(sandstoneCarved);

        currentBlocks.Add(sandstoneSmooth);

        currentBlocks.Add(glass);

        currentBlocks.Add(runic);



        biomeLocation = Biomes.Desert;

    }

}

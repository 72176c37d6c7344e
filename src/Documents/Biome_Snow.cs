/*
 * Sets up the snow biome. InitBlockData builds seven blocks with prestige-scaled health and
 * cumulative rarity ranges that include a 0.02 percent runic share, then derives the idle hit cap
 * and PPS threshold from the average block health. The constructor registers InitBlockData for
 * ResetRunicDropRate and runs it once, and snow is the starting block.
 */
using System.Collections.Generic;

using UnityEngine;

using static Struts;



public class Snow : Biome

{

    private double[][] convertedPercent;

    /// <summary>
    /// These sum to 100. Snow's 35 is the largest, so addRunic lowers it to 34.98 and appends 0.02
    /// as entry 6.
    /// </summary>
    private double[] percentBlocks = new double[] { 35f, 10, 10, 20, 15, 10 };

    public Snow()

    {

        subClassedInitFunction = InitBlockData;

        InitBlockData();

    }



    public override void InitBlockData()

    {

        currentBlocks = new List<Block>();

        biomeIdlePPScap = 500;

        biomeIdleMaxHit = 10;



        Block snow = null;

        Block dirt = null;

        Block snowSide = null;

        Block ice = null;

        Block birchWood = null;

        Block stone = null;

        Block runic = null;



        //BlockHealth.csv

        double blockMultiplier = PrestigeController.GetBlockHealthMultiplier();

        float snowDirtHealth = 125f * (float)blockMultiplier;

        float iceHealth = 25f * (float)blockMultiplier;

        float birchWoodHealth = 300f * (float)blockMultiplier;

        float stoneHealth = 150f * (float)blockMultiplier;

        float runicHealth = 3000f * (float)blockMultiplier;



        //BlockRarity.csv

        double[] percent = addRunic(percentBlocks, .02d, isRunicBoosted);



        convertedPercent = convertPercentToRange(percent);



        // The second row's 20 covers dirt and snow side (10 + 10), which share snowDirtHealth; the
        // third row is ice.
        float[,] percentHealth = {{snowDirtHealth, 34.98f},

                 {snowDirtHealth, 20f},

                 {iceHealth, 20f},

                 {birchWoodHealth, 15f},

                 {stoneHealth, 10f},

                 {runicHealth, 0.02f}};



        CalculateBlockHealthRarity(percentHealth);



        // At multiplier 1 the ratio is 43.725 + 25 + 5 + 45 + 15 + 0.6 = 134.325, so the idle max
        // hit is about 4.03.
        biomeIdleMaxHit = BlockHealthRarityRatio * IdleDamagePercentCap;

        // At prestige level 0 this is 421 * 2 = 842.
        CurrentPPSThresholdMax = MaxGearWeaponPPSValue[Biomes.Snow] * 2 + PrestigeController.Level * MaxPPSValuePerPrestige;



        //Create Blocks

        snow = new Block(BlockIndex.Snow, audioSnowDig, audioSnowBreak, snowDirtHealth, convertedPercent[00]);

        dirt = new Block(BlockIndex.Dirt, audioDirtDig, audioDirtBreak, snowDirtHealth, convertedPercent[01]);

        snowSide = new Block(BlockIndex.SnowSide, audioDirtDig, audioDirtBreak, snowDirtHealth, convertedPercent[02]);

        ice = new Block(BlockIndex.Ice, audioGlassDig, audioGlassBreak, iceHealth, convertedPercent[03]);

        birchWood = new Block(BlockIndex.BirchWood, audioTreeDig, audioTreeBreak, birchWoodHealth, convertedPercent[04]);

        stone = new Block(BlockIndex.Stone, audioStoneDig, audioStoneBreak, stoneHealth, convertedPercent[05]);

        // Runic reads the last range, the one addRunic appended.
        runic = new Block(BlockIndex.Runic, audioStoneDig, audioGlassBreak, runicHealth, convertedPercent[convertedPercent.Length - 1]);



        //Default level

        currentBlock = snow;



        currentBlocks.Add(snow);

        currentBlocks.Add(dirt);

        currentBlocks.Add(snowSide);

        currentBlocks.Add(ice);

        currentBlocks.Add(birchWood);

        currentBlocks.Add(stone);

        currentBlocks.Add(runic);



        biomeLocation = Biomes.Snow;

    }

}

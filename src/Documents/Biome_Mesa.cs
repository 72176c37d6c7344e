/*
 * Sets up the mesa biome. InitBlockData creates nine blocks with prestige-scaled health and
 * cumulative rarity ranges that include a 0.025 percent runic share, then derives the idle hit cap
 * and PPS threshold. The constructor registers InitBlockData for ResetRunicDropRate and runs it
 * once. Red sand is the starting block, and the blocks are added to the list in a different order
 * from the one in which they are built.
 */
using System.Collections.Generic;

using UnityEngine;

using static Struts;



public class Mesa : Biome

{

    private double[][] convertedPercent;

    /// <summary>
    /// These sum to 100. Red sand's 29.5 is the largest, so addRunic lowers it to 29.475 and
    /// appends the runic share at index 8.
    /// </summary>
    private double[] percentBlocks = new double[] { 29.5f, 15, 5, 5, 10, 26.5f, 8, 1 };

    public Mesa()

    {

        subClassedInitFunction = InitBlockData;

        InitBlockData();

    }



    public override void InitBlockData()

    {

        currentBlocks = new List<Block>();

        biomeIdlePPScap = 500;

        biomeIdleMaxHit = 10;



        Block redSand = null;

        Block cactus = null;

        Block redSandstoneCarved = null;

        Block redSandstoneMix = null;

        Block redSandstoneSide = null;

        Block hardenedClay = null;

        Block stone = null;

        Block topaz = null;

        Block runic = null;



        //BlockHealth.csv

        double blockMultiplier = PrestigeController.GetBlockHealthMultiplier();

        float redSandHealth = 325f * (float)blockMultiplier;

        float cactusStoneHealth = 300f * (float)blockMultiplier;

        float sandstoneTopazHealth = 400f * (float)blockMultiplier;

        float hardenedClayHealth = 500f * (float)blockMultiplier;

        float runicHealth = 7800f * (float)blockMultiplier;



        //BlockRarity.csv

        double[] percent = addRunic(percentBlocks, .025d, isRunicBoosted);



        convertedPercent = convertPercentToRange(percent);



        // The red sandstone row's 20 is 5 + 5 + 10 for its three variants. Stone shares the 300
        // health of cactus, so it uses cactusStoneHealth.
        float[,] percentHealth = {{redSandHealth, 29.475f}, //RedSand

                 {cactusStoneHealth, 15f}, //Cactus

                 {sandstoneTopazHealth, 20f}, //RedSandstone

                 {hardenedClayHealth, 26.5f}, //HardenedClay

                 {cactusStoneHealth, 8f}, //Stone

                 {sandstoneTopazHealth, 1f}, //Topaz

                 {runicHealth, 0.025f}}; //Runic



        CalculateBlockHealthRarity(percentHealth);



        // At multiplier 1 the ratio is about 383.24, led by hardened clay at 500 * 0.265 = 132.5,
        // so the idle max hit is about 11.50.
        biomeIdleMaxHit = BlockHealthRarityRatio * IdleDamagePercentCap;

        // At prestige level 0 this is 5375 * 2 = 10750.
        CurrentPPSThresholdMax = MaxGearWeaponPPSValue[Biomes.Mesa] * 2 + PrestigeController.Level * MaxPPSValuePerPrestige;



        //Create Blocks

        redSand = new Block(BlockIndex.RedSand, audioSandDig, audioSandBreak, redSandHealth, convertedPercent[00]);

        cactus = new Block(BlockIndex.Cactus, audioCactusDig, audioCactusBreak, cactusStoneHealth, convertedPercent[01]);

        redSandstoneCarved = new Block(BlockIndex.RedSandstoneCarved, audioStoneDig, audioStoneBreak, sandstoneTopazHealth, convertedPercent[02]);

        redSandstoneMix = new Block(BlockIndex.RedSandstoneMix, audioStoneDig, audioStoneBreak, sandstoneTopazHealth, convertedPercent[03]);

        redSandstoneSide = new Block(BlockIndex.RedSandstoneSide, audioStoneDig, audioStoneBreak, sandstoneTopazHealth, convertedPercent[04]);

        hardenedClay = new Block(BlockIndex.HardenedClay, audioStoneDig, audioStoneBreak, hardenedClayHealth, convertedPercent[05]);

        stone = new Block(BlockIndex.Stone, audioStoneDig, audioStoneBreak, cactusStoneHealth, convertedPercent[06]);

        topaz = new Block(BlockIndex.Topaz, audioStoneDig, audioStoneBreak, sandstoneTopazHealth, convertedPercent[07]);

        runic = new Block(BlockIndex.Runic, audioStoneDig, audioGlassBreak, runicHealth, convertedPercent[convertedPercent.Length - 1]);



        //Default level

        currentBlock = redSand;



        // Each block keeps the range it was built with, so this order leaves draw chances
        // unchanged. It only decides which block wins a value that lands exactly on a shared
        // boundary.
        currentBlocks.Add(redSand);

        currentBlocks.Add(redSandstoneMix);

        currentBlocks.Add(redSandstoneSide);

        currentBlocks.Add(redSandstoneCarved);

        currentBlocks.Add(hardenedClay);

        currentBlocks.Add(stone);

        currentBlocks.Add(topaz);

        currentBlocks.Add(cactus);

        currentBlocks.Add(runic);



        biomeLocation = Biomes.Mesa;

    }

}

/*
 * Sets up the nether biome. InitBlockData builds nine blocks with prestige-scaled health and
 * cumulative rarity ranges that include a 0.025 percent runic share, then derives the idle hit cap
 * and PPS threshold from the average block health. The constructor registers InitBlockData for
 * ResetRunicDropRate and runs it once. Hellrock is the starting block, although hellsand has the
 * largest share.
 */
using System.Collections.Generic;

using UnityEngine;

using static Struts;



public class Nether : Biome

{

    private double[][] convertedPercent;

    /// <summary>
    /// These sum to 100. Hellsand's 34.5 at index 2 is the largest, so addRunic lowers it to
    /// 34.475.
    /// </summary>
    private double[] percentBlocks = new double[] { 11f, 25f, 34.5f, .5f, 5, 8, 15, 1 };

    public Nether()

    {

        subClassedInitFunction = InitBlockData;

        InitBlockData();

    }



    public override void InitBlockData()

    {

        currentBlocks = new List<Block>();

        biomeIdlePPScap = 500;

        biomeIdleMaxHit = 10;



        Block netherQuartz = null;

        Block hellrock = null;

        Block hellsand = null;

        Block endStone = null;

        Block obsidian = null;

        Block netherBrick = null;

        Block glowStone = null;

        Block ruby = null;

        Block runic = null;



        //BlockHealth.csv

        double blockMultiplier = PrestigeController.GetBlockHealthMultiplier();

        float quartzEndStoneHealth = 300f * (float)blockMultiplier;

        float hellrockHealth = 400f * (float)blockMultiplier;

        float hellsandHealth = 200f * (float)blockMultiplier;

        float obsidianHealth = 2000f * (float)blockMultiplier;

        float netherBrickHealth = 250f * (float)blockMultiplier;

        float glowStoneHealth = 100f * (float)blockMultiplier;

        float rubyHealth = 600f * (float)blockMultiplier;

        float runicHealth = 7200f * (float)blockMultiplier;



        //BlockRarity.csv

        double[] percent = addRunic(percentBlocks, .025d, isRunicBoosted);



        convertedPercent = convertPercentToRange(percent);



        // There is one row per block, in the order the blocks are built. End stone reuses the
        // quartz health, and hellsand shows the lowered 34.475.
        float[,] percentHealth = {{quartzEndStoneHealth, 11f},

                 {hellrockHealth, 25f},

                 {hellsandHealth, 34.475f},

                 {quartzEndStoneHealth, 0.5f},

                 {obsidianHealth, 5f},

                 {netherBrickHealth, 8f},

                 {glowStoneHealth, 15f},

                 {rubyHealth, 1f},

                 {runicHealth, 0.025f}

                };



        CalculateBlockHealthRarity(percentHealth);



        // At multiplier 1 the ratio is about 346.25, with hellrock and obsidian adding 100 each,
        // so the idle max hit is about 10.39.
        biomeIdleMaxHit = BlockHealthRarityRatio * IdleDamagePercentCap;

        // At prestige level 0 this is 3425 * 2 = 6850.
        CurrentPPSThresholdMax = MaxGearWeaponPPSValue[Biomes.Nether] * 2 + PrestigeController.Level * MaxPPSValuePerPrestige;



        //Create Blocks

        netherQuartz = new Block(BlockIndex.NetherQuartz, audioStoneDig, audioStoneBreak, quartzEndStoneHealth, convertedPercent[00]);

        hellrock = new Block(BlockIndex.Hellrock, audioStoneDig, audioStoneBreak, hellrockHealth, convertedPercent[01]);

        hellsand = new Block(BlockIndex.Hellsand, audioSandDig, audioSandBreak, hellsandHealth, convertedPercent[02]);

        endStone = new Block(BlockIndex.EndStone, audioStoneDig, audioStoneBreak, quartzEndStoneHealth, convertedPercent[03]);

        obsidian = new Block(BlockIndex.Obsidian, audioStoneDig, audioStoneBreak, obsidianHealth, convertedPercent[04]);

        netherBrick = new Block(BlockIndex.NetherBrick, audioStoneDig, audioStoneBreak, netherBrickHealth, convertedPercent[05]);

        glowStone = new Block(BlockIndex.GlowStone, audioStoneDig, audioGlassBreak, glowStoneHealth, convertedPercent[06]);

        ruby = new Block(BlockIndex.Ruby, audioStoneDig, audioStoneBreak, rubyHealth, convertedPercent[07]);

        // Runic reads the last range, which addRunic appended after the eight ordinary entries.
        runic = new Block(BlockIndex.Runic, audioStoneDig, audioGlassBreak, runicHealth, convertedPercent[convertedPercent.Length - 1]);



        //Default level

        currentBlock = hellrock;



        currentBlocks.Add(netherQuartz);

        currentBlocks.Add(hellrock);

        currentBlocks.Add(hellsand);

        currentBlocks.Add(endStone);

        currentBlocks.Add(obsidian);

        currentBlocks.Add(netherBrick);

        currentBlocks.Add(glowStone);

        currentBlocks.Add(ruby);

        currentBlocks.Add(runic);



        biomeLocation = Biomes.Nether;

    }

}

/*
 * Sets up the cave biome. InitBlockData rebuilds its twelve blocks from scratch: health scaled by
 * the prestige multiplier, rarity ranges from percentBlocks plus a 0.025 percent runic share, and
 * the idle hit cap and PPS threshold derived from these. The constructor registers InitBlockData
 * as the reset function and runs it once, and ResetRunicDropRate runs it again. Stone is the
 * starting block.
 */
using System.Collections.Generic;

using UnityEngine;

using static Struts;



public class Cave : Biome

{

    private double[][] convertedPercent;

    /// <summary>
    /// These sum to 100 and follow the order of the Block constructions below, which read
    /// convertedPercent by index. Stone's 24 is the largest entry, so addRunic takes the runic
    /// share from it.
    /// </summary>
    private double[] percentBlocks = new double[] { 1f, 12f, 12f, 3f, 1f, 5f, 15f, 7f, 14f, 24f, 6f };

    public Cave()

    {

        subClassedInitFunction = InitBlockData;

        InitBlockData();

    }



    public override void InitBlockData()

    {

        currentBlocks = new List<Block>();

        // biomeIdleMaxHit is overwritten further down from BlockHealthRarityRatio.
        biomeIdlePPScap = 500;

        biomeIdleMaxHit = 10;



        Block bedrock = null;

        Block gravel = null;

        Block coal = null;

        Block diamond = null;

        Block emerald = null;

        Block gold = null;

        Block iron = null;

        Block redstone = null;

        Block lapis = null;

        Block stone = null;

        Block obsidian = null;

        Block runic = null;



        //BlockHealth.csv

        double blockMultiplier = PrestigeController.GetBlockHealthMultiplier();

        float bedrockHealth = 6000f * (float)blockMultiplier;

        float stoneHealth = 180f * (float)blockMultiplier;

        float oreHealth = 400f * (float)blockMultiplier;

        float obsidianHealth = 3000f * (float)blockMultiplier;

        float runicHealth = 3600f * (float)blockMultiplier;



        //BlockRarity.csv

        double[] percent = addRunic(percentBlocks, .025d, isRunicBoosted);



        convertedPercent = convertPercentToRange(percent);



        // These mirror the shares after addRunic, so stone is 24 - 0.025 = 23.975. All health
        // values scale with blockMultiplier, so the resulting ratio scales with it too.
        float[,] percentHealth = {{bedrockHealth, 1f}, //Bedrock

                 {stoneHealth, 12f}, //Gravel

                 {stoneHealth, 12f}, //Coal

                 {oreHealth, 3f}, //Diamond

                 {oreHealth, 1f}, //Emerald

                 {oreHealth, 5f}, //Gold

                 {oreHealth, 15f}, //Iron

                 {oreHealth, 7f}, //Redstone

                 {oreHealth, 14f}, //Lapis

                 {stoneHealth, 23.975f}, //Stone

                 {obsidianHealth, 6f}, //Obsidian

                 {runicHealth, 0.025f}}; //Runic



        CalculateBlockHealthRarity(percentHealth);



        // At multiplier 1 the ratio is about 507.26 (obsidian alone adds 3000 * 0.06 = 180), so
        // the idle max hit is about 15.22.
        biomeIdleMaxHit = BlockHealthRarityRatio * IdleDamagePercentCap;

        // At prestige level 0 this is 3006 * 2 = 6012, and each further level adds 26300.
        CurrentPPSThresholdMax = MaxGearWeaponPPSValue[Biomes.Cave] * 2 + PrestigeController.Level * MaxPPSValuePerPrestige;



        //Create Blocks

        bedrock = new Block(BlockIndex.Bedrock, audioStoneDig, audioStoneBreak, bedrockHealth, convertedPercent[00]);

        gravel = new Block(BlockIndex.Gravel, audioDirtDig, audioDirtBreak, stoneHealth, convertedPercent[01]);

        coal = new Block(BlockIndex.Coal, audioStoneDig, audioStoneBreak, stoneHealth, convertedPercent[02]);

        diamond = new Block(BlockIndex.Diamond, audioStoneDig, audioStoneBreak, oreHealth, convertedPercent[03]);

        emerald = new Block(BlockIndex.Emerald, audioStoneDig, audioStoneBreak, oreHealth, convertedPercent[04]);

        gold = new Block(BlockIndex.Gold, audioStoneDig, audioStoneBreak, oreHealth, convertedPercent[05]);

        iron = new Block(BlockIndex.Iron, audioStoneDig, audioStoneBreak, oreHealth, convertedPercent[06]);

        redstone = new Block(BlockIndex.Redstone, audioStoneDig, audioStoneBreak, oreHealth, convertedPercent[07]);

        lapis = new Block(BlockIndex.Lapis, audioStoneDig, audioStoneBreak, oreHealth, convertedPercent[08]);



        //Default level

        currentBlock = new Block(BlockIndex.Stone, audioStoneDig, audioStoneBreak, stoneHealth, convertedPercent[9]);



        // stone refers to the starting block, so the block the player begins on is also in the
        // draw list.
        stone = currentBlock;



        obsidian = new Block(BlockIndex.Obsidian, audioStoneDig, audioStoneBreak, obsidianHealth, convertedPercent[10]);

        // Runic reads the last range, which addRunic appended after the eleven ordinary entries.
        runic = new Block(BlockIndex.Runic, audioStoneDig, audioGlassBreak, runicHealth, convertedPercent[convertedPercent.Length - 1]);



        currentBlocks.Add(bedrock);

        currentBlocks.Add(gravel);

        currentBlocks.Add(coal);

        currentBlocks.Add(diamond);

        currentBlocks.Add(emerald);

        currentBlocks.Add(gold);

        currentBlocks.Add(iron);

        currentBlocks.Add(redstone);

        currentBlocks.Add(lapis);

        currentBlocks.Add(stone);

        currentBlocks.Add(obsidian);

        currentBlocks.Add(runic);



        biomeLocation = Biomes.Cave;

    }

}

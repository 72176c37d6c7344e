using System.Collections.Generic;

using UnityEngine;

using static Struts;



public class Mesa : Biome

{

    private double[][] convertedPercent;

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



        Block _00 = null;

        Block _01 = null;

        Block _02 = null;

        Block _03 = null;

        Block _04 = null;

        Block _05 = null;

        Block _06 = null;

        Block _07 = null;

        Block _08 = null;



        //BlockHealth.csv

        double blockMultiplier = PrestigeController.GetBlockHealthMultiplier();

        float _00Health = 325f * (float)blockMultiplier;

        float _01Health = 300f * (float)blockMultiplier;

        float _02Health = 400f * (float)blockMultiplier;

        float _03Health = 500f * (float)blockMultiplier;

        float _04Health = 7800f * (float)blockMultiplier;



        //BlockRarity.csv

        double[] percent = addRunic(percentBlocks, .025d, isRunicBoosted);



        convertedPercent = convertPercentToRange(percent);



        float[,] percentHealth = {{_00Health, 29.475f}, //RedSand

                 {_01Health, 15f}, //Cactus

                 {_02Health, 20f}, //RedSandstone

                 {_03Health, 26.5f}, //HardenedClay

                 {_01Health, 8f}, //Stone

                 {_02Health, 1f}, //Topaz

                 {_04Health, 0.025f}}; //Runic



        CalculateBlockHealthRarity(percentHealth);



        biomeIdleMaxHit = BlockHealthRarityRatio * IdleDamagePercentCap;

        CurrentPPSThresholdMax = MaxGearWeaponPPSValue[Biomes.Mesa] * 2 + PrestigeController.Level * MaxPPSValuePerPrestige;



        //Create Blocks

        _00 = new Block(BlockIndex.RedSand, audioSandDig, audioSandBreak, _00Health, convertedPercent[00]);

        _01 = new Block(BlockIndex.Cactus, audioCactusDig, audioCactusBreak, _01Health, convertedPercent[01]);

        _02 = new Block(BlockIndex.RedSandstoneCarved, audioStoneDig, audioStoneBreak, _02Health, convertedPercent[02]);

        _03 = new Block(BlockIndex.RedSandstoneMix, audioStoneDig, audioStoneBreak, _02Health, convertedPercent[03]);

        _04 = new Block(BlockIndex.RedSandstoneSide, audioStoneDig, audioStoneBreak, _02Health, convertedPercent[04]);

        _05 = new Block(BlockIndex.HardenedClay, audioStoneDig, audioStoneBreak, _03Health, convertedPercent[05]);

        _06 = new Block(BlockIndex.Stone, audioStoneDig, audioStoneBreak, _01Health, convertedPercent[06]);

        _07 = new Block(BlockIndex.Topaz, audioStoneDig, audioStoneBreak, _02Health, convertedPercent[07]);

        _08 = new Block(BlockIndex.Runic, audioStoneDig, audioGlassBreak, _04Health, convertedPercent[convertedPercent.Length - 1]);



        //Default level

        currentBlock = _00;



        currentBlocks.Add(_00);

        currentBlocks.Add(_03);

        currentBlocks.Add(_04);

        currentBlocks.Add(_02);

        currentBlocks.Add(_05);

        currentBlocks.Add(_06);

        currentBlocks.Add(_07);

        currentBlocks.Add(_01);

        currentBlocks.Add(_08);



        biomeLocation = Biomes.Mesa;

    }

}

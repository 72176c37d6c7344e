using System.Collections.Generic;

using UnityEngine;

using static Struts;



public class Desert : Biome

{

    private double[][] convertedPercent;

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



        Block _00 = null;

        Block _01 = null;

        Block _02 = null;

        Block _03 = null;

        Block _04 = null;

        Block _05 = null;

        Block _06 = null;



        //BlockHealth.csv

        double blockMultiplier = PrestigeController.GetBlockHealthMultiplier();

        float _00Health = 75f * (float)blockMultiplier;

        float _01Health = 60f * (float)blockMultiplier;

        float _02Health = 82.5f * (float)blockMultiplier;

        float _03Health = 15f * (float)blockMultiplier;

        float _04Health = 1800f * (float)blockMultiplier;



        //BlockRarity.csv

        double[] percent = addRunic(percentBlocks, .015d, isRunicBoosted);



        convertedPercent = convertPercentToRange(percent);



        float[,] percentHealth = {{_00Health, 58.985f}, //Sand

                 {_01Health, 20f}, //Cactus

                 {_02Health, 20f}, //Sandstone

                 {_03Health, 1f}, //Glass

                 {_04Health, 0.015f}}; //Runic



        CalculateBlockHealthRarity(percentHealth);



        biomeIdleMaxHit = BlockHealthRarityRatio * IdleDamagePercentCap;

        CurrentPPSThresholdMax = MaxGearWeaponPPSValue[Biomes.Desert] * 2 + PrestigeController.Level * MaxPPSValuePerPrestige;



        //Create Blocks

        _00 = new Block(BlockIndex.Sand, audioSandDig, audioSandBreak, _00Health, convertedPercent[00]);

        _01 = new Block(BlockIndex.Cactus, audioCactusDig, audioCactusBreak, _01Health, convertedPercent[01]);

        _02 = new Block(BlockIndex.SandstoneSide, audioStoneDig, audioStoneBreak, _02Health, convertedPercent[02]);

        _03 = new Block(BlockIndex.SandstoneCarved, audioStoneDig, audioStoneBreak, _02Health, convertedPercent[03]);

        _04 = new Block(BlockIndex.SandstoneSmooth, audioStoneDig, audioStoneBreak, _02Health, convertedPercent[04]);

        _05 = new Block(BlockIndex.Glass, audioGlassDig, audioGlassBreak, _03Health, convertedPercent[05]);

        _06 = new Block(BlockIndex.Runic, audioStoneDig, audioGlassBreak, _04Health, convertedPercent[convertedPercent.Length - 1]);



        //Default level

        currentBlock = _00;



        currentBlocks.Add(_00);

        currentBlocks.Add(_01);

        currentBlocks.Add(_02);

        currentBlocks.Add(_03);

        currentBlocks.Add(_04);

        currentBlocks.Add(_05);

        currentBlocks.Add(_06);



        biomeLocation = Biomes.Desert;

    }

}

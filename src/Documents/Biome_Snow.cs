using System.Collections.Generic;

using UnityEngine;

using static Struts;



public class Snow : Biome

{

    private double[][] convertedPercent;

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



        Block _00 = null;

        Block _01 = null;

        Block _02 = null;

        Block _03 = null;

        Block _04 = null;

        Block _05 = null;

        Block _06 = null;



        //BlockHealth.csv

        double blockMultiplier = PrestigeController.GetBlockHealthMultiplier();

        float _00Health = 125f * (float)blockMultiplier;

        float _01Health = 25f * (float)blockMultiplier;

        float _02Health = 300f * (float)blockMultiplier;

        float _03Health = 150f * (float)blockMultiplier;

        float _04Health = 3000f * (float)blockMultiplier;



        //BlockRarity.csv

        double[] percent = addRunic(percentBlocks, .02d, isRunicBoosted);



        convertedPercent = convertPercentToRange(percent);



        float[,] percentHealth = {{_00Health, 34.98f},

                 {_00Health, 20f},

                 {_01Health, 20f},

                 {_02Health, 15f},

                 {_03Health, 10f},

                 {_04Health, 0.02f}};



        CalculateBlockHealthRarity(percentHealth);



        biomeIdleMaxHit = BlockHealthRarityRatio * IdleDamagePercentCap;

        CurrentPPSThresholdMax = MaxGearWeaponPPSValue[Biomes.Snow] * 2 + PrestigeController.Level * MaxPPSValuePerPrestige;



        //Create Blocks

        _00 = new Block(BlockIndex.Snow, audioSnowDig, audioSnowBreak, _00Health, convertedPercent[00]);

        _01 = new Block(BlockIndex.Dirt, audioDirtDig, audioDirtBreak, _00Health, convertedPercent[01]);

        _02 = new Block(BlockIndex.SnowSide, audioDirtDig, audioDirtBreak, _00Health, convertedPercent[02]);

        _03 = new Block(BlockIndex.Ice, audioGlassDig, audioGlassBreak, _01Health, convertedPercent[03]);

        _04 = new Block(BlockIndex.BirchWood, audioTreeDig, audioTreeBreak, _02Health, convertedPercent[04]);

        _05 = new Block(BlockIndex.Stone, audioStoneDig, audioStoneBreak, _03Health, convertedPercent[05]);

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



        biomeLocation = Biomes.Snow;

    }

}

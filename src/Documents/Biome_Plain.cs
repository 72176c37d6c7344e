using System.Collections.Generic;

using UnityEngine;

using static Struts;



public class Plain : Biome

{

    private double[][] convertedPercent;

    private double[] percentBlocks = new double[] { 16f, 16f, 13f, 20, 10, 1, 24 };



    public Plain()

    {

        subClassedInitFunction = InitBlockData;

        InitBlockData();

    }



    public override void InitBlockData()

    {

        currentBlocks = new List<Block>();



        double runicChance = 0.01;



        double[] percent = addRunic(percentBlocks, runicChance, isRunicBoosted);



        convertedPercent = convertPercentToRange(percent);



        double blockMultiplier = PrestigeController.GetBlockHealthMultiplier();

        float _00Health = 50f * (float)blockMultiplier;

        float _01Health = 120f * (float)blockMultiplier;

        float _02Health = 100f * (float)blockMultiplier;

        float _03Health = 60f * (float)blockMultiplier;

        float _04Health = 1200f * (float)blockMultiplier;



        float[,] percentHealth = {{_00Health, 45f},

                 {_01Health, 30f},

                 {_02Health, 1f},

                 {_03Health, 23.99f},

                 {_04Health, 0.01f}};



        CalculateBlockHealthRarity(percentHealth);



        biomeIdleMaxHit = BlockHealthRarityRatio * IdleDamagePercentCap;

        CurrentPPSThresholdMax = MaxGearWeaponPPSValue[Biomes.Plain] * 2 + PrestigeController.Level * MaxPPSValuePerPrestige;



        //Create Blocks

        Block _00 = new Block(BlockIndex.Dirt, audioDirtDig, audioDirtBreak, _00Health, convertedPercent[0]);

        Block _01 = new Block(BlockIndex.Grass, audioDirtDig, audioDirtBreak, _00Health, convertedPercent[1]);

        Block _02 = new Block(BlockIndex.GrassTop, audioGrassDig, audioGrassBreak, _00Health, convertedPercent[2]);

        Block _03 = new Block(BlockIndex.Wood, audioTreeDig, audioTreeBreak, _01Health, convertedPercent[3]);

        Block _04 = new Block(BlockIndex.TreeSpruce, audioTreeDig, audioTreeBreak, _01Health, convertedPercent[4]);

        Block _05 = new Block(BlockIndex.Pumpkin, audioTreeDig, audioTreeBreak, _02Health, convertedPercent[5]);

        Block _06 = new Block(BlockIndex.Clay, audioCactusDig, audioCactusBreak, _03Health, convertedPercent[6]);

        Block _07 = new Block(BlockIndex.Runic, audioStoneDig, audioGlassBreak, _04Health, convertedPercent[convertedPercent.Length - 1]);



        //Default.

        currentBlock = _00;



        currentBlocks.Add(_00);

        currentBlocks.Add(_01);

        currentBlocks.Add(_02);

        currentBlocks.Add(_03);

        currentBlocks.Add(_04);

        currentBlocks.Add(_05);

        currentBlocks.Add(_06);

        currentBlocks.Add(_07);



        biomeLocation = Biomes.Plain;

    }

}

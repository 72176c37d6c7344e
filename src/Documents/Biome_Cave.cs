using System.Collections.Generic;

using UnityEngine;

using static Struts;



public class Cave : Biome

{

    private double[][] convertedPercent;

    private double[] percentBlocks = new double[] { 1f, 12f, 12f, 3f, 1f, 5f, 15f, 7f, 14f, 24f, 6f };

    public Cave()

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

        Block _09 = null;

        Block _10 = null;

        Block _11 = null;



        //BlockHealth.csv

        double blockMultiplier = PrestigeController.GetBlockHealthMultiplier();

        float _00Health = 6000f * (float)blockMultiplier;

        float _01Health = 180f * (float)blockMultiplier;

        float _02Health = 400f * (float)blockMultiplier;

        float _03Health = 3000f * (float)blockMultiplier;

        float _04Health = 3600f * (float)blockMultiplier;



        //BlockRarity.csv

        double[] percent = addRunic(percentBlocks, .025d, isRunicBoosted);



        convertedPercent = convertPercentToRange(percent);



        float[,] percentHealth = {{_00Health, 1f}, //Bedrock

                 {_01Health, 12f}, //Gravel

                 {_01Health, 12f}, //Coal

                 {_02Health, 3f}, //Diamond

                 {_02Health, 1f}, //Emerald

                 {_02Health, 5f}, //Gold

                 {_02Health, 15f}, //Iron

                 {_02Health, 7f}, //Redstone

                 {_02Health, 14f}, //Lapis

                 {_01Health, 23.975f}, //Stone

                 {_03Health, 6f}, //Obsidian

                 {_04Health, 0.025f}}; //Runic



        CalculateBlockHealthRarity(percentHealth);



        biomeIdleMaxHit = BlockHealthRarityRatio * IdleDamagePercentCap;

        CurrentPPSThresholdMax = MaxGearWeaponPPSValue[Biomes.Cave] * 2 + PrestigeController.Level * MaxPPSValuePerPrestige;



        //Create Blocks

        _00 = new Block(BlockIndex.Bedrock, audioStoneDig, audioStoneBreak, _00Health, convertedPercent[00]);

        _01 = new Block(BlockIndex.Gravel, audioDirtDig, audioDirtBreak, _01Health, convertedPercent[01]);

        _02 = new Block(BlockIndex.Coal, audioStoneDig, audioStoneBreak, _01Health, convertedPercent[02]);

        _03 = new Block(BlockIndex.Diamond, audioStoneDig, audioStoneBreak, _02Health, convertedPercent[03]);

        _04 = new Block(BlockIndex.Emerald, audioStoneDig, audioStoneBreak, _02Health, convertedPercent[04]);

        _05 = new Block(BlockIndex.Gold, audioStoneDig, audioStoneBreak, _02Health, convertedPercent[05]);

        _06 = new Block(BlockIndex.Iron, audioStoneDig, audioStoneBreak, _02Health, convertedPercent[06]);

        _07 = new Block(BlockIndex.Redstone, audioStoneDig, audioStoneBreak, _02Health, convertedPercent[07]);

        _08 = new Block(BlockIndex.Lapis, audioStoneDig, audioStoneBreak, _02Health, convertedPercent[08]);



        //Default level

        currentBlock = new Block(BlockIndex.Stone, audioStoneDig, audioStoneBreak, _01Health, convertedPercent[9]);



        _09 = currentBlock;



        _10 = new Block(BlockIndex.Obsidian, audioStoneDig, audioStoneBreak, _03Health, convertedPercent[10]);

        _11 = new Block(BlockIndex.Runic, audioStoneDig, audioGlassBreak, _04Health, convertedPercent[convertedPercent.Length - 1]);



        currentBlocks.Add(_00);

        currentBlocks.Add(_01);

        currentBlocks.Add(_02);

        currentBlocks.Add(_03);

        currentBlocks.Add(_04);

        currentBlocks.Add(_05);

        currentBlocks.Add(_06);

        currentBlocks.Add(_07);

        currentBlocks.Add(_08);

        currentBlocks.Add(_09);

        currentBlocks.Add(_10);

        currentBlocks.Add(_11);



        biomeLocation = Biomes.Cave;

    }

}

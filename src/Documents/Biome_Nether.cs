using System.Collections.Generic;

using UnityEngine;

using static Struts;



public class Nether : Biome

{

    private double[][] convertedPercent;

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

        float _00Health = 300f * (float)blockMultiplier;

        float _01Health = 400f * (float)blockMultiplier;

        float _02Health = 200f * (float)blockMultiplier;

        float _03Health = 2000f * (float)blockMultiplier;

        float _04Health = 250f * (float)blockMultiplier;

        float _05Health = 100f * (float)blockMultiplier;

        float _06Health = 600f * (float)blockMultiplier;

        float _07Health = 7200f * (float)blockMultiplier;



        //BlockRarity.csv

        double[] percent = addRunic(percentBlocks, .025d, isRunicBoosted);



        convertedPercent = convertPercentToRange(percent);



        float[,] percentHealth = {{_00Health, 11f},

                 {_01Health, 25f},

                 {_02Health, 34.475f},

                 {_00Health, 0.5f},

                 {_03Health, 5f},

                 {_04Health, 8f},

                 {_05Health, 15f},

                 {_06Health, 1f},

                 {_07Health, 0.025f}

                };



        CalculateBlockHealthRarity(percentHealth);



        biomeIdleMaxHit = BlockHealthRarityRatio * IdleDamagePercentCap;

        CurrentPPSThresholdMax = MaxGearWeaponPPSValue[Biomes.Nether] * 2 + PrestigeController.Level * MaxPPSValuePerPrestige;



        //Create Blocks

        _00 = new Block(BlockIndex.NetherQuartz, audioStoneDig, audioStoneBreak, _00Health, convertedPercent[00]);

        _01 = new Block(BlockIndex.Hellrock, audioStoneDig, audioStoneBreak, _01Health, convertedPercent[01]);

        _02 = new Block(BlockIndex.Hellsand, audioSandDig, audioSandBreak, _02Health, convertedPercent[02]);

        _03 = new Block(BlockIndex.EndStone, audioStoneDig, audioStoneBreak, _00Health, convertedPercent[03]);

        _04 = new Block(BlockIndex.Obsidian, audioStoneDig, audioStoneBreak, _03Health, convertedPercent[04]);

        _05 = new Block(BlockIndex.NetherBrick, audioStoneDig, audioStoneBreak, _04Health, convertedPercent[05]);

        _06 = new Block(BlockIndex.GlowStone, audioStoneDig, audioGlassBreak, _05Health, convertedPercent[06]);

        _07 = new Block(BlockIndex.Ruby, audioStoneDig, audioStoneBreak, _06Health, convertedPercent[07]);

        _08 = new Block(BlockIndex.Runic, audioStoneDig, audioGlassBreak, _07Health, convertedPercent[convertedPercent.Length - 1]);



        //Default level

        currentBlock = _01;



        currentBlocks.Add(_00);

        currentBlocks.Add(_01);

        currentBlocks.Add(_02);

        currentBlocks.Add(_03);

        currentBlocks.Add(_04);

        currentBlocks.Add(_05);

        currentBlocks.Add(_06);

        currentBlocks.Add(_07);

        currentBlocks.Add(_08);



        biomeLocation = Biomes.Nether;

    }

}

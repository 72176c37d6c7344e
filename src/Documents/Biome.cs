/*
 * Holds the shared state of a mining biome: the block being dug, the weighted blocks that can come
 * next, dig audio paths, materials, and idle and PPS limits. Subclasses build their blocks in
 * InitBlockData, turning percentage weights into cumulative ranges with addRunic and
 * convertPercentToRange. They register that method in subClassedInitFunction so ResetRunicDropRate
 * can rebuild it. getNextLevel draws a random number and switches to the block whose range holds
 * it, while the hit and health getters act on currentBlock.
 */
using System;

using System.Collections.Generic;

using UnityEngine;

using static Struts;



public class Biome
{

    /// <summary>
    /// Each subclass adds this once per prestige level when it computes CurrentPPSThresholdMax.
    /// </summary>
    public static float MaxPPSValuePerPrestige = 26300f;



    /// <summary>
    /// Fraction of the expected block health that idle play may deal per second; a ratio of 100
    /// gives an idle max hit of 3.
    /// </summary>
    public static float IdleDamagePercentCap = .03f;



    public Block currentBlock;

    public Biomes biomeLocation;

    public double biomeIdlePPScap;//Maximum amounts to collect while idle per second

    public float biomeIdleMaxHit;//Determines the max amount to hit block per second with idle

    /// <summary>
    /// Subclass InitBlockData reads this through addRunic. When true, the biome's own runic chance
    /// is replaced by 5 percent.
    /// </summary>
    public bool isRunicBoosted;

    /// <summary>
    /// Each subclass sets this to its own InitBlockData. If it stays null, ResetRunicDropRate does
    /// nothing.
    /// </summary>
    public Action subClassedInitFunction;

    /// <summary>
    /// Average health of a randomly drawn block, filled in by CalculateBlockHealthRarity.
    /// </summary>
    public float BlockHealthRarityRatio;

    public float CurrentPPSThresholdMax;



    /// <summary>
    /// Each block carries its own cumulative rarity range, and getNextLevel tests the blocks in
    /// list order.
    /// </summary>
    public List<Block> currentBlocks = new List<Block>();





    public List<AudioClip> currentBlockPickUpAudio = new List<AudioClip>();

    /// <summary>
    /// These are Resources paths, not loaded clips; subclasses pass the arrays into the Block
    /// constructor.
    /// </summary>
    public string[] audioDirtDig = new string[] {

      "Audio/Blocks/dirt1",

      "Audio/Blocks/dirt2",

      "Audio/Blocks/dirt3",

      "Audio/Blocks/dirt4"

    };

    public string[] audioDirtBreak = new string[] {

      "Audio/Blocks/dirtbreak1",

      "Audio/Blocks/dirtbreak2",

      "Audio/Blocks/dirtbreak3"

    };



    public string[] audioGrassDig = new string[] {

      "Audio/Blocks/grass1",

      "Audio/Blocks/grass2"

    };

    public string[] audioGrassBreak = new string[] {

      "Audio/Blocks/grassbreak1",

      "Audio/Blocks/grassbreak2"

    };



    public string[] audioStoneDig = new string[] {

      "Audio/Blocks/stone1",

      "Audio/Blocks/stone2",

      "Audio/Blocks/stone3",

      "Audio/Blocks/stone4"

    };

    public string[] audioStoneBreak = new string[] {

      "Audio/Blocks/stonebreak1",

      "Audio/Blocks/stonebreak2"

    };



    public string[] audioTreeDig = new string[] {

      "Audio/Blocks/wood1",

      "Audio/Blocks/wood2",

      "Audio/Blocks/wood3",

      "Audio/Blocks/wood4"

    };

    public string[] audioTreeBreak = new string[] {

      "Audio/Blocks/treebreak1",

      "Audio/Blocks/treebreak2",

      "Audio/Blocks/treebreak3"

    };



    public string[] audioSandDig = new string[] {

      "Audio/Blocks/sand1",

      "Audio/Blocks/sand2",

      "Audio/Blocks/sand3",

      "Audio/Blocks/sand4"

    };

    public string[] audioSandBreak = new string[] {

      "Audio/Blocks/sandbreak1",

      "Audio/Blocks/sandbreak2"

    };



    public string[] audioCactusDig = new string[] {

      "Audio/Blocks/cactus1",

      "Audio/Blocks/cactus2"

    };

    public string[] audioCactusBreak = new string[] {

      "Audio/Blocks/cactusbreak1",

      "Audio/Blocks/cactusbreak2"

    };



    public string[] audioGlassDig = new string[] {

      "Audio/Blocks/glassbreak1"

    };

    public string[] audioGlassBreak = new string[] {

      "Audio/Blocks/glassbreak1",

      "Audio/Blocks/glassbreak2",

      "Audio/Blocks/glassbreak3"

    };



    public string[] audioSnowDig = new string[] {

      "Audio/Blocks/snow1",

      "Audio/Blocks/snow2",

      "Audio/Blocks/snow3",

      "Audio/Blocks/snow4"

    };

    public string[] audioSnowBreak = new string[] {

      "Audio/Blocks/snowbreak1",

      "Audio/Blocks/snowbreak2"

    };



    /// <summary>
    /// Subclasses double this value and add the prestige term, so Cave at prestige level 0 gets
    /// 6012. The dictionary indexer throws for a biome with no entry here.
    /// </summary>
    public Dictionary<Biomes, float> MaxGearWeaponPPSValue = new Dictionary<Biomes, float>(){

    {Struts.Biomes.Plain, 48.5f},

    {Struts.Biomes.Desert, 128.5f},

    {Struts.Biomes.Snow, 421f},

    {Struts.Biomes.Cave, 3006f},

    {Struts.Biomes.Nether, 3425f},

    {Struts.Biomes.Mesa, 5375f},

    {Struts.Biomes.Jungle, 3605f},

    {Struts.Biomes.Ocean, 9440f},

    {Struts.Biomes.Moon, 13150f}

  };

    Material Grass;

    Material Dirt;

    Material Snow;

    Material Podzol;

    Material PodzolSide;



    /// <summary>
    /// The base constructor runs before the subclass constructor body. The clips and materials are
    /// loaded, but currentBlock stays null until the subclass calls InitBlockData.
    /// </summary>
    public Biome()

    {

        currentBlockPickUpAudio.Add(Resources.Load<AudioClip>("Audio/Blocks/blockpickup1"));

        currentBlockPickUpAudio.Add(Resources.Load<AudioClip>("Audio/Blocks/blockpickup2"));



        Grass = Resources.Load<Material>("Textures/Materials/grasstop_mat");

        Dirt = Resources.Load<Material>("Textures/Materials/dirt_mat");

        Snow = Resources.Load<Material>("Textures/Materials/snow_mat");

        Podzol = Resources.Load<Material>("Textures/Materials/podzoltop_mat");

        PodzolSide = Resources.Load<Material>("Textures/Materials/podzol_side_mat");

    }



    public virtual void InitBlockData()

    {



    }



    /// <summary>
    /// Each row is {health, percent}. A 2D array's Length counts every cell, so Length / 2 is the
    /// row count. Summing health times percent/100 gives the average health of a drawn block; rows
    /// {50,45} and {120,30} alone give 22.5 + 36 = 58.5.
    /// </summary>
    public void CalculateBlockHealthRarity(float[,] blockHealthChances)

    {

        BlockHealthRarityRatio = 0;

        for (int i = 0; i < blockHealthChances.Length / 2; i++)

        {

            BlockHealthRarityRatio += (blockHealthChances[i, 0] / 100 * blockHealthChances[i, 1]);

        }
    }

    public void BoostRunicDropRate()
    {

    }



    public void ResetRunicDropRate()

    {

        // The registered function recreates currentBlocks and resets currentBlock to the biome's
        // starting block.
        if (subClassedInitFunction != null)

        {

            isRunicBoosted = false;

            subClassedInitFunction();

        }

    }

    public float getBlockMaxHealth()
    {
        return currentBlock.BlockMaxHealth;
    }

    public AudioClip getBlockDigAudio()

    {

        // Unity's int Random.Range excludes its max, so the index covers the whole list.
        return currentBlock.BlockAudioDig[UnityEngine.Random.Range(0, currentBlock.BlockAudioDig.Count)];

    }



    public AudioClip getBlockBreakAudio()

    {

        return currentBlock.BlockAudioBreak[UnityEngine.Random.Range(0, currentBlock.BlockAudioBreak.Count)];

    }



    public AudioClip getBlockPickUpAudio()

    {

        return currentBlockPickUpAudio[UnityEngine.Random.Range(0, currentBlockPickUpAudio.Count)];

    }



    public Block getNextLevel()

    {

        // Block objects are reused, so the outgoing block is restored to full health before it can
        // be drawn again.
        currentBlock.BlockCurrentHealth = currentBlock.BlockMaxHealth;



        // NextDouble returns a value in [0, 1), the same scale as the ranges built by
        // convertPercentToRange.
        double random = ResourceManager.rand.NextDouble();



        for (int i = 0; i < currentBlocks.Count; i++)

        {

            // Both bounds are inclusive, so a value on a shared boundary goes to the block that
            // comes first in currentBlocks.
            if ((random >= currentBlocks[i].BlockRarity[0] && random <= currentBlocks[i].BlockRarity[1]))
            {

                currentBlock = currentBlocks[i];



                return currentBlock;

            }

        }



        // Reached when random falls in no range; currentBlock is not changed.
        return null;

    }



    public Material getSpecialGrassLevel()
    {
        return Grass;
    }



    public Material getSpecialDirtLevel()
    {
        return Dirt;
    }



    public Material getSpecialPodzolLevel()
    {
        return Podzol;
    }



    public Material getSpecialPodzolSideLevel()
    {
        return PodzolSide;
    }



    public Material getSpecialSnowLevel()
    {
        return Snow;
    }



    public Material getCurrentBlockMaterial()

    {

        return currentBlock.BlockMaterial;

    }

    public void hitCurrentBlockHealth(float hit)

    {

        currentBlock.BlockCurrentHealth -= hit;

    }


    public float getCurrentBlockHealth()

    {

        return currentBlock.BlockCurrentHealth;

    }

    public float getCurrentBlockMaxHealth()

    {

        return currentBlock.BlockMaxHealth;

    }

    public Biomes getBiomeType()

    {

        return biomeLocation;

    }

    /// <summary>
    /// Turns percentages into back-to-back [start, end] fractions, so {16, 16, 13} becomes [0,
    /// 0.16], [0.16, 0.32], [0.32, 0.45]. The last end is the sum of the percentages divided by
    /// 100.
    /// </summary>
    public static double[][] convertPercentToRange(double[] percent)

    {

        double[][] converted = new double[percent.Length][];



        double current = 0;

        for (int i = 0; i < percent.Length; i++)

        {

            double[] temp = new double[2] { current, ((percent[i] / 100) + current) };

            current = temp[1];



            converted[i] = temp;

        }



        return converted;

    }



    /// <summary>
    /// Returns a copy one entry longer than the input, with the runic chance appended last and
    /// subtracted from the largest entry. For Cave's weights with 0.025, index 9 drops from 24 to
    /// 23.975; when boosted it drops to 19 and the runic entry is 5.
    /// </summary>
    public static double[] addRunic(double[] percent, double rChance, bool isRunicBoosted = false)

    {

        double runicChance = isRunicBoosted ? 5 : rChance;



        double[] newConvert = new double[percent.Length + 1];



        System.Array.Copy(percent, newConvert, percent.Length);



        double temp = 0;

        int t = 0;

        for (int i = 0; i < percent.Length; i++)

        {

            // The strict comparison keeps the first index on a tie, and index 0 is used if no
            // entry is above 0.
            if (percent[i] > temp)

            {

                temp = percent[i];

                t = i;

            }

        }



        newConvert[t] -= runicChance;

        newConvert[newConvert.Length - 1] = runicChance;



        return newConvert;

    }

}

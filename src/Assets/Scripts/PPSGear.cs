/*
 * Holds the tables behind PPS equipment and turns an item level into its PPS rate, name, icon,
 * glow and price. GetTierAndTailForLevel splits a level into a tier and a tail, and every other
 * lookup builds on that pair. Tails index the per-level rate, material-name and currency-block
 * tables. Tiers pick the enchant prefix and glow color loaded from the EnchantData text asset. The
 * static constructor fills all tables once through SetupData, and rates past the first tier add
 * the tier's top rate once for each completed tier.
 */
using UnityEngine;
using System;
using System.Text;

public static class PPSGear
{
    /// <summary>
    /// Base block price per armor item, indexed directly by the armor item's enum value.
    /// </summary>
    private static readonly int[] armorPriceArray = new int[]
    {100, 50, 25, 10};
    /// <summary>
    /// Weapon prices, indexed by enum value minus Struts.PPSArmorWeaponSplit.
    /// </summary>
    private static readonly int[] wepPriceArray = new int[]
    {225, 175, 125, 75};

    /// <summary>
    /// Rate per item and tail level. Rows are indexed by enum value and columns run 0 to 19. Column
    /// 0 holds 0, and there is no column 20.
    /// </summary>
    private static float[,] itemDamage;

    /// <summary>
    /// Levels per tier. A tail of 20 marks the last level of a tier.
    /// </summary>
    public static readonly int maxPPSTierLevel = 20;

    public static readonly string equipTexPath = "Textures/Items/Equipment/";
    public static readonly string companTexPath =  "Textures/Items/Companions/";
    public static readonly string treasureTexPath = "Textures/Items/Treasures/";
    public static readonly string biomeTexPath = "Textures/Items/Biome/";
    public static readonly string seasonTexPath = "Textures/Items/Seasonal/";

    /// <summary>
    /// Material words per tail 0 to 20, used in names. Each is paired by index with armorBlocks or
    /// wepBlocks, which hold the currency block for that tail.
    /// </summary>
    private static string[] armorPrefix;
    private static string[] wepPrefix;

    private static BlockIndex[] armorBlocks;
    private static BlockIndex[] wepBlocks;
    
    /// <summary>
    /// Enchant-tier name prefixes and hex colors, one per tier index. They are read from the
    /// EnchantData asset and padded to GameData.MAX_GEAR_TIERS.
    /// </summary>
    private static string[] tierPrefix;
    private static string[] tierColors;

    /// <summary>
    /// Runs SetupData once before any PPSGear member is first used, so no caller needs to
    /// initialize anything.
    /// </summary>
    static PPSGear()
    {
        SetupData();
    }

    /// <summary>
    /// Writes one tail's material name and currency block at the same index, which keeps the two
    /// arrays paired.
    /// </summary>
    private static void SetupEquipDataLevel(string[] prefixArray, BlockIndex[] blockArray, int index, string prefix, BlockIndex block)
    {
        blockArray[index] = block;
        prefixArray[index] = prefix;
    }

    /// <summary>
    /// Levels 1 to 19 read the table directly. A multiple of 20 reports the rate of the level below
    /// it. Other levels add tier × the top rate (column 19) to the tail's rate. For Chestpiece
    /// level 45, tier 2 and tail 5 give 2 × 4800 + 50 = 9650. Level 40 returns level 39's 4800 +
    /// 4800 = 9600.
    /// </summary>
    public static float GetPPSrateForItem(Struts.PPSEquipment item, int level)
    {
        if (level < 1)
        {
            return 0;
        }
        if (level < maxPPSTierLevel)
        {
            return itemDamage[(int)item, level];
        }
        else if (level % maxPPSTierLevel == 0)
        {
            //round to last value on edge of tier.
            return GetPPSrateForItem(item, level-1);
        }
        else
        {
            int tier, tail;

            GetTierAndTailForLevel(item, level, out tier, out tail);

            // Level 19 always lands in the table branch, so this recursion ends at once.
            float tierMaxDam = GetPPSrateForItem(item, maxPPSTierLevel-1);

            float tierMaxSum = tier * tierMaxDam;

            // The tail is 1 to 19 here, because multiples of 20 were handled above.
            float tailRate = GetPPSrateForItem(item, tail);

            return tierMaxSum + tailRate; 
        }
    }

    /// <summary>
    /// Splits a level so that tier × 20 + tail equals the level, with tail from 1 to 20. Level 45
    /// gives tier 2, tail 5. Level 40 gives tier 1, tail 20, not tier 2, tail 0. Level 0 gives 0
    /// and 0. The item argument is not read.
    /// </summary>
    public static void GetTierAndTailForLevel(Struts.PPSEquipment item, int level, out int tier, out int tail)
    {
        if (level == 0)
        {
            tier = 0;
            tail = 0;
        }
        else
        {

            tail = level % maxPPSTierLevel;

            // Any non-zero remainder converts to true.
            bool remainder = Convert.ToBoolean(tail);
            if (remainder)
            {
                tier = level / maxPPSTierLevel;
            }
            else
            {
                tier = level/maxPPSTierLevel - 1;
                tail = maxPPSTierLevel;
            }
        }
        
    }

    /// <summary>
    /// The result is the same for every item: 20 × MAX_GEAR_TIERS − 1, one level below the last
    /// tier boundary.
    /// </summary>
    public static int FinalLevelForItem(Struts.PPSEquipment itemType)
    {
        return maxPPSTierLevel * GameData.MAX_GEAR_TIERS - 1;
    }
    
    /// <summary>
    /// The base icon comes from the tail, with level 0 using the tail-1 art. A glow overlay and
    /// tier color are added only for tier 1 and up. Tier 0 returns a null glow and white.
    /// </summary>
    public static void GetTextures(Struts.PPSEquipment iType, int level, out Texture2D img, out Texture2D glowImg, out Color glowColor)
    {
        int tier, tail;

        GetTierAndTailForLevel(iType, level, out tier, out tail);

        //first tier level is not needed.  Use base Texture.
        int texLevel = (level)==0 ? 1: tail;
        
        // texLevel runs 1 to 20, because the tail is 1 to 20 for any level above 0.
        img = GetPPSTexture(iType, texLevel);
        
        //outer glow dependant on tier.  Not present in base texture.
        if (tier > 0)
        {
            glowImg = GetGlowImage(iType);
            glowColor = GetPPSGlowColor(tier);
        }
        else
        {
            glowImg = null;
            glowColor = Color.white;
        }
    }

    public static Texture2D GetPPSTexture(Struts.PPSEquipment iType, int tail)
    {
        // The path is the equipment folder + enum name + tail, as in
        // "Textures/Items/Equipment/Helmet7".
        string imgPath = PPSGear.equipTexPath + iType.ToString() + tail.ToString();

        return Resources.Load(imgPath) as Texture2D;
    }

    public static Texture2D GetGlowImage(Struts.PPSEquipment iType)
    {
        // Glow art uses suffix 21, one past the highest tail, as in "Helmet21".
        string imgPath = PPSGear.equipTexPath + iType.ToString() + (PPSGear.maxPPSTierLevel + 1).ToString();

        return Resources.Load(imgPath) as Texture2D;
    }

    /// <summary>
    /// Tier 0 and tiers beyond the loaded color list fall back to white. Other tiers are converted
    /// from hex through GUIUtil.hexToColor.
    /// </summary>
    public static Color GetPPSGlowColor(int tier)
    {
        if (tierColors.Length > tier && tier > 0)
        {
            return GUIUtil.hexToColor(tierColors[tier]);            
        }
        else
        {
            return Color.white;
        }

    }

    /// <summary>
    /// Uses the player's current level for the item from GameData.ppsEquipmentLevels.
    /// </summary>
    public static string GetName(Struts.PPSEquipment itemType)
    {
        return GetNameForLevel(itemType, GameData.ppsEquipmentLevels[(int)itemType]);
    }

    public static string GetStoreNameForLevel(Struts.PPSEquipment itemType, int level)
    {
        return GetNameForLevel(itemType, level, true);
    }

    /// <summary>
    /// Boundary levels (20, 40, …) are named differently. The store shows a research title for the
    /// next tier, and other callers show the name of the level below. Any other level gives
    /// tierPrefix[tier] + the tail's material + the item name, so Helmet level 23 gives
    /// tierPrefix[1] + " Leather Helmet".
    /// </summary>
    private static string GetNameForLevel(Struts.PPSEquipment itemType, int level, bool isStore = false)
    {
        StringBuilder sb = new StringBuilder();
        int tier, tail;

        GetTierAndTailForLevel(itemType, level, out tier, out tail);
        if (level != 0 && !Convert.ToBoolean(level % PPSGear.maxPPSTierLevel))
        {
            if (isStore)
            {

                // When tier + 1 is past the end of tierPrefix there is no next tier to research,
                // so an empty string is returned.
                if (tierPrefix.Length - 2 < tier)
                {
                    return string.Empty;
                }
                else
                {
                    // Level 20 gives tier 0, so this names tierPrefix[1], the tier being unlocked.
                    sb.Append("Research\n").Append(tierPrefix[tier + 1]).Append(' ').Append(itemType.ToString());

                    string full = sb.ToString();
                    // Adds a plural "s" unless the item name already ends in "s", so "Boots" stays
                    // as it is.
                    if (!full[full.Length - 1].Equals('s'))
                    {
                        sb.Append('s');
                    }
                    return sb.ToString();
                }
            }
            else
            {
                // Level − 1 is never a boundary, so the recursion always ends in the else branch.
                return GetNameForLevel(itemType, level - 1);
            }
            
        }
        else
        {
            sb.Append(tierPrefix[tier]).Append(' ');
            // Enum values below the split are armor and use armor materials. The rest are weapons.
            if ((int)itemType < Struts.PPSArmorWeaponSplit)
            {
                sb.Append(armorPrefix[tail]).Append(' ').Append(itemType.ToString());
            }
            else
            {
                sb.Append(wepPrefix[tail]).Append(' ').Append(itemType.ToString());
            }
            
            return sb.ToString();
        }
    }
   
    /// <summary>
    /// The block price depends only on the item, while the currency block depends on the tail. The
    /// same item is paid in Clay at tail 2 and in Runic at tail 20.
    /// </summary>
    public static Inventory.ItemCost GetCostForPPS(Struts.PPSEquipment item, int level)
    {
        Inventory.ItemCost retVal = new Inventory.ItemCost();
        int tier, tail;

        GetTierAndTailForLevel(item, level, out tier, out tail);
        if ((int)item < Struts.PPSArmorWeaponSplit)
        {          
            retVal.currencyBlock = armorBlocks[tail];//block to use as currency is extracted.
            retVal.cost = armorPriceArray[(int)item];//block cost is extracted.
            
        }
        else
        {
            retVal.currencyBlock = wepBlocks[tail];//block to use as currency is extracted.
            retVal.cost = wepPriceArray[(int)item - Struts.PPSArmorWeaponSplit];//block cost is extracted.
        }

        // The first tier boundary, level 20, costs 1 Runic block, since armorBlocks and wepBlocks
        // both hold Runic at tail 20. Later boundaries such as 40 and 60 pay the item's normal
        // price.
        if (tail == PPSGear.maxPPSTierLevel && tier == 0)
        {
            retVal.cost = 1;
        }
        return retVal;
    }
    
    private static void SetupData()
    {
        // The table has eight item rows and 20 tail columns. Columns run 0 to 19, so tail 20 never
        // indexes this table.
        itemDamage = new float[8, PPSGear.maxPPSTierLevel];
        //armor
        itemDamage[(int)Struts.PPSEquipment.Chestpiece, 0] = 0.0f;
        itemDamage[(int)Struts.PPSEquipment.Chestpiece, 1] = 2.5f;
        itemDamage[(int)Struts.PPSEquipment.Chestpiece, 2] = 7.5f;
        itemDamage[(int)Struts.PPSEquipment.Chestpiece, 3] = 15.0f;
        itemDamage[(int)Struts.PPSEquipment.Chestpiece, 4] = 30.0f;
        itemDamage[(int)Struts.PPSEquipment.Chestpiece, 5] = 50.0f;
        itemDamage[(int)Struts.PPSEquipment.Chestpiece, 6] = 90.0f;
        itemDamage[(int)Struts.PPSEquipment.Chestpiece, 7] = 150.0f;
        itemDamage[(int)Struts.PPSEquipment.Chestpiece, 8] = 240.0f;
        itemDamage[(int)Struts.PPSEquipment.Chestpiece, 9] = 360.0f;
        itemDamage[(int)Struts.PPSEquipment.Chestpiece, 10] = 520.0f;
        itemDamage[(int)Struts.PPSEquipment.Chestpiece, 11] = 730.0f;
        itemDamage[(int)Struts.PPSEquipment.Chestpiece, 12] = 1000.0f;
        itemDamage[(int)Struts.PPSEquipment.Chestpiece, 13] = 1300.0f;
        itemDamage[(int)Struts.PPSEquipment.Chestpiece, 14] = 1700.0f;
        itemDamage[(int)Struts.PPSEquipment.Chestpiece, 15] = 2150.0f;
        itemDamage[(int)Struts.PPSEquipment.Chestpiece, 16] = 2700.0f;
        itemDamage[(int)Struts.PPSEquipment.Chestpiece, 17] = 3300.0f;
        itemDamage[(int)Struts.PPSEquipment.Chestpiece, 18] = 4000.0f;
        itemDamage[(int)Struts.PPSEquipment.Chestpiece, 19] = 4800.0f;


        itemDamage[(int)Struts.PPSEquipment.Boots, 0] = 0.0f;
        itemDamage[(int)Struts.PPSEquipment.Boots, 1] = 1.5f;
        itemDamage[(int)Struts.PPSEquipment.Boots, 2] = 4.5f;
        itemDamage[(int)Struts.PPSEquipment.Boots, 3] = 9.0f;
        itemDamage[(int)Struts.PPSEquipment.Boots, 4] = 18.0f;
        itemDamage[(int)Struts.PPSEquipment.Boots, 5] = 30.0f;
        itemDamage[(int)Struts.PPSEquipment.Boots, 6] = 55.0f;
        itemDamage[(int)Struts.PPSEquipment.Boots, 7] = 95.0f;
        itemDamage[(int)Struts.PPSEquipment.Boots, 8] = 150.0f;
        itemDamage[(int)Struts.PPSEquipment.Boots, 9] = 230.0f;
        itemDamage[(int)Struts.PPSEquipment.Boots, 10] = 335.0f;
        itemDamage[(int)Struts.PPSEquipment.Boots, 11] = 475.0f;
        itemDamage[(int)Struts.PPSEquipment.Boots, 12] = 660.0f;
        itemDamage[(int)Struts.PPSEquipment.Boots, 13] = 890.0f;
        itemDamage[(int)Struts.PPSEquipment.Boots, 14] = 1190.0f;
        itemDamage[(int)Struts.PPSEquipment.Boots, 15] = 1550.0f;
        itemDamage[(int)Struts.PPSEquipment.Boots, 16] = 2000.0f;
        itemDamage[(int)Struts.PPSEquipment.Boots, 17] = 2500.0f;
        itemDamage[(int)Struts.PPSEquipment.Boots, 18] = 3100.0f;
        itemDamage[(int)Struts.PPSEquipment.Boots, 19] = 3800.0f;


        itemDamage[(int)Struts.PPSEquipment.Helmet, 0] = 0.0f;
        itemDamage[(int)Struts.PPSEquipment.Helmet, 1] = 1.0f;
        itemDamage[(int)Struts.PPSEquipment.Helmet, 2] = 3.0f;
        itemDamage[(int)Struts.PPSEquipment.Helmet, 3] = 6.0f;
        itemDamage[(int)Struts.PPSEquipment.Helmet, 4] = 12.0f;
        itemDamage[(int)Struts.PPSEquipment.Helmet, 5] = 22.0f;
        itemDamage[(int)Struts.PPSEquipment.Helmet, 6] = 36.0f;
        itemDamage[(int)Struts.PPSEquipment.Helmet, 7] = 62.0f;
        itemDamage[(int)Struts.PPSEquipment.Helmet, 8] = 100.0f;
        itemDamage[(int)Struts.PPSEquipment.Helmet, 9] = 150.0f;
        itemDamage[(int)Struts.PPSEquipment.Helmet, 10] = 220.0f;
        itemDamage[(int)Struts.PPSEquipment.Helmet, 11] = 320.0f;
        itemDamage[(int)Struts.PPSEquipment.Helmet, 12] = 440.0f;
        itemDamage[(int)Struts.PPSEquipment.Helmet, 13] = 600.0f;
        itemDamage[(int)Struts.PPSEquipment.Helmet, 14] = 800.0f;
        itemDamage[(int)Struts.PPSEquipment.Helmet, 15] = 1050.0f;
        itemDamage[(int)Struts.PPSEquipment.Helmet, 16] = 1350.0f;
        itemDamage[(int)Struts.PPSEquipment.Helmet, 17] = 1700.0f;
        itemDamage[(int)Struts.PPSEquipment.Helmet, 18] = 2150.0f;
        itemDamage[(int)Struts.PPSEquipment.Helmet, 19] = 2700.0f;


        itemDamage[(int)Struts.PPSEquipment.Shirt, 0] = 0.0f;
        itemDamage[(int)Struts.PPSEquipment.Shirt, 1] = 0.5f;
        itemDamage[(int)Struts.PPSEquipment.Shirt, 2] = 1.5f;
        itemDamage[(int)Struts.PPSEquipment.Shirt, 3] = 3.0f;
        itemDamage[(int)Struts.PPSEquipment.Shirt, 4] = 5.0f;
        itemDamage[(int)Struts.PPSEquipment.Shirt, 5] = 10.0f;
        itemDamage[(int)Struts.PPSEquipment.Shirt, 6] = 18.0f;
        itemDamage[(int)Struts.PPSEquipment.Shirt, 7] = 30.0f;
        itemDamage[(int)Struts.PPSEquipment.Shirt, 8] = 50.0f;
        itemDamage[(int)Struts.PPSEquipment.Shirt, 9] = 75.0f;
        itemDamage[(int)Struts.PPSEquipment.Shirt, 10] = 110.0f;
        itemDamage[(int)Struts.PPSEquipment.Shirt, 11] = 160.0f;
        itemDamage[(int)Struts.PPSEquipment.Shirt, 12] = 220.0f;
        itemDamage[(int)Struts.PPSEquipment.Shirt, 13] = 300.0f;
        itemDamage[(int)Struts.PPSEquipment.Shirt, 14] = 395.0f;
        itemDamage[(int)Struts.PPSEquipment.Shirt, 15] = 510.0f;
        itemDamage[(int)Struts.PPSEquipment.Shirt, 16] = 660.0f;
        itemDamage[(int)Struts.PPSEquipment.Shirt, 17] = 830.0f;
        itemDamage[(int)Struts.PPSEquipment.Shirt, 18] = 1050.0f;
        itemDamage[(int)Struts.PPSEquipment.Shirt, 19] = 1300.0f;


        //weapons
        itemDamage[(int)Struts.PPSEquipment.Axe, 0] = 0.0f;
        itemDamage[(int)Struts.PPSEquipment.Axe, 1] = 3.5f;
        itemDamage[(int)Struts.PPSEquipment.Axe, 2] = 10.5f;
        itemDamage[(int)Struts.PPSEquipment.Axe, 3] = 22.0f;
        itemDamage[(int)Struts.PPSEquipment.Axe, 4] = 35.0f;
        itemDamage[(int)Struts.PPSEquipment.Axe, 5] = 70.0f;
        itemDamage[(int)Struts.PPSEquipment.Axe, 6] = 130.0f;
        itemDamage[(int)Struts.PPSEquipment.Axe, 7] = 220.0f;
        itemDamage[(int)Struts.PPSEquipment.Axe, 8] = 350.0f;
        itemDamage[(int)Struts.PPSEquipment.Axe, 9] = 530.0f;
        itemDamage[(int)Struts.PPSEquipment.Axe, 10] = 780.0f;
        itemDamage[(int)Struts.PPSEquipment.Axe, 11] = 1100.0f;
        itemDamage[(int)Struts.PPSEquipment.Axe, 12] = 1530.0f;
        itemDamage[(int)Struts.PPSEquipment.Axe, 13] = 2080.0f;
        itemDamage[(int)Struts.PPSEquipment.Axe, 14] = 2750.0f;
        itemDamage[(int)Struts.PPSEquipment.Axe, 15] = 3600.0f;
        itemDamage[(int)Struts.PPSEquipment.Axe, 16] = 4600.0f;
        itemDamage[(int)Struts.PPSEquipment.Axe, 17] = 5850.0f;
        itemDamage[(int)Struts.PPSEquipment.Axe, 18] = 7300.0f;
        itemDamage[(int)Struts.PPSEquipment.Axe, 19] = 9001.0f;


        itemDamage[(int)Struts.PPSEquipment.Bow, 0] = 0.0f;
        itemDamage[(int)Struts.PPSEquipment.Bow, 1] = 3.0f;
        itemDamage[(int)Struts.PPSEquipment.Bow, 2] = 9.0f;
        itemDamage[(int)Struts.PPSEquipment.Bow, 3] = 18.0f;
        itemDamage[(int)Struts.PPSEquipment.Bow, 4] = 30.0f;
        itemDamage[(int)Struts.PPSEquipment.Bow, 5] = 60.0f;
        itemDamage[(int)Struts.PPSEquipment.Bow, 6] = 110.0f;
        itemDamage[(int)Struts.PPSEquipment.Bow, 7] = 190.0f;
        itemDamage[(int)Struts.PPSEquipment.Bow, 8] = 300.0f;
        itemDamage[(int)Struts.PPSEquipment.Bow, 9] = 450.0f;
        itemDamage[(int)Struts.PPSEquipment.Bow, 10] = 670.0f;
        itemDamage[(int)Struts.PPSEquipment.Bow, 11] = 950.0f;
        itemDamage[(int)Struts.PPSEquipment.Bow, 12] = 1300.0f;
        itemDamage[(int)Struts.PPSEquipment.Bow, 13] = 1750.0f;
        itemDamage[(int)Struts.PPSEquipment.Bow, 14] = 2350.0f;
        itemDamage[(int)Struts.PPSEquipment.Bow, 15] = 3080.0f;
        itemDamage[(int)Struts.PPSEquipment.Bow, 16] = 3950.0f;
        itemDamage[(int)Struts.PPSEquipment.Bow, 17] = 5020.0f;
        itemDamage[(int)Struts.PPSEquipment.Bow, 18] = 6300.0f;
        itemDamage[(int)Struts.PPSEquipment.Bow, 19] = 7800.0f;


        itemDamage[(int)Struts.PPSEquipment.Sword, 0] = 0.0f;
        itemDamage[(int)Struts.PPSEquipment.Sword, 1] = 2.5f;
        itemDamage[(int)Struts.PPSEquipment.Sword, 2] = 7.5f;
        itemDamage[(int)Struts.PPSEquipment.Sword, 3] = 15.0f;
        itemDamage[(int)Struts.PPSEquipment.Sword, 4] = 26.0f;
        itemDamage[(int)Struts.PPSEquipment.Sword, 5] = 50.0f;
        itemDamage[(int)Struts.PPSEquipment.Sword, 6] = 90.0f;
        itemDamage[(int)Struts.PPSEquipment.Sword, 7] = 150.0f;
        itemDamage[(int)Struts.PPSEquipment.Sword, 8] = 240.0f;
        itemDamage[(int)Struts.PPSEquipment.Sword, 9] = 360.0f;
        itemDamage[(int)Struts.PPSEquipment.Sword, 10] = 520.0f;
        itemDamage[(int)Struts.PPSEquipment.Sword, 11] = 730.0f;
        itemDamage[(int)Struts.PPSEquipment.Sword, 12] = 1000.0f;
        itemDamage[(int)Struts.PPSEquipment.Sword, 13] = 1300.0f;
        itemDamage[(int)Struts.PPSEquipment.Sword, 14] = 1700.0f;
        itemDamage[(int)Struts.PPSEquipment.Sword, 15] = 2150.0f;
        itemDamage[(int)Struts.PPSEquipment.Sword, 16] = 2700.0f;
        itemDamage[(int)Struts.PPSEquipment.Sword, 17] = 3300.0f;
        itemDamage[(int)Struts.PPSEquipment.Sword, 18] = 4000.0f;
        itemDamage[(int)Struts.PPSEquipment.Sword, 19] = 4900.0f;


        itemDamage[(int)Struts.PPSEquipment.Mace, 0] = 0.0f;
        itemDamage[(int)Struts.PPSEquipment.Mace, 1] = 2.0f;
        itemDamage[(int)Struts.PPSEquipment.Mace, 2] = 6.0f;
        itemDamage[(int)Struts.PPSEquipment.Mace, 3] = 12.0f;
        itemDamage[(int)Struts.PPSEquipment.Mace, 4] = 22.0f;
        itemDamage[(int)Struts.PPSEquipment.Mace, 5] = 40.0f;
        itemDamage[(int)Struts.PPSEquipment.Mace, 6] = 70.0f;
        itemDamage[(int)Struts.PPSEquipment.Mace, 7] = 120.0f;
        itemDamage[(int)Struts.PPSEquipment.Mace, 8] = 200.0f;
        itemDamage[(int)Struts.PPSEquipment.Mace, 9] = 300.0f;
        itemDamage[(int)Struts.PPSEquipment.Mace, 10] = 450.0f;
        itemDamage[(int)Struts.PPSEquipment.Mace, 11] = 630.0f;
        itemDamage[(int)Struts.PPSEquipment.Mace, 12] = 880.0f;
        itemDamage[(int)Struts.PPSEquipment.Mace, 13] = 1160.0f;
        itemDamage[(int)Struts.PPSEquipment.Mace, 14] = 1520.0f;
        itemDamage[(int)Struts.PPSEquipment.Mace, 15] = 1920.0f;
        itemDamage[(int)Struts.PPSEquipment.Mace, 16] = 2400.0f;
        itemDamage[(int)Struts.PPSEquipment.Mace, 17] = 2950.0f;
        itemDamage[(int)Struts.PPSEquipment.Mace, 18] = 3600.0f;
        itemDamage[(int)Struts.PPSEquipment.Mace, 19] = 4400.0f;

        // One extra slot lets tail 20 index the prefix and block arrays.
        armorPrefix = new string[PPSGear.maxPPSTierLevel+1];
        armorBlocks = new BlockIndex[PPSGear.maxPPSTierLevel + 1];

        // Index 0 repeats index 1, so level 0, which has tail 0, still gets a name and a currency.
        SetupEquipDataLevel(armorPrefix, armorBlocks, 0, "Cloth", BlockIndex.Dirt);
        SetupEquipDataLevel(armorPrefix, armorBlocks, 1, "Cloth", BlockIndex.Dirt);
        SetupEquipDataLevel(armorPrefix, armorBlocks, 2, "Clay", BlockIndex.Clay);
        SetupEquipDataLevel(armorPrefix, armorBlocks, 3, "Leather", BlockIndex.Sand);
        SetupEquipDataLevel(armorPrefix, armorBlocks, 4, "Cactus", BlockIndex.Cactus);        
        SetupEquipDataLevel(armorPrefix, armorBlocks, 5, "Ice", BlockIndex.Ice);
        SetupEquipDataLevel(armorPrefix, armorBlocks, 6, "Chain", BlockIndex.Stone);
        SetupEquipDataLevel(armorPrefix, armorBlocks, 7, "Iron", BlockIndex.Iron);
        SetupEquipDataLevel(armorPrefix, armorBlocks, 8, "Gold", BlockIndex.Gold);
        SetupEquipDataLevel(armorPrefix, armorBlocks, 9, "Diamond", BlockIndex.Diamond);
        SetupEquipDataLevel(armorPrefix, armorBlocks, 10, "Emerald", BlockIndex.Emerald);
        SetupEquipDataLevel(armorPrefix, armorBlocks, 11, "Nether", BlockIndex.NetherBrick);
        SetupEquipDataLevel(armorPrefix, armorBlocks, 12, "Ruby", BlockIndex.Ruby);
        SetupEquipDataLevel(armorPrefix, armorBlocks, 13, "Crimson", BlockIndex.RedSandstone);
        SetupEquipDataLevel(armorPrefix, armorBlocks, 14, "Topaz", BlockIndex.Topaz);
        SetupEquipDataLevel(armorPrefix, armorBlocks, 15, "Jade", BlockIndex.Jade);
        SetupEquipDataLevel(armorPrefix, armorBlocks, 16, "Prismarine", BlockIndex.Prismarine);
        SetupEquipDataLevel(armorPrefix, armorBlocks, 17, "Pearl", BlockIndex.Pearl);
        SetupEquipDataLevel(armorPrefix, armorBlocks, 18, "Lunar", BlockIndex.MoonRock);
        SetupEquipDataLevel(armorPrefix, armorBlocks, 19, "Alien", BlockIndex.AlienOoze);
        SetupEquipDataLevel(armorPrefix, armorBlocks, 20, "Enchant", BlockIndex.Runic);

        wepPrefix = new string[PPSGear.maxPPSTierLevel+1];
        wepBlocks = new BlockIndex[PPSGear.maxPPSTierLevel + 1];


        SetupEquipDataLevel(wepPrefix, wepBlocks, 0, "Wooden", BlockIndex.Dirt);
        SetupEquipDataLevel(wepPrefix, wepBlocks, 1, "Wooden", BlockIndex.Wood);
        SetupEquipDataLevel(wepPrefix, wepBlocks, 2, "Clay", BlockIndex.Clay);
        SetupEquipDataLevel(wepPrefix, wepBlocks, 3, "Cactus", BlockIndex.Cactus);
        SetupEquipDataLevel(wepPrefix, wepBlocks, 4, "Sandstone", BlockIndex.Sandstone);
        SetupEquipDataLevel(wepPrefix, wepBlocks, 5, "Ice", BlockIndex.Ice);
        SetupEquipDataLevel(wepPrefix, wepBlocks, 6, "Stone", BlockIndex.Stone);
        SetupEquipDataLevel(wepPrefix, wepBlocks, 7, "Iron", BlockIndex.Iron);
        SetupEquipDataLevel(wepPrefix, wepBlocks, 8, "Gold", BlockIndex.Gold);
        SetupEquipDataLevel(wepPrefix, wepBlocks, 9, "Diamond", BlockIndex.Diamond);
        SetupEquipDataLevel(wepPrefix, wepBlocks, 10, "Emerald", BlockIndex.Emerald);
        SetupEquipDataLevel(wepPrefix, wepBlocks, 11, "Nether", BlockIndex.NetherBrick);
        SetupEquipDataLevel(wepPrefix, wepBlocks, 12, "Ruby", BlockIndex.Ruby);
        SetupEquipDataLevel(wepPrefix, wepBlocks, 13, "Crimson", BlockIndex.RedSandstone);
        SetupEquipDataLevel(wepPrefix, wepBlocks, 14, "Topaz", BlockIndex.Topaz);
        SetupEquipDataLevel(wepPrefix, wepBlocks, 15, "Jade", BlockIndex.Jade);
        SetupEquipDataLevel(wepPrefix, wepBlocks, 16, "Prismarine", BlockIndex.Prismarine);
        SetupEquipDataLevel(wepPrefix, wepBlocks, 17, "Pearl", BlockIndex.Pearl);
        SetupEquipDataLevel(wepPrefix, wepBlocks, 18, "Lunar", BlockIndex.MoonRock);
        SetupEquipDataLevel(wepPrefix, wepBlocks, 19, "Alien", BlockIndex.AlienOoze);
        SetupEquipDataLevel(wepPrefix, wepBlocks, 20, "Enchant", BlockIndex.Runic);


        // Each line of Text/EnchantData holds "prefix,color" for the tier whose index equals the
        // line number.
        var csvFile = Resources.Load("Text/EnchantData") as TextAsset;
        // StringSplitOptions.None keeps empty lines, so a blank line still takes a tier index and
        // later lines stay aligned.
        string[] data = csvFile.text.Split(new string[] { "\r\n", "\n" }, System.StringSplitOptions.None);
        tierPrefix = new string[data.Length];
        tierColors = new string[data.Length];

        for (int i = 0; i < data.Length; i++)
        {
            string[] row = data[i].Split(new char[] { ',' });
            // A line without exactly two fields leaves that tier's prefix and color null.
            if (row.Length == 2)
            {
                tierPrefix[i] = row[0];
                tierColors[i] = row[1];
            }
        }
        // Resizes both arrays to MAX_GEAR_TIERS, keeping the loaded entries and filling gaps with
        // defaults.
        if (tierPrefix.Length != GameData.MAX_GEAR_TIERS)
        {
            string[] tTierPrefix = new string[GameData.MAX_GEAR_TIERS];
            string[] tTierColors = new string[GameData.MAX_GEAR_TIERS];
            Array.Copy(tierPrefix, tTierPrefix, Math.Min(tierPrefix.Length, GameData.MAX_GEAR_TIERS));
            Array.Copy(tierColors, tTierColors, Math.Min(tierColors.Length, GameData.MAX_GEAR_TIERS));

            // Filling starts at the last loaded index, so a null left by a blank final line is
            // filled too. A null at index 5 becomes "Tier 6".
            for (int i = tierPrefix.Length-1; i <= 24; i++)
            {
                tTierPrefix[i] = tTierPrefix[i] ?? "Tier " + (i + 1).ToString();
            }

            for (int i = tierPrefix.Length-1; i <= 24; i++)
            {
                // A missing color defaults to white in hex.
                tTierColors[i] = tTierColors[i] ?? "#FFFFFF";
            }

            tierPrefix = tTierPrefix;
            tierColors = tTierColors;
        }
    }
    
    /// <summary>
    /// Pauses the editor through Debug.Break if any rate in columns 1 to 19 is below 0.5. Column 0
    /// is skipped because it holds 0 for every item.
    /// </summary>
    private static void DataValidation()
    {
        int numPPS = Enum.GetNames(typeof(Struts.PPSEquipment)).Length;

        for (int i = 0; i < numPPS; i++)
        {
            for (int j = 1; j < maxPPSTierLevel; j++)
            {
                if (itemDamage[i,j] < 0.5f)
                {
                    Debug.Break();
                }
            }
        }
    }
}

/*
 * Handles the three upgradeable special items, Fuel, Lighter and BlockDoubler: their block prices,
 * caps, levels, display names, sub-labels, icons and purchase. BlockDoubler keeps an integer level
 * in GameData. Fuel and Lighter keep multipliers that grow by a fixed step, so their level is the
 * multiplier divided by the step. AttemptPurchase checks the cap with IsAvailable and spends
 * currency through GameData. AwardItem then raises the stored value, again bounded by the same
 * cap.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public static class SpecialItems
{
    /// <summary>
    /// Fuel multiplier cap. With the 0.1 step, MaxItemLevel gives 2 / 0.1 = 20 levels.
    /// </summary>
    public const float MAXFUELPERCENTAGE = 2F;
    public const float FUELINTERVAL = .1f;
    /// <summary>
    /// Lighter multiplier cap. With the 0.1 step, MaxItemLevel gives 0.5 / 0.1 = 5 levels.
    /// </summary>
    public const float MAXLIGHTERPERCENTAGE = .5F;
    public const float LIGHTERINTERVAL = .1f;
    /// <summary>
    /// Highest BlockDoublerLevel, and also the largest BlockDoublerNames index that GetName reads.
    /// </summary>
    public const int MAXBLOCKDOULBER = 4;
    /// <summary>
    /// Indexed by BlockDoubler level: level 1 gives "Doubler" and level 4 gives "Quintupler".
    /// GetName never reads index 0 because it requires level &gt; 0.
    /// </summary>
    public static string[] BlockDoublerNames = new string[] { "Singler", "Doubler", "Tripler", "Quadrupler", "Quintupler", };

    private static Dictionary<Struts.SpecialItem, Inventory.ItemCost> itemCosts = new Dictionary<Struts.SpecialItem, Inventory.ItemCost>()
    {
        {Struts.SpecialItem.Fuel, new Inventory.ItemCost(BlockIndex.Coal, 750)},
        {Struts.SpecialItem.Lighter, new Inventory.ItemCost(BlockIndex.Gravel, 750)},
        {Struts.SpecialItem.BlockDoubler, new Inventory.ItemCost(BlockIndex.Runic, 300)},

    };

    /// <summary>
    /// Default second line for each item. The BlockDoubler entry starts with a space because
    /// GetSubLabel puts "+" and the level in front of it.
    /// </summary>
    private static Dictionary<Struts.SpecialItem, string> subLabels = new Dictionary<Struts.SpecialItem, string>()
    {
        {Struts.SpecialItem.Fuel, "+10% On Fire duration"},
        {Struts.SpecialItem.Lighter, "-10% On Fire cooldown"},
        {Struts.SpecialItem.BlockDoubler, " Blocks on Break"},
    };

    /// <summary>
    /// True only while the stored value is below its cap. Unknown items are never available, so
    /// AttemptPurchase turns them away before charging.
    /// </summary>
    public static bool IsAvailable(Struts.SpecialItem item)
    {
        switch (item)
        {
            case Struts.SpecialItem.BlockDoubler:
                return GameData.BlockDoublerLevel < MAXBLOCKDOULBER;

            case Struts.SpecialItem.Fuel:
                return GameData.FuelMultiplier < SpecialItems.MAXFUELPERCENTAGE;

            case Struts.SpecialItem.Lighter:
                return GameData.LighterMultiplier < SpecialItems.MAXLIGHTERPERCENTAGE;

            default:
                return false;
        }
    }

    /// <summary>
    /// Fuel and Lighter levels come from flooring multiplier / step, so a Lighter multiplier of 0.3
    /// gives 0.3 / 0.1 = level 3.
    /// </summary>
    public static int ItemLevel(Struts.SpecialItem item)
    {
        switch (item)
        {
            case Struts.SpecialItem.BlockDoubler:
                return GameData.BlockDoublerLevel;

            case Struts.SpecialItem.Fuel:
                return Mathf.FloorToInt(GameData.FuelMultiplier / SpecialItems.FUELINTERVAL);

            case Struts.SpecialItem.Lighter:
                return Mathf.FloorToInt(GameData.LighterMultiplier / SpecialItems.LIGHTERINTERVAL);

            default:
                return 0;
        }
    }

    public static int MaxItemLevel(Struts.SpecialItem item)
    {
        switch (item)
        {
            case Struts.SpecialItem.BlockDoubler:
                return MAXBLOCKDOULBER;

            case Struts.SpecialItem.Fuel:
                return Mathf.FloorToInt(SpecialItems.MAXFUELPERCENTAGE / SpecialItems.FUELINTERVAL);

            case Struts.SpecialItem.Lighter:
                return Mathf.FloorToInt(SpecialItems.MAXLIGHTERPERCENTAGE / SpecialItems.LIGHTERINTERVAL);

            default:
                return 0;
        }
    }

    /// <summary>
    /// BlockDoubler levels 1 to 4 take their name from BlockDoublerNames. Every other case uses the
    /// enum description and adds " Level n" when level is positive.
    /// </summary>
    public static string GetName(Struts.SpecialItem item, int level)
    {
        if(item == Struts.SpecialItem.BlockDoubler && level > 0 && level <= MAXBLOCKDOULBER)
        {
            return "Block " + BlockDoublerNames[level];
        }
        else
        {
            return Struts.GetEnumDescription(item) + (level > 0 ? ( " Level " + level) : string.Empty);
        }
    }

    /// <summary>
    /// Checked in order: BlockDoubler levels 1 to 4 give "+level Blocks on Break". Otherwise the
    /// fixed label is returned when this is not an info popup or level is below 1. Otherwise the
    /// text shows a live percentage from GameData, and the level argument is ignored.
    /// </summary>
    public static string GetSubLabel(Struts.SpecialItem item, int level, bool infoPopup = false)
    {
        if(item == Struts.SpecialItem.BlockDoubler && level > 0 && level <= MAXBLOCKDOULBER)
        {           
            return "+" + level + subLabels[item];            
        }

        if (infoPopup == false || level < 1)
        {
            return subLabels[item];
        }
        else
        {
            if(item == Struts.SpecialItem.Fuel)
            {
                // Uses the current multiplier, so 0.5 becomes "+50% On Fire duration".
                return "+" + (int)(GameData.FuelMultiplier * 100) + "% On Fire duration";
            }
            else
            {
                // Any item other than Fuel that reaches this branch gets the Lighter wording and
                // the Lighter multiplier.
                return "-" + (int)(GameData.LighterMultiplier * 100) + "% On Fire cooldown";
            }
        }
    }

    /// <summary>
    /// Loads from treasureTexPath plus the enum name. BlockDoubler levels 2 to 4 add the level, as
    /// in "BlockDoubler3", while level 1 uses the plain name.
    /// </summary>
    public static Texture2D GetImage(Struts.SpecialItem item, int level)
    {
        string append = string.Empty;
        if(item == Struts.SpecialItem.BlockDoubler && level > 1 && level <= MAXBLOCKDOULBER)
        {
            append = level.ToString();
        }
        return Resources.Load(PPSGear.treasureTexPath + item.ToString() + append) as Texture2D;
    }

    public static Inventory.ItemCost GetCost(Struts.SpecialItem item)
    {
        return itemCosts[item];
    }

    /// <summary>
    /// Checks the cap before spending, so a maxed item never takes currency. When the spend fails,
    /// only the insufficient-funds sound plays.
    /// </summary>
    public static bool AttemptPurchase(Struts.SpecialItem item)
    {
        if (IsAvailable(item) == false)
        {
            return false;
        }

        if (GameData.AttemptToSpendCurrency(GetCost(item), Struts.ItemType.Special))
        {
            AwardItem(item);
            ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.ChestItemSpecial);
            return true;
        }
        ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.InsufficientFunds);
        return false;
    }

    /// <summary>
    /// Raises the item by one step without charging. The cap check repeats IsAvailable, so direct
    /// callers also cannot go past the maximum.
    /// </summary>
    public static void AwardItem(Struts.SpecialItem item)
    {
        switch (item)
        {
            case Struts.SpecialItem.BlockDoubler:
                if (GameData.BlockDoublerLevel < MAXBLOCKDOULBER)
                {
                    GameData.BlockDoublerLevel++;
                }
                break;

            case Struts.SpecialItem.Fuel:
                if (GameData.FuelMultiplier < SpecialItems.MAXFUELPERCENTAGE)
                {
                    GameData.FuelMultiplier += SpecialItems.FUELINTERVAL;
                }
                break;

            case Struts.SpecialItem.Lighter:
                if (GameData.LighterMultiplier < SpecialItems.MAXLIGHTERPERCENTAGE)
                {
                    GameData.LighterMultiplier += SpecialItems.LIGHTERINTERVAL;
                    // Lighter is the only item that also resets PickaxeHeat's cooldown, and it
                    // does so after the multiplier has already been raised.
                    PickaxeHeat.resetCoolDown();
                }
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Pauses the editor through Debug.Break for each enum value 0 to count-1 that lacks a cost or
    /// a sub-label. There is no skip list here.
    /// </summary>
    private static void DataValidation()
    {
        int numST = Enum.GetNames(typeof(Struts.SpecialItem)).Length;

        for (int i = 0; i < numST; i++)
        {
            if (itemCosts.ContainsKey((Struts.SpecialItem)i) == false)
            {
                Debug.Break();
            }

            if (subLabels.ContainsKey((Struts.SpecialItem)i) == false)
            {
                Debug.Break();
            }
        }
    }
}

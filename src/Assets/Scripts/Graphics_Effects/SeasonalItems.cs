/*
 * Prices and sells seasonal treasures. A purchase spends block currency through GameData, marks
 * the treasure owned, plays a success or insufficient-funds sound and then refreshes the PPS
 * total.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public static class SeasonalItems
{
    private static Dictionary<Struts.SeasonalTreasure, Inventory.ItemCost> treasureCosts = new Dictionary<Struts.SeasonalTreasure, Inventory.ItemCost>()
    {
        {Struts.SeasonalTreasure.PumpkinPie, new Inventory.ItemCost(BlockIndex.Pumpkin, 25)},
        {Struts.SeasonalTreasure.SnowGolem, new Inventory.ItemCost(BlockIndex.Snow, 8000)},
    };
    /// <summary>
    /// These treasures have no price in treasureCosts. DataValidation skips them, and
    /// GetTreasureCost would throw KeyNotFoundException for them.
    /// </summary>
    private static List<Struts.SeasonalTreasure> skipList = new List<Struts.SeasonalTreasure>() { Struts.SeasonalTreasure.SantaHat, Struts.SeasonalTreasure.MagicCrumbs};

    public static Inventory.ItemCost GetTreasureCost(Struts.SeasonalTreasure item)
    {
        return treasureCosts[item];
    }

    public static bool AttemptTreasurePurchase(Struts.SeasonalTreasure seasonItemID)
    {
        if (GameData.AttemptToSpendCurrency(GetTreasureCost(seasonItemID), Struts.ItemType.SeasonalTreasure))
        {

            // Ownership is stored by enum value, so seasonalTreasures is indexed directly by the
            // treasure's number.
            GameData.seasonalTreasures[(int)seasonItemID] = true;            
            ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.ChestItemSpecial);
            GameData.updatePPS();
            return true;
        }
        ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.InsufficientFunds);
        return false;
    }

    /// <summary>
    /// Walks enum values 0 to count-1 and pauses the editor through Debug.Break if a treasure that
    /// is not on skipList has no cost entry.
    /// </summary>
    private static void DataValidation()
    {
        int numST = Enum.GetNames(typeof(Struts.SeasonalTreasure)).Length;

        for (int i = 0; i < numST; i++)
        {
            if (skipList.Contains((Struts.SeasonalTreasure)i))
                continue;

            if (treasureCosts.ContainsKey((Struts.SeasonalTreasure)i) == false)
            {
                Debug.Break();
            }
        }
    }
}

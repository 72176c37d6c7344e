/*
 * Tracks the prestige level and turns it into gameplay scaling: multipliers for block health, item
 * cost and pickaxe strength, plus a runic dust value for the block inventory. SetupPrestige seeds
 * Level, and ExecutePrestige raises it by one up to MaxLevel and resets game data. The multiplier
 * getters read Level on every call, so their results change as soon as a prestige runs. Both
 * inventory loops skip the SMChest block and any count that is not positive.
 */
using UnityEngine;
using System;

public static class PrestigeController
{
	private static int MaxLevel = 8;
	private static double pickaxeStrengthMultiplier = 10f;
	private static double blockHealthMultiplier = 10f;
	private static double blockHealthSlope = .1;
	private static double itemCostMultiplier = 2f;
	
	public static readonly int RUNIC_CONVERSION_LIMIT = 500;
	
	public static int Level { get; private set; }
	
	public static void SetupPrestige(int pLevel) {
		Level = pLevel;
	}
	
	public static bool ShowPrestige() {
		// The option is shown below the cap once the player has prestiged or has unlocked the
		// Desert biome. CanPrestige, which allows actually doing it, needs the Moon biome instead.
		return ((PrestigeController.Level < PrestigeController.MaxLevel) && (PrestigeController.Level > 0 || GameData.biomesUnlocked[(int)Struts.Biomes.Desert]));
	}
	
	public static bool CanPrestige() {
		return ((PrestigeController.Level < PrestigeController.MaxLevel) && GameData.biomesUnlocked[(int)Struts.Biomes.Moon]);
	}
	
	public static void ExecutePrestige() {
		if (PrestigeController.Level < PrestigeController.MaxLevel) {
			// Level must already hold its new value here: the check below and
			// TutorialController.ShowTutorial both act only when Level is 1, which means right
			// after the first prestige.
			PrestigeController.Level = PrestigeController.Level + 1;
			GameData.ExecutePrestigeDataReset();
			
			if (PrestigeController.Level == 1) {				
				GameData.addBlockToInventory(BlockIndex.Wood, 1);
				ResourceManager.TutorialController.ShowTutorial(Struts.TutorialType.PickaxeUpgrade);
			}
			Achievements.EventPrestigeCheck();
		}
		else {
		}
	}
	
	public static int GetTotalBlockInventory() {
		int returnValue = 0;
		
		for (int i=0; i < Inventory.static_BlockIDs.Length; i++) {
			if (Inventory.static_BlockIDs[i] == (int)BlockIndex.SMChest) {
				continue;
			}
			if (GameData.activeBlockInventory[Inventory.static_BlockIDs[i]] > 0) {
				returnValue += GameData.activeBlockInventory[Inventory.static_BlockIDs[i]];
			}
		}		
		return returnValue;
	}
	
	public static int GetRunicTotalOfInventory() {
		double runicTotal = 0;
		for (int i=0; i < Inventory.static_BlockIDs.Length; i++) {
			if (Inventory.static_BlockIDs[i] == (int)BlockIndex.SMChest) {
				continue;
			}
			if (GameData.activeBlockInventory[Inventory.static_BlockIDs[i]] > 0) {
				runicTotal += GetRunicDustOfBlock((BlockIndex)Inventory.static_BlockIDs[i], GameData.activeBlockInventory[Inventory.static_BlockIDs[i]]);
			}
		}
		int result = (int) System.Math.Floor(runicTotal);
		// The summed dust is floored and then capped. For example, a rate of 0.5 times 1,203
		// blocks gives 601.5, which floors to 601 and is capped to 500.
		result = result > RUNIC_CONVERSION_LIMIT ? RUNIC_CONVERSION_LIMIT : result;
		return result;
	}
	private static double GetRunicDustOfBlock(BlockIndex b, int quantity) {
		return Struts.blockConversionRate[b] * quantity;
	}
	
	public static double GetBlockHealthMultiplier() {
		if (Level != 0) {
			// Grows exponentially with base 10 − 0.1 = 9.9, so level 1 gives 9.9 and level 2 gives
			// 98.01.
			return System.Math.Pow(blockHealthMultiplier - blockHealthSlope, (double)Level);
		}
		else {
			return 1;
		}
	}
	
	public static double GetItemCostMultiplier() {
		if (Level != 0) {
			// Grows linearly rather than exponentially, so level 1 gives 2 and level 3 gives 6.
			// Level 0 is handled separately because 0 × 2 would be 0.
			return Level*itemCostMultiplier;
		}
		else {
			return 1;
		}
	}
	
	public static double GetPickaxeStrengthMultiplier(int pickaxeLevel) {
		if (pickaxeLevel > 1) {
			// Pickaxe levels 1 and below give 1. Above that the exponent is one less than the
			// level, so level 2 gives 10 and level 3 gives 100.
			return getCalculatedPickaxeStrengthMultiplier(pickaxeLevel - 1);
		}
		else {
			return 1f;
		}
	}
	private static double getCalculatedPickaxeStrengthMultiplier(int pickaxeLevel) {
		return System.Math.Pow(pickaxeStrengthMultiplier, (double)pickaxeLevel);
	}
}

/*
 * Tests chest buying in the store and the ChestDrops generator. The UI tests reach the Buy Chests
 * tab through OpenChestStore, which starts from Game.Home, since the class has no Dispose. They
 * tap chests at fixed points, wait out the opening, and compare picks, runic dust, blocks and
 * companion levels before and after. The generator tests build ChestDrops directly and swap
 * GameData arrays and ResourceManager.rand, the latter for a FixedRoll, restoring them in finally
 * blocks. The cost tests force picks per second and the chests-opened count, then compare
 * currentSMChestCost with SMCHEST_COST_BASE_RATE. Shows and TapText come in through the static
 * import of Game.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;

// Issue 13: small and large chests, free picks, the info popup and On Fire; ChestDrops and the small chest's cost.
public class ChestTests
{
	static void OpenChestStore()
	{
		Game.Home();
		EngineHost.Tap(360, 1200); // Store
		EngineHost.Wait(0.5f);
		EngineHost.Tap(130, 307); // its Buy Gear tab, when another store tab was the last one open
		EngineHost.Wait(0.5f);
		EngineHost.Tap(436, 307); // Buy Chests tab
		EngineHost.Wait(0.5f);
		// The screen's text is the failure message, so a wrong screen shows what was drawn
		// instead.
		Assert.True(Shows("Buy Chests"), EngineHost.ScreenText());
	}

	// the stack counts the reward view shows (numbers drawn under the block names)
	static List<int> ShownCounts() => EngineHost.Drawn.Where(d => d.Kind == "label" && d.Rect.y > 300 && d.Rect.y < 800 && d.Text.All(char.IsDigit) && d.Text != "").Select(d => int.Parse(d.Text)).ToList();

	static void OpenTheChestThatCameIn()
	{
		// 4 s lets the bought chest arrive before its tap prompt is checked.
		EngineHost.Wait(4f);
		Assert.True(Shows("Touch the Chest to Open"), EngineHost.ScreenText());
		EngineHost.Tap(360, 600);
		// Polls up to 30 s, one second at a time, for a button whose rect equals that of a
		// Continue text, meaning the Continue button is drawn; the title assert that follows fails
		// the test if it never came.
		for (int i = 0; i < 30 && !EngineHost.Drawn.Any(d => d.Kind == "button" && EngineHost.Drawn.Any(c => c.Text == "Continue" && c.Rect.Equals(d.Rect))); i++)
			EngineHost.Wait(1f); // the stacks and extras fly in, then Continue
		Assert.True(Shows("Chest Treasures!"), EngineHost.ScreenText());
	}

	static void CloseTheReward()
	{
		// Up to five rounds, each clearing up to five popups and tapping Continue, until the
		// reward's title is gone.
		for (int i = 0; i < 5 && Shows("Chest Treasures!"); i++)
		{
			for (int j = 0; j < 5 && ResourceManager.PopupViewController.PopupActive(); j++) { ResourceManager.PopupViewController.ClearCurrentPopup(); EngineHost.Wait(0.5f); } // an achievement may pop up over it
			TapText("Continue");
		}
		Assert.False(Shows("Chest Treasures!"));
	}

	[Fact]
	public void ASmallChestBoughtWithPicksOpensIntoFiveStacksThatGoToTheInventory()
	{
		OpenChestStore();
		// Earning twice the cost covers the buy, whatever the balance was; the chest's button
		// shows the cost text over "picks".
		GameData.earnPicks(GameData.currentSMChestCost * 2);
		Assert.True(Shows(GameData.currentSMChestCostText + "\npicks"));
		// blocks is the count on hand: the total gathered less the total broken.
		double picks = GameData.currentPicks, cost = GameData.currentSMChestCost, blocks = GameData.totalBlocks - GameData.totalBlocksBroken;

		EngineHost.Tap(204, 620); // the small chest
		OpenTheChestThatCameIn();
		List<int> counts = ShownCounts();
		Assert.Equal(5, counts.Count);
		CloseTheReward();

		Assert.Equal(blocks + counts.Sum(), GameData.totalBlocks - GameData.totalBlocksBroken); // blocks mined meanwhile aside
		// Picks fall by the cost, with room for up to 20 s of picks per second plus 10 earned
		// meanwhile; a balance of 500, a cost of 100 and 3 per second allow 400 to 470.
		Assert.InRange(GameData.currentPicks, picks - cost, picks - cost + GameData.picksPS * 20 + 10);
		EngineHost.Wait(3f);
		// 3 s after closing, no chest is pending.
		Assert.Equal(Struts.ChestSize.none, GameData.currentChestSize);
	}

	[Fact]
	public void TooFewPicksSpendNothingShakeTheChestAndEveryTenthTryBringsTheFlyby()
	{
		OpenChestStore();
		GameData.spendPicks(GameData.currentPicks);
		// The label's x before any tap; a different x just after a tap means the chest is shaking.
		float x = EngineHost.Drawn.Last(d => d.Text == "Small Chest").Rect.x;
		int flybys = 0;
		bool shown = false, shook = false;
		for (int i = 0; i < 10; i++)
		{
			EngineHost.Tap(204, 620);
			EngineHost.Wait(0.1f);
			shook |= EngineHost.Drawn.Last(d => d.Text == "Small Chest").Rect.x != x;
			EngineHost.Wait(0.2f);
			bool now = Shows("You do not have enough\npicks for this!\n\nTry buying a Large Chest!");
			// The message is counted only when it appears, not while it stays up, so over ten taps
			// it must appear exactly once.
			if (now && !shown) flybys++;
			shown = now;
		}
		Assert.True(shook);
		Assert.Equal(1, flybys);
		// No tap spent picks or started a chest.
		Assert.True(GameData.currentPicks < GameData.currentSMChestCost);
		Assert.Equal(Struts.ChestSize.none, GameData.currentChestSize);
	}

	[Fact]
	public void ALargeChestOnSaleCostsFiftyRunicAndAlwaysCarriesACompanionOrItem()
	{
		OpenChestStore();
		// The balance is set to exactly 60 and the sale turned on and marked offered; the store is
		// reopened so that it draws the sale price of 50.
		RunicDust.SpendRunic(RunicDust.GetRunic(), Struts.ItemType.Chest);
		RunicDust.AwardRunic(60);
		GameData.runicSaleEnabled = true;
		GameData.runicSaleOffered = true;
		OpenChestStore();
		Assert.True(Shows("50"), EngineHost.ScreenText());
		int extras = GameData.ppsCompanionLevels.Sum() + GameData.seasonalItemLevels.Sum();

		EngineHost.Tap(515, 620); // the large chest
		EngineHost.Wait(1f);
		Assert.True(Shows("Are you sure you would like\n\nto purchase Large Chest\n\nfor <color=#D732E3>50 Runic</color>?"), EngineHost.ScreenText());
		TapText("Yes");
		OpenTheChestThatCameIn();
		Assert.Equal(5, ShownCounts().Count);
		CloseTheReward();

		// 60 less the sale price of 50 leaves 10, and one purchase ends the sale.
		Assert.Equal(10, RunicDust.GetRunic());
		Assert.False(GameData.runicSaleEnabled);
		// Exactly one level is added across companions and seasonal items, the extra that the
		// large chest always brings.
		Assert.Equal(extras + 1, GameData.ppsCompanionLevels.Sum() + GameData.seasonalItemLevels.Sum());
		EngineHost.Wait(3f);
	}

	[Fact]
	public void TheSaleBadgePulsesAtItsOwnSizeEachTimeTheChestStoreOpens()
	{
		var own = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
		// Reads, by reflection, the private saleRect of the ChestStoreView held in mainGUI's
		// private field, over 30 frames, and keeps the widest width seen.
		Func<float> widest = () => // the badge's widest over a pulse
		{
			object view = typeof(mainGUI).GetField("ChestStoreView", own).GetValue(ResourceManager.mainGUI);
			float w = 0f;
			// EngineHost.Frame in the loop's step advances one frame after each read.
			for (int i = 0; i < 30; i++, EngineHost.Frame()) w = Math.Max(w, ((LTRect)typeof(ChestStoreView).GetField("saleRect", own).GetValue(view)).width);
			return w;
		};
		OpenChestStore();
		GameData.runicSaleEnabled = true;
		try
		{
			OpenChestStore();
			float first = widest();
			OpenChestStore(); // again, mid-pulse
			// Reopening the store mid-pulse must give the same peak width to 3 decimals, so a
			// reopen does not change the pulse's size.
			Assert.Equal(first, widest(), 3);
		}
		finally { GameData.runicSaleEnabled = false; }
	}

	[Fact]
	public void ALargeChestWithoutEnoughRunicLeadsToTheRunicStore()
	{
		OpenChestStore();
		RunicDust.SpendRunic(RunicDust.GetRunic(), Struts.ItemType.Chest);
		// With no runic and no sale, the large chest leads to the Not Enough Runic popup, whose
		// Open Store button opens the Buy Runic tab; no chest is started.
		GameData.runicSaleEnabled = false;
		EngineHost.Tap(515, 620);
		EngineHost.Wait(1f);
		Assert.True(Shows("Not Enough Runic"), EngineHost.ScreenText());
		TapText("Open Store");
		Assert.True(Shows("Buy Runic"), EngineHost.ScreenText());
		Assert.Equal(Struts.ChestSize.none, GameData.currentChestSize);
	}

	[Fact]
	public void FreePicksPlayAVideoAndTheFirstWatchOfTheDayPaysFiveTimes()
	{
		OpenChestStore();
		// Day 0 never equals a day of the year (1 to 366), so the next watch counts as the first
		// of the day.
		GameData.lastAdDayOfTheYear = 0;
		double cost = GameData.currentSMChestCost, picks = GameData.currentPicks;
		EngineHost.Tap(360, 975); // FREE PICKS
		EngineHost.Wait(1f);
		Assert.True(Shows("Ad Reward!"), EngineHost.ScreenText());
		Assert.True(Shows("BONUS:\nFirst watch of the day"), EngineHost.ScreenText());
		TapText("Okay");
		// One reward lies between 0.6 and 1.25 of the small chest's cost, each rounded up, times
		// five for the day's first watch, with slack for picks earned meanwhile; a cost of 100
		// gives 300 to 625 plus that slack.
		Assert.InRange(GameData.currentPicks - picks, Math.Ceiling(cost * .6) * 5, Math.Ceiling(cost * 1.25) * 5 + GameData.picksPS * 2 + 5);
		// The watch stamps today's day of the year, taken from UnbiasedTime.
		Assert.Equal(UnbiasedTime.Instance.UtcNow().DayOfYear, GameData.lastAdDayOfTheYear);

		picks = GameData.currentPicks;
		EngineHost.Tap(360, 975);
		EngineHost.Wait(1f);
		Assert.True(Shows("Ad Reward!"), EngineHost.ScreenText());
		Assert.False(Shows("BONUS:\nFirst watch of the day"));
		TapText("Okay");
		// A second watch on the same day pays the plain amount: 60 to 125 plus slack for a cost of
		// 100.
		Assert.InRange(GameData.currentPicks - picks, Math.Ceiling(cost * .6), Math.Ceiling(cost * 1.25) + GameData.picksPS * 2 + 5);
	}

	[Fact]
	public void TheInfoButtonDescribesTheLargeChest()
	{
		OpenChestStore();
		// The large chest's info button.
		EngineHost.Tap(629, 896);
		EngineHost.Wait(1f);
		Assert.True(Shows("Extra room for treasures and\nguarantees more rare blocks.\n\nGreatly increased chance to\ncarry epic treasures like gear\nand even pickaxes!"), EngineHost.ScreenText());
		TapText("Okay");
	}

	[Fact]
	public void NoChestWhileOnFire()
	{
		OpenChestStore();
		// Picks are topped up, so a lack of picks is not the reason for the refusal.
		GameData.earnPicks(GameData.currentSMChestCost * 2);
		foreach (float x in new[] { 204f, 515f })
		{
			// Set again before each tap, so each chest is tried while on fire whatever the first
			// popup did to the flag.
			GameData.isOnFire = true;
			EngineHost.Tap(x, 620);
			EngineHost.Wait(1f);
			Assert.True(Shows("You're still on fire!"), EngineHost.ScreenText());
			TapText("Okay");
		}
		GameData.isOnFire = false;
		Assert.Equal(Struts.ChestSize.none, GameData.currentChestSize);
	}

	[Fact]
	public void ChestDropsHoldFiveDistinctStacksSizedByRarityAndBiome()
	{
		Game.Start();
		// The original array is kept by reference; the test assigns a fresh one rather than
		// changing it, and puts the original back in finally.
		bool[] biomes = GameData.biomesUnlocked;
		GameData.biomesUnlocked = new bool[biomes.Length];
		GameData.biomesUnlocked[0] = true; // only the Plain reached
		try
		{
			for (int n = 0; n < 200; n++)
			{
				foreach (Struts.ChestSize size in new[] { Struts.ChestSize.small, Struts.ChestSize.big })
				{
					ChestDrops drops = new ChestDrops(size);
					Assert.Equal(5, drops.generatedBlocks.Distinct().Count());
					int near = 0;
					for (int i = 0; i < 5; i++)
					{
						BlockIndex b = drops.generatedBlocks[i];
						// A stack's range depends on whether the block belongs to a biome past the
						// Plain, whether it is rare, and the chest size. InRange's upper bound is
						// max - 1, so a common Plain block in a small chest gets 15 to 24.
						bool future = Inventory.BiomeIndexForBlock(b) > 0, rare = Inventory.IsBlockRare(b), big = size == Struts.ChestSize.big;
						(int min, int max) = future ? (rare ? (big ? (15, 40) : (2, 5)) : (big ? (60, 220) : (11, 16)))
							: (rare ? (big ? (30, 60) : (9, 12)) : (big ? (80, 300) : (15, 25)));
						Assert.InRange(drops.blockQuantity[i], min, max - 1);
						// near counts common blocks from the Snow biome or earlier; a small chest
						// needs at least four of them.
						if (!rare && Inventory.BiomeIndexForBlock(b) <= (int)Struts.Biomes.Snow) near++;
					}
					if (size != Struts.ChestSize.big) Assert.True(near >= 4); // one slot at most holds a block from further on
				}
			}
		}
		finally { GameData.biomesUnlocked = biomes; }
	}

	[Fact]
	public void CommonBlocksOfTheLowerBandComeFromTheNextLowerBiomeToo()
	{
		Game.Start();
		bool[] biomes = GameData.biomesUnlocked;
		System.Random rand = ResourceManager.rand;
		GameData.biomesUnlocked = new bool[biomes.Length];
		// The Plain through the Cave are unlocked; the Snow biome lies inside that range.
		for (int i = 0; i <= (int)Struts.Biomes.Cave; i++) GameData.biomesUnlocked[i] = true;
		ResourceManager.rand = new FixedRoll(0.7); // every common roll in the lower band, no extras
		try
		{
			bool next = false;
			for (int n = 0; n < 50 && !next; n++)
				next = new ChestDrops(Struts.ChestSize.small).generatedBlocks.Any(b => Inventory.BiomeIndexForBlock(b) == (int)Struts.Biomes.Snow);
			Assert.True(next);
		}
		finally
		{
			ResourceManager.rand = rand;
			GameData.biomesUnlocked = biomes;
		}
	}

	[Theory]
	[InlineData(Struts.ChestSize.small, 0.005, true, true, true)]
	[InlineData(Struts.ChestSize.small, 0.0051, true, true, false)]
	[InlineData(Struts.ChestSize.small, 0.0501, true, false, false)]
	[InlineData(Struts.ChestSize.small, 0.2001, false, false, false)]
	[InlineData(Struts.ChestSize.big, 0.25, true, true, true)]
	[InlineData(Struts.ChestSize.big, 0.2501, true, true, false)]
	[InlineData(Struts.ChestSize.big, 0.4001, true, false, false)]
	[InlineData(Struts.ChestSize.big, 0.9999, true, false, false)]
	public void ChestExtrasComeAtTheirChances(Struts.ChestSize size, double roll, bool companion, bool treasure, bool pickaxe)
	{
		Game.Start();
		bool[] biomes = GameData.biomesUnlocked, treasures = GameData.chestTreasures;
		System.Random rand = ResourceManager.rand;
		GameData.biomesUnlocked = Enumerable.Repeat(true, biomes.Length).ToArray();
		// Every biome is unlocked and the treasure flags start all false.
		GameData.chestTreasures = new bool[treasures.Length];
		ResourceManager.rand = new FixedRoll(roll);
		try
		{
			ChestDrops drops = new ChestDrops(size);
			Assert.Equal(companion, drops.genPPScompanion.HasValue || drops.genSeasonalItem.HasValue);
			Assert.Equal(treasure, drops.genChestTreasure.HasValue || drops.genSeasonalTreasure.HasValue);
			// A pickaxe is expected only when its roll passes and some droppable pickaxe is not
			// seasonal.
			Assert.Equal(pickaxe && PickaxeController.GetDropables().Any(p => !PickaxeController.isSeasonal(p)), drops.genPickaxe.HasValue);
		}
		finally
		{
			ResourceManager.rand = rand;
			GameData.biomesUnlocked = biomes;
			GameData.chestTreasures = treasures;
		}
	}

	[Fact]
	public void EarlyOnTheSmallChestCostsMoreWithEachChestOpened()
	{
		Game.Start();
		int[] equipment = (int[])GameData.ppsEquipmentLevels.Clone(), companions = (int[])GameData.ppsCompanionLevels.Clone();
		// chestsOpened is written through reflection, with a null target since it is static, and
		// restored in finally.
		var chestsOpened = typeof(GameData).GetProperty("chestsOpened");
		int chests = GameData.chestsOpened;
		try
		{
			Array.Clear(GameData.ppsEquipmentLevels);
			Array.Clear(GameData.ppsCompanionLevels);
			GameData.ppsEquipmentLevels[(int)Struts.PPSEquipment.Chestpiece] = 1;
			GameData.updatePPS();
			chestsOpened.SetValue(null, 10);
			GameData.updatePriceSmallChest();
			Assert.InRange(GameData.picksPS, 1, 60);
			// One Chestpiece level and nothing else keep picks per second between 1 and 60. With
			// 10 chests opened the cost must be the base rate times picks per second times 10/15,
			// within 5%: a base of 100 and 6 per second give 400, accepted from 380 to 420.
			Assert.InRange(GameData.currentSMChestCost, GameData.SMCHEST_COST_BASE_RATE * GameData.picksPS * 10 / 15 * .95, GameData.SMCHEST_COST_BASE_RATE * GameData.picksPS * 10 / 15 * 1.05);
		}
		finally
		{
			chestsOpened.SetValue(null, chests);
			equipment.CopyTo(GameData.ppsEquipmentLevels, 0);
			companions.CopyTo(GameData.ppsCompanionLevels, 0);
			GameData.updatePPS();
			GameData.updatePriceSmallChest();
		}
	}

	[Fact]
	public void TheSmallChestCostsMoreAsPPSRises()
	{
		Game.Start();
		int[] companions = GameData.ppsCompanionLevels;
		try
		{
			var costs = new List<double>();
			foreach (int level in new[] { 1000, 4000 })
			{
				GameData.ppsCompanionLevels = new int[companions.Length];
				GameData.ppsCompanionLevels[0] = level;
				GameData.updatePPS();
				GameData.updatePriceSmallChest();
				// Companion levels of 1000 and then 4000 each push picks per second above 100,
				// where the cost is the base rate times picks per second within 5%, with no 10/15
				// factor.
				Assert.True(GameData.picksPS > 100);
				Assert.InRange(GameData.currentSMChestCost, GameData.SMCHEST_COST_BASE_RATE * GameData.picksPS * .95, GameData.SMCHEST_COST_BASE_RATE * GameData.picksPS * 1.05);
				costs.Add(GameData.currentSMChestCost);
			}
			// Quadrupling the level must raise the cost more than 3.5 times.
			Assert.True(costs[1] > costs[0] * 3.5);
		}
		finally
		{
			GameData.ppsCompanionLevels = companions;
			GameData.updatePPS();
			GameData.updatePriceSmallChest();
		}
	}
}

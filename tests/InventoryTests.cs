/*
 * Drives the game in-process with EngineHost taps, drags and waits, then checks drawn text and
 * GameData for the inventory's blocks and pickaxes tabs and the Buy Pickaxes store. Each test
 * first puts the game on the main screen with Home, then sets GameData arrays directly (blocks
 * held, pickaxe levels, locks, biomes) before opening a menu, so the menu is built from that
 * state. GameData is static state shared by every test, and the assembly turns off parallel test
 * runs, so tests that change prestige, biomes, the season or random rolls put the old values back
 * in finally blocks.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;

// Issue 11: the inventory's blocks and pickaxes tabs, equipping and upgrading pickaxes, the Buy Pickaxes store, swiping and scrolling.
public class InventoryTests
{
	// tab buttons under the menu title (the open tab draws none) and the pickaxes tab's header image
	static readonly Vector2 FirstTab = new Vector2(130, 307), SecondTab = new Vector2(283, 307), Header = new Vector2(586, 444);
	// circles of the pickaxes grid scrolled to the top, in PickaxeController.PickaxeRenderOrder (Wood, Clay, Pumpkin, Cactus, ...)
	static readonly Vector2 ClayCircle = new Vector2(356, 670), PumpkinCircle = new Vector2(549, 670);


	/// <summary>
	/// Counts only drawn text whose rect y lies strictly between 360 and 560, the band of the
	/// pickaxes tab header, so the same text drawn elsewhere on the screen does not make a match.
	/// </summary>
	static bool HeaderShows(string text) => EngineHost.Drawn.Any(d => d.Text == text && d.Rect.y > 360 && d.Rect.y < 560);

	/// <summary>
	/// After each tap the engine runs for `wait` seconds (0.5 by default), so the animations and
	/// popups settle before a test reads EngineHost.Drawn.
	/// </summary>
	static void Tap(Vector2 p, float wait = 0.5f)
	{
		EngineHost.Tap(p.x, p.y);
		EngineHost.Wait(wait);
	}

	// The main screen, once the last animation let go of the menus, with the menus' lists built afresh and the given pickaxes locked.
	static void Home(params Pickaxe[] locked)
	{
		// Locks are set after Game.Home and before the scroll views are reset, so the rebuilt
		// lists see the locked state and not the state they were built from.
		Game.Home();
		foreach (Pickaxe p in locked)
		{
			// Both the level and the unlocked flag are cleared, so the pickaxe counts as fully
			// locked.
			GameData.pickaxeLevels[(int)p] = 0;
			GameData.pickaxesUnlocked[(int)p] = false;
		}
		ResourceManager.mainGUI.resetScrollViews();
	}

	// No gear: no idle hits break a block into the inventory while a test reads it.
	static void NoGear()
	{
		Array.Clear(GameData.ppsEquipmentLevels);
		Array.Clear(GameData.biomeItems);
		Array.Clear(GameData.ppsCompanionLevels);
		Array.Clear(GameData.seasonalItemLevels);
		// The derived rates are computed again after the arrays are cleared; without this the old
		// values would keep making idle hits.
		GameData.updatePPS();
	}

	static void Equip(Pickaxe pick)
	{
		// Goes through the controllers rather than the grid, unlocking first, so a pickaxe locked
		// by Home can still be equipped.
		PickaxeController.UnlockPickaxe(pick);
		PickaxeGO_Controller.setActivePickaxe(pick, false);
	}

	static void OpenInventoryTab(Vector2 tab)
	{
		// The Inventory button on the bottom bar.
		Tap(new Vector2(120, 1200)); // Inventory
		// Because the open tab draws no button, the other tab is tapped first. This makes sure the
		// wanted tab's button is drawn when it is tapped, even if that tab was already open.
		Tap(tab == FirstTab ? SecondTab : FirstTab);
		Tap(tab);
		// Dragging down from y 620 to 1100 brings the list to its top, so fixed spots such as
		// ClayCircle and PumpkinCircle land on the right circles.
		EngineHost.Drag(360, 620, 360, 1100); // scrolled to the top
		EngineHost.Wait(0.5f);
	}

	static void OpenBuyPickaxes()
	{
		Tap(new Vector2(360, 1200)); // Store
		// The same two-tap trick as OpenInventoryTab: switching to the first tab and back makes
		// sure the store's second tab, Buy Pickaxes, is the one that opens.
		Tap(FirstTab);
		Tap(SecondTab);
		Assert.True(Shows("Buy Pickaxes"));
	}

	/// <summary>
	/// Takes the last drawn label with the pickaxe's name, so an earlier copy of that name drawn in
	/// the same frame does not give the row.
	/// </summary>
	static Rect StoreRow(Pickaxe pick) => EngineHost.Drawn.Last(d => d.Text == PickaxeController.GetName(pick)).Rect;

	static void TapStorePrice(Pickaxe pick)
	{
		Rect title = StoreRow(pick);
		// The price button sits at x 590, 64 px below the row's title. For a title at y 300 that
		// is (590, 364). The short wait lets tests read the state before later animations such as
		// the equip run.
		Tap(new Vector2(590, title.y + 64), 0.2f);
	}

	static void WithPrestige(int level, Action test)
	{
		// The old level is kept so the finally block can set it back even when an assertion inside
		// `test` throws.
		int before = PrestigeController.Level;
		PrestigeController.SetupPrestige(level);
		try { test(); }
		finally { PrestigeController.SetupPrestige(before); }
	}

	[Fact]
	public void TheBlocksTabListsEachBlockHeldWithItsCountAndTheRunicBoxExplainsRunic()
	{
		Home();
		NoGear();
		Array.Clear(GameData.activeBlockInventory);
		// Dirt is set straight in the array, while Sandstone goes through addBlockToInventory as
		// SandstoneSide and is listed under the name Sandstone.
		GameData.activeBlockInventory[(int)BlockIndex.Dirt] = 8;
		GameData.addBlockToInventory(BlockIndex.SandstoneSide, 1234);
		OpenInventoryTab(FirstTab);
		Assert.True(Shows("Inventory"));
		string[] labels = EngineHost.Drawn.Select(d => d.Text).ToArray();
		// Starting at the first "Dirt", the next four labels must be name, count, name, count in
		// this order, with 1234 grouped as "1,234".
		Assert.Equal(new[] { "Dirt", "8", "Sandstone", "1,234" }, labels.SkipWhile(t => t != "Dirt").Take(4));
		Assert.True(Shows("Runic"));

		// Taps the runic box at its fixed spot, which must open RunicInfoPopup.
		Tap(new Vector2(553, 417)); // the runic box
		Assert.Equal(typeof(RunicInfoPopup), ResourceManager.PopupViewController.CurrentPopupType());
		Assert.Contains(EngineHost.Drawn, d => d.Text.StartsWith("Runic is an extremely rare"));
	}

	[Fact]
	public void WithNoBlocksTheBlocksTabSaysSo()
	{
		Home();
		NoGear();
		Array.Clear(GameData.activeBlockInventory);
		OpenInventoryTab(FirstTab);
		// The empty-tab message is matched exactly, with its blank lines included.
		Assert.True(Shows("You do not have any blocks!\n\nSwing your pickaxe to break\n\nsome blocks."));
	}

	[Fact]
	public void TappingAnUnlockedPickaxeEquipsItAndATapThenDealsItsDamage()
	{
		Home();
		Equip(Pickaxe.Wood);
		// Clay is unlocked at level 1 so that tapping its circle equips it without first opening
		// the locked popup.
		PickaxeController.UnlockPickaxe(Pickaxe.Clay);
		GameData.pickaxeLevels[(int)Pickaxe.Clay] = 1;
		OpenInventoryTab(SecondTab);
		Assert.True(Shows("Wood Pickaxe"));

		// The 4 s wait lets the equip finish before activePickaxe and the header are read.
		Tap(ClayCircle, 4f);
		Assert.Equal(Pickaxe.Clay, PickaxeController.activePickaxe);
		Assert.True(Shows("Clay Pickaxe"));
		// The crit part is chance × 100 rounded to two places, so a chance of 0.05 reads "5%".
		Assert.True(Shows("DMG: 15     CRIT: " + Math.Round(PickaxeController.GetCritChance(Pickaxe.Clay) * 100, 2) + "%"));

		Home();
		System.Random rand = ResourceManager.rand;
		// Each gear array is saved as a copy, because the arrays are cleared in place and copied
		// back in the finally block.
		int[][] gear = { GameData.ppsEquipmentLevels, GameData.ppsCompanionLevels, GameData.biomeItems, GameData.seasonalItemLevels };
		int[][] saved = gear.Select(g => (int[])g.Clone()).ToArray();
		// A fixed roll of 0.999 keeps the tap from being a crit, so the damage is exactly Clay's
		// 15.
		ResourceManager.rand = new FixedRoll(0.999); // no crit
		foreach (int[] g in gear) Array.Clear(g); // no idle gear wearing the block too
		GameData.updatePPS();
		try
		{
			Block block = GameData.currentBiome.currentBlock;
			block.BlockCurrentHealth = 1000;
			Tap(new Vector2(360, 600), 0.2f);
			// Checks to three decimal places: 1000 health less Clay's 15 damage leaves 985.
			Assert.Equal(1000 - 15, block.BlockCurrentHealth, 3);
		}
		finally
		{
			ResourceManager.rand = rand;
			// Copies back into the same arrays, which stay the ones GameData holds, then works out
			// the rates again.
			for (int i = 0; i < gear.Length; i++) saved[i].CopyTo(gear[i], 0);
			GameData.updatePPS();
		}
	}

	[Fact]
	public void ALockedPickaxeOpensTheLockedPopupAndStaysUnequipped()
	{
		// Home locks Pumpkin (level 0, not unlocked) before the grid is built.
		Home(Pickaxe.Pumpkin);
		Equip(Pickaxe.Wood);
		OpenInventoryTab(SecondTab);
		Tap(PumpkinCircle);
		Assert.Equal(typeof(PickaxeLockedPopup), ResourceManager.PopupViewController.CurrentPopupType());
		Assert.True(Shows("Pumpkin Pickaxe"));
		Assert.Equal(Pickaxe.Wood, PickaxeController.activePickaxe);
	}

	[Fact]
	public void OnFireThePickaxeCannotBeChanged()
	{
		Home();
		Equip(Pickaxe.Wood);
		PickaxeController.UnlockPickaxe(Pickaxe.Clay);
		OpenInventoryTab(SecondTab);
		// The flag is set only after the tab is open, so opening the tab itself works normally.
		// The finally block clears it so later tests do not start on fire.
		GameData.isOnFire = true;
		try
		{
			Tap(ClayCircle);
			Assert.True(Shows("On Fire!"));
			Assert.True(Shows("You're still on fire!"));
			Assert.Equal(Pickaxe.Wood, PickaxeController.activePickaxe);
			// The tap also closes the menu and returns to the main screen.
			Assert.True(ResourceManager.mainGUI.isDefaultGUI());
		}
		finally { GameData.isOnFire = false; }
	}

	[Fact]
	public void WithEnoughBlocksTheHeaderUpgradesThePickaxeAndSpendsTheLevelsCost()
	{
		// Runs at prestige 1 because pickaxe levels wait for prestige. The cost test below shows
		// no cost for Cactus level 1 at prestige 0.
		WithPrestige(1, () =>
		{
			Home();
			Equip(Pickaxe.Clay);
			GameData.pickaxeLevels[(int)Pickaxe.Clay] = 1;
			// With 150 Clay held against a cost of 100, the upgrade should leave 50.
			GameData.activeBlockInventory[(int)BlockIndex.Clay] = 150;
			OpenInventoryTab(SecondTab);
			Assert.True(HeaderShows("100")); // the cost, beside the Clay progress bar
			Assert.True(HeaderShows("Clay"));

			Tap(Header, 4f);
			Assert.Equal(2, PickaxeController.GetLevel(Pickaxe.Clay));
			Assert.Equal(50, GameData.activeBlockInventory[(int)BlockIndex.Clay]);
			// Level 1 dealt 15, so the upgraded damage must be higher and must match GetDamage for
			// the new level.
			Assert.True(Damage.currentBlockDamage > 15);
			Assert.Equal(PickaxeController.GetDamage(Pickaxe.Clay), Damage.currentBlockDamage);
		});
	}

	[Fact]
	public void ARunicPricedLevelAsksThroughSpendRunicAndUpgradesOnYes()
	{
		WithPrestige(1, () =>
		{
			Home();
			Equip(Pickaxe.Torch);
			GameData.pickaxeLevels[(int)Pickaxe.Torch] = 1;
			// The balance is read after the award, because the player may already hold Runic. The
			// Yes tap should take exactly 50 from it.
			RunicDust.AwardRunic(60);
			int runic = RunicDust.GetRunic();
			OpenInventoryTab(SecondTab);

			// The header tap only asks for confirmation; the level stays 1 until Yes is tapped.
			Tap(Header, 1f);
			Assert.True(Shows("Are you sure you would like\n\nto purchase Torch Pickaxe \n\nfor <color=#D732E3>50 Runic</color>?"));
			Assert.Equal(1, PickaxeController.GetLevel(Pickaxe.Torch));
			Tap(EngineHost.Drawn.Last(d => d.Text == "Yes").Rect.center);
			Assert.Equal(2, PickaxeController.GetLevel(Pickaxe.Torch));
			Assert.Equal(runic - 50, RunicDust.GetRunic());
		});
	}

	[Fact]
	public void WithoutEnoughBlocksTheHeaderShowsTheNextLevelInstead()
	{
		WithPrestige(1, () =>
		{
			Home();
			Equip(Pickaxe.Clay);
			GameData.pickaxeLevels[(int)Pickaxe.Clay] = 1;
			// 99 Clay is one short of the 100 cost, so the header tap opens the info popup with
			// the next level's stats and spends nothing.
			GameData.activeBlockInventory[(int)BlockIndex.Clay] = 99;
			OpenInventoryTab(SecondTab);
			Tap(Header);
			Assert.Equal(typeof(PickaxeInfoPopup), ResourceManager.PopupViewController.CurrentPopupType());
			Assert.True(Shows("Pickaxe molded from Clay"));
			Assert.True(Shows(PickaxeController.GetNextLevelStats(Pickaxe.Clay)));
			Assert.StartsWith("Next Level:\nDMG: ", PickaxeController.GetNextLevelStats(Pickaxe.Clay));
			Assert.Equal(1, PickaxeController.GetLevel(Pickaxe.Clay));
			Assert.Equal(99, GameData.activeBlockInventory[(int)BlockIndex.Clay]);
		});
	}

	[Fact]
	public void ALevelCostsTheBlueprintsBlocksTheFirstWoodLevelOneAndLevelsWaitForPrestige()
	{
		// Each case gives prestige, pickaxe, current level and the expected header cost, where
		// null means no cost at all. For example, Wood at level 1 costs 1, Cactus at level 2 costs
		// 250, and Cactus at level 1 with prestige 0 or at level 9 with prestige 8 shows none.
		foreach ((int prestige, Pickaxe pick, int level, string cost) in new[] {
			(1, Pickaxe.Wood, 1, "1"), (2, Pickaxe.Wood, 2, "25"), (2, Pickaxe.Cactus, 2, "250"), (0, Pickaxe.Cactus, 1, null), (8, Pickaxe.Cactus, 9, null) })
		{
			WithPrestige(prestige, () =>
			{
				Home();
				Equip(pick);
				GameData.pickaxeLevels[(int)pick] = level;
				OpenInventoryTab(SecondTab);
				Assert.True(Shows(PickaxeController.GetName(pick)));
				// When no cost is expected, the check also asserts that no "-" is drawn in the
				// header band.
				Assert.Equal(cost != null, HeaderShows(cost ?? "-"));
				// The short name of the purchase block appears in the header only when a cost
				// does.
				Assert.Equal(cost != null, HeaderShows(Inventory.getShortName(Inventory.GetInventoryIndexForBlock(PickaxeController.GetPurchaseBlock(pick)))));
			});
		}
		// The last case leaves Cactus at level 9 after WithPrestige has restored prestige, so this
		// tap reports max level. The next line sets Cactus back to level 1 for later tests.
		Tap(Header);
		Assert.True(Shows("Cactus Pickaxe is at max level"));
		GameData.pickaxeLevels[(int)Pickaxe.Cactus] = 1;
	}

	[Fact]
	public void BuyPickaxesShowsHaveOverNeedAndCraftsAndEquipsAPickaxeWithEnoughBlocks()
	{
		Home(Pickaxe.Cactus);
		Equip(Pickaxe.Wood);
		GameData.activeBlockInventory[(int)BlockIndex.Cactus] = 200;
		OpenBuyPickaxes();
		Rect row = StoreRow(Pickaxe.Cactus);
		// The "have/need" text must be drawn within the 64 px below the Cactus row's title.
		Assert.Contains(EngineHost.Drawn, d => d.Text == "200/250" && d.Rect.y > row.y && d.Rect.y < row.y + 64);

		// The pickaxe's image sits at x 112, 71 px below the title.
		Tap(new Vector2(112, row.y + 71)); // the pickaxe's image
		Assert.Equal(typeof(PickaxeInfoPopup), ResourceManager.PopupViewController.CurrentPopupType());
		Assert.True(Shows("Prickly Pickaxe carefully\ncrafted from Cactus"));
		ResourceManager.PopupViewController.ClearCurrentPopup();
		EngineHost.Wait(0.5f);

		// 260 Cactus less the 250 price should leave 10 once the price is tapped.
		GameData.activeBlockInventory[(int)BlockIndex.Cactus] = 260;
		TapStorePrice(Pickaxe.Cactus);
		Assert.True(PickaxeController.IsUnlocked(Pickaxe.Cactus));
		Assert.Equal(10, GameData.activeBlockInventory[(int)BlockIndex.Cactus]);
		Assert.True(ResourceManager.mainGUI.isDefaultGUI());
		// The menus close at once, but the new pickaxe is active only after the 4 s wait.
		EngineHost.Wait(4f);
		Assert.Equal(Pickaxe.Cactus, PickaxeController.activePickaxe);
	}

	[Fact]
	public void APurchaseWithoutEnoughBlocksSpendsNothingAndTheFifthTryFliesByTowardsTheChests()
	{
		Home(Pickaxe.Cactus);
		// 249 is one short of the 250 price.
		GameData.activeBlockInventory[(int)BlockIndex.Cactus] = 249;
		OpenBuyPickaxes();
		// The first four failed taps show no popup; only the fifth shows "Oh noes!", and 3.5 s
		// later the store has moved to Buy Chests.
		for (int i = 0; i < 4; i++)
			TapStorePrice(Pickaxe.Cactus);
		Assert.False(ResourceManager.PopupViewController.PopupActive());
		TapStorePrice(Pickaxe.Cactus);
		Assert.True(Shows("Oh noes!"));
		Assert.True(Shows("You do not have enough\n\nCactus for this!\n\n\nTry buying a Chest!"));
		Assert.True(PickaxeController.IsLocked(Pickaxe.Cactus));
		Assert.Equal(249, GameData.activeBlockInventory[(int)BlockIndex.Cactus]);
		EngineHost.Wait(3.5f);
		Assert.True(Shows("Buy Chests"));
	}

	[Fact]
	public void TheStoreOffersPickaxesOfReachedBiomesOrOfBlocksHeldAndSeasonalOnesInSeason()
	{
		// The unlocked biomes are copied so the finally block can restore them after the cases
		// change them.
		bool[] biomes = (bool[])GameData.biomesUnlocked.Clone();
		try
		{
			Pickaxe[] offered = { Pickaxe.Cactus, Pickaxe.Ice, Pickaxe.Iron, Pickaxe.Candy };
			// the Plain reached: its pickaxes and the next biome's
			Home(offered);
			Array.Clear(GameData.activeBlockInventory);
			// Locks every biome but the first, which the comment above calls the Plain.
			for (int i = 1; i < GameData.biomesUnlocked.Length; i++) GameData.biomesUnlocked[i] = false;
			OpenBuyPickaxes();
			// Going by the four cases: with the Plain reached, Cactus is offered; holding Iron
			// adds Iron; reaching the Desert adds Ice; and the winter season adds Candy.
			Assert.Equal(new[] { true, false, false, false }, offered.Select(p => Shows(PickaxeController.GetName(p))));

			// Iron held
			Home(offered);
			GameData.activeBlockInventory[(int)BlockIndex.Iron] = 1;
			OpenBuyPickaxes();
			Assert.Equal(new[] { true, false, true, false }, offered.Select(p => Shows(PickaxeController.GetName(p))));

			// the Desert reached: the Tundra's pickaxes
			Home(offered);
			Array.Clear(GameData.activeBlockInventory);
			GameData.biomesUnlocked[(int)Struts.Biomes.Desert] = true;
			OpenBuyPickaxes();
			Assert.Equal(new[] { true, true, false, false }, offered.Select(p => Shows(PickaxeController.GetName(p))));

			// winter
			GameData.specialEventList = "winter:" + DateTimeOffset.UtcNow.AddDays(30).ToUnixTimeSeconds();
			GameData.ProcessVersionAndEvents();
			Home(offered);
			Array.Clear(GameData.activeBlockInventory);
			// The Desert is locked again, so Candy is the only change from the first case.
			GameData.biomesUnlocked[(int)Struts.Biomes.Desert] = false;
			OpenBuyPickaxes();
			Assert.Equal(new[] { true, false, false, true }, offered.Select(p => Shows(PickaxeController.GetName(p))));
		}
		finally
		{
			// Clears the event list and processes it again, so the season ends for later tests.
			GameData.specialEventList = string.Empty;
			GameData.ProcessVersionAndEvents();
			biomes.CopyTo(GameData.biomesUnlocked, 0);
		}
	}

	[Fact]
	public void SwipingStepsThroughTheTabsAndDraggingScrollsALongList()
	{
		bool[] biomes = (bool[])GameData.biomesUnlocked.Clone(), unlocked = (bool[])GameData.pickaxesUnlocked.Clone();
		int[] levels = (int[])GameData.pickaxeLevels.Clone();
		try
		{
			// Every pickaxe but Wood is locked and every biome is unlocked, so the store offers a
			// list long enough to scroll.
			Home(PickaxeController.PickaxeRenderOrder.Where(p => p != Pickaxe.Wood).ToArray());
			Equip(Pickaxe.Wood);
			for (int i = 0; i < GameData.biomesUnlocked.Length; i++) GameData.biomesUnlocked[i] = true;
			OpenBuyPickaxes();
			Assert.True(Shows("Clay Pickaxe"));
			Assert.False(Shows("Ruby Pickaxe"));

			// Dragging up 500 px scrolls Clay out of view and Ruby into it.
			EngineHost.Drag(360, 1000, 360, 500);
			EngineHost.Wait(1f);
			Assert.False(Shows("Clay Pickaxe"));
			Assert.True(Shows("Ruby Pickaxe"));

			// A left swipe goes from Buy Pickaxes to Buy Chests. The two right swipes that follow
			// step back through Buy Pickaxes to Buy Gear.
			EngineHost.Drag(600, 700, 200, 700);
			EngineHost.Wait(0.5f);
			Assert.True(Shows("Buy Chests"));
			EngineHost.Drag(200, 700, 600, 700);
			EngineHost.Wait(0.5f);
			Assert.True(Shows("Buy Pickaxes"));
			EngineHost.Drag(200, 700, 600, 700);
			EngineHost.Wait(0.5f);
			Assert.True(Shows("Buy Gear"));

			Home();
			OpenInventoryTab(FirstTab);
			// In the inventory, a left swipe goes from the blocks tab to the pickaxes tab.
			EngineHost.Drag(600, 700, 200, 700);
			EngineHost.Wait(0.5f);
			Assert.True(Shows("Pickaxes"));
			Assert.True(Shows("Wood Pickaxe"));
		}
		finally
		{
			biomes.CopyTo(GameData.biomesUnlocked, 0);
			unlocked.CopyTo(GameData.pickaxesUnlocked, 0);
			levels.CopyTo(GameData.pickaxeLevels, 0);
		}
	}
}

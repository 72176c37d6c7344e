/*
 * Tests the biome screen, biome unlocking and changes, and prestige against the shared scene.
 * MainScreen sets which biomes are unlocked and returns to the Plain; OpenBiomes opens the biome
 * screen scrolled to the top, and fixed tile points pick the biomes. Tests that replace GameData
 * values or arrays restore them in finally blocks, and Dispose clears popups and returns to the
 * main screen after each test, so later tests see the scene as it was. The last test drives a
 * separate run through HostRun and reads its screen dumps instead.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Issue 14: the biome screen, unlocking and changing biomes, prestige.
public class BiomeTests : IDisposable
{
	// each test leaves the shared scene on its main screen
	public void Dispose()
	{
		Game.Start();
		while (ResourceManager.PopupViewController.PopupActive()) { ResourceManager.PopupViewController.ClearCurrentPopup(); EngineHost.Wait(0.5f); }
		ResourceManager.mainGUI.returnToDefaultGUI();
		EngineHost.Wait(0.5f);
	}

	// biome tiles on the biome screen scrolled to the top (Desert, Tundra, Cave) and to the bottom (Jungle)
	static readonly Vector2 DesertTile = new Vector2(505, 504), TundraTile = new Vector2(215, 795), CaveTile = new Vector2(505, 795), JungleTile = new Vector2(215, 749);
	/// <summary>
	/// The point of the Unlock button in a biome's popup, used both for a successful unlock and for
	/// the repeated refused taps.
	/// </summary>
	static readonly Vector2 UnlockButton = new Vector2(360, 676);

	// the shared scene on its main screen in the Plain, with only the given biomes unlocked beside it
	static void MainScreen(params Struts.Biomes[] unlocked)
	{
		Game.Home();
		// Index 0, the Plain, is left as it is; every other biome is unlocked only if it was
		// passed in, so MainScreen(Desert) unlocks the Desert and locks the rest.
		for (int i = 1; i < GameData.biomesUnlocked.Length; i++) GameData.biomesUnlocked[i] = unlocked.Contains((Struts.Biomes)i);
		GameData.setActiveBiome(Struts.Biomes.Plain);
		ResourceManager.mainGUI.returnToDefaultGUI();
		EngineHost.Wait(1f);
	}

	static void OpenBiomes()
	{
		EngineHost.Tap(600, 1200);
		EngineHost.Wait(0.5f);
		EngineHost.Drag(360, 400, 360, 1100); // scrolled to the top
		EngineHost.Wait(0.5f);
	}

	static void Tap(Vector2 p, float wait = 1f)
	{
		EngineHost.Tap(p.x, p.y);
		EngineHost.Wait(wait);
	}

	static bool Drawn(string text) => EngineHost.Drawn.Any(d => d.Text == text);
	static bool UnlockDrawnOn(string biome)
	{
		// The tile is taken as the rect of the last element drawn with the biome's name, and an
		// Unlock text counts when its centre lies inside that rect; Last throws if the name is not
		// drawn.
		Rect tile = EngineHost.Drawn.Last(d => d.Text == biome).Rect;
		return EngineHost.Drawn.Any(d => d.Text == "Unlock" && tile.Contains(d.Rect.center));
	}

	static void Lock(Ability ability)
	{
		// This is the same wind-down as Ready's, so SetLevel never acts on an ability that is
		// still in use; level 0 and a zero cooldown then leave it locked.
		while (ability.CurrentAbilityState == Ability.AbilityState.InUse || ability.CurrentAbilityState == Ability.AbilityState.OnCoolDown)
		{
			ability.Duration = 0;
			ability.ResetCoolDown();
			EngineHost.Wait(1.1f);
		}
		ability.SetLevel(0);
		ability.SetCoolDown(0);
	}

	[Fact]
	public void TheBiomeScreenShowsTheNineBiomesUnlockedAndLocked()
	{
		MainScreen(Struts.Biomes.Desert);
		OpenBiomes();
		// With only the Desert unlocked, the top of the screen shows Plain and Desert without
		// Unlock and Tundra and Cave with it.
		Assert.True(Drawn("Plain") && Drawn("Desert") && Drawn("Tundra") && Drawn("Cave"));
		Assert.False(UnlockDrawnOn("Plain") || UnlockDrawnOn("Desert"));
		Assert.True(UnlockDrawnOn("Tundra") && UnlockDrawnOn("Cave"));

		EngineHost.Drag(360, 1000, 360, 300);
		EngineHost.Wait(0.5f);
		// After scrolling down, Nether and Mesa carry Unlock, while Jungle, Ocean and Moon carry
		// none even though they are locked; the coming-soon test shows what the Jungle does
		// instead.
		Assert.True(UnlockDrawnOn("Nether") && UnlockDrawnOn("Mesa"));
		Assert.True(Drawn("Jungle") && Drawn("Ocean") && Drawn("Moon"));
		Assert.False(UnlockDrawnOn("Jungle") || UnlockDrawnOn("Ocean") || UnlockDrawnOn("Moon"));
		EngineHost.Drag(360, 400, 360, 1100);
	}

	[Fact]
	public void UnlockingABiomeSpendsItsBlocksUnlocksItsAbilityAndMovesThere()
	{
		MainScreen(Struts.Biomes.Desert);
		// The Enchant Spell is the Tundra's reward, so it is locked first and its unlock can be
		// seen.
		Lock(PlayerController.EnchantSpell);
		// The Tundra is the Snow value of the biome enum. Its price is 1000 Sandstone, so stocking
		// exactly 1000 must leave 0 after the unlock.
		GameData.activeBlockInventory[(int)BlockIndex.Sandstone] = 1000;
		OpenBiomes();
		Tap(TundraTile);
		Assert.True(Drawn("Unlock Tundra Biome") && Drawn("1000") && Drawn("Reward:") && Drawn("Enchant Spell"));

		Tap(UnlockButton, 2f);
		Assert.Equal(0, GameData.activeBlockInventory[(int)BlockIndex.Sandstone]);
		Assert.True(GameData.biomesUnlocked[(int)Struts.Biomes.Snow]);
		Assert.True(PlayerController.EnchantSpell.IsUnlocked());
		Assert.Equal(Struts.Biomes.Snow, GameData.currentBiome.biomeLocation);
		// The unlock also moves the player to the new biome and ends on the main screen.
		Assert.True(ResourceManager.mainGUI.isDefaultGUI());
	}

	[Fact]
	public void WithoutEnoughBlocksTheUnlockIsRefusedAndTheFifthTryShowsTheFlyby()
	{
		MainScreen(Struts.Biomes.Desert, Struts.Biomes.Snow);
		GameData.activeBlockInventory[(int)BlockIndex.Ice] = 1999;
		OpenBiomes();
		Tap(CaveTile);
		Assert.True(Drawn("1999/2000"));
		// The Cave costs 2000 Ice. The first four refused taps with 1999 change nothing on screen;
		// the fifth shows the not-enough message naming Ice.
		for (int i = 0; i < 4; i++) Tap(UnlockButton, 0.5f);
		Assert.True(Drawn("1999/2000"));
		Assert.DoesNotContain(EngineHost.Drawn, d => d.Text.StartsWith("You do not have enough"));

		Tap(UnlockButton, 0.5f);
		Assert.Contains(EngineHost.Drawn, d => d.Text.StartsWith("You do not have enough\n\nIce"));
		// The refusal spends nothing and unlocks nothing, and 3.5 s later the flyby has opened the
		// chest store.
		Assert.Equal(1999, GameData.activeBlockInventory[(int)BlockIndex.Ice]);
		Assert.False(GameData.biomesUnlocked[(int)Struts.Biomes.Cave]);
		EngineHost.Wait(3.5f);
		Assert.True(Drawn("Buy Chests")); // where the flyby sends the player
	}

	[Fact]
	public void BiomesPastTheLastOnSaleAreComingSoon()
	{
		MainScreen(Struts.Biomes.Desert, Struts.Biomes.Snow, Struts.Biomes.Cave, Struts.Biomes.Nether, Struts.Biomes.Mesa);
		GameData.activeBlockInventory[(int)BlockIndex.RedSandstone] = 5000;
		OpenBiomes();
		EngineHost.Drag(360, 1000, 360, 300);
		EngineHost.Wait(0.5f);
		Tap(JungleTile);
		// Even with 5000 RedSandstone in stock, the Jungle gives a coming-soon popup with no
		// reward line and stays locked.
		Assert.True(Drawn("Jungle coming soon!"));
		Assert.False(Drawn("Reward:"));
		Assert.False(GameData.biomesUnlocked[(int)Struts.Biomes.Jungle]);
		// The popup is cleared directly and the list scrolled back to the top before the test
		// ends.
		ResourceManager.PopupViewController.ClearCurrentPopup();
		EngineHost.Wait(1f);
		EngineHost.Drag(360, 400, 360, 1100);
	}

	[Fact]
	public void TappingAnUnlockedBiomePlaysTheChangeEffectAndItsBlocksFollow()
	{
		MainScreen(Struts.Biomes.Desert);
		ParticleSystem effect = GameObject.Find("PS_ChangeBiome").GetComponent<ParticleSystem>();
		// Stopped first, so that isPlaying afterwards shows this tap started the effect.
		effect.Stop();
		OpenBiomes();
		Tap(DesertTile, 1.5f);
		Assert.True(effect.isPlaying);
		Assert.IsType<Desert>(GameData.currentBiome);
		for (int i = 0; i < 3; i++)
		{
			ResourceManager.BlockLevelManager.blockLevelHit(-1, true);
			EngineHost.Wait(0.5f);
			// After each of three forced breaks, the new current block still comes from the
			// Desert's own block list.
			Assert.Contains(GameData.currentBiome.currentBlock, GameData.currentBiome.currentBlocks);
		}
		Assert.True(ResourceManager.mainGUI.isDefaultGUI());
	}

	[Fact]
	public void InTheWinterSeasonTundraIsWinter()
	{
		MainScreen(Struts.Biomes.Desert, Struts.Biomes.Snow);
		try
		{
			// An event string of the form "winter:" plus Unix seconds, here 30 days ahead, which
			// ProcessVersionAndEvents reads; while it is active the Tundra opens as the Winter
			// biome, whose blocks include Candy.
			GameData.specialEventList = "winter:" + DateTimeOffset.UtcNow.AddDays(30).ToUnixTimeSeconds();
			GameData.ProcessVersionAndEvents();
			OpenBiomes();
			Tap(TundraTile, 1.5f);
			Assert.IsType<Winter>(GameData.currentBiome);
			Assert.Contains(GameData.currentBiome.currentBlocks, b => b.BlockType == BlockIndex.Candy);
		}
		finally
		{
			// The event is cleared and reprocessed and the player returned to the Plain, so that
			// later tests on the scene see no winter.
			GameData.specialEventList = string.Empty;
			GameData.ProcessVersionAndEvents();
			GameData.setActiveBiome(Struts.Biomes.Plain);
		}
	}

	[Fact]
	public void PrestigeShowsAfterTheDesertAndIsPossibleOnceTheMoonIsReachedBelowTheTopLevel()
	{
		Game.Start();
		// The array is cloned because the test both replaces it and changes the new one; the clone
		// is put back in finally.
		bool[] biomes = (bool[])GameData.biomesUnlocked.Clone();
		int level = PrestigeController.Level;
		try
		{
			PrestigeController.SetupPrestige(0);
			GameData.biomesUnlocked = new bool[] { true, false, false, false, false, false, false, false, false };
			// At prestige level 0 with only the Plain, prestige is hidden. The Desert makes it
			// shown but not yet possible, and the Moon then makes it possible.
			Assert.False(PrestigeController.ShowPrestige());
			GameData.biomesUnlocked[(int)Struts.Biomes.Desert] = true;
			Assert.True(PrestigeController.ShowPrestige());
			Assert.False(PrestigeController.CanPrestige());
			GameData.biomesUnlocked[(int)Struts.Biomes.Moon] = true;
			Assert.True(PrestigeController.CanPrestige());

			PrestigeController.SetupPrestige(1);
			GameData.biomesUnlocked = new bool[] { true, false, false, false, false, false, false, false, false };
			// At level 1 prestige shows even with only the Plain unlocked, while at level 8
			// neither shows nor is possible, even with the Moon.
			Assert.True(PrestigeController.ShowPrestige());
			PrestigeController.SetupPrestige(8);
			GameData.biomesUnlocked[(int)Struts.Biomes.Moon] = true;
			Assert.False(PrestigeController.ShowPrestige() || PrestigeController.CanPrestige());
		}
		finally
		{
			PrestigeController.SetupPrestige(level);
			GameData.biomesUnlocked = biomes;
		}
	}

	[Fact]
	public void TheRunicAwardIsTheInventorysWorthUpToItsMaximum()
	{
		Game.Start();
		int[] inventory = GameData.activeBlockInventory;
		try
		{
			// A fresh all-zero inventory, so only the two stocked entries count; the original
			// array is put back in finally.
			GameData.activeBlockInventory = new int[inventory.Length];
			GameData.activeBlockInventory[(int)BlockIndex.Dirt] = 1000;
			GameData.activeBlockInventory[(int)BlockIndex.SMChest] = 1000;
			int worth = (int)Math.Floor(1000 * Struts.blockConversionRate[BlockIndex.Dirt]);
			Assert.True(worth < PrestigeController.RUNIC_CONVERSION_LIMIT);
			// The SMChest count adds nothing: the total equals Dirt's worth alone, 1000 times its
			// conversion rate rounded down.
			Assert.Equal(worth, PrestigeController.GetRunicTotalOfInventory());

			GameData.activeBlockInventory[(int)BlockIndex.Dirt] = 100000000;
			// 100000000 Dirt is worth more than the limit, so the total is capped at
			// RUNIC_CONVERSION_LIMIT.
			Assert.Equal(PrestigeController.RUNIC_CONVERSION_LIMIT, PrestigeController.GetRunicTotalOfInventory());
		}
		finally
		{
			GameData.activeBlockInventory = inventory;
		}
	}

	[Fact]
	public void PrestigeTurnsTheBlocksIntoRunicResetsBlocksAndBiomesAndStartsAgainWithWood()
	{
		// debug menu: RandData (blocks), Biome Menu, Unlock All Biomes, Back, Hide Test; then the Biomes screen and its bottle
		HostRun run = HostRun.Start(HostRun.NewDataDir(),
			"wait 3\ntap 600 1200\nwait 1\ntap 100 260\nwait 0.5\ntap 300 830\nwait 0.5\ntap 100 260\nwait 0.5\ntap 300 950\nwait 0.5\ntap 300 950\nwait 0.5\n" +
			// the bottle, Yes!, Are you sure? Yes!, the Biomes screen again
			"tap 600 1200\nwait 1\nscreen\ntap 93 298\nwait 4\nscreen\ntap 220 1010\nwait 1\ntap 250 720\nwait 20\ntap 600 1200\nwait 1\nscreen\n" +
			// Inventory (its first tab), back to the main screen, the debug menu's Prestige Menu
			"tap 600 1200\nwait 1\ntap 120 1200\nwait 1\ntap 130 307\nwait 1\nscreen\ntap 120 1200\nwait 1\ntap 360 600 3\nwait 0.5\ntap 450 260\nwait 0.5\nscreen\nquit\n", "--debug");
		// Screens holds one dump per "screen" command, in order: s[0] the biome screen with every
		// biome unlocked, s[1] the prestige popup, s[2] the biome screen after prestige, s[3] the
		// inventory's first tab and s[4] the debug Prestige Menu.
		string[] s = run.Screens;
		// The runic balance is the label drawn at (561,230) on the biome screen; after prestige
		// the same spot must show it plus 500, so 120 becomes 620.
		int runic = int.Parse(Regex.Match(s[0], "label \"(\\d+)\" \\(561,230").Groups[1].Value);
		Assert.DoesNotContain("label \"Unlock\"", s[0]);
		Assert.Contains("label \"Ready to Prestige?\"", s[1]);
		// The popup offers 500 runic, with a MAX label drawn beside it.
		Assert.Contains("label \"500\"", s[1]);
		Assert.Contains("label \"MAX\"", s[1]);
		Assert.Contains("label \"" + (runic + 500) + "\" (561,230", s[2]);
		// Prestige locks the biomes again, so Unlock is drawn once more.
		Assert.Contains("label \"Unlock\"", s[2]);
		// After prestige, the first entry of the inventory is Wood, with a count label of 1 drawn
		// right after it.
		Assert.Matches("label \"Wood\"[^\\n]*\\nlabel \"1\"", s[3]);
		// Err is the run's error output, which must carry this content id.
		Assert.Contains("fb_content_id=PickaxeUpgrade", run.Err);
		// The debug Prestige Menu shows the prestige level as 1.
		Assert.Contains("label \"PLevel:1\"", s[4]);
	}
}

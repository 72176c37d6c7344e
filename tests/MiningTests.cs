/*
 * Checks mining on the main screen, run in-process: taps, phone swings, idle gear, On Fire, crits,
 * drops, the choice of the next block and pickaxe perks, with asserts on GameData, Damage and
 * drawn text. Most tests run inside a MainScreen made by Start. Its field initializers save the
 * shared static state, its constructor sets a known state, and Dispose writes the saved values
 * back. FreshBlock and BlockOf set which block the next tap hits and how much health it has. The
 * last test instead runs the host as a separate process through HostRun and checks the screens it
 * prints.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;

// Mining the block: taps, idle picks, On Fire, the true swing, pickaxe perks, the menu buttons and the back key.
public class MiningTests
{
	// The main screen in the Plain biome with the given pickaxe, no gear, no picks, a fresh first block and every roll at `roll`; Dispose puts back what it changed.
	sealed class MainScreen : IDisposable
	{
		/// <summary>
		/// Field initializers run before the constructor body, so these fields hold the values from
		/// before the constructor changes them.
		/// </summary>
		readonly System.Random rand = ResourceManager.rand;
		readonly Struts.Biomes biome = GameData.currentBiome.biomeLocation;
		readonly Pickaxe pickaxe = PickaxeController.activePickaxe;
		readonly double picks = GameData.currentPicks;
		readonly int doubler = GameData.BlockDoublerLevel;
		readonly float cooldown = GameData.cooldownSecondsRemain;
		/// <summary>
		/// These are copies, because the constructor clears the live arrays in place.
		/// </summary>
		readonly int[] equipment = (int[])GameData.ppsEquipmentLevels.Clone(), companions = (int[])GameData.ppsCompanionLevels.Clone(),
			biomeItems = (int[])GameData.biomeItems.Clone(), seasonal = (int[])GameData.seasonalItemLevels.Clone();
		readonly bool[] treasures = (bool[])GameData.chestTreasures.Clone(), seasonalTreasures = (bool[])GameData.seasonalTreasures.Clone();

		public MainScreen(double roll = 0.5, Pickaxe pickaxe = Pickaxe.Wood)
		{
			ResourceManager.rand = new FixedRoll(roll);
			// Popups and menus are closed first, so a tap at (360, 600) lands on the block.
			ResourceManager.PopupViewController.ClearCurrentPopup();
			ResourceManager.mainGUI.returnToDefaultGUI();
			Array.Clear(GameData.ppsEquipmentLevels);
			Array.Clear(GameData.ppsCompanionLevels);
			Array.Clear(GameData.biomeItems);
			Array.Clear(GameData.seasonalItemLevels);
			Array.Clear(GameData.chestTreasures);
			Array.Clear(GameData.seasonalTreasures);
			GameData.setActiveBiome(Struts.Biomes.Plain);
			// The rates are worked out again after the gear is cleared, so no idle picks or idle
			// hits run during the test.
			GameData.updatePPS();
			SetPicks(0);
			PickaxeController.UnlockPickaxe(pickaxe);
			PickaxeGO_Controller.setActivePickaxe(pickaxe, false, true);
			GameData.isOnFire = false;
			GameData.cooldownSecondsRemain = 0f;
			GameData.BlockDoublerLevel = 0;
			// The block is disenchanted so that a break drops the plain count.
			ResourceManager.BlockLevelManager.DisenchantBlock();
			// The wait lets the pickaxe switch settle before the creep interval is reset.
			EngineHost.Wait(0.5f);
			ResourceManager.gameLogic.UpdateCreepInterval(0); // the new pickaxe put the creeper roll back: no mob over the block
			FreshBlock(0);
		}

		public void Dispose()
		{
			ResourceManager.rand = rand;
			equipment.CopyTo(GameData.ppsEquipmentLevels, 0);
			companions.CopyTo(GameData.ppsCompanionLevels, 0);
			biomeItems.CopyTo(GameData.biomeItems, 0);
			seasonal.CopyTo(GameData.seasonalItemLevels, 0);
			treasures.CopyTo(GameData.chestTreasures, 0);
			seasonalTreasures.CopyTo(GameData.seasonalTreasures, 0);
			// The rates are worked out again only after every gear array has been copied back, so
			// they match the restored gear.
			GameData.updatePPS();
			GameData.BlockDoublerLevel = doubler;
			GameData.setActiveBiome(biome);
			PickaxeGO_Controller.setActivePickaxe(pickaxe, false, true);
			EngineHost.Frame();
			GameData.cooldownSecondsRemain = cooldown;
			SetPicks(picks);
		}
	}

	static MainScreen Start(double roll = 0.5, Pickaxe pickaxe = Pickaxe.Wood)
	{
		// Game.Home runs before the MainScreen is built, so its snapshot is taken on the main
		// screen.
		Game.Home();
		return new MainScreen(roll, pickaxe);
	}

	static Block FreshBlock(int index, float health = -1)
	{
		Biome b = GameData.currentBiome;
		// Every block of the biome is healed to full first, so no block keeps damage from an
		// earlier test.
		foreach (Block other in b.currentBlocks) other.BlockCurrentHealth = other.BlockMaxHealth;
		b.currentBlock = b.currentBlocks[index];
		// A negative health, the default, means full. A small value such as 0.1 makes the next tap
		// break the block.
		b.currentBlock.BlockCurrentHealth = health < 0 ? b.currentBlock.BlockMaxHealth : health;
		return b.currentBlock;
	}

	static Block BlockOf(BlockIndex type, float health)
	{
		// FindIndex gives -1 when the biome has no block of that type, and FreshBlock's list index
		// then throws.
		int index = GameData.currentBiome.currentBlocks.FindIndex(b => b.BlockType == type);
		return FreshBlock(index, health);
	}

	// Sets the picks held without earning them (the total mined stays as it is).
	static void SetPicks(double picks) => typeof(GameData).GetProperty(nameof(GameData.currentPicks)).SetValue(null, picks);

	static string PicksText => EngineHost.Drawn.First(d => d.Text.EndsWith(" picks")).Text;

	static void TapAndSettle()
	{
		// Taps the block's centre, then waits 0.2 s so a break and the next block can settle
		// before the asserts.
		EngineHost.Tap(360, 600);
		EngineHost.Wait(0.2f);
	}

	[Fact]
	public void TappingTheBlockEarnsPicksWearsItDownAndABreakDropsItAndBringsTheNext()
	{
		using (Start())
		{
			Block block = GameData.currentBiome.currentBlock;
			int realBlock = (int)Block.CurrentBlockToRealBlock(block.BlockType);
			int inventory = GameData.activeBlockInventory[realBlock];
			double picks = GameData.currentPicks;

			EngineHost.Tap(360, 600);
			// One tap adds Damage.currentPickHit picks and wears currentBlockDamage off the block
			// at once, with no wait needed.
			Assert.Equal(picks + Damage.currentPickHit, GameData.currentPicks);
			Assert.Equal(block.BlockMaxHealth - Damage.currentBlockDamage, block.BlockCurrentHealth, 3);
			Assert.Contains(EngineHost.Drawn, d => d.Text == "+" + Damage.currentPickHit);
			// "{0:n0}" groups thousands by the current culture.
			Assert.Equal(string.Format("{0:n0}", GameData.currentPicks) + " picks", PicksText);

			// Taps until the block breaks; the cap of 200 stops the loop if it never does.
			for (int i = 0; i < 200 && block.BlockCurrentHealth > 0; i++)
				EngineHost.Tap(360, 600);
			EngineHost.Wait(0.2f);
			Assert.Equal(inventory + 1, GameData.activeBlockInventory[realBlock]);
			Block next = GameData.currentBiome.currentBlock;
			Assert.NotSame(block, next);
			Assert.Equal(next.BlockMaxHealth, next.BlockCurrentHealth);
		}
	}

	[Fact]
	public void ThePicksTextGroupsThousandsAndShortensHugeNumbersWithASuffix()
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("en-US"); // the text follows the phone's locale
		// The try sits inside the using, so the culture is restored before Dispose runs.
		using (Start())
		try
		{
			SetPicks(1234567);
			EngineHost.Frame();
			Assert.Equal("1,234,567 picks", PicksText);
			SetPicks(999999999999999);
			EngineHost.Frame();
			Assert.Equal("999,999,999,999,999 picks", PicksText);
			// Going by these cases, values above 999,999,999,999,999 are shown in thousands with
			// K: 12345678901234567 ÷ 1000 rounds to 12,345,678,901,235. 1e18 is shown in millions
			// with M.
			SetPicks(12345678901234567);
			EngineHost.Frame();
			Assert.Equal("12,345,678,901,235 K picks", PicksText);
			SetPicks(1e18);
			EngineHost.Frame();
			Assert.Equal("1,000,000,000,000 M picks", PicksText);

			// A level 1 Chestpiece alone gives 2.5 shown as "pps".
			GameData.ppsEquipmentLevels[(int)Struts.PPSEquipment.Chestpiece] = 1;
			GameData.updatePPS();
			EngineHost.Frame();
			Assert.Contains(EngineHost.Drawn, d => d.Text == "2.5 pps");
		}
		finally { CultureInfo.CurrentCulture = culture; }
	}

	[Fact]
	public void IdleGearEarnsPicksPerSecondAndIdleHitsWearTheBlockDown()
	{
		using (Start())
		{
			GameData.ppsEquipmentLevels[(int)Struts.PPSEquipment.Chestpiece] = 1;
			GameData.updatePPS();
			Block block = GameData.currentBiome.currentBlock;
			double picks = GameData.currentPicks;

			// Over 10 s the picks gained must be about 10 times picksPS, allowing from 9.8 to 10.1
			// times.
			EngineHost.Wait(10f);
			Assert.InRange(GameData.currentPicks - picks, GameData.picksPS * 9.8, GameData.picksPS * 10.1);
			Assert.True(GameData.ppsIdleHitDamage > 0);
			// Between 39 and 41 idle hits' worth of damage in 10 s, about four hits a second.
			Assert.InRange(block.BlockMaxHealth - block.BlockCurrentHealth, GameData.ppsIdleHitDamage * 39, GameData.ppsIdleHitDamage * 41);
		}
	}

	[Fact]
	public void FastTappingHeatsThePickaxeToOnFireWhichBreaksEveryBlockForFivefoldPicksThenCoolsDown()
	{
		float fuel = GameData.FuelMultiplier, lighter = GameData.LighterMultiplier;
		// Both multipliers are zeroed for the test and restored in the finally block.
		GameData.FuelMultiplier = GameData.LighterMultiplier = 0f;
		using (Start())
		try
		{
			// Thirty taps 0.9 s apart must not light the fire, so slow tapping does not heat the
			// pickaxe.
			for (int i = 0; i < 30; i++) { EngineHost.Tap(360, 600); EngineHost.Wait(0.9f); }
			Assert.False(GameData.isOnFire);

			// Taps with no wait between them, up to 1500, until the pickaxe is on fire.
			for (int i = 0; i < 1500 && !GameData.isOnFire; i++)
				EngineHost.Tap(360, 600);
			Assert.True(GameData.isOnFire);
			// Going on fire starts a 600 s cooldown.
			Assert.Equal(600f, GameData.cooldownSecondsRemain);

			EngineHost.Wait(1.5f);
			for (int i = 0; i < 3; i++)
			{
				Block block = FreshBlock(0);
				int drops = GameData.activeBlockInventory[(int)Block.CurrentBlockToRealBlock(block.BlockType)];
				double picks = GameData.currentPicks;
				TapAndSettle();
				// While on fire, each tap breaks a full block, gives five times the pick hit and
				// drops one block.
				Assert.Equal(picks + 5 * Damage.currentPickHit, GameData.currentPicks);
				Assert.Equal(drops + 1, GameData.activeBlockInventory[(int)Block.CurrentBlockToRealBlock(block.BlockType)]);
			}

			// After 16 s more the fire is out but cooldown remains.
			EngineHost.Wait(16f);
			Assert.False(GameData.isOnFire);
			Assert.True(GameData.cooldownSecondsRemain > 0);

			// The cooldown is cut to 10 s, then the test checks every 0.5 s, for up to 20 s, for
			// the completion message.
			GameData.cooldownSecondsRemain = 10f;
			bool shown = false;
			for (int i = 0; i < 40 && !shown; i++)
			{
				EngineHost.Wait(0.5f);
				shown = EngineHost.Drawn.Any(d => d.Text == "On Fire Cooldown Complete!");
			}
			Assert.True(shown);
			Assert.Equal(0f, GameData.cooldownSecondsRemain);
		}
		finally { GameData.FuelMultiplier = fuel; GameData.LighterMultiplier = lighter; }
	}

	[Fact]
	public void SwingingThePhoneCountsATruePickWorthMoreThanATap()
	{
		using (Start())
		{
			Block block = GameData.currentBiome.currentBlock;
			double picks = GameData.currentPicks, truePicks = GameData.truePicks;
			// At rest, with z at -1 and x at 0.5, no true pick is counted.
			EngineHost.Accel(0f, 0f, -1f);
			EngineHost.Accel(0.5f, 0f, -1f);
			Assert.Equal(truePicks, GameData.truePicks);

			// A swing to x 3 counts one true pick. It earns twice the pick hit but wears the block
			// like a single tap.
			EngineHost.Accel(3f, 0f, -1f);
			Assert.Equal(truePicks + 1, GameData.truePicks);
			Assert.Equal(picks + 2 * Damage.currentPickHit, GameData.currentPicks);
			Assert.Contains(EngineHost.Drawn, d => d.Text == "+" + 2 * Damage.currentPickHit);
			Assert.Equal(block.BlockMaxHealth - Damage.currentBlockDamage, block.BlockCurrentHealth, 3);

			// A swing back at once is not counted; after 0.2 s the same swing counts.
			EngineHost.Accel(-3f, 0f, -1f);
			Assert.Equal(truePicks + 1, GameData.truePicks);
			EngineHost.Wait(0.2f);
			EngineHost.Accel(-3f, 0f, -1f);
			Assert.Equal(truePicks + 2, GameData.truePicks);
		}
	}

	[Fact]
	public void PickaxePerksFireOnATapWhenTheirRollComesUp()
	{
		// A roll of 0.001, or 0.0005 for Pumpkin, is low enough to fire each pickaxe's perk on the
		// first tap.
		using (Start(0.001, Pickaxe.Torch))
		{
			TapAndSettle();
			Assert.True(GameData.isOnFire);
		}
		using (Start(0.001, Pickaxe.Bone))
		{
			// The wolf chance is set to its base value, so Bone's perk roll uses it.
			GameData.BONE_CHANCE_WOLFPPS = GameData.BASE_BONE_CHANCE_WOLFPPS;
			TapAndSettle();
			Assert.Equal(1, GameData.ppsCompanionLevels[(int)Struts.PPSCompanion.Wolf]);
			Assert.True(GameData.picksPS > 0);
		}
		using (Start(0.001, Pickaxe.BlackAndWhite))
		{
			Block block = GameData.currentBiome.currentBlock;
			int drops = GameData.activeBlockInventory[(int)Block.CurrentBlockToRealBlock(block.BlockType)];
			TapAndSettle();
			// BlackAndWhite's perk adds one drop from a full-health block with a single tap.
			Assert.Equal(drops + 1, GameData.activeBlockInventory[(int)Block.CurrentBlockToRealBlock(block.BlockType)]);
		}
		using (Start(0.001, Pickaxe.Chest))
		{
			// At 1 health the block breaks on the tap, and Chest's perk makes the break drop two.
			Block block = FreshBlock(0, 1f);
			int drops = GameData.activeBlockInventory[(int)Block.CurrentBlockToRealBlock(block.BlockType)];
			TapAndSettle();
			Assert.Equal(drops + 2, GameData.activeBlockInventory[(int)Block.CurrentBlockToRealBlock(block.BlockType)]);
		}
		using (Start(0.0005, Pickaxe.Pumpkin))
		try
		{
			Season("harvest");
			// Harvest is on and the Pumpkin item is at level 1, so the perk raises it to 2.
			GameData.seasonalItemLevels[(int)Struts.SeasonalItem.Pumpkin] = 1; // a low level one already owned
			GameData.updatePPS();
			FreshBlock(0, 1f);
			TapAndSettle();
			Assert.Equal(2, GameData.seasonalItemLevels[(int)Struts.SeasonalItem.Pumpkin]);
		}
		finally { Season(null); }
	}

	static void Season(string code)
	{
		// null empties the event list; any other code becomes "code:" followed by Unix seconds 30
		// days ahead.
		GameData.specialEventList = code == null ? string.Empty : code + ":" + DateTimeOffset.UtcNow.AddDays(30).ToUnixTimeSeconds();
		GameData.ProcessVersionAndEvents();
	}

	[Fact]
	public void TheWinterEventAchievementComesWithTheWinterItemsTreasuresAndCandyPickaxe()
	{
		using (Start())
		try
		{
			Season("winter");
			// The achievement is cleared, then every winter item, treasure and the Candy pickaxe
			// is given. It must be earned again by the time updatePPS returns.
			GameData.achievementsEarned[(int)Achievements.AcIds.WinterEvent] = false;
			foreach (Struts.SeasonalItem item in Struts.SeasonWinter_Items) GameData.seasonalItemLevels[(int)item] = 1;
			foreach (Struts.SeasonalTreasure treasure in Struts.SeasonWinter_Treasures) GameData.seasonalTreasures[(int)treasure] = true;
			PickaxeController.UnlockPickaxe(Pickaxe.Candy);
			GameData.updatePPS();
			Assert.True(GameData.achievementsEarned[(int)Achievements.AcIds.WinterEvent]);
		}
		finally { Season(null); }
	}

	[Fact]
	public void TapsFasterThanTheRateLimitCountOnce()
	{
		using (Start())
		{
			double picks = GameData.currentPicks, touches = GameData.touchPicks;
			// Two touchPick calls in the same frame count only once. After two frames a third call
			// counts.
			GameData.touchPick();
			GameData.touchPick();
			Assert.Equal(touches + 1, GameData.touchPicks);
			Assert.Equal(picks + Damage.currentPickHit, GameData.currentPicks);
			EngineHost.Frame();
			EngineHost.Frame();
			GameData.touchPick();
			Assert.Equal(touches + 2, GameData.touchPicks);
		}
	}

	[Fact]
	public void ACritHitsTheBlockHarderAndEarnsMorePicks()
	{
		// A roll of 0.0 makes the tap a crit, so the crit damage and crit picks apply.
		using (Start(0.0))
		{
			Block block = GameData.currentBiome.currentBlock;
			double picks = GameData.currentPicks;
			EngineHost.Tap(360, 600);
			Assert.True(Damage.currentBlockDamageCrit > Damage.currentBlockDamage);
			Assert.True(Damage.currentPickHitCrit > Damage.currentPickHit);
			Assert.Equal(picks + Damage.currentPickHitCrit, GameData.currentPicks);
			Assert.Equal(block.BlockMaxHealth - Damage.currentBlockDamageCrit, block.BlockCurrentHealth, 3);
			Assert.Contains(EngineHost.Drawn, d => d.Text == "+" + Damage.currentPickHitCrit);
		}
	}

	[Fact]
	public void ABreakDropsItsRealBlockTimesTheEnchantAndTheBlockDoubler()
	{
		using (Start())
		{
			int enchantLevel = PlayerController.EnchantSpell.Level;
			try
			{
				// Grass breaks into its real block, Dirt, giving one Dirt.
				BlockOf(BlockIndex.Grass, 0.1f);
				int dirt = GameData.activeBlockInventory[(int)BlockIndex.Dirt];
				TapAndSettle();
				Assert.Equal(dirt + 1, GameData.activeBlockInventory[(int)BlockIndex.Dirt]);

				// With the doubler at level 1 a Dirt break gives two, so the total reaches dirt +
				// 3.
				GameData.BlockDoublerLevel = 1;
				BlockOf(BlockIndex.Dirt, 0.1f);
				TapAndSettle();
				Assert.Equal(dirt + 3, GameData.activeBlockInventory[(int)BlockIndex.Dirt]);

				GameData.BlockDoublerLevel = 0;
				// An enchanted break at enchant level 2 gave three Dirt, reaching dirt + 6, and
				// the break removes the enchant.
				PlayerController.EnchantSpell.SetLevel(2);
				ResourceManager.BlockLevelManager.EnchantBlock();
				BlockOf(BlockIndex.Dirt, 0.1f);
				TapAndSettle();
				Assert.Equal(dirt + 6, GameData.activeBlockInventory[(int)BlockIndex.Dirt]);
				Assert.False(ResourceManager.BlockLevelManager.IsBlockEnchanted());

				// A Runic break with the doubler on adds 2 Runic and no Dirt.
				GameData.BlockDoublerLevel = 1;
				int runic = RunicDust.GetRunic();
				BlockOf(BlockIndex.Runic, 0.1f);
				TapAndSettle();
				Assert.Equal(runic + 2, RunicDust.GetRunic());
				Assert.Equal(dirt + 6, GameData.activeBlockInventory[(int)BlockIndex.Dirt]);
			}
			finally { PlayerController.EnchantSpell.SetLevel(enchantLevel); }
		}
	}

	[Fact]
	public void TheNextBlockIsTheOneWhoseRarityRangeHoldsTheRoll()
	{
		using (Start())
		{
			foreach (Block wanted in GameData.currentBiome.currentBlocks.ToList())
			{
				// The roll is set to the middle of the block's rarity range, for example (0.2 +
				// 0.5) / 2 = 0.35, so breaking block 0 must bring that block next.
				ResourceManager.rand = new FixedRoll((wanted.BlockRarity[0] + wanted.BlockRarity[1]) / 2);
				FreshBlock(0, 0.1f);
				TapAndSettle();
				Assert.Same(wanted, GameData.currentBiome.currentBlock);
			}
		}
	}

	[Fact]
	public void MenuButtonsOpenAndCloseTheirMenusAndTheBackKeyStepsBackToHome()
	{
		// The script waits, taps the block, then opens and closes the Inventory, Store and Social
		// menus, printing a screen after each step. It opens Unlock Desert Biome, and three escape
		// presses step back to Biome Selection, then the main screen, then out of the game.
		HostRun run = HostRun.Start(HostRun.NewDataDir(),
			"wait 3\ntap 360 600\nwait 1\n" +
			"tap 120 1200\nwait 1\nscreen\ntap 120 1200\nwait 1\nscreen\n" +
			"tap 360 1200\nwait 1\nscreen\ntap 360 150\nwait 1\nscreen\n" +
			"tap 673 152\nwait 1\nscreen\ntap 673 152\nwait 1\nscreen\n" +
			"tap 600 1200\nwait 1\ntap 509 581\nwait 1\nscreen\nkey escape\nwait 1\nscreen\nkey escape\nwait 1\nscreen\n" +
			"key escape\nwait 1\nquit\n");
		// Screens splits the output at blank lines, so each index is one `screen` command in
		// script order.
		string[] s = run.Screens;
		Assert.Contains("\"Inventory\"", s[0]);
		Assert.DoesNotContain("\"Inventory\"", s[1]);
		Assert.Contains("\"Tier 1 Cloth Chestpiece\"", s[2]);
		Assert.DoesNotContain("\"Buy Gear\"", s[3]);
		Assert.Contains("\"Social\"", s[4]);
		Assert.DoesNotContain("\"Social\"", s[5]);
		Assert.Contains("\"Unlock Desert Biome\"", s[6]);
		Assert.DoesNotContain("\"Unlock Desert Biome\"", s[7]);
		Assert.Contains("\"Biome Selection\"", s[7]);
		Assert.DoesNotContain("\"Biome Selection\"", s[8]);
		// The third escape, pressed on the main screen, must log exactly one moveTaskToBack line
		// on stderr.
		Assert.Single(run.Err.Split('\n'), l => l.Contains("moveTaskToBack"));
	}
}

/*
 * Drives the one shared game scene the way a player would, with taps, drags and waits of simulated
 * time through EngineHost, then checks ability states, levels, runic dust and the drawn labels and
 * buttons. Ready puts an ability into a known level and state before a test, and Dispose clears
 * popups and returns to the main screen after it, so the tests can run in any order on the same
 * scene. Coordinates are points on the 720x1280 layout. The last test instead starts two separate
 * runs through HostRun on one data directory, each with a scripted command list, to see what
 * survives a restart.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Issue 15 (abilities menu, HUD buttons, effects, cooldowns) and issue 5 (the ability classes).
public class AbilityTests : IDisposable
{
	// each test leaves the shared scene on its main screen
	public void Dispose()
	{
		Game.Start();
		// Repeats until no popup is active, with half a second between clears, so any stack of
		// popups a test left behind is gone before the default GUI is restored.
		while (ResourceManager.PopupViewController.PopupActive()) { ResourceManager.PopupViewController.ClearCurrentPopup(); EngineHost.Wait(0.5f); }
		ResourceManager.mainGUI.returnToDefaultGUI();
		EngineHost.Wait(0.5f);
	}

	// HUD button centres (Potion, Enchant, TNT, Drill) on the 720x1280 main screen
	static readonly float[] HudX = { 113, 277, 442, 606 };
	/// <summary>
	/// The row all four HUD buttons share; HudLabel checks only x against HudX, while the last
	/// check of the first test uses this y too.
	/// </summary>
	const float HudY = 1054;

	// the shared scene on its main screen, with the ability at the given level (0: locked) and not in use or cooling down
	static void Ready(Ability ability, int level = 1)
	{
		Game.Home();
		// Loops until the ability is neither in use nor cooling down; each pass zeroes the
		// duration, resets the cooldown and lets 1.1 s of play pass so the state can move on
		// before the level is changed.
		while (ability.CurrentAbilityState == Ability.AbilityState.InUse || ability.CurrentAbilityState == Ability.AbilityState.OnCoolDown)
		{
			ability.Duration = 0;
			ability.ResetCoolDown();
			EngineHost.Wait(1.1f);
		}
		ability.SetLevel(level);
		// Level 0 leaves the ability locked with a zero cooldown, and any other level unlocks it;
		// UpdateUnlocks then refreshes the ability GUI, and the half-second wait lets it draw
		// before the test reads EngineHost.Drawn.
		if (level == 0) ability.SetCoolDown(0); else ability.UnlockAbility();
		ability.ResetCoolDown();
		ResourceManager.AbilityGUIController.UpdateUnlocks();
		EngineHost.Wait(0.5f);
	}

	static void TapText(string text)
	{
		// Takes the last element drawn with this text, so when the text appears twice the latest
		// drawn wins; Last throws when nothing has this text, which fails the test at this point.
		Rect r = EngineHost.Drawn.Last(d => d.Text == text).Rect;
		EngineHost.Tap(r.center.x, r.center.y);
	}

	static void OpenAbilitiesMenu()
	{
		EngineHost.Tap(120, 1200); // Inventory
		EngineHost.Wait(0.5f);
		EngineHost.Tap(590, 330); // Abilities tab
		EngineHost.Wait(0.5f);
	}

	/// <summary>
	/// True when some label whose centre lies within 5 points horizontally of the index-th HUD
	/// button matches the regex; the label's height on screen is not checked.
	/// </summary>
	static bool HudLabel(int index, string pattern) =>
		EngineHost.Drawn.Any(d => d.Kind == "label" && Math.Abs(d.Rect.center.x - HudX[index]) < 5 && Regex.IsMatch(d.Text, pattern));

	[Fact]
	public void AnAbilityUnlockedByItsBiomeRunsForItsDurationCoolsDownAndIsReadyAgain()
	{
		Ability potion = PlayerController.Potion;
		Ready(potion, 0);
		// The Desert is locked again and Dirt is stocked, so that unlocking the Desert through its
		// popup is what unlocks the locked Potion.
		GameData.biomesUnlocked[(int)Struts.Biomes.Desert] = false;
		GameData.activeBlockInventory[(int)BlockIndex.Dirt] = 1000;
		EngineHost.Tap(600, 1200); // Biomes
		EngineHost.Wait(0.5f);
		EngineHost.Drag(360, 400, 360, 1100); // scrolled to the top
		EngineHost.Wait(0.5f);
		EngineHost.Tap(505, 450); // Desert
		EngineHost.Wait(1f);
		EngineHost.Tap(360, 676); // Unlock
		EngineHost.Wait(2f);
		Assert.True(potion.IsUnlocked());

		EngineHost.Tap(HudX[0], HudY);
		EngineHost.Wait(2f);
		Assert.Equal(Ability.AbilityState.InUse, potion.CurrentAbilityState);
		// The label counts down the use time: two seconds after the tap it reads 17 or 18, which
		// fits a 20 s run that is over by the next check, 22 s in.
		Assert.True(HudLabel(0, "^1[78]$"));
		EngineHost.Wait(20f);
		Assert.Equal(Ability.AbilityState.OnCoolDown, potion.CurrentAbilityState);
		// About 2 s of cooldown have passed by now, so a 3:00 cooldown reads between 2:55 and
		// 2:59; the following 180 s wait runs it out.
		Assert.True(HudLabel(0, "^2:5[5-9]$"));
		EngineHost.Wait(180f);
		Assert.Equal(Ability.AbilityState.Ready, potion.CurrentAbilityState);
		// A button covering the Potion's HUD point must be drawn again; the width bound keeps
		// wider elements that also cover the point out of the match.
		Assert.Contains(EngineHost.Drawn, d => d.Kind == "button" && d.Rect.Contains(new Vector2(HudX[0], HudY)) && d.Rect.width < 200);
	}

	[Fact]
	public void TheMenuShowsLockedRowsAndTheFirstPotionLevelIsFree()
	{
		// At level 1 the Potion's next upgrade is the free one, and the Drill at level 0 gives its
		// row the locked text.
		Ready(PlayerController.Potion);
		Ready(PlayerController.Drill, 0);
		int runic = RunicDust.GetRunic();
		OpenAbilitiesMenu();
		Assert.Contains(EngineHost.Drawn, d => d.Text == "Unlock the Nether biome\nto obtain the Drill");
		Assert.Contains(EngineHost.Drawn, d => d.Text == "FREE");

		// The Potion row's upgrade button: going from level 1 to 2 costs nothing, so the runic
		// balance is unchanged and the row then shows the next price, 50.
		EngineHost.Tap(587, 462);
		EngineHost.Wait(0.5f);
		Assert.Equal(2, PlayerController.Potion.Level);
		Assert.Equal(runic, RunicDust.GetRunic());
		Assert.Contains(EngineHost.Drawn, d => d.Text == "Level 2");
		Assert.Contains(EngineHost.Drawn, d => d.Text == "50");

		EngineHost.Tap(121, 462); // the icon
		EngineHost.Wait(1f);
		Assert.Contains(EngineHost.Drawn, d => d.Text == PlayerController.Potion.AbilityDescription);
	}

	[Fact]
	public void AnUpgradeSpendsRunicDustAndRaisesTheLevel()
	{
		Ready(PlayerController.EnchantSpell);
		// Adding 100 makes sure the 40 dust that Enchant level 2 costs can be paid, whatever the
		// balance was before.
		RunicDust.AwardRunic(100);
		int runic = RunicDust.GetRunic();
		OpenAbilitiesMenu();
		EngineHost.Tap(587, 637);
		EngineHost.Wait(1f);
		Assert.Contains(EngineHost.Drawn, d => d.Text == "Enchant Level 2");
		TapText("Yes");
		EngineHost.Wait(1f);
		Assert.Equal(2, PlayerController.EnchantSpell.Level);
		Assert.Equal(runic - 40, RunicDust.GetRunic());
		// At level 2 the enchant's block quantity is 3.
		Assert.Equal(3, ((EnchantSpell)PlayerController.EnchantSpell).CurrentBlockLevelEnchantQuantity);
	}

	[Fact]
	public void AnUpgradeWithoutEnoughRunicDustIsRefusedAndOffersTheStore()
	{
		Ready(PlayerController.EnchantSpell);
		// With the whole balance spent, attemptAbilityUpgrade must refuse and leave the level at
		// 1; the menu tap afterwards must lead to the same refusal as a popup.
		RunicDust.SpendRunic(RunicDust.GetRunic(), Struts.ItemType.None);
		Assert.False(PlayerController.attemptAbilityUpgrade(PlayerController.EnchantSpell));

		OpenAbilitiesMenu();
		EngineHost.Tap(587, 637);
		EngineHost.Wait(1f);
		Assert.Contains(EngineHost.Drawn, d => d.Text == "Not Enough Runic");
		TapText("Open Store");
		EngineHost.Wait(1f);
		Assert.Equal(1, PlayerController.EnchantSpell.Level);
		Assert.Contains(EngineHost.Drawn, d => d.Text == "Buy Runic");
	}

	[Fact]
	public void ThePotionRaisesTheCritChanceWhileItLasts()
	{
		// At level 3 the Potion adds 0.30 to the crit chance while it is in use.
		// UpdateCurrentStats makes the baseline current first, the comparisons hold to 5 decimal
		// places, and after 20 more seconds the effect has ended.
		Ready(PlayerController.Potion, 3);
		Damage.UpdateCurrentStats();
		double before = Damage.currentCritChance;
		EngineHost.Tap(HudX[0], HudY);
		EngineHost.Wait(1f);
		Assert.Equal(before + 0.30, Damage.currentCritChance, 5);
		EngineHost.Wait(20f);
		Assert.Equal(before, Damage.currentCritChance, 5);
	}

	[Fact]
	public void TheEnchantMultipliesTheDropsOfTheCurrentBlock()
	{
		Ready(PlayerController.EnchantSpell, 2);
		Block current = GameData.currentBiome.currentBlock;
		current.BlockCurrentHealth = current.BlockMaxHealth; // idle hits (3% at most each) break no enchanted block before the test does
		EngineHost.Tap(HudX[1], HudY);
		EngineHost.Wait(2f);
		Assert.True(ResourceManager.BlockLevelManager.IsBlockEnchanted());

		// The real block type decides where the drop lands: runic dust for a Runic block, the
		// inventory slot otherwise.
		BlockIndex block = Block.CurrentBlockToRealBlock(GameData.currentBiome.currentBlock.BlockType);
		int before = block == BlockIndex.Runic ? RunicDust.GetRunic() : GameData.activeBlockInventory[(int)block];
		ResourceManager.BlockLevelManager.blockLevelHit(-1, true);
		EngineHost.Wait(1f);
		int after = block == BlockIndex.Runic ? RunicDust.GetRunic() : GameData.activeBlockInventory[(int)block];
		// With the enchant at level 2, one forced break yields 3 plus the block doubler level (5
		// with a doubler at 2), and the break uses the enchant up.
		Assert.Equal(3 + GameData.BlockDoublerLevel, after - before);
		Assert.False(ResourceManager.BlockLevelManager.IsBlockEnchanted());
	}

	[Fact]
	public void TheTNTBlastsItsBlocks()
	{
		Ready(PlayerController.TNT, 2);
		int broken = 0;
		Action count = () => broken++;
		EngineHost.Wait(1f);
		// BlockChange is counted only for the 1.5 s after the TNT tap, and the handler is removed
		// before the assert so it does not stay on the shared scene.
		ResourceManager.BlockLevelManager.BlockChange += count;
		EngineHost.Tap(HudX[2], HudY);
		EngineHost.Wait(1.5f);
		ResourceManager.BlockLevelManager.BlockChange -= count;
		Assert.True(broken >= 4, "blocks broken: " + broken);
	}

	[Fact]
	public void TheDrillHitsWithTheBestPickaxesDamageUntilItRunsOut()
	{
		Ready(PlayerController.Drill);
		float health = GameData.currentBiome.getCurrentBlockHealth();
		int broken = 0;
		Action count = () => broken++;
		ResourceManager.BlockLevelManager.BlockChange += count;
		EngineHost.Tap(HudX[3], HudY);
		EngineHost.Wait(0.2f);
		// The Drill's damage is read 0.2 s after the tap, while its spawned clone with a
		// DrillScript is still present.
		Assert.Equal(PickaxeController.GetMaxDamage(), PlayerController.Drill.DamageAbility);
		Assert.NotNull(GameObject.Find("Drill(Clone)").GetComponent<DrillScript>());
		EngineHost.Wait(11f);
		ResourceManager.BlockLevelManager.BlockChange -= count;
		// A break brings a new block whose health need not be below the starting value, so either
		// a counted break or lower health passes. After 11 s the Drill is cooling down and its
		// clone is gone.
		Assert.True(broken > 0 || GameData.currentBiome.getCurrentBlockHealth() < health);
		Assert.Equal(Ability.AbilityState.OnCoolDown, PlayerController.Drill.CurrentAbilityState);
		Assert.Null(GameObject.Find("Drill(Clone)"));
	}

	[Fact]
	public void CooldownsCarryOverTimeAwayAndARestart()
	{
		// Both runs use this directory, so the second run loads what the first one saved.
		string data = HostRun.NewDataDir();
		// debug menu: Ability Menu, Unlock Potion, Back, Hide Test; then the Potion on the HUD
		HostRun first = HostRun.Start(data, "wait 3\ntap 600 1200\nwait 1\ntap 100 370\nwait 0.5\ntap 100 260\nwait 0.5\ntap 300 950\nwait 0.5\ntap 300 950\nwait 1\n" +
			"tap 113 1054\nwait 25\nscreen\npause\nwait 100\nresume\nwait 1\nscreen\npause\nwait 30\nquit\n", "--debug");
		// 25 s after the Potion tap, 20 s of use and 5 s of the 3:00 cooldown have passed, which
		// leaves 2:55. A 100 s pause and 1 s of play then take it to 74 s, shown as 1:14.
		Assert.Contains("label \"2:55\"", first.Screens[0]);
		Assert.Contains("label \"1:14\"", first.Screens[1]);
		// a quit from the background: the pause save stands, and the 30 s away count
		HostRun second = HostRun.Start(data, "wait 1\nscreen\nquit\n");
		// The second run starts from the save made at the pause, 74 s, less the 30 s spent away,
		// which gives 44 or a few seconds fewer for start-up.
		Assert.Matches("label \"4[0-4]\"", second.Out);
	}
}

using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Issue 20: the debug menu (GUITest, added by the host's --debug) and the FPS text of HUDFPS.
public class DebugMenuTests
{
	// With the debug menu on top, the first-launch tutorial is dismissed by a tap beside the menu.
	const string Start = "wait 3\ntap 650 1050\nwait 1\n";

	// A tap on debug button i (three columns of six, then Back / Hide Test below), then a wait.
	static string B(int i, double wait = 0.5) =>
		(i == 18 ? "tap 360 954\n" : $"tap {100 + i / 6 * 199} {263 + i % 6 * 115}\n") + "wait " + wait.ToString(CultureInfo.InvariantCulture) + "\n";

	/// <summary>
	/// The host runs with --debug, which adds the menu. The commands end with quit so the host
	/// exits.
	/// </summary>
	static string[] Run(string data, string commands, out HostRun run)
	{
		run = HostRun.Start(data, Start + commands + "quit\n", "--debug");
		return run.Screens;
	}

	static string[] Run(string commands) => Run(HostRun.NewDataDir(), commands, out _);

	static EncryptPrefs Save(string data) =>
		EncryptPrefs.LoadSingleFileFromDisk(new DirectoryInfo(data).GetFiles("pc*").OrderByDescending(f => f.LastWriteTimeUtc).First().FullName);

	/// <summary>
	/// Each run gets a fresh data dir and is read back from its newest save.
	/// </summary>
	static EncryptPrefs RunAndSave(string commands)
	{
		string data = HostRun.NewDataDir();
		Run(data, commands, out _);
		return Save(data);
	}

	static double Number(string screen, string unit) =>
		double.Parse(Regex.Match(screen, "label \"([0-9,]+) " + unit + "\"").Groups[1].Value.Replace(",", ""), CultureInfo.InvariantCulture);

	[Fact]
	public void TheDebugMenuShowsOnTheMainScreenAndEachMenuOpens()
	{
		var menus = new (int button, string first)[] { (1, "Unlock Potion"), (2, "10K+"), (3, "Unlock All"), (4, "Rate Test"), (5, "Enable Tutorials"),
			(7, "Small Chest"), (11, "Unlock All Biomes"), (12, "PLevel:0"), (13, "Biome Summon") };
		// After each menu's screen, Back returns to the main menu. So screens[i + 1] belongs to
		// menus[i], and the first and last screens show the main menu.
		string[] screens = Run("screen\n" + string.Concat(menus.Select(m => B(m.button) + "screen\n" + B(18))) + "screen\n");
		foreach (string s in new[] { screens[0], screens.Last() })
			Assert.True(new[] { "RandData", "Ability Menu", "ResetGame", "BreakCycle", "Mob Menu", "Screenshot", "Hide Test" }.All(t => s.Contains("\"" + t + "\"")));
		for (int i = 0; i < menus.Length; i++)
		{
			Assert.Contains("\"" + menus[i].first + "\"", screens[i + 1]);
			Assert.Contains("\"Back\"", screens[i + 1]);
		}
	}

	[Fact]
	public void ThePicksButtonsAddHalveAndZeroThePicks()
	{
		// Button 2 opens the picks menu. Each of its six buttons is followed by a screen.
		string[] s = Run(B(2) + string.Concat(Enumerable.Range(0, 6).Select(i => B(i) + "screen\n")));
		double[] p = s.Select(x => Number(x, "picks")).ToArray();
		Assert.InRange(p[0], 10000, 100000);                 // 10K+
		Assert.InRange(p[1] - p[0], 1000000, 100000000);     // 1M+
		Assert.InRange(p[2], p[1] * 1.5 - 2, p[1] * 1.5 + 2); // +50%
		Assert.InRange(p[3], p[2] / 2 - 2, p[2] / 2 + 2);     // -50%
		Assert.Equal(0, p[4]);                                // Zero
		Assert.True(p[5] > 0);                                // TruePick
	}

	[Fact]
	public void AllGearGivesPPSAndOneDayOfPPSAndTheIdleRewardArePaidInPicks()
	{
		string data = HostRun.NewDataDir();
		// AllGear, 1dayPPS, then IdlePicks (and the menu hidden): its picks button flies in and, tapped, pays four hours at 80%
		string[] s = Run(data, B(2) + B(7) + "screen\n" + B(8) + "screen\n" + B(6) + B(18) + B(18, 3) + "tap 86 277\nwait 7\nscreen\n", out _);
		double pps = Save(data).picksPS;
		Assert.True(pps > 0);
		// The PPS shown must match the saved value to the unit.
		Assert.Equal(pps, Number(s[0], "pps"), 0);
		// A day is 86400 s. The upper bound allows a couple of seconds of PPS earned meanwhile.
		Assert.InRange(Number(s[1], "picks") - Number(s[0], "picks"), pps * 86400, pps * 86402);
		// Four hours at 80% is 14400 × 0.8 = 11520 s of PPS. The upper bound allows some seconds
		// earned during the waits.
		Assert.InRange(Number(s[2], "picks") - Number(s[1], "picks"), pps * 11520, pps * 11535);
	}

	[Fact]
	public void TheAbilityButtonsUnlockUpgradeAndReset()
	{
		// Unlock all four, Potion up twice and Enchant once, then use the Potion (its button above the bottom bar)
		EncryptPrefs used = RunAndSave(B(1) + B(0) + B(1) + B(1) + B(2) + B(3) + B(4) + B(6) + "tap 113 1054\nwait 1\n");
		// The Potion is 3 because it is unlocked and then raised twice.
		Assert.Equal(new[] { 3, 2, 1, 1 }, new[] { used.potionLevel, used.enchantLevel, used.tntLevel, used.drillLevel });
		Assert.True(used.potionCoolDown > 0);
		EncryptPrefs reset = RunAndSave(B(1) + B(0) + "tap 113 1054\nwait 1\n" + B(9) + B(8));
		Assert.Equal(0, reset.potionCoolDown);
		Assert.Equal(new[] { 0, 0, 0, 0 }, new[] { reset.potionLevel, reset.enchantLevel, reset.tntLevel, reset.drillLevel });
	}

	[Fact]
	public void ThePickaxeButtonsUnlockResetAndAwardTheBlockDoubler()
	{
		Assert.All(RunAndSave(B(3) + B(0)).pickAxesUnlocked, Assert.True);
		EncryptPrefs save = RunAndSave(B(3) + B(0) + B(1) + B(2) + B(4));
		Assert.True(save.pickAxesUnlocked[0]);
		Assert.Equal(2, save.pickAxesUnlocked.Count(u => u)); // Wood and one random unlock
		Assert.Equal(1, save.BlockDoublerLevel);
	}

	[Fact]
	public void PrestigeRaisesTheLevelAndThenARandomPickaxeCanLevelUp()
	{
		string data = HostRun.NewDataDir();
		string[] s = Run(data, B(12) + B(0, 2) + "screen\n" + B(18) + B(3) + B(0) + B(3), out _);
		Assert.Contains("\"PLevel:1\"", s[0]);
		EncryptPrefs save = Save(data);
		Assert.Equal(1, save.prestigeLevel);
		// Exactly one pickaxe levels up to 2.
		Assert.Equal(1, save.pickaxeLevels.Count(l => l == 2));
	}

	[Fact]
	public void TheBiomeButtonsUnlockBiomesWithTheirAbilities()
	{
		EncryptPrefs two = RunAndSave(B(11) + B(2) + B(8)); // Tundra and Moon
		// Buttons 2 and 8 set those two biomes. Index 0, the Plain, is unlocked from the start.
		Assert.Equal(new[] { true, false, true, false, false, false, false, false, true }, two.biomesUnlocked);
		Assert.Equal(new[] { 0, 1, 0, 0 }, new[] { two.potionLevel, two.enchantLevel, two.tntLevel, two.drillLevel });
		EncryptPrefs all = RunAndSave(B(11) + B(0));
		Assert.All(all.biomesUnlocked, Assert.True);
		Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { all.potionLevel, all.enchantLevel, all.tntLevel, all.drillLevel });
	}

	[Fact]
	public void TheChestButtonsBringASmallOrALargeChestAndAHundredInTurn()
	{
		Run(HostRun.NewDataDir(), B(7) + B(0, 3) + "screen\ntap 360 600\nwait 8\nscreen\ntap 364 875\nwait 5\n" + B(1, 3) + "tap 360 600\nwait 8\n", out HostRun run);
		Assert.Contains("\"Touch the Chest to Open\"", run.Screens[0]);
		Assert.Contains("\"Chest Treasures!\"", run.Screens[1]);
		// The chest events are read from the host's stderr.
		Assert.Contains("chest_opened", run.Err);
		Assert.Contains("fb_content_id=smallgift", run.Err);
		Assert.Contains("fb_content_id=big", run.Err);
		Run(HostRun.NewDataDir(), B(7) + B(2, 40), out HostRun hundred);
		// Button 2 runs for forty seconds, so at least two small chests must have opened.
		Assert.True(Regex.Matches(hundred.Err, "chest_opened .*smallgift").Count >= 2);
	}

	[Fact]
	public void ThePopupButtonsShowTheirPopups()
	{
		string[] all = Run(B(4) + B(1, 1) + "screen\ntap 360 931\nwait 1.5\nscreen\n");
		Assert.Contains("You have earned\\nan achievement!", all[0]);
		Assert.Contains("\"Free Stuff!\"", all[1]);
		string data = HostRun.NewDataDir();
		string[] s = Run(data, B(4) + B(3, 1) + "screen\ntap 223 727\nwait 1\n" + B(2, 1) + "screen\nwait 1.5\nscreen\ntap 360 835\nwait 1\n" + B(0), out _);
		Assert.Contains("\"More Chests!\"", s[0]);
		Assert.DoesNotContain("Time Traveler", s[1]);
		Assert.Contains("\"Time Traveler\"", s[2]);
		EncryptPrefs save = Save(data); // Rate Test makes the rating popup due again
		Assert.Equal(Struts.RatePopUp.NotNow, save.ratePopupStatus);
		Assert.Equal(0, save.lastRatePopUpDayOfTheYear);
		Assert.True(save.biomesUnlocked[1]);
	}

	[Fact]
	public void TheTutorialButtonsTurnTheTutorialsOffAndOnAndLayCrumbs()
	{
		EncryptPrefs off = RunAndSave(B(5) + B(1));
		Assert.All(off.tutorialStates, Assert.False);
		Assert.True(off.achievementPopup);
		string data = HostRun.NewDataDir();
		string[] s = Run(data, B(5) + B(1) + B(0) + B(2) + "screen\n", out _);
		// All states but the first must be back on.
		Assert.All(Save(data).tutorialStates.Skip(1), Assert.True);
		Assert.Contains("button \"\" (56,1136 128x128)", s[0]); // a crumb on the Inventory button
	}

	[Theory]
	[InlineData(0)] // Biome Summon (the Plain: a Creep)
	[InlineData(1)] // Creep
	[InlineData(2)] // Tumbleweed
	[InlineData(3)] // Starfish
	[InlineData(4)] // Guardian
	[InlineData(5)] // Asteroid
	public void EachMobButtonSummonsItsMobAndHidesTheMenu(int mob)
	{
		string s = Run(B(13) + B(mob, 1) + "screen\n")[0];
		Assert.DoesNotContain("\"Back\"", s);
		// Counts only lines that start with button in the screen dump.
		Assert.Equal(6, Regex.Matches(s, "^button", RegexOptions.Multiline).Count); // the main screen's five and the mob
	}

	[Fact]
	public void ResetGameDeletesTheSavesAndStartsOver()
	{
		string data = HostRun.NewDataDir();
		// The 32 s wait lets an autosave write a file, so the reset must delete it. Afterwards
		// only the new save remains.
		string[] s = Run(data, B(2) + B(1) + B(18) + "wait 32\n" + B(6, 1) + "screen\n", out _); // after an autosave
		Assert.Contains("\"0 picks\"", s[0]);
		Assert.Single(Directory.GetFiles(data, "pc*.xml"));
		Assert.Equal(0, Save(data).totalPicks);
	}

	[Fact]
	public void BreakCycleBreaksABlockEveryTenthOfASecondUntilTappedAgain()
	{
		EncryptPrefs save = RunAndSave(B(8, 2) + B(8) + "wait 3\n");
		// Two seconds at one block per tenth gives about 20. The range allows timing slack, and
		// the 3 s wait checks that the second tap stopped it.
		Assert.InRange(save.totalBlocksBroken, 18, 24);
	}

	[Fact]
	public void ScreenshotIsTakenWithTheMenuHiddenAndTheMenuComesBack()
	{
		string[] s = Run(HostRun.NewDataDir(), B(14, 1) + "screen\n", out HostRun run);
		Assert.Contains("[Application] CaptureScreenshot Screenshot", run.Err);
		Assert.Contains("\"Screenshot\"", s[0]);
	}

	[Fact]
	public void HideTestHidesTheMenuAndOnlyAThreeFingerTapBringsItBack()
	{
		// The last argument of tap is the finger count.
		string[] s = Run(B(18) + "screen\ntap 650 1050\nwait 0.5\nscreen\ntap 650 1050 3\nwait 0.5\nscreen\n");
		Assert.DoesNotContain("RandData", s[0]);
		Assert.DoesNotContain("FPS", s[0]);
		Assert.DoesNotContain("RandData", s[1]);
		Assert.Contains("\"RandData\"", s[2]);
		Assert.Contains("\"Tap with three fingers to bring back Test Menu\"", s[2]);
	}

	[Fact]
	public void RandDataFillsTheInventoryAndTestFuncShowsItsPopup()
	{
		string data = HostRun.NewDataDir();
		string[] s = Run(data, B(0, 1) + B(10, 1) + "screen\n", out _);
		Assert.Contains("\"Small Chest Scaling\"", s[0]);
		EncryptPrefs save = Save(data);
		Assert.InRange(save.currentPicks, 100, 123456780);
		Assert.True(save.totalBlocks > 0 && save.runicDust > 0);
		Assert.All(save.tutorialStates, Assert.False);
	}

	[Fact]
	public void TheFpsTextShowsTheFrameRateHUDFPSMeasures()
	{
		// one frame is 1/30 s of game time
		Assert.Contains("label \"30.00 FPS\" (648,192 72x36)", Run("screen\n")[0]);
	}
}

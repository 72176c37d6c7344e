/*
 * Tests saving, loading and time away in two ways. Some tests act on the shared in-process scene
 * and read GameData directly. Others start a fresh host on a new data directory with a command
 * script and then read the newest pc* save file through EncryptPrefs. Pausing makes the game write
 * a save, which tests use both to produce files and to take a snapshot before changing state. Away
 * pauses across a stretch of game time to simulate the player leaving. NewestSave relies on save
 * names sorting in ordinal order as they are written, which
 * TheGameSavesEvery31SecondsAndWhenPaused checks.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

// Issues 10 and 4: saving, loading, resuming, time away, older saves and the save file (EncryptPrefs).
public class SaveTests
{
	// the debug menu (GUITest) and the settings screen, as `screen` shows them
	const string DismissTutorial = "tap 650 700\n", Back = "tap 360 953\nwait 0.5\n";

	/// <summary>
	/// Picks the most recently written pc* file. First throws when the directory holds no save at
	/// all.
	/// </summary>
	static EncryptPrefs LastSave(string dir) =>
		EncryptPrefs.LoadSingleFileFromDisk(new DirectoryInfo(dir).GetFiles("pc*").OrderByDescending(f => f.LastWriteTimeUtc).First().FullName);

	/// <summary>
	/// Takes the first line of a screen dump whose quoted text ends in " picks". Comparing these
	/// lines compares the shown pick counts.
	/// </summary>
	static string PicksLabel(string screen) => screen.Split('\n').First(l => l.Contains(" picks\""));

	static string[] SaveFiles() => Directory.GetFiles(GameData.StoragePath, "pc*");

	/// <summary>
	/// Ordinal comparison keeps the order of the names themselves, so the culture cannot change
	/// which save counts as newest.
	/// </summary>
	static string NewestSave() => SaveFiles().Select(Path.GetFileName).Max(StringComparer.Ordinal);

	// The main screen with no popup up and no carrot (no idle gain), in the scene this process shares.
	static void Home()
	{
		Game.Home();
		GameData.biomeItems[(int)Struts.BiomeItem.CarrotOnStick] = 0;
		GameData.earnIdlePicks(0); // no reward left uncollected
	}

	static void ClearPopups()
	{
		// Up to 40 popups are cleared, half a second apart, before the main GUI is restored.
		for (int i = 0; i < 40 && ResourceManager.PopupViewController.PopupActive(); i++)
		{
			ResourceManager.PopupViewController.ClearCurrentPopup();
			EngineHost.Wait(0.5f);
		}
		ResourceManager.mainGUI.returnToDefaultGUI();
	}

	static void Away(float seconds)
	{
		// The wait happens while paused, so on resume the game sees `seconds` of time away.
		EngineHost.Pause(true);
		EngineHost.Wait(seconds);
		EngineHost.Pause(false);
	}

	[Fact]
	public void ProgressSurvivesARestart()
	{
		string data = HostRun.NewDataDir();
		// The --debug flag opens the debug menu. Each block of taps opens one menu, applies its
		// option and goes Back. Escape then leaves the game before the final screen dump.
		HostRun first = HostRun.Start(data, "wait 3\n" + DismissTutorial + "wait 1\n" +
			"tap 497 262\nwait 0.5\ntap 100 262\nwait 2\n" + Back +             // Prestige Menu: prestige
			"tap 100 262\nwait 0.5\n" +                                          // RandData: picks, blocks, runic
			"tap 299 838\nwait 0.5\ntap 100 262\nwait 1\n" + Back +             // Biome Menu: unlock all
			"tap 100 493\nwait 0.5\ntap 299 377\nwait 0.5\n" + Back +           // Picks Menu: all gear
			"tap 100 608\nwait 0.5\ntap 100 262\nwait 0.5\n" + Back +           // Pickaxe Menu: unlock all
			"tap 100 377\nwait 0.5\ntap 100 377\nwait 0.5\n" + Back +           // Ability Menu: upgrade the potion
			"tap 360 909\nwait 0.5\n" +                                          // hide the menu
			"tap 673 152\nwait 1\ntap 563 307\nwait 1\ntap 604 430\nwait 0.5\ntap 440 873\nwait 0.5\n" + // settings: audio off, graphics L
			"key escape\nwait 1\nscreen\nquit\n", "--debug");
		// The first run's last save must already hold every change made through the menus.
		EncryptPrefs before = LastSave(data);
		Assert.Equal(1, before.prestigeLevel);
		Assert.All(before.biomesUnlocked, Assert.True);
		Assert.All(before.pickAxesUnlocked, Assert.True);
		// "Graphics L" is stored as gfxQualitySetting 0.
		Assert.True(before.potionLevel >= 2 && before.runicDust > 0 && !before.audioEnabled && before.gfxQualitySetting == 0);

		// The second run starts on the same data directory, so it loads the first run's save.
		HostRun second = HostRun.Start(data, "wait 1\nscreen\nquit\n");
		EncryptPrefs after = LastSave(data);
		Assert.Equal(first.Screens.Last().Split('\n')[1], second.Screens.Last().Split('\n')[1]); // the pps label
		// totalPicks may only grow, since time passes between the two runs.
		Assert.True(after.totalPicks >= before.totalPicks);
		Assert.Equal(before.biomesUnlocked, after.biomesUnlocked);
		Assert.Equal(before.pickAxesUnlocked, after.pickAxesUnlocked);
		Assert.Equal(before.pickaxeLevels, after.pickaxeLevels);
		Assert.Equal(before.ppsEquipmentLevels, after.ppsEquipmentLevels);
		Assert.Equal(before.totalBlockInventory, after.totalBlockInventory);
		Assert.Equal(new[] { before.prestigeLevel, before.runicDust, before.potionLevel, before.enchantLevel, before.tntLevel, before.drillLevel, before.gfxQualitySetting, before.timeTravelCount },
			new[] { after.prestigeLevel, after.runicDust, after.potionLevel, after.enchantLevel, after.tntLevel, after.drillLevel, after.gfxQualitySetting, after.timeTravelCount });
		Assert.False(after.audioEnabled);
	}

	[Fact]
	public void SaveAndLoadKeepPicksBlocksPickaxesBiomesAbilitiesAndRunic()
	{
		Home();
		// Picks are earned before the pause, so the save taken at the pause includes them.
		GameData.earnPicks(4321);
		double picks = GameData.totalPicks;
		GameData.activeBlockInventory[(int)BlockIndex.Wood] = GameData.totalBlockInventory[(int)BlockIndex.Wood] = 77;
		GameData.pickaxesUnlocked[(int)Pickaxe.Iron] = true;
		GameData.pickaxeLevels[(int)Pickaxe.Iron] = 3;
		GameData.biomesUnlocked[(int)Struts.Biomes.Desert] = true;
		PlayerController.Potion.SetLevel(2);
		RunicDust.AwardRunic(5);
		int runic = RunicDust.GetRunic();

		// Each value is changed after the pause-save and then reloaded from disk. The asserts then
		// show that the save, not the live state, supplied each value.
		EngineHost.Pause(true); // the game saves
		GameData.earnPicks(1000);
		GameData.activeBlockInventory[(int)BlockIndex.Wood] = GameData.totalBlockInventory[(int)BlockIndex.Wood] = 0;
		GameData.pickaxesUnlocked[(int)Pickaxe.Iron] = false;
		GameData.pickaxeLevels[(int)Pickaxe.Iron] = 0;
		GameData.biomesUnlocked[(int)Struts.Biomes.Desert] = false;
		PlayerController.Potion.SetLevel(1);
		// Spends the whole balance, so the restored runic count can only come from the save.
		RunicDust.SpendRunic(runic, Struts.ItemType.None);
		GameData.LoadData(EncryptPrefs.LoadFromDisk(out _)); // what GameLogic.Load does
		// The game stays paused during the load and a one-second wait, then resumes.
		EngineHost.Wait(1);
		EngineHost.Pause(false);

		Assert.Equal(picks, GameData.totalPicks);
		Assert.Equal(77, GameData.activeBlockInventory[(int)BlockIndex.Wood]);
		Assert.True(GameData.pickaxesUnlocked[(int)Pickaxe.Iron]);
		Assert.Equal(3, GameData.pickaxeLevels[(int)Pickaxe.Iron]);
		Assert.True(GameData.biomesUnlocked[(int)Struts.Biomes.Desert]);
		Assert.Equal(2, PlayerController.Potion.Level);
		Assert.Equal(runic, RunicDust.GetRunic());
	}

	[Fact]
	public void TheGameSavesEvery31SecondsAndWhenPaused()
	{
		Home();
		string newest = NewestSave();
		// Thirty-one seconds must produce at least one timed save with a greater name.
		EngineHost.Wait(31f);
		Assert.True(string.CompareOrdinal(NewestSave(), newest) > 0);
		newest = NewestSave();
		// A pause must write a save at once, with no wait.
		EngineHost.Pause(true);
		Assert.True(string.CompareOrdinal(NewestSave(), newest) > 0);
		EngineHost.Wait(1f);
		EngineHost.Pause(false);
	}

	[Fact]
	public void TheSaveFolderKeepsTheNewestFive()
	{
		Home();
		// Ten one-second absences each pause once, so at least ten saves pile up.
		for (int i = 0; i < 10; i++) Away(1f);
		Assert.True(SaveFiles().Length >= 10);
		string newest = NewestSave();
		// the next timed save purges the older files on a background thread
		for (int i = 0; i < 40 && SaveFiles().Length > 5; i++)
		{
			EngineHost.Wait(1f);
			Thread.Sleep(25);
		}
		Assert.Equal(5, SaveFiles().Length);
		// The purge keeps exactly five files, and the newest save is among them.
		Assert.Contains(newest, SaveFiles().Select(Path.GetFileName));
	}

	[Fact]
	public void AnEditedSaveIsRefusedByTheHashCheckAndTheOtherSaveIsLoaded()
	{
		string data = HostRun.NewDataDir();
		// Taps at (360,600) earn picks. The first dump comes before the pause-save. After more
		// taps and a second dump, the quit writes another save.
		HostRun first = HostRun.Start(data, "wait 3\ntap 360 600\nwait 1\ntap 360 600\nwait 0.5\nscreen\npause\nwait 1\nresume\n" +
			"tap 360 600\nwait 0.5\ntap 360 600\nwait 0.5\nscreen\nquit\n");
		string paused = PicksLabel(first.Screens[0]);
		Assert.NotEqual(paused, PicksLabel(first.Screens[1]));
		FileInfo last = new DirectoryInfo(data).GetFiles("pc*").OrderByDescending(f => f.LastWriteTimeUtc).First();
		string text = File.ReadAllText(last.FullName);
		// Replaces everything from "<currentPicks>" up to its closing tag with
		// "<currentPicks>999999", keeping the tag closed but no longer matching the hash.
		File.WriteAllText(last.FullName, text.Replace(text.Substring(text.IndexOf("<currentPicks>"), text.IndexOf("</currentPicks>") - text.IndexOf("<currentPicks>")), "<currentPicks>999999"));

		// LoadSingleFileFromDisk returns null for the edited file.
		Assert.Null(EncryptPrefs.LoadSingleFileFromDisk(last.FullName));
		HostRun second = HostRun.Start(data, "wait 1\nscreen\nquit\n");
		// The second run falls back to the pause-save, so it shows the picks from before the
		// pause.
		Assert.Equal(paused, PicksLabel(second.Screens[0]));
		Assert.Contains("hash check failed", second.Err);
	}

	[Fact]
	public void AFurtherProgressedLocalSaveIsOfferedAndYesLoadsIt()
	{
		string data = HostRun.NewDataDir();
		HostRun first = HostRun.Start(data, "wait 3\ntap 360 600\nwait 1\npause\nwait 1\nresume\n" +
			"tap 360 600\nwait 0.5\ntap 360 600\nwait 0.5\ntap 360 600\nwait 0.5\nscreen\nquit\n");
		// the further save (quit) becomes the older file: the game loads the one made at the pause
		FileInfo[] saves = new DirectoryInfo(data).GetFiles("pc*").OrderBy(f => f.LastWriteTimeUtc).ToArray();
		Assert.Equal(2, saves.Length);
		// The quit save is dated an hour before the pause-save, so the pause-save becomes the one
		// loaded, while the quit save holds more progress.
		File.SetLastWriteTimeUtc(saves[1].FullName, saves[0].LastWriteTimeUtc.AddHours(-1));

		// The tap at (226,637) is the center of the Yes label: 112 + 228/2 = 226 and 608 + 58/2 =
		// 637.
		HostRun second = HostRun.Start(data, "wait 4\nscreen\ntap 226 637\nwait 2\nscreen\nquit\n");
		Assert.Contains("label \"Save Recovery\"", second.Screens[0]);
		Assert.Contains("label \"Yes\" (112,608 228x58)", second.Screens[0]);
		// Before Yes, the picks shown are the pause-save's. After Yes, they equal the first run's
		// final count.
		Assert.NotEqual(PicksLabel(first.Screens[0]), PicksLabel(second.Screens[0]));
		Assert.Equal(PicksLabel(first.Screens[0]), PicksLabel(second.Screens[1]));
	}

	[Fact]
	public void TimeAwayOfHalfAnHourIsCountedUpAndCollectedWithATap()
	{
		Home();
		// The carrot and at least one level of Boots give a positive pps, so time away earns
		// picks.
		GameData.biomeItems[(int)Struts.BiomeItem.CarrotOnStick] = 1;
		GameData.ppsEquipmentLevels[(int)Struts.PPSEquipment.Boots] = Math.Max(1, GameData.ppsEquipmentLevels[(int)Struts.PPSEquipment.Boots]);
		GameData.updatePPS();

		Away(3600f);
		// An absence this long leaves the reward pending instead of adding it.
		double reward = GameData.pendingPicks;
		Assert.True(reward > 0);
		ClearPopups(); // those a long time away brings (rating, ...)
		EngineHost.Wait(3f); // the button drops in
		// The picks button's rect is (14,205) with size 144x144. Its center, 14 + 72 = 86 and 205
		// + 72 = 277, is where the next tap lands.
		Assert.Contains(EngineHost.Drawn, d => d.Kind == "button" && d.ToString().EndsWith("(14,205 144x144)")); // the picks button
		double before = GameData.currentPicks;
		EngineHost.Tap(86, 277);
		EngineHost.Wait(1f);
		// A "+" label drawn above y 300 shows the reward counting up.
		Assert.Contains(EngineHost.Drawn, d => d.Text.StartsWith("+") && d.Rect.y < 300);
		EngineHost.Wait(8f); // counted up, added, gone
		// At least the pending reward is added, and nothing stays pending afterwards.
		Assert.True(GameData.currentPicks >= before + reward);
		Assert.Equal(0, GameData.pendingPicks);
		Assert.Null(GameObject.Find("rewardGUI"));
	}

	[Fact]
	public void ARewardLeftWaitingIsOfferedAtTheNextStartAndCollected()
	{
		string data = HostRun.NewDataDir();
		// debug menu: RandData, all gear; Buy Gear: the Carrot on a Stick; an hour away, back, and a quit with the reward still waiting
		HostRun.Start(data, "wait 3\n" + DismissTutorial + "wait 1\ntap 100 262\nwait 0.5\ntap 100 493\nwait 0.5\ntap 299 377\nwait 0.5\n" + Back +
			"tap 360 909\nwait 0.5\ntap 360 1200\nwait 1\ntap 130 300\nwait 1\ntap 590 440\nwait 1\nkey escape\nwait 1\npause\nwait 3600\nresume\nwait 3\nquit\n", "--debug");
		EncryptPrefs before = LastSave(data);
		Assert.True(before.pendingPicks > 0);

		// The second run taps the same picks button center, (86,277), and gives the count-up ten
		// seconds.
		HostRun second = HostRun.Start(data, "wait 3\ntap 86 277\nwait 10\nquit\n");
		Assert.DoesNotContain("Exception", second.Err);
		EncryptPrefs after = LastSave(data);
		Assert.Equal(0, after.pendingPicks);
		// The saved picks must grow by at least the reward that was left waiting.
		Assert.True(after.currentPicks >= before.currentPicks + before.pendingPicks);
	}

	[Fact]
	public void ShortTimeAwayIsAddedAtOnceAndOnlyWithTheCarrot()
	{
		Home();
		GameData.ppsEquipmentLevels[(int)Struts.PPSEquipment.Boots] = Math.Max(1, GameData.ppsEquipmentLevels[(int)Struts.PPSEquipment.Boots]);
		GameData.updatePPS();
		double before = GameData.currentPicks;
		// Twenty minutes away without the carrot adds nothing.
		Away(1200f);
		Assert.Equal(before, GameData.currentPicks);

		GameData.biomeItems[(int)Struts.BiomeItem.CarrotOnStick] = 1;
		// With the carrot, the same absence is added straight to currentPicks, with no pending
		// reward and no reward GUI.
		Away(1200f);
		Assert.True(GameData.currentPicks > before);
		Assert.Equal(0, GameData.pendingPicks);
		Assert.Null(GameObject.Find("rewardGUI"));
		// The carrot is removed again so that later tests earn no idle picks.
		GameData.biomeItems[(int)Struts.BiomeItem.CarrotOnStick] = 0;
	}

	[Fact]
	public void AClockSetBackTenDaysIsCaughtAsTimeTravel()
	{
		string data = HostRun.NewDataDir();
		// an hour back passes; over ten days back is logged and the save made at the pause is loaded again
		HostRun run = HostRun.Start(data, "wait 3\ntap 360 600\nwait 1\npause\nwait -3600\nresume\nwait 1\npause\nwait -1000000\nresume\nwait 1\nscreen\nquit\n");
		// Exactly one time_travler event is logged, for the second jump.
		Assert.Single(System.Text.RegularExpressions.Regex.Matches(run.Err, "FB app event: time_travler"));
	}

	[Fact]
	public void ASaveFromBeforeVersion2IsMigratedAndWelcomedOnceWithRunic()
	{
		string data = HostRun.NewDataDir();
		// The file name carries the same tick count as the save's lastSaveTime.
		string path = Path.Combine(data, "pc-130969008000000000.xml");
		File.WriteAllText(path, V118Save);
		// A fixed past write time makes this file's age the same on every run.
		File.SetLastWriteTimeUtc(path, new DateTime(2016, 1, 10, 12, 0, 0, DateTimeKind.Utc));

		HostRun first = HostRun.Start(data, "wait 2\nscreen\nquit\n");
		// The first start after migration shows the welcome popup once and grants 20 runic.
		Assert.Contains("\"Welcome to PickCrafter v2!\"", first.Out);
		Assert.Contains("\"+20\"", first.Out);
		EncryptPrefs migrated = LastSave(data);
		Assert.Equal(GameData.SAVEVERSION, migrated.SaveVersion);
		Assert.Equal(20, migrated.runicDust);
		Pickaxe[] picks = { Pickaxe.Wood, Pickaxe.Stone, Pickaxe.Iron, Pickaxe.Glass };
		// The old array is true at positions 0, 1, 2 and 7. After migration exactly these four
		// pickaxes are unlocked, each at level 1.
		Assert.Equal(picks, Enumerable.Range(0, migrated.pickAxesUnlocked.Length).Where(i => migrated.pickAxesUnlocked[i]).Select(i => (Pickaxe)i));
		Assert.All(picks, p => Assert.Equal(1, migrated.pickaxeLevels[(int)p]));
		// The expected gear levels are checked against the old ppsItemLevels. The companions and
		// Pumpkin are checked against ppsUnlocksLevels, whose first two entries are 1 and 2 and
		// whose last is 4.
		Assert.Equal(new[] { 3, 6, 12, 0, 6, 12, 0, 1 }, migrated.ppsEquipmentLevels);
		Assert.Equal(new[] { 1, 2 }, migrated.ppsCompanionLevels.Take(2));
		Assert.Equal(4, migrated.seasonalItemLevels[(int)Struts.SeasonalItem.Pumpkin]);
		// The first three chest treasures match the first three entries of upgradeItemsUnlocked.
		Assert.Equal(new[] { true, false, true }, migrated.chestTreasures.Take(3));
		Assert.True(migrated.seasonalTreasures[(int)Struts.SeasonalTreasure.Jack] && migrated.seasonalTreasures[(int)Struts.SeasonalTreasure.SnowflakeScroll]);
		Assert.Equal(new[] { 1, 1, 0 }, new[] { migrated.potionLevel, migrated.enchantLevel, migrated.tntLevel }); // abilities of the biomes reached

		// A second start must not welcome again or add runic, so the balance stays at 20.
		HostRun second = HostRun.Start(data, "wait 2\nscreen\nquit\n");
		Assert.DoesNotContain("Welcome to PickCrafter v2!", second.Out);
		Assert.Equal(20, LastSave(data).runicDust);
	}

	// a save written by version 1.18: pickaxes in the old order, gear/companion/treasure levels in the old fields, no runic
	const string V118Save = """
		<?xml version="1.0" encoding="utf-8"?>
		<EncryptPrefs xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance" xmlns:xsd="http://www.w3.org/2001/XMLSchema">
		  <hash>7e530990107ff4c6e34f234fb5d14210015a08dbfdf95f29a2e75a279778a1c3</hash>
		  <SaveVersion>1.18</SaveVersion>
		  <AppVersion>1.18</AppVersion>
		  <user_guid>5e1f0a2b9c3d4e7f8a6b1c2d3e4f5a6b</user_guid>
		  <lastSaveTime>130969008000000000</lastSaveTime>
		  <firstLaunch>130909302000000000</firstLaunch>
		  <totalPicks>123456</totalPicks>
		  <currentPicks>23456</currentPicks>
		  <totalBlocks>50</totalBlocks>
		  <picksPS>12.5</picksPS>
		  <totalBlocksBroken>50</totalBlocksBroken>
		  <chestsOpened>3</chestsOpened>
		  <audioEnabled>true</audioEnabled>
		  <gfxQualitySetting>2</gfxQualitySetting>
		  <currentSMChestCost>500</currentSMChestCost>
		  <currentSMChestCostText>500</currentSMChestCostText>
		  <biomesUnlocked><boolean>true</boolean><boolean>true</boolean><boolean>true</boolean><boolean>false</boolean><boolean>false</boolean></biomesUnlocked>
		  <activeBlockInventory><int>40</int><int>7</int><int>3</int></activeBlockInventory>
		  <totalBlockInventory><int>40</int><int>7</int><int>3</int></totalBlockInventory>
		  <pickAxesUnlocked><boolean>true</boolean><boolean>true</boolean><boolean>true</boolean><boolean>false</boolean><boolean>false</boolean><boolean>false</boolean><boolean>false</boolean><boolean>true</boolean><boolean>false</boolean><boolean>false</boolean><boolean>false</boolean><boolean>false</boolean><boolean>false</boolean><boolean>false</boolean><boolean>false</boolean><boolean>false</boolean><boolean>false</boolean><boolean>false</boolean></pickAxesUnlocked>
		  <tutorialStates><boolean>false</boolean><boolean>false</boolean><boolean>false</boolean><boolean>false</boolean><boolean>false</boolean><boolean>false</boolean><boolean>false</boolean><boolean>false</boolean><boolean>false</boolean><boolean>false</boolean></tutorialStates>
		  <ppsItemLevels><int>2</int><int>3</int><int>8</int><int>0</int><int>2</int><int>7</int><int>0</int><int>1</int></ppsItemLevels>
		  <ppsUnlocksLevels><int>1</int><int>2</int><int>0</int><int>0</int><int>0</int><int>0</int><int>0</int><int>0</int><int>4</int></ppsUnlocksLevels>
		  <upgradeItemsUnlocked><boolean>true</boolean><boolean>false</boolean><boolean>true</boolean><boolean>false</boolean><boolean>false</boolean><boolean>false</boolean><boolean>false</boolean><boolean>false</boolean><boolean>false</boolean><boolean>true</boolean><boolean>false</boolean><boolean>true</boolean></upgradeItemsUnlocked>
		</EncryptPrefs>
		""";
}

/*
 * Drives the settings and social menus through the engine host and checks the saved prefs, popups,
 * screen text and logged URL openings that result. Some tests run in process with taps, drags and
 * waits. Others start the game with HostRun against a fresh data directory and a script of waits,
 * taps, drags, keys, screen captures and quit, then read the newest save back with LastSave.
 * In-process tests share game state, so several put back what they change.
 * PauseWithChestNotifications must run before ResumeAndPutTheGearBack, because it stores the
 * helmet level and chest toggle in two static fields that the resume helper restores.
 */
using System;
using System.IO;
using System.Linq;
using Area730.Notifications;
using PlayFab;
using UnityEngine;
using Xunit;
using static Game;

// Issue 18: settings, cloud save, redeem code, about and FAQ, social, rating and local notifications.
public class SettingsTests
{
	/// <summary>
	/// Script prefix: waits three seconds, past the first-launch tutorial's dismiss delay, then
	/// taps the middle of the screen and waits for the main screen.
	/// </summary>
	const string Start = "wait 3\ntap 360 600\nwait 1\n";
	/// <summary>
	/// The same two taps OpenMenu makes: the menu button, then the Settings tab.
	/// </summary>
	const string ToSettings = "tap 673 152\nwait 1\ntap 563 307\nwait 1\n";

	/// <summary>
	/// Picks the last drawn item with exactly this text, so a text drawn more than once resolves to
	/// the copy drawn last. A miss throws with the whole screen text so the failure shows what was
	/// visible. The tap lands on the item's centre, and the one-second wait lets the UI react
	/// before the next step.
	/// </summary>
	static void TapText(string text)
	{
		EngineHost.DrawnItem d = EngineHost.Drawn.LastOrDefault(x => x.Text == text) ?? throw new Exception("no " + text + " in\n" + EngineHost.ScreenText());
		EngineHost.Tap(d.Rect.x + d.Rect.width / 2, d.Rect.y + d.Rect.height / 2);
		EngineHost.Wait(1f);
	}

	// The main screen with no popup, then the Social tab of the settings button's menu, or its Settings tab scrolled to the top.
	static void OpenMenu(bool settingsTab)
	{
		Game.Home();
		EngineHost.Tap(673, 152); // opens the menu last seen: choose the tab
		EngineHost.Wait(1f);
		// The tab's x picks the page: 563 is Settings and 157 is Social, both on the same row.
		EngineHost.Tap(settingsTab ? 563 : 157, 307);
		EngineHost.Wait(1f);
		// The Social tab is returned as it opens; only the Settings list needs scrolling.
		if (!settingsTab) return;
		// A downward drag from 500 to 1000 scrolls the Settings list back to its top, so rows sit
		// where the tests expect them.
		EngineHost.Drag(360, 500, 360, 1000);
		EngineHost.Wait(1f);
	}

	/// <summary>
	/// Among the files whose names start with "pc", takes the one written most recently, so after
	/// two runs the second run's save is read; First throws if there is none.
	/// </summary>
	static EncryptPrefs LastSave(string dir) =>
		EncryptPrefs.LoadSingleFileFromDisk(new DirectoryInfo(dir).GetFiles("pc*").OrderByDescending(f => f.LastWriteTimeUtc).First().FullName);

	[Fact]
	public void TogglesAndGraphicsQualityAreKeptAfterARestart()
	{
		string data = HostRun.NewDataDir();
		// audio off, chest notifications on, vibrate on block and on creep on, graphics Low
		HostRun.Start(data, Start + ToSettings + "tap 604 430\nwait 0.5\ntap 604 519\nwait 0.5\ntap 604 607\nwait 0.5\ntap 604 696\nwait 0.5\ntap 440 873\nwait 0.5\nquit\n");
		// The second run only loads and quits, so the values read next must have come through a
		// restart from the first run's save.
		HostRun.Start(data, "wait 1\nquit\n");
		EncryptPrefs save = LastSave(data);
		Assert.False(save.audioEnabled);
		Assert.True(save.chestNotifEnabled);
		Assert.True(save.vibrate);
		Assert.True(save.vibrateCreepEnabled);
		// Zero is what the script's last tap, on Low, leaves in the setting.
		Assert.Equal(0, save.gfxQualitySetting);
	}

	[Fact]
	public void TheSoundToggleSetsTheVolume()
	{
		OpenMenu(true);
		// Forces a known starting state so the first tap always turns audio off, whatever earlier
		// tests left.
		GameData.audioEnabled = true;
		AudioListener.volume = 1f;
		EngineHost.DrawnItem audio = EngineHost.Drawn.Last(d => d.Text == "Game Audio:");
		// Taps the toggle column at x 604 on the row of the "Game Audio:" label, found by text
		// rather than a fixed y.
		EngineHost.Tap(604, audio.Rect.y + audio.Rect.height / 2);
		EngineHost.Wait(0.5f);
		Assert.False(GameData.audioEnabled);
		Assert.Equal(0f, AudioListener.volume);
		EngineHost.Tap(604, audio.Rect.y + audio.Rect.height / 2);
		EngineHost.Wait(0.5f);
		Assert.True(GameData.audioEnabled);
		Assert.Equal(1f, AudioListener.volume);
	}

	[Fact]
	public void ResetTutorialsGoesBackToTheMainScreenWithTheTutorialsOnAndKeepsThem()
	{
		string data = HostRun.NewDataDir();
		// The tap at 604,784 is the reset-tutorials row; the capture after it shows where the menu
		// leads.
		HostRun run = HostRun.Start(data, Start + ToSettings + "tap 604 784\nwait 1\nscreen\nquit\n");
		Assert.Contains("SWING or TAP", run.Screens.Last());
		// The quoted "Settings" title is gone, so the menu has closed back to the main screen.
		Assert.DoesNotContain("\"Settings\"", run.Screens.Last());
		Assert.All(LastSave(data).tutorialStates, Assert.True);
		// A fresh start on the same data directory must show the first-launch tutorial again.
		HostRun again = HostRun.Start(data, "wait 3\nscreen\nquit\n");
		Assert.Contains("SWING or TAP", again.Screens.Last());
	}

	[Fact]
	public void CloudSaveAsksToEnableAndAsksAgainWhenPlayGamesSignInFails()
	{
		OpenMenu(true);
		// Picks are recorded so the end can check that the cloud-save exchange took none away; >=
		// allows picks earned meanwhile.
		double picks = GameData.totalPicks;
		TapText("Cloud Save");
		Assert.True(Shows("Enable Cloud Save"));
		TapText("Yes");
		// Yes leads to a Play Games sign-in that fails here, so the same question comes back.
		Assert.True(Shows("Enable Cloud Save"));
		TapText("No");
		Assert.False(ResourceManager.PopupViewController.PopupActive());
		Assert.True(GameData.totalPicks >= picks);
	}

	[Fact]
	public void CloudUploadAndDownloadEndWithTheirFailureMessageAndTheMenusStayUsable()
	{
		OpenMenu(true); // the settings ask the cloud for its status: download is enabled
		ResourceManager.cloudSave.UploadPopup();
		EngineHost.Wait(1f);
		TapText("Yes");
		Assert.True(Shows("Cloud Upload Error"));
		TapText("Okay");
		// Builds the other cloud popup directly, with false and no data; its Yes answers with the
		// sign-in message.
		ResourceManager.PopupViewController.ShowPopup(new CloudOpPopup(false, null));
		EngineHost.Wait(1f);
		TapText("Yes");
		Assert.True(Shows("Please login on Google Play"));
		TapText("Okay");
		// After both failures the main GUI must still accept input, and the settings must open
		// again.
		Assert.True(mainGUI.IsGUIinteractable());
		OpenMenu(true);
		Assert.True(Shows("Game Audio:"));
	}

	// Settings > AMP Codes (at the bottom of the list) and the code field tapped: the keyboard is up.
	static void OpenRedeemCode()
	{
		OpenMenu(true);
		// An upward drag from 1000 to 600 scrolls to the bottom of the list, where the AMP Codes
		// row is.
		EngineHost.Drag(360, 1000, 360, 600);
		EngineHost.Wait(1f);
		TapText("AMP Codes");
		Assert.True(Shows("Enter AMP Code"));
		// Tapping the field raises the keyboard, so the following EngineHost.Type goes into it.
		TapText("Enter Code");
	}

	[Fact]
	public void ARedeemedCodeAwardsItsRunicAndShowsSuccess()
	{
		Game.Start();
		// The key is "amp_" plus the code in upper case, while the test types it in lower case, so
		// it passes only if the typed code matches regardless of case. "runic:25" must award
		// exactly 25 runic.
		PlayFabStandIn.TitleData["amp_RUNIC2026ABC"] = "runic:25";
		int runic = RunicDust.GetRunic();
		OpenRedeemCode();
		EngineHost.Type("runic2026abc");
		TapText("Submit");
		Assert.True(Shows("Success!"));
		Assert.Equal(runic + 25, RunicDust.GetRunic());
		// The success popup must close by itself within two seconds.
		EngineHost.Wait(2f);
		Assert.False(ResourceManager.PopupViewController.PopupActive());
	}

	[Fact]
	public void AnEmptyCodeIsRefusedAndTheCodeStaysToType()
	{
		OpenRedeemCode();
		TapText("Submit");
		// Submit still being drawn, and no "Contacting AMP..." text, show the empty code was never
		// sent.
		Assert.True(Shows("Submit"));
		Assert.False(Shows("Contacting AMP..."));
		TapText("Cancel");
		Assert.False(ResourceManager.PopupViewController.PopupActive());
	}

	[Theory]
	[InlineData("NOSUCHCODE12")] // 12 characters, not in the title data
	public void AnUnknownCodeFailsAndAwardsNothing(string code)
	{
		Game.Start();
		int runic = RunicDust.GetRunic();
		OpenRedeemCode();
		EngineHost.Type(code);
		// Taps Submit directly instead of through TapText: TapText's one-second wait could outlast
		// the "X_X" result, which the next lines show is gone after one second.
		EngineHost.DrawnItem submit = EngineHost.Drawn.Last(d => d.Text == "Submit");
		EngineHost.Tap(submit.Rect.x + submit.Rect.width / 2, submit.Rect.y + submit.Rect.height / 2);
		Assert.True(Shows("X_X"));
		EngineHost.Wait(1f);
		Assert.False(ResourceManager.PopupViewController.PopupActive());
		Assert.Equal(runic, RunicDust.GetRunic());
	}

	[Fact]
	public void ACodeForAPickaxeUnlocksItOnceOnly()
	{
		Game.Start();
		PlayFabStandIn.TitleData["amp_DIAMONDPICK1"] = "Diamond:1";
		Pickaxe active = PickaxeController.activePickaxe;
		// Stores the Diamond pickaxe's ownership and level, then clears both so the code has
		// something to unlock; the end of the test puts them back.
		bool owned = GameData.pickaxesUnlocked[(int)Pickaxe.Diamond];
		int level = GameData.pickaxeLevels[(int)Pickaxe.Diamond];
		GameData.pickaxesUnlocked[(int)Pickaxe.Diamond] = false;
		GameData.pickaxeLevels[(int)Pickaxe.Diamond] = 0;
		OpenRedeemCode();
		EngineHost.Type("DIAMONDPICK1");
		TapText("Submit");
		Assert.True(PickaxeController.IsUnlocked(Pickaxe.Diamond));
		EngineHost.Wait(10f); // the new pickaxe spins in
		Assert.Equal(Pickaxe.Diamond, PickaxeController.activePickaxe);
		// Redeeming the same code a second time must fail with "X_X", so a code unlocks only once.
		OpenRedeemCode();
		EngineHost.Type("DIAMONDPICK1");
		EngineHost.DrawnItem submit = EngineHost.Drawn.Last(d => d.Text == "Submit");
		EngineHost.Tap(submit.Rect.x + submit.Rect.width / 2, submit.Rect.y + submit.Rect.height / 2);
		Assert.True(Shows("X_X"));
		EngineHost.Wait(1f);
		// Puts back the pickaxe that was active before the new one spun in.
		PickaxeGO_Controller.setActivePickaxe(active, false);
		GameData.pickaxesUnlocked[(int)Pickaxe.Diamond] = owned;
		GameData.pickaxeLevels[(int)Pickaxe.Diamond] = level;
	}

	[Fact]
	public void AboutAndFaqShowTheirTextAndTheirLinkRowsOpenTheirAddresses()
	{
		// Six upward drags scroll the FAQ list to its end, where the link row sits at 645.
		string drags = string.Concat(Enumerable.Repeat("drag 360 1000 360 200\nwait 1\n", 6));
		// Script: the menu, About at 222,1000, capture, its link row, escape, the menu again, FAQ
		// at 500,1000, capture, scroll, link row. Screens[0] is About and Screens[1] is FAQ, and
		// each link tap is logged to Err as an OpenURL line.
		HostRun run = HostRun.Start(HostRun.NewDataDir(), Start + "tap 673 152\nwait 1\ntap 222 1000\nwait 1\nscreen\ntap 100 511\nwait 0.5\n"
			+ "key escape\nwait 1\ntap 673 152\nwait 1\ntap 500 1000\nwait 1\nscreen\n" + drags + "tap 100 645\nwait 0.5\nquit\n");
		Assert.Contains("Version 2.00", run.Screens[0]);
		Assert.Contains("[Application] OpenURL https://studio.example", run.Err);
		Assert.Contains("Frequently asked questions", run.Screens[1]);
		Assert.Contains("[Application] OpenURL http://bug.game.example", run.Err);
	}

	[Fact]
	public void AchievementsAndLeaderboardsAnswerNotSignedInAndRateOpensTheStore()
	{
		OpenMenu(false);
		TapText("Achievements");
		// Achievements and Leaderboards both answer with this same error text when not signed in.
		Assert.True(Shows("Error loading achievements\n\nCheck:\nApplication Permissions"));
		TapText("Okay");
		OpenMenu(false);
		TapText("Leaderboards");
		Assert.True(Shows("Error loading achievements\n\nCheck:\nApplication Permissions"));
		TapText("Okay");
		// The status is set to NotNow first, so HasRated afterwards can only come from the Rate
		// tap.
		GameData.RateStatus = Struts.RatePopUp.NotNow;
		OpenMenu(false);
		TapText("Rate");
		Assert.Equal(Struts.RatePopUp.HasRated, GameData.RateStatus);
	}

	[Fact]
	public void ShareOffersFacebookWhichEndsCancelledAndTwitterWhichOpensTheTweet()
	{
		// Script: the share button at 221,784, capture of the platform chooser, Facebook at
		// 360,503, capture of its error, Okay at 360,835, then the share button again and Twitter
		// at 360,614.
		HostRun run = HostRun.Start(HostRun.NewDataDir(), Start + "tap 673 152\nwait 1\ntap 221 784\nwait 1\nscreen\ntap 360 503\nwait 1\nscreen\n"
			+ "tap 360 835\nwait 1\ntap 673 152\nwait 1\ntap 221 784\nwait 1\ntap 360 614\nwait 1\nquit\n");
		Assert.Contains("\"Share Platform\"", run.Screens[0]);
		Assert.Contains("\"Facebook Error\"", run.Screens[1]);
		Assert.Contains("\"Please try again\"", run.Screens[1]);
		// The tweet text is form-encoded, with spaces as +, the comma as %2C, ! as %21 and # as
		// %23. A fresh data directory gives 0 picks and the Wood pickaxe.
		Assert.Contains("OpenURL http://twitter.com/intent/tweet?text=I+have+mined+0+picks%2C+equipped+with+the+Wood+Pickaxe%21+%23PickCrafter", run.Err);
	}

	[Fact]
	public void TheRatePopupKeepsEachOfItsThreeAnswers()
	{
		OpenMenu(false);
		// Returns to the default GUI so each rate popup opens over the main screen, not over the
		// menu.
		ResourceManager.mainGUI.returnToDefaultGUI();
		foreach (var (answer, status) in new[] { ("Yes", Struts.RatePopUp.HasRated), ("Not now", Struts.RatePopUp.NotNow), ("No", Struts.RatePopUp.RateDisabled) })
		{
			// Clears the stored day before each answer, so a day can only appear when that answer
			// writes one.
			GameData.ratePopUpDayOfYear = 0;
			ResourceManager.PopupViewController.ShowPopup(new RatePopup());
			EngineHost.Wait(1f);
			TapText(answer);
			Assert.Equal(status, GameData.RateStatus);
			// Only Not now stamps today's day of year; Yes and No leave it at 0.
			Assert.Equal(status == Struts.RatePopUp.NotNow ? UnbiasedTime.Instance.UtcNow().DayOfYear : 0, GameData.ratePopUpDayOfYear);
			// A newly built EncryptPrefs(true) must also report the status, not only GameData.
			Assert.Equal(status, new EncryptPrefs(true).ratePopupStatus);
		}
	}

	// Chest notifications as given, some PPS, and no picks (or enough for a small chest); then the app goes to the background.
	static void PauseWithChestNotifications(bool enabled, bool enoughPicks)
	{
		OpenMenu(false);
		ResourceManager.mainGUI.returnToDefaultGUI();
		EngineHost.Wait(0.1f);
		helmet = GameData.ppsEquipmentLevels[(int)Struts.PPSEquipment.Helmet];
		notify = GameData.chestNotifEnabled;
		// With PPS near zero, helmet level 1 gives a positive rate, so the delay formula in the
		// tests divides by more than zero.
		if (GameData.picksPS < 0.1)
		{
			GameData.ppsEquipmentLevels[(int)Struts.PPSEquipment.Helmet] = 1;
			GameData.updatePPS();
		}
		// Spends every pick to reach exactly zero; with enoughPicks the player then holds exactly
		// one small chest's cost.
		GameData.spendPicks(GameData.currentPicks);
		if (enoughPicks) GameData.earnPicks(GameData.currentSMChestCost);
		GameData.chestNotifEnabled = enabled;
		// Clears both recorded lists so only this pause's scheduling and the next resume's cancels
		// are seen.
		AndroidNotifications.Scheduled.Clear();
		AndroidNotifications.Cancelled.Clear();
		EngineHost.Pause(true);
	}

	/// <summary>
	/// Carry the original helmet level and chest toggle from PauseWithChestNotifications to
	/// ResumeAndPutTheGearBack.
	/// </summary>
	static int helmet;
	static bool notify;

	static void ResumeAndPutTheGearBack()
	{
		EngineHost.Pause(false);
		GameData.ppsEquipmentLevels[(int)Struts.PPSEquipment.Helmet] = helmet;
		GameData.updatePPS();
		GameData.chestNotifEnabled = notify;
	}

	/// <summary>
	/// Delays are recorded in milliseconds; integer division gives whole seconds.
	/// </summary>
	static long[] Delays() => AndroidNotifications.Scheduled.Select(n => n.Delay / 1000).ToArray();

	/// <summary>
	/// The five later reminders, scheduled on every pause whatever the picks or the chest toggle.
	/// </summary>
	static readonly long[] StaleDelays = { 1296000, 2592000, 3888000, 5184000, 7776000 };

	[Fact]
	public void OnPauseTheChestAndStaleRemindersAreScheduledAndOnResumeCleared()
	{
		PauseWithChestNotifications(true, false);
		// Worked example: cost 1000 at 2 PPS gives 1000 / 1.2 = 833 (truncated) + 600 = 1433. The
		// chest reminders are then 1433, 8633, 87833 and 159833.
		long first = (long)(GameData.currentSMChestCost / (GameData.picksPS * .6)) + 600; // the picks missing at 60% of PPS, plus 10 minutes
		Assert.Equal(new[] { first, first + 7200, first + 86400, first + 158400 }.Concat(StaleDelays), Delays());
		// The nine ids are fixed and in the same order as the delays; the first belongs to the
		// chest reminder.
		Assert.Equal(new[] { 94173, 14865, 31831, 22196, 97750, 52374, 97639, 54900, 98014 }, AndroidNotifications.Scheduled.Select(n => n.Id));
		Assert.Equal("You have enough Picks for a Small Chest!", AndroidNotifications.Scheduled[0].Body);
		ResumeAndPutTheGearBack();
		Assert.Empty(AndroidNotifications.Scheduled);
		// Resuming cancels the chest reminder by its id and leaves nothing scheduled.
		Assert.Contains(94173, AndroidNotifications.Cancelled);
	}

	[Fact]
	public void TheFirstChestReminderIsInTwoHoursWithEnoughPicksAndNoneWithChestNotificationsOff()
	{
		PauseWithChestNotifications(true, true);
		long[] withEnough = Delays();
		ResumeAndPutTheGearBack();
		PauseWithChestNotifications(false, false);
		long[] off = Delays();
		ResumeAndPutTheGearBack();
		// With enough picks the first reminder is at 7200, and the rest keep the same offsets from
		// it: +7200, +86400 and +158400.
		Assert.Equal(new long[] { 7200, 14400, 93600, 165600 }.Concat(StaleDelays), withEnough);
		// With chest notifications off, only the later reminders are scheduled.
		Assert.Equal(StaleDelays, off);
	}
}

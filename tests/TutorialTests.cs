/*
 * Covers tutorials, breadcrumbs, achievements and the checks run on returning from the background.
 * The first-launch prompt is tested in scripted runs, the other tutorials and crumbs in process by
 * setting state and waiting for the checks. ComeBackAfterAMinute backdates the last version check
 * and pauses for over a minute, so resuming reads the title data the test set. ClearPopupsBut then
 * removes other popups so the version popup can be asserted. Tests that change title data, the
 * required-update flag or the chest count restore them in finally.
 */
using System;
using System.Linq;
using PlayFab;
using UnityEngine;
using Xunit;
using static Game;

// The first-launch tutorial, tutorial checks and breadcrumbs, achievements, the version check and seasonal events.
public class TutorialTests
{
	static void MainScreen() => Game.Home();

	// away for over a minute: on coming back the game checks PlayFab's title data for a version and events
	static void ComeBackAfterAMinute()
	{
		// A date long past makes the version check due on resume.
		GameData.versionChecked = new DateTime(2000, 1, 1);
		// Turns the rate popup off so it takes no part in the check.
		GameData.RateStatus = Struts.RatePopUp.RateDisabled;
		EngineHost.Pause(true);
		EngineHost.Wait(61f);
		EngineHost.Pause(false);
		// Eleven seconds let the check finish and its popup appear.
		EngineHost.Wait(11f);
	}

	[Fact]
	public void TheFirstLaunchTutorialIsDismissedByATapAndStaysGoneAfterARestart()
	{
		string data = HostRun.NewDataDir();
		// Captures at half a second, just after an early tap, and after two more seconds and a
		// second tap.
		HostRun first = HostRun.Start(data, "wait 0.5\nscreen\ntap 360 600\nwait 0.5\nscreen\nwait 2\ntap 360 600\nwait 0.5\nscreen\nquit\n");
		Assert.Contains("SWING or TAP", first.Screens[0]);
		Assert.Contains("SWING or TAP", first.Screens[1]); // the dismiss button comes after its delay
		Assert.DoesNotContain("SWING or TAP", first.Screens[2]);
		HostRun second = HostRun.Start(data, "wait 3\nscreen\nquit\n");
		Assert.DoesNotContain("SWING or TAP", second.Out);
	}

	[Fact]
	public void TheBootsTutorialCrumbsToTheGearStoreAndBuyingTheBootsEndsIt()
	{
		MainScreen();
		ResourceManager.mainGUI.resetScrollViews(); // the gear store's list opens at its top
		// Releases the tutorial lock so a new tutorial may start.
		ResourceManager.TutorialController.ReleaseTutorialLock();
		GameData.tutorialStates[(int)Struts.TutorialType.PPS] = true;
		// Boots at level 0 with 10 Dirt; the test relies on that being enough for the first boots.
		GameData.ppsEquipmentLevels[(int)Struts.PPSEquipment.Boots] = 0;
		GameData.activeBlockInventory[(int)BlockIndex.Dirt] = 10;
		// Waits long enough for the crumb check to run.
		EngineHost.Wait(1.5f);
		Assert.True(ResourceManager.breadcrumbGUI.IsSpecialCrumbEnabled(BreadcrumbGUI.SpecialCrumbs.Boots));
		Assert.Equal(2, EngineHost.Drawn.Count(d => d.Kind == "button" && d.Rect == new Rect(288, 1136, 144, 128))); // the crumb over the Store button

		// The point 360,1200 lies inside the crumb's rect (x 288 to 432, y 1136 to 1264), so this
		// taps the Store button.
		EngineHost.Tap(360, 1200);
		EngineHost.Wait(1f);
		Assert.True(Shows("Buy Gear"));
		var boots = EngineHost.Drawn.First(d => d.Text == "Tier 1 Cloth Boots");
		// The buy button is found as a button right of x 500 whose y is within 30 of the boots
		// label.
		var buy = EngineHost.Drawn.First(d => d.Kind == "button" && d.Rect.x > 500 && Math.Abs(d.Rect.y - boots.Rect.y) < 30);
		EngineHost.Tap(buy.Rect.center.x, buy.Rect.center.y);
		EngineHost.Wait(1f);
		Assert.Equal(1, GameData.ppsEquipmentLevels[(int)Struts.PPSEquipment.Boots]);
		Assert.False(GameData.IsTutorialEnabled(Struts.TutorialType.PPS));
		Assert.False(ResourceManager.breadcrumbGUI.IsSpecialCrumbEnabled(BreadcrumbGUI.SpecialCrumbs.Boots));
	}

	[Fact]
	public void AffordingTheClayPickaxeOrTheCarrotCrumbsOneAtATimeAndBuyingEndsEach()
	{
		MainScreen();
		ResourceManager.TutorialController.ReleaseTutorialLock();
		// Disables the other tutorials so only the Carrot and Clay pickaxe ones compete.
		GameData.DisableTutorial(Struts.TutorialType.PPS);
		GameData.DisableTutorial(Struts.TutorialType.Chest);
		GameData.DisableTutorial(Struts.TutorialType.Biome);
		GameData.tutorialStates[(int)Struts.TutorialType.PickaxeUnlock] = true;
		GameData.tutorialStates[(int)Struts.TutorialType.Carrot] = true;
		ResourceManager.TutorialController.SetCrumb(Struts.TutorialType.PickaxeUnlock, false);
		ResourceManager.TutorialController.SetCrumb(Struts.TutorialType.Carrot, false);
		GameData.pickaxesUnlocked[(int)Pickaxe.Clay] = false;
		GameData.pickaxeLevels[(int)Pickaxe.Clay] = 0;
		GameData.biomeItems[(int)Struts.BiomeItem.CarrotOnStick] = 0;
		foreach (Struts.PPSEquipment gear in new[] { Struts.PPSEquipment.Chestpiece, Struts.PPSEquipment.Helmet, Struts.PPSEquipment.Axe })
			GameData.ppsEquipmentLevels[(int)gear] = Math.Max(1, GameData.ppsEquipmentLevels[(int)gear]);
		GameData.updatePPS(); // over 6 PPS
		// Exactly the block prices, so both purchases become just affordable.
		GameData.activeBlockInventory[(int)BlockIndex.Clay] = PickaxeController.GetBlockCost(Pickaxe.Clay);
		GameData.activeBlockInventory[(int)BlockIndex.Wood] = PPSBiomeItems.GetCost(Struts.BiomeItem.CarrotOnStick).cost;
		EngineHost.Wait(1.5f);
		// the Carrot comes first; the Clay pickaxe waits until the Carrot is done
		Assert.True(ResourceManager.breadcrumbGUI.IsSpecialCrumbEnabled(BreadcrumbGUI.SpecialCrumbs.Carrot));
		Assert.False(ResourceManager.breadcrumbGUI.IsSpecialCrumbEnabled(BreadcrumbGUI.SpecialCrumbs.ClayPickaxe));

		// Buys the Carrot directly, without the UI, and the Carrot tutorial must end.
		Assert.True(PPSBiomeItems.AttemptPurchase(Struts.BiomeItem.CarrotOnStick));
		Assert.False(GameData.IsTutorialEnabled(Struts.TutorialType.Carrot));
		EngineHost.Wait(1.5f);
		Assert.True(ResourceManager.breadcrumbGUI.IsSpecialCrumbEnabled(BreadcrumbGUI.SpecialCrumbs.ClayPickaxe));
		Assert.True(GameData.purchasePickaxeWithBlock(Pickaxe.Clay, new Inventory.ItemCost(BlockIndex.Clay, PickaxeController.GetBlockCost(Pickaxe.Clay))));
		Assert.False(GameData.IsTutorialEnabled(Struts.TutorialType.PickaxeUnlock));
		Assert.False(ResourceManager.breadcrumbGUI.IsSpecialCrumbEnabled(BreadcrumbGUI.SpecialCrumbs.ClayPickaxe));
	}

	[Fact]
	public void TwentyFiveBlocksEarnAnAchievement()
	{
		MainScreen();
		GameData.achievementsEarned[(int)Achievements.AcIds.TwentyFiveBlocks] = false;
		// Math.Max keeps a higher count if one is already there.
		GameData.totalBlocks = Math.Max(GameData.totalBlocks, 25);
		// Waits long enough for the achievement check to notice the block count.
		EngineHost.Wait(30.5f);
		Assert.True(GameData.achievementsEarned[(int)Achievements.AcIds.TwentyFiveBlocks]);
	}

	[Fact]
	public void NotSignedInAchievePopupAsksAfterTwoChestsUntilAnsweredNo()
	{
		MainScreen();
		GameData.AchievementPopUpReply = false;
		GameData.UserAchievementAuth = false;
		GameData.DisableTutorial(Struts.TutorialType.Chest);
		// chestsOpened is set through reflection, with a null target because the property is
		// static.
		var chestsOpened = typeof(GameData).GetProperty("chestsOpened");
		int chests = GameData.chestsOpened;
		// Clears the achievement's flag, unlocks it through its special event, waits, and returns
		// the current popup's type, or null when none is shown.
		Func<Achievements.AcIds, Type> earn = ac =>
		{
			GameData.achievementsEarned[(int)ac] = false;
			Achievements.UnlockSpecial(ac == Achievements.AcIds.TNT ? Achievements.SpecialEvent.TNT : Achievements.SpecialEvent.OnFireFirst);
			EngineHost.Wait(1f);
			return ResourceManager.PopupViewController.CurrentPopupType();
		};
		try
		{
			chestsOpened.SetValue(null, 1);
			// With one chest opened, earning an achievement shows no popup.
			Assert.Null(earn(Achievements.AcIds.TNT)); // not before the second chest
			chestsOpened.SetValue(null, 2);
			Assert.Equal(typeof(AchievePopup), earn(Achievements.AcIds.TNT));
			Assert.True(Shows("You have earned\nan achievement!\n\nWould you like to enable\nachievements?"));
			var notNow = EngineHost.Drawn.First(d => d.Text == "Not now").Rect;
			EngineHost.Tap(notNow.center.x, notNow.center.y);
			EngineHost.Wait(1f);
			Assert.False(ResourceManager.PopupViewController.PopupActive());
			Assert.Equal(typeof(AchievePopup), earn(Achievements.AcIds.OnFireFirstTime)); // asks again
			var no = EngineHost.Drawn.First(d => d.Text == "No").Rect;
			EngineHost.Tap(no.center.x, no.center.y);
			EngineHost.Wait(1f);
			// After No, the reply is kept, and later achievements are still earned without a
			// popup.
			Assert.True(GameData.AchievementPopUpReply);
			Assert.Null(earn(Achievements.AcIds.TNT));
			Assert.True(GameData.achievementsEarned[(int)Achievements.AcIds.TNT]);
		}
		finally { chestsOpened.SetValue(null, chests); }
	}

	static void ClearPopupsBut(Type keep)
	{
		// Clears at most 50 popups, stopping when none is active or the one on top is of the kept
		// type.
		for (int i = 0; i < 50 && ResourceManager.PopupViewController.PopupActive() && ResourceManager.PopupViewController.CurrentPopupType() != keep; i++)
		{
			ResourceManager.PopupViewController.ClearCurrentPopup();
			EngineHost.Wait(0.5f);
		}
	}

	[Fact]
	public void ANewerVersionInTitleDataShowsVersionPopupAndARequiredOneOffersNoDismiss()
	{
		MainScreen();
		try
		{
			// Title data naming a newer version and its update text.
			PlayFabStandIn.TitleData["version_google"] = "{\"version\":\"2.01\",\"update_text\":\"Caves and cliffs\"}";
			ComeBackAfterAMinute();
			ClearPopupsBut(typeof(VersionPopup));
			Assert.Equal(typeof(VersionPopup), ResourceManager.PopupViewController.CurrentPopupType());
			Assert.True(Shows("Update 2.01 Available"));
			Assert.Contains(EngineHost.Drawn, d => d.Text.Contains("Caves"));
			Assert.True(Shows("Dismiss"));
			ResourceManager.PopupViewController.ClearCurrentPopup();
			EngineHost.Wait(1f);

			// A required list naming the version the game runs makes the update required, and
			// Dismiss disappears.
			PlayFabStandIn.TitleData["force_update_google"] = "[\"2.00\"]";
			ComeBackAfterAMinute();
			ClearPopupsBut(typeof(VersionPopup));
			Assert.Equal(typeof(VersionPopup), ResourceManager.PopupViewController.CurrentPopupType());
			Assert.True(GameData.updateRequired);
			Assert.True(Shows("Update"));
			Assert.False(Shows("Dismiss"));
		}
		finally
		{
			// Clears the title data, the flag and the popup, so later tests start without them.
			PlayFabStandIn.TitleData.Clear();
			GameData.updateRequired = false;
			ResourceManager.PopupViewController.ClearCurrentPopup();
			EngineHost.Wait(1f);
		}
	}

	[Fact]
	public void WithNoTitleDataTheCheckRunsAndNothingShows()
	{
		MainScreen();
		PlayFabStandIn.TitleData.Clear();
		ComeBackAfterAMinute();
		// The check ran, moving the last check time past the backdated value.
		Assert.True(GameData.versionChecked > new DateTime(2000, 1, 1));
		ClearPopupsBut(typeof(VersionPopup));
		Assert.False(ResourceManager.PopupViewController.PopupActive());
	}

	[Fact]
	public void AWinterEventInTitleDataTurnsTheSeasonOnUntilItExpires()
	{
		MainScreen();
		try
		{
			// An expiry 30 days ahead turns winter on and fills the seasonal item and treasure
			// lists.
			PlayFabStandIn.TitleData["current_events_string"] = "winter:" + DateTimeOffset.UtcNow.AddDays(30).ToUnixTimeSeconds();
			ComeBackAfterAMinute();
			Assert.Equal(Struts.SpecialEvent.Winter, GameData.ACTIVE_SEASON);
			Assert.Contains(Struts.SeasonalItem.Snowflake, Struts.SeasonalItem_availableList);
			Assert.Contains(Struts.SeasonalTreasure.SantaHat, Struts.SeasonalTreasure_availableList);

			// An expiry a day in the past ends the season and empties the seasonal items.
			PlayFabStandIn.TitleData["current_events_string"] = "winter:" + DateTimeOffset.UtcNow.AddDays(-1).ToUnixTimeSeconds();
			ComeBackAfterAMinute();
			Assert.Equal(Struts.SpecialEvent.None, GameData.ACTIVE_SEASON);
			Assert.Empty(Struts.SeasonalItem_availableList);
		}
		finally { PlayFabStandIn.TitleData.Clear(); }
	}
}

/*
 * Smoke tests for starting the game: an in-process tap on the block adds picks and draws a picks
 * label. A scripted run's pick count must survive quit and restart. PlayFab sign-in must give a
 * different account for each device identifier.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void TheSceneStartsAndATapOnTheBlockMines()
	{
		Game.Home();
		double before = GameData.totalPicks;
		EngineHost.Tap(360, 600);
		EngineHost.Wait(0.5f);
		Assert.True(GameData.totalPicks > before);
		Assert.Contains(EngineHost.Drawn, d => d.Text.EndsWith(" picks"));
	}

	[Fact]
	public void QuitSavesAndASecondStartShowsTheSamePicks()
	{
		string data = HostRun.NewDataDir();
		HostRun first = HostRun.Start(data, "wait 2\ntap 360 600\nwait 1\ntap 360 600\nwait 0.5\ntap 360 600\nwait 0.5\nscreen\nquit\n");
		// Takes the capture line holding the quoted picks label, so the second run's output can be
		// searched for the same text.
		string picks = first.Screens.Last().Split('\n').First(l => l.Contains(" picks\""));
		HostRun second = HostRun.Start(data, "wait 1\nscreen\nquit\n");
		Assert.Contains(picks, second.Out);
		// A nonzero count makes the match meaningful, since a fresh start would also show zero.
		Assert.DoesNotContain("\"0 picks\"", picks);
	}

	// Each phone signs in to an account of its own, also where its network address can't be read (as here).
	[Fact]
	public void EachDeviceSignsInToAnAccountOfItsOwn()
	{
		Game.Start();
		string own = SystemInfo.deviceUniqueIdentifier;
		try
		{
			// Signs in under a second identifier and then under the original; the finally block
			// puts the identifier back even if an assert throws.
			SystemInfo.deviceUniqueIdentifier = "another-phone";
			PFAuthController.PlayFabAuth(true);
			string other = GameData.playfabID;
			SystemInfo.deviceUniqueIdentifier = own;
			PFAuthController.PlayFabAuth(true);
			Assert.NotEqual(other, GameData.playfabID);
		}
		finally { SystemInfo.deviceUniqueIdentifier = own; }
	}
}

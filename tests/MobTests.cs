/*
 * Drives the mob system through the game scene that all tests in this process share. MainScreen
 * puts the game on a biome's main screen. Each test then either forces a mob with ShowMob or waits
 * for one with RollForMob, and acts on it with taps. Creep and Flyby find a mob's button by
 * scanning the shapes EngineHost reports as drawn. Tests that raise the creep chance with
 * UpdateCreepInterval call ResetCreepchance afterwards, so later tests roll at the normal chance.
 * The teaser test instead starts its own host process with a command script.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;

// Creepers, flyby mobs, the Jungle ocelot and the Herobrine teaser, through the scene the host builds.
public class MobTests
{
	static void MainScreen(Struts.Biomes biome)
	{
		// The biome is marked unlocked before it is made active. The Wood pickaxe and a reset
		// creep chance give every test the same base roll, whatever earlier tests left in the
		// shared data.
		Game.Home();
		GameData.biomesUnlocked[(int)biome] = true;
		GameData.setActiveBiome(biome);
		PickaxeGO_Controller.setActivePickaxe(Pickaxe.Wood, false);
		ResourceManager.gameLogic.ResetCreepchance();
		ResourceManager.mainGUI.returnToDefaultGUI();
		EngineHost.Wait(0.5f);
	}

	// the creeps are drawn as tall buttons (2.14 high per wide), the flyby mobs as square ones bigger than the settings button
	static Rect? Creep() => EngineHost.Drawn.Where(d => d.Kind == "button" && d.Rect.height > 2 * d.Rect.width).Select(d => (Rect?)d.Rect).FirstOrDefault();
	/// <summary>
	/// Both finders cast to Rect? so that FirstOrDefault yields null, not a zero rect, when nothing
	/// matches. Callers treat null as no mob on screen yet.
	/// </summary>
	static Rect? Flyby() => EngineHost.Drawn.Where(d => d.Kind == "button" && d.Rect.width == d.Rect.height && d.Rect.width > 100).Select(d => (Rect?)d.Rect).FirstOrDefault();

	// runs the game until the next creeper roll (every 30 s) brings a mob, at most one roll
	static bool RollForMob()
	{
		// 310 steps of 0.1 s cover 31 s of game time, just past one 30-second roll. A roll that
		// brings nothing therefore returns false instead of waiting forever.
		for (int i = 0; i < 310 && !ResourceManager.MobController.MobIsActive(); i++) EngineHost.Wait(0.1f);
		return ResourceManager.MobController.MobIsActive();
	}

	/// <summary>
	/// Taps the rect's center, so a mob is hit wherever it is drawn.
	/// </summary>
	static void TapAt(Rect r) => EngineHost.Tap(r.center.x, r.center.y);

	// taps each creep as it comes, `taps` times, until the mob is over
	static void TapCreeps(int taps)
	{
		// This allows at most 60 rounds of 0.8 s, about 48 s. The loop stops as soon as
		// MobController reports the mob over.
		for (int i = 0; i < 60 && ResourceManager.MobController.MobIsActive(); i++)
		{
			EngineHost.Wait(0.8f);
			Rect? c = Creep();
			// Creeps still partly off either side of the screen are skipped until a later round,
			// because a tap there would miss.
			if (c == null || c.Value.x < 0 || c.Value.xMax > Screen.width) continue;
			// The rect is read again before each tap, so each tap follows a creep that moved
			// during the 0.05 s wait.
			for (int t = 0; t < taps; t++) { TapAt(Creep().Value); EngineHost.Wait(0.05f); }
		}
	}

	[Fact]
	public void ACreeperComesOnTheRollAndThreeTapsEachBlowItUpForGunpowder()
	{
		MainScreen(Struts.Biomes.Plain);
		int gunpowder = GameData.activeBlockInventory[(int)BlockIndex.GunPowder];
		int exploded = GameData.creepersExploded;
		double blocks = GameData.totalBlocks;
		// With 1.0 the next roll is made to bring a mob. The flyby test passes 0 so that no roll
		// brings one.
		ResourceManager.gameLogic.UpdateCreepInterval(1.0);
		Assert.True(RollForMob());
		ResourceManager.gameLogic.ResetCreepchance();

		TapCreeps(3);
		Assert.False(ResourceManager.MobController.MobIsActive());
		// One explosion yields between one and three gunpowder and at least five more totalBlocks.
		// The achievement check still passes if an earlier test already earned it.
		Assert.InRange(GameData.activeBlockInventory[(int)BlockIndex.GunPowder] - gunpowder, 1, 3);
		Assert.Equal(exploded + 1, GameData.creepersExploded);
		Assert.True(GameData.totalBlocks >= blocks + 5);
		Assert.True(GameData.achievementsEarned[(int)Achievements.AcIds.FirstCreeper]);
	}

	[Fact]
	public void NoCreeperComesWhileAPopupIsUpOrOnFire()
	{
		MainScreen(Struts.Biomes.Plain);
		ResourceManager.gameLogic.UpdateCreepInterval(1.0);
		ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Title", "Message", true));
		// 30.5 s covers one 30-second roll with the popup up the whole time.
		EngineHost.Wait(30.5f);
		Assert.False(ResourceManager.MobController.MobIsActive());
		ResourceManager.PopupViewController.ClearCurrentPopup();
		// The fire flag is cleared again right after its roll so that it cannot hold off mobs in
		// later tests.
		GameData.isOnFire = true;
		EngineHost.Wait(30.5f);
		GameData.isOnFire = false;
		ResourceManager.gameLogic.ResetCreepchance();
		Assert.False(ResourceManager.MobController.MobIsActive());
	}

	[Fact]
	public void TheCreepPickaxeRaisesTheChanceAndBlowsUpTheFirstCreepInOneTap()
	{
		MainScreen(Struts.Biomes.Plain);
		System.Random rand = ResourceManager.rand;
		// The shared generator is restored in the finally block, so even a failing assert leaves
		// later tests with the normal rolls.
		ResourceManager.rand = new FixedRoll(0.15); // above the base chance, below the Creep pickaxe's
		try
		{
			// With the Wood pickaxe, the first roll at 0.15 must bring nothing. Only the Creep
			// pickaxe's higher chance turns the same roll into a mob.
			EngineHost.Wait(30.5f);
			Assert.False(ResourceManager.MobController.MobIsActive());
			PickaxeController.UnlockPickaxe(Pickaxe.Creep);
			PickaxeGO_Controller.setActivePickaxe(Pickaxe.Creep, false);
			Assert.True(RollForMob());
		}
		finally { ResourceManager.rand = rand; }
		int exploded = GameData.creepersExploded;
		// Only one tap per creep: the explosion count rising by one shows that the first creep
		// needs a single tap.
		TapCreeps(1);
		// The Wood pickaxe is put back before the assert, so a failure cannot leave the Creep
		// pickaxe active.
		PickaxeGO_Controller.setActivePickaxe(Pickaxe.Wood, false);
		Assert.Equal(exploded + 1, GameData.creepersExploded);
	}

	[Fact]
	public void ACreepThatEscapesEndsTheMobWithoutAnExplosionAndMoreMobsCome()
	{
		MainScreen(Struts.Biomes.Plain);
		int exploded = GameData.creepersExploded;
		// The creep is shown directly, with no roll. Twelve seconds without a tap let it cross and
		// leave.
		ResourceManager.MobController.ShowMob(new CreepMob());
		EngineHost.Wait(12f);
		Assert.False(ResourceManager.MobController.MobIsActive());
		Assert.Equal(exploded, GameData.creepersExploded);
		// A roll that brings a new mob shows that the escaped creep freed the mob slot.
		ResourceManager.gameLogic.UpdateCreepInterval(1.0);
		Assert.True(RollForMob());
		ResourceManager.gameLogic.ResetCreepchance();
		// Removes the rolled mob so that it does not carry into the next test.
		ResourceManager.MobController.ClearMob();
	}

	[Fact]
	public void TheJungleOcelotGivesItsCritBonusFor15SecondsAndMoreMobsCome()
	{
		MainScreen(Struts.Biomes.Jungle);
		ResourceManager.gameLogic.UpdateCreepInterval(1.0);
		Assert.True(RollForMob());
		ResourceManager.gameLogic.ResetCreepchance();
		TapCreeps(3);
		Assert.False(ResourceManager.MobController.MobIsActive());
		Assert.True(GameData.isOcelotActive);
		// The expected crit chance is the active pickaxe's own chance plus OcelotCritPercent,
		// compared to three decimal places.
		Assert.Equal(PickaxeController.GetCritChance(PickaxeController.activePickaxe) + GameData.OcelotCritPercent, Damage.currentCritChance, 3);
		// Fifteen seconds later the bonus must be gone.
		EngineHost.Wait(15f);
		Assert.False(GameData.isOcelotActive);
	}

	[Fact]
	public void FlybyMobsDieUnderTapsForTheirBlocks()
	{
		// Each row pairs a biome with the flyby type shown there and the block its death should
		// add.
		var mobs = new (Struts.Biomes biome, FlybyMob.FlybyType type, BlockIndex block)[] {
			(Struts.Biomes.Mesa, FlybyMob.FlybyType.TumbleWeed, BlockIndex.TumbleWeed), (Struts.Biomes.Ocean, FlybyMob.FlybyType.Starfish, BlockIndex.StarfishShard),
			(Struts.Biomes.Ocean, FlybyMob.FlybyType.Guardian, BlockIndex.Prismarine), (Struts.Biomes.Moon, FlybyMob.FlybyType.Asteroid, BlockIndex.AsteroidShard) };
		foreach (var m in mobs)
		{
			MainScreen(m.biome);
			int before = GameData.activeBlockInventory[(int)m.block];
			ResourceManager.MobController.ShowMob(new FlybyMob(m.type));
			// Up to 200 steps of 0.1 s give the mob 20 s to be tapped to death.
			for (int i = 0; i < 200 && ResourceManager.MobController.MobIsActive(); i++)
			{
				EngineHost.Wait(0.1f);
				Rect? f = Flyby();
				// A tap is made only when the mob's center lies within the screen width and the
				// top 1136 units, and outside the 79-unit square at (634,113). The test relies on
				// enough taps landing to gain 3 to 6 blocks before the mob leaves.
				if (f != null && new Rect(0, 0, Screen.width, 1136).Contains(f.Value.center) && !new Rect(634, 113, 79, 79).Contains(f.Value.center)) TapAt(f.Value); // clear of the buttons drawn over mobs
			}
			Assert.False(ResourceManager.MobController.MobIsActive());
			Assert.InRange(GameData.activeBlockInventory[(int)m.block] - before, 3, 6);
		}
	}

	[Fact]
	public void AFlybyMobThatFliesOffEndsSoMoreMobsCome()
	{
		MainScreen(Struts.Biomes.Ocean);
		ResourceManager.gameLogic.UpdateCreepInterval(0); // no roll brings the next mob while this one is watched
		ResourceManager.MobController.ShowMob(new FlybyMob(FlybyMob.FlybyType.Starfish));
		// Eight seconds without taps let the starfish fly off by itself.
		EngineHost.Wait(8f);
		Assert.False(ResourceManager.MobController.MobIsActive());
		ResourceManager.gameLogic.ResetCreepchance();
	}

	[Fact]
	public void TheHerobrineTeaserSwitchedOnAtTheStartSlidesInAndATapDismissesIt()
	{
		// the light dims, 15 s later he slides in; the first tap dismisses the first-launch tutorial, the second hits him
		// below the block's tap area (both draw at depth 6) and between the bottom buttons
		HostRun run = HostRun.Start(HostRun.NewDataDir(), "wait 20\nscreen\ntap 360 700\nwait 1\ntap 240 1200\nwait 1\nscreen\nquit\n", "--teaser");
		// This is the exact screen-dump line for his button: empty text, drawn at (90,384) with
		// size 540x1080.
		const string herobrine = "button \"\" (90,384 540x1080)";
		Assert.Contains(herobrine, run.Screens[0]);
		Assert.DoesNotContain(herobrine, run.Screens[1]);
		// The run must also log no exception while sliding him in or dismissing him.
		Assert.DoesNotContain("Exception", run.Err);
		// Without the teaser flag, a run of the same length must never draw him.
		Assert.DoesNotContain(herobrine, HostRun.Start(HostRun.NewDataDir(), "wait 20\nscreen\nquit\n").Out);
	}
}

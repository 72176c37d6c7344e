using System;
using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;

// The scene built once in this test process through the host's own code (the game keeps its state in statics).
public static class Game
{
	/// <summary>
	/// The game keeps its state in statics, so the scene is built once per process and shared by
	/// all tests.
	/// </summary>
	static bool built;

	public static void Start()
	{
		if (built) return;
		built = true;
		// The 720×1280 screen matches the tap coordinates used in the tests.
		EngineHost.Configure(720, 1280, HostRun.NewDataDir());
		// the same rolls on every run, so the tests that share this game meet the same state
		typeof(UnityEngine.Random).GetField("rng", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new System.Random(1));
		Scene.Build(false);
		// Seeded like the engine's generator, so chest rolls repeat across runs.
		ResourceManager.rand = new System.Random(1);
		EngineHost.Wait(3f);
		EngineHost.Tap(360, 600); // dismisses the first-launch tutorial
		EngineHost.Wait(1f);
	}

	// The main screen at rest, whatever the tests before left: no popup, mob, fire, breadcrumb or tutorial on the way,
	// the questions the game asks by itself (achievements, cloud save) answered and no creeper roll, so none comes mid-test.
	public static void Home()
	{
		Start();
		EngineHost.Frame(); // a pickaxe swapped out just before is destroyed only at the end of a frame
		GameData.AchievementPopUpReply = GameData.CloudPopupReply = true;
		ResourceManager.gameLogic.UpdateCreepInterval(0);
		ResourceManager.MobController.ClearMob();
		// 3600 frames bound the wait, so a fire that never ends cannot hang the test.
		for (int i = 0; i < 3600 && GameData.isOnFire; i++) EngineHost.Frame(); // the fire burns out
		foreach (Struts.TutorialType t in Enum.GetValues<Struts.TutorialType>()) GameData.DisableTutorial(t);
		foreach (BreadcrumbGUI.SpecialCrumbs c in Enum.GetValues<BreadcrumbGUI.SpecialCrumbs>()) ResourceManager.breadcrumbGUI.ClearSpecialCrumb(c);
		// the crumbs laid and an ability tutorial waiting have no call to clear them
		BindingFlags own = BindingFlags.NonPublic | BindingFlags.Instance;
		object crumbs = typeof(BreadcrumbGUI).GetField("bCrumbs", own).GetValue(ResourceManager.breadcrumbGUI);
		crumbs.GetType().GetMethod("Clear").Invoke(crumbs, null);
		typeof(TutorialController).GetField("showAbilityTutorial", own).SetValue(ResourceManager.TutorialController, false);
		ResourceManager.TutorialController.ResetAllCrumbs();
		ResourceManager.TutorialController.ReleaseTutorialLock();
		// Clearing one popup can bring up the next, so up to forty are cleared with a wait between
		// them.
		for (int i = 0; i < 40 && ResourceManager.PopupViewController.PopupActive(); i++)
		{
			ResourceManager.PopupViewController.ClearCurrentPopup();
			EngineHost.Wait(0.5f);
		}
		ResourceManager.mainGUI.returnToDefaultGUI();
		EngineHost.Wait(0.5f);
		// Up to fifteen seconds are allowed for the GUI to become interactable.
		for (int i = 0; i < 150 && !mainGUI.IsGUIinteractable(); i++) EngineHost.Wait(0.1f); // a pickaxe spinning in
	}

	public static bool Shows(string text) => EngineHost.Drawn.Any(d => d.Text == text);

	public static void TapText(string text)
	{
		// The last drawn with that text is the one on top.
		Rect r = EngineHost.Drawn.Last(d => d.Text == text).Rect;
		EngineHost.Tap(r.center.x, r.center.y);
		EngineHost.Wait(0.5f);
	}

	// A roll the test fixes, so the game's chances fall one way.
	public sealed class FixedRoll : System.Random
	{
		readonly double value;
		public FixedRoll(double value) { this.value = value; }
		/// <summary>
		/// Only NextDouble is fixed. Next and the other Random calls still vary.
		/// </summary>
		public override double NextDouble() => value;
	}
}

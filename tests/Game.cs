using System.Reflection;
using Host;
using UnityEngine;

// The scene built once in this test process through the host's own code (the game keeps its state in statics).
public static class Game
{
	static bool built;

	public static void Start()
	{
		if (built) return;
		built = true;
		EngineHost.Configure(720, 1280, HostRun.NewDataDir());
		// the same rolls on every run, so the tests that share this game meet the same state
		typeof(UnityEngine.Random).GetField("rng", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new System.Random(1));
		Scene.Build(false);
		ResourceManager.rand = new System.Random(1);
		EngineHost.Wait(3f);
		EngineHost.Tap(360, 600); // dismisses the first-launch tutorial
		EngineHost.Wait(1f);
	}
}

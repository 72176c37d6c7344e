using System.IO;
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
		Scene.Build(false);
		EngineHost.Wait(3f);
		EngineHost.Tap(360, 600); // dismisses the first-launch tutorial
		EngineHost.Wait(1f);
	}
}

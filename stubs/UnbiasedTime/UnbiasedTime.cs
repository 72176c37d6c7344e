// Stand-in for the UnbiasedTime plugin: the device's unbiased clock is the engine's clock (EngineHost.Now).
using System;
using UnityEngine;

public class UnbiasedTime
{
	public static UnbiasedTime Instance { get; } = new UnbiasedTime();

	public DateTime UtcNow() => EngineHost.Now;
	public bool IsUsingSystemTime() => false;
}

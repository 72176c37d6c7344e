// Stand-in for the device's clocks as the scripts use them (System.Diagnostics.Stopwatch, System.Timers.Timer): on a phone the
// frames run in real time, so here they run on the engine's clock (EngineHost.Now: game time plus time away while paused), and timers fire on the main thread between frames.
using System;
using System.Collections.Generic;
using System.Timers;
using UnityEngine;

public class Stopwatch
{
	DateTime? startedAt;
	TimeSpan banked;

	public static Stopwatch StartNew() { Stopwatch s = new Stopwatch(); s.Start(); return s; }
	public void Start() { if (startedAt == null) startedAt = EngineHost.Now; }
	public void Stop() { banked = Elapsed; startedAt = null; }
	public void Reset() { banked = TimeSpan.Zero; startedAt = null; }
	public TimeSpan Elapsed => banked + (startedAt == null ? TimeSpan.Zero : EngineHost.Now - startedAt.Value);
	public long ElapsedMilliseconds => (long)Elapsed.TotalMilliseconds;
}

public class Timer
{
	static readonly List<Timer> running = new List<Timer>();
	DateTime due;

	public Timer(double interval) { Interval = interval; }
	public double Interval;
	public bool AutoReset = true;
	public event ElapsedEventHandler Elapsed;

	public void Start() { if (!running.Contains(this)) { running.Add(this); due = EngineHost.Now.AddMilliseconds(Interval); } }
	public void Stop() => running.Remove(this);

	internal static void Tick()
	{
		foreach (Timer t in running.ToArray())
			while (running.Contains(t) && EngineHost.Now >= t.due)
			{
				t.due = t.due.AddMilliseconds(t.Interval);
				if (!t.AutoReset) t.Stop();
				t.Elapsed?.Invoke(t, new ElapsedEventArgs(EngineHost.Now));
			}
	}
}

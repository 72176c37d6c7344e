using System;
using System.Diagnostics;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the start (host/) as a process: the game as a player meets it, with typed commands.
public sealed class HostRun
{
	public string Out, Err;

	// The screens the `screen` commands printed, in order.
	public string[] Screens => Out.Split("\n\n", StringSplitOptions.RemoveEmptyEntries);

	public static string NewDataDir()
	{
		// A fresh directory per run, so no save data carries over from another run.
		string dir = Path.Combine(Path.GetTempPath(), "pickcrafter-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	public static HostRun Start(string dataDir, string commands, string args = "")
	{
		var info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\" --data \"" + dataDir + "\" " + args)
		{
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false
		};
		using Process p = Process.Start(info);
		// Both output streams are read before stdin is written, so a full pipe buffer cannot leave
		// the host and this process waiting on each other.
		var err = p.StandardError.ReadToEndAsync();
		var output = p.StandardOutput.ReadToEndAsync();
		// Carriage returns are stripped so each command ends in a bare "\n".
		p.StandardInput.Write(commands.Replace("\r", ""));
		// Closing stdin tells the host the commands are over.
		p.StandardInput.Close();
		// Waits up to 180 s, then kills the whole process tree.
		if (!p.WaitForExit(180000)) { p.Kill(true); throw new TimeoutException("the host did not end"); }
		return new HostRun { Out = output.Result, Err = err.Result };
	}
}

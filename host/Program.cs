// The start: configures the engine stand-in, builds the scene, runs frames and reads one command a line from standard input.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			// The data directory defaults to "savedata" under the working directory; "--data DIR"
			// replaces it.
			string data = Path.Combine(Directory.GetCurrentDirectory(), "savedata");
			int width = 720, height = 1280;
			bool debug = false, teaser = false;
			for (int i = 0; i < args.Length; i++)
			{
				switch (args[i])
				{
					// The when guards send a "--data" or "--size" given as the last argument, with
					// no value after it, to the default case, which prints the usage line.
					case "--data" when i + 1 < args.Length: data = args[++i]; break;
					case "--size" when i + 1 < args.Length:
						// "--size 1080X1920" is lowercased and split on 'x', giving width 1080 and
						// height 1920.
						string[] wh = args[++i].ToLowerInvariant().Split('x');
						width = int.Parse(wh[0]); height = int.Parse(wh[1]);
						break;
					case "--debug": debug = true; break;
					case "--teaser": teaser = true; break;
					// Any argument not matched above stops the program with exit code 2, before
					// the engine is configured.
					default: Console.Error.WriteLine("usage: Host [--data DIR] [--size WxH] [--debug] [--teaser]"); return 2;
				}
			}
			EngineHost.Configure(width, height, data);
			Scene.Build(debug, teaser);
			// The engine is advanced one second before the first command is read.
			EngineHost.Wait(1f);
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				// Splitting on any whitespace with empty entries removed lets extra spaces or tabs
				// appear between words.
				string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
				// Blank lines and lines beginning with "#" are skipped.
				if (w.Length == 0 || w[0].StartsWith("#")) continue;
				try
				{
					switch (w[0])
					{
						// "tap X Y [count]" takes an optional count that defaults to 1, so "tap
						// 360 640" equals "tap 360 640 1".
						case "tap": EngineHost.Tap(F(w[1]), F(w[2]), w.Length > 3 ? int.Parse(w[3]) : 1); break;
						case "drag": EngineHost.Drag(F(w[1]), F(w[2]), F(w[3]), F(w[4])); break;
						// The text is taken from the raw line after the word "type", so inner
						// spacing is kept: "type  a  b" sends "a  b".
						case "type": EngineHost.Type(line.Trim().Substring(4).TrimStart()); break;
						case "accel": EngineHost.Accel(F(w[1]), F(w[2]), F(w[3])); break;
						case "key": EngineHost.Key(w[1]); break;
						case "wait": EngineHost.Wait(F(w[1])); break;
						// The empty line after the screen text marks where each dump ends.
						case "screen": Console.WriteLine(EngineHost.ScreenText()); Console.WriteLine(); break;
						case "pause": EngineHost.Pause(true); break;
						case "resume": EngineHost.Pause(false); break;
						case "quit": EngineHost.Quit(); return 0;
						default: Console.WriteLine("unknown command: " + w[0]); break;
					}
				}
				catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
				{
					// A missing argument, an unparsable number or an argument error is reported
					// and reading goes on; any other exception is not caught here.
					Console.WriteLine("bad command: " + line.Trim() + " (" + e.Message + ")");
				}
			}
			// Reaching the end of input quits the same way as the "quit" command.
			EngineHost.Quit();
			return 0;
		}

		/// <summary>
		/// Invariant culture makes "0.5" parse the same under any system locale.
		/// </summary>
		static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);
	}
}

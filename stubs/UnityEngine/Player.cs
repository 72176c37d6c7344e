// Stand-in for the Unity engine (UnityEngine): Time, Screen, Application, Debug, SystemInfo, QualitySettings, Handheld, WWW helpers.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum QualityLevel { Fastest, Fast, Simple, Good, Beautiful, Fantastic }
	public enum AndroidActivityIndicatorStyle { DontShow = -1, Large = 0, InversedLarge = 1, Small = 2, InversedSmall = 3 }

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Time
	{
		internal static float step = 1f / 30f;
		internal static double clock, unscaledClock;
		internal static float dt;
		internal static int frames;
		internal static float now => (float)clock;
		public static float timeScale = 1f;
		public static float time => (float)clock;
		public static float deltaTime => dt;
	}

	public static class Screen
	{
		internal static int w = 720, h = 1280;
		public static int width => w;
		public static int height => h;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	public static class Application
	{
		internal static string dataPath = Path.Combine(Directory.GetCurrentDirectory(), "savedata");
		/// <summary>
		/// The platform is always Android here, unlike Unity, which reports the platform the build
		/// actually runs on.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static bool isEditor => false;
		public static string persistentDataPath => dataPath;
		public static string temporaryCachePath { get { string p = Path.Combine(dataPath, "cache"); Directory.CreateDirectory(p); return p; } }
		public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string version => "2.00";
		public static int targetFrameRate = -1;
		/// <summary>
		/// Only logs the address to standard error, where Unity opens it in the device's browser.
		/// </summary>
		public static void OpenURL(string url) => Console.Error.WriteLine("[Application] OpenURL " + url);
		/// <summary>
		/// Only logs the file name; no image is written, unlike Unity, which saves a PNG of the
		/// frame.
		/// </summary>
		public static void CaptureScreenshot(string filename) => Console.Error.WriteLine("[Application] CaptureScreenshot " + filename);
	}

	public static class Debug
	{
		public static void Log(object message) => Console.Error.WriteLine(message);
		public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
		public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
		public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
		public static void Break() => Console.Error.WriteLine("[Debug] Break");
	}

	public static class SystemInfo
	{
		public static bool supportsGyroscope => false;
		public static string operatingSystem => "Android OS 6.0.1 / API-23";
		public static string deviceModel => "Stand-in Android device";
		// this machine's name stands for the phone's own id; a test may set another device's
		public static string deviceUniqueIdentifier = Environment.MachineName;
	}

	public static class QualitySettings
	{
		static int level = (int)QualityLevel.Good;
		public static void SetQualityLevel(int index) => level = index;
	}

	public static class Handheld
	{
		public static void Vibrate() => Console.Error.WriteLine("[Handheld] Vibrate");
		public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) { }
		public static void StartActivityIndicator() => Console.Error.WriteLine("[Handheld] StartActivityIndicator");
		public static void StopActivityIndicator() => Console.Error.WriteLine("[Handheld] StopActivityIndicator");
	}

	public class WWW
	{
		public static string EscapeURL(string s) => Uri.EscapeDataString(s ?? "").Replace("%20", "+");
	}

	public class WWWForm
	{
		internal readonly Dictionary<string, object> fields = new Dictionary<string, object>();
		public void AddField(string fieldName, string value) => fields[fieldName] = value;
		/// <summary>
		/// The file name is dropped and only the bytes are kept, where Unity sends the file name
		/// along with the data.
		/// </summary>
		public void AddBinaryData(string fieldName, byte[] contents, string fileName) => fields[fieldName] = contents;
	}
}

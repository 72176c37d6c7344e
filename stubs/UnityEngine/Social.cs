// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms): a device without game services; nobody is signed in and every call answers false.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface IAchievement { }

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void LoadAchievements(Action<IAchievement[]> callback);
		void ReportScore(long score, string board, Action<bool> callback);
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
	}
}

namespace UnityEngine
{
	public static class Social
	{
		class SignedOutUser : ILocalUser
		{
			public bool authenticated => false;
			public void Authenticate(Action<bool> callback) => callback?.Invoke(false);
		}

		class NoServices : ISocialPlatform
		{
			public ILocalUser localUser { get; } = new SignedOutUser();
			public void ReportProgress(string achievementID, double progress, Action<bool> callback) => callback?.Invoke(false);
			public void LoadAchievements(Action<IAchievement[]> callback) => callback?.Invoke(new IAchievement[0]);
			public void ReportScore(long score, string board, Action<bool> callback) => callback?.Invoke(false);
			public void ShowAchievementsUI() { }
			public void ShowLeaderboardUI() { }
		}

		static ISocialPlatform active;

		/// <summary>
		/// Until a test assigns another platform, the first read builds NoServices, unlike Unity,
		/// whose default is Game Center on iOS and its local platform elsewhere.
		/// </summary>
		public static ISocialPlatform Active { get => active ??= new NoServices(); set => active = value; }
		public static ILocalUser localUser => Active.localUser;
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);
		public static void LoadAchievements(Action<IAchievement[]> callback) => Active.LoadAchievements(callback);
		public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
		public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
		public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
	}
}

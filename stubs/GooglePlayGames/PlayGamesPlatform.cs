// Stand-in for Google Play Games for Unity (GooglePlayGames, .BasicApi, .BasicApi.SavedGame): never signed in; sign-in answers false a frame later and every call ends with a failure status.
using System;
using System.Collections;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesLocalUser : ILocalUser
	{
		public bool authenticated => false;
		/// <summary>
		/// Never reaches Google Play services. The callback always gets false on the next frame,
		/// whereas the plugin's sign-in can succeed and report true.
		/// </summary>
		public void Authenticate(Action<bool> callback)
		{
			Debug.Log("PlayGames: sign-in failed (no Google Play services)");
			PlayGamesHelperObject.RunOnGameThread(() => callback?.Invoke(false));
		}
	}

	// As in the plugin, answers reach the game on a later frame, through its helper object.
	public class PlayGamesHelperObject : MonoBehaviour
	{
		static PlayGamesHelperObject instance;

		public static void RunOnGameThread(Action action)
		{
			if (instance == null)
			{
				GameObject go = new GameObject("PlayGames_QueueRunner");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<PlayGamesHelperObject>();
			}
			instance.StartCoroutine(AfterAFrame(action));
		}

		static IEnumerator AfterAFrame(Action action)
		{
			yield return null;
			action();
		}
	}

	public class PlayGamesPlatform : ISocialPlatform
	{
		static PlayGamesPlatform instance;

		public static PlayGamesPlatform Instance => instance ??= new PlayGamesPlatform();
		/// <summary>
		/// The configuration is dropped, so EnableSavedGames and other builder settings change
		/// nothing here, unlike the plugin, which sets up its client from them.
		/// </summary>
		public static void InitializeInstance(PlayGamesClientConfiguration configuration) => instance = new PlayGamesPlatform();
		public static PlayGamesPlatform Activate() => (PlayGamesPlatform)(Social.Active = Instance);

		public ILocalUser localUser { get; } = new PlayGamesLocalUser();
		public ISavedGameClient SavedGame { get; } = new SavedGameClient();

		public void Authenticate(Action<bool> callback, bool silent) => localUser.Authenticate(callback);
		/// <summary>
		/// No server auth code is ever issued. The callback gets SignInRequired and null at once,
		/// during the same call, rather than after a request to Google.
		/// </summary>
		public void GetServerAuthCode(Action<CommonStatusCodes, string> callback) => callback?.Invoke(CommonStatusCodes.SignInRequired, null);
		public void ReportProgress(string achievementID, double progress, Action<bool> callback) => callback?.Invoke(false);
		public void LoadAchievements(Action<IAchievement[]> callback) => callback?.Invoke(new IAchievement[0]);
		public void ReportScore(long score, string board, Action<bool> callback) => callback?.Invoke(false);
		public void ShowAchievementsUI() { }
		public void ShowLeaderboardUI() { }
	}
}

namespace GooglePlayGames.BasicApi
{
	public enum DataSource { ReadCacheOrNetwork }

	public enum CommonStatusCodes { Success = 0, SignInRequired = 4 }

	public struct PlayGamesClientConfiguration
	{
		public class Builder
		{
			public Builder EnableSavedGames() => this;
			public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
		}
	}
}

namespace GooglePlayGames.BasicApi.SavedGame
{
	public enum ConflictResolutionStrategy { UseLongestPlaytime }

	public enum SavedGameRequestStatus { Success = 1, AuthenticationError = -3 }

	public enum SelectUIStatus { SavedGameSelected = 1, AuthenticationError = -3 }

	public interface ISavedGameMetadata
	{
		string Filename { get; }
	}

	public struct SavedGameMetadataUpdate
	{
		public TimeSpan? UpdatedPlayedTime { get; private set; }
		public string UpdatedDescription { get; private set; }
		public byte[] UpdatedPngCoverImage { get; private set; }

		public struct Builder
		{
			TimeSpan? playedTime;
			string description;
			byte[] coverImage;
			public Builder WithUpdatedPlayedTime(TimeSpan newPlayedTime) { playedTime = newPlayedTime; return this; }
			public Builder WithUpdatedDescription(string newDescription) { description = newDescription; return this; }
			public Builder WithUpdatedPngCoverImage(byte[] newPngCoverImage) { coverImage = newPngCoverImage; return this; }
			public SavedGameMetadataUpdate Build() =>
				new SavedGameMetadataUpdate { UpdatedPlayedTime = playedTime, UpdatedDescription = description, UpdatedPngCoverImage = coverImage };
		}
	}

	public interface ISavedGameClient
	{
		void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
		void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
		void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
		void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> callback);
	}

	/// <summary>
	/// Every saved-game call ignores its arguments and synchronously answers AuthenticationError
	/// with null data or metadata, where the plugin opens, reads and writes cloud saves.
	/// </summary>
	class SavedGameClient : ISavedGameClient
	{
		public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback) =>
			callback?.Invoke(SavedGameRequestStatus.AuthenticationError, null);
		public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback) =>
			completedCallback?.Invoke(SavedGameRequestStatus.AuthenticationError, null);
		public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback) =>
			callback?.Invoke(SavedGameRequestStatus.AuthenticationError, null);
		public void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> callback) =>
			callback?.Invoke(SelectUIStatus.AuthenticationError, null);
	}
}

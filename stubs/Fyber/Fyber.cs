// Stand-in for the Fyber ads SDK (FyberPlugin): no network; a requested rewarded video is available at once, and Ad.Start() plays it to the end and reports AdResult { Status = AdStatus.OK, Message = "CLOSE_FINISHED" } through FyberCallback.AdFinished.
using System;
using UnityEngine;

namespace FyberPlugin
{
	public enum AdFormat { REWARDED_VIDEO }
	public enum AdStatus { OK, Error }

	public class RequestError { }

	public class AdResult
	{
		public AdStatus Status;
		public string Message;
	}

	public class Ad
	{
		public void Start()
		{
			Debug.Log("Fyber: rewarded video played to the end");
			FyberCallback.Finished(new AdResult { Status = AdStatus.OK, Message = "CLOSE_FINISHED" });
		}
	}

	public static class FyberCallback
	{
		public static event Action<Ad> AdAvailable;
		public static event Action<AdFormat> AdNotAvailable;
		public static event Action<RequestError> RequestFail;
		public static event Action<AdResult> AdFinished;

		internal static void Available(Ad ad) => AdAvailable?.Invoke(ad);
		internal static void Finished(AdResult result) => AdFinished?.Invoke(result);
	}

	public class Fyber
	{
		public class Settings
		{
			internal string appId;
			public Settings WithSecurityToken(string securityToken) => this;
			public void Start() => Debug.Log("Fyber: started for app " + appId);
		}

		public static Settings With(string appId) => new Settings { appId = appId };
	}

	public class RewardedVideoRequester
	{
		public static RewardedVideoRequester Create() => new RewardedVideoRequester();
		public RewardedVideoRequester NotifyUserOnCompletion(bool notifyUser) => this;

		public void Request()
		{
			Debug.Log("Fyber: rewarded video available");
			FyberCallback.Available(new Ad());
		}
	}
}

namespace Fyber
{
	static class ImportedNamespace { }
}

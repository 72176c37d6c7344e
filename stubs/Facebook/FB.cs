// Stand-in for the Facebook SDK for Unity (Facebook.Unity): initialises, stays logged out; log-in, shares and Graph calls end cancelled or refused; app events go to the log.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod { GET, POST, DELETE }

	public interface IResult
	{
		string Error { get; }
		string RawResult { get; }
		bool Cancelled { get; }
	}
	public interface ILoginResult : IResult { AccessToken AccessToken { get; } }
	public interface IGraphResult : IResult { }
	public interface IShareResult : IResult { string PostId { get; } }

	class Result : ILoginResult, IGraphResult, IShareResult
	{
		public string Error { get; set; }
		public string RawResult { get; set; }
		public bool Cancelled { get; set; }
		public AccessToken AccessToken => null;
		public string PostId => null;
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; private set; }
		public string TokenString { get; private set; }
	}

	public static class AppEventName
	{
		public const string AchievedLevel = "fb_mobile_level_achieved";
		public const string CompletedTutorial = "fb_mobile_tutorial_completion";
		public const string InitiatedCheckout = "fb_mobile_initiated_checkout";
		public const string SpentCredits = "fb_mobile_spent_credits";
		public const string UnlockedAchievement = "fb_mobile_achievement_unlocked";
		public const string ViewedContent = "fb_mobile_content_view";
	}

	public static class AppEventParameterName
	{
		public const string ContentID = "fb_content_id";
		public const string ContentType = "fb_content_type";
		public const string Level = "fb_level";
		public const string Success = "fb_success";
	}

	public static class FB
	{
		const string NoTokenError = "An active access token must be used to query information about the current user.";

		public static bool IsInitialized { get; private set; }
		/// <summary>
		/// Always false in this stub. In the SDK it reflects whether a user is logged in.
		/// </summary>
		public static bool IsLoggedIn => false;

		/// <summary>
		/// Marks the stub as initialised and calls back at once, ignoring the other arguments. The
		/// SDK initialises asynchronously from the app's Facebook settings.
		/// </summary>
		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			IsInitialized = true;
			onInitComplete?.Invoke();
		}

		public static void ActivateApp() => Debug.Log("FB: app activated");

		public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			// Shows no dialog. The callback always gets a cancelled result with a null token.
			Debug.Log("FB: log-in with " + string.Join(",", permissions ?? Enumerable.Empty<string>()) + " cancelled");
			callback?.Invoke(new Result { Cancelled = true, RawResult = "{\"cancelled\":true}" });
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null) =>
			Refuse(query, method, callback);

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, WWWForm formData) =>
			Refuse(query, method, callback);

		static void Refuse(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
		{
			// Every Graph call is refused with the no-token error, whatever the query.
			Debug.Log("FB: " + method + " " + query + " refused (not logged in)");
			callback?.Invoke(new Result
			{
				Error = NoTokenError,
				RawResult = "{\"error\":{\"message\":\"" + NoTokenError + "\",\"type\":\"OAuthException\",\"code\":2500}}"
			});
		}

		public static void FeedShare(string toId = "", Uri link = null, string linkName = "", string linkCaption = "", string linkDescription = "",
			Uri picture = null, string mediaSource = "", FacebookDelegate<IShareResult> callback = null)
		{
			Debug.Log("FB: feed share of " + link + " cancelled");
			callback?.Invoke(new Result { Cancelled = true, RawResult = "{\"cancelled\":true}" });
		}

		/// <summary>
		/// App events and purchases are only logged here, not sent to Facebook.
		/// </summary>
		public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null) =>
			Debug.Log("FB app event: " + logEvent + (valueToSum.HasValue ? " " + valueToSum.Value : "") + Describe(parameters));

		public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null) =>
			Debug.Log("FB purchase: " + logPurchase + " " + currency + Describe(parameters));

		static string Describe(Dictionary<string, object> parameters) =>
			parameters == null ? "" : " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}";
	}
}

namespace Facebook.Unity.Canvas
{
	class CanvasFacebook { }
}

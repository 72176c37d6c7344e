// Stand-in for the PlayFab client SDK (PlayFab, PlayFab.ClientModels): signs in locally, title data from PlayFabStandIn.TitleData, validates only the billing stand-in's paid receipts, refuses account links and cloud script.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab
{
	public static class PlayFabSettings
	{
		public static string TitleId;
	}

	public static class PlayFabStandIn
	{
		public static readonly Dictionary<string, string> TitleData = new Dictionary<string, string>();
	}

	public enum PlayFabErrorCode
	{
		Success = 0,
		InvalidParams = 1000,
		AccountAlreadyLinked = 1011,
		LinkedAccountAlreadyClaimed = 1012,
		InvalidFacebookToken = 1013,
		InvalidReceipt = 1021,
		ReceiptAlreadyUsed = 1022,
		ReceiptCancelled = 1023,
		InvalidGoogleToken = 1026,
		InvalidVirtualCurrency = 1051,
		FeatureNotConfiguredForTitle = 1078,
		NoMatchingCatalogItemForReceipt = 1079,
		InvalidCurrencyCode = 1080,
		NotAuthenticated = -1,
		InvalidSessionTicket = -2,
		InvalidBundleID = -3,
		ReceiptDoesNotContainInAppItems = -4,
		ReceiptContainsMultipleInAppItems = -5
	}

	public class PlayFabError
	{
		public int HttpCode;
		public PlayFabErrorCode Error;
		public string ErrorMessage;
		public Dictionary<string, List<string>> ErrorDetails;
	}

	public static class SimpleJson
	{
		public static T DeserializeObject<T>(string json) => JsonSerializer.Deserialize<T>(json);
	}

	public static class PlayFabClientAPI
	{
		static string playFabId;
		static readonly HashSet<string> usedReceipts = new HashSet<string>();

		public static bool IsClientLoggedIn() => playFabId != null;

		public static void LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null) =>
			Login("android:" + request.AndroidDeviceId, resultCallback);

		public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null) =>
			Login("custom:" + request.CustomId, resultCallback);

		/// <summary>
		/// Sign-in never touches the network and never fails, and errorCallback and CreateAccount
		/// are ignored. The id is the first 8 bytes of a SHA-256 of TitleId, a slash and the device
		/// or custom id, written as 16 upper-case hex digits, so the same title and id always give
		/// the same player. PlayFab assigns ids on its servers instead.
		/// </summary>
		static void Login(string id, Action<LoginResult> resultCallback)
		{
			playFabId = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(PlayFabSettings.TitleId + "/" + id)), 0, 8);
			Debug.Log("PlayFab: signed in locally as " + playFabId);
			resultCallback?.Invoke(new LoginResult { PlayFabId = playFabId });
		}

		/// <summary>
		/// Account links always fail, with InvalidFacebookToken or InvalidGoogleToken when signed
		/// in, where PlayFab would link a valid token.
		/// </summary>
		public static void LinkFacebookAccount(LinkFacebookAccountRequest request, Action<LinkFacebookAccountResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null) =>
			Fail(errorCallback, IsClientLoggedIn() ? PlayFabErrorCode.InvalidFacebookToken : PlayFabErrorCode.NotAuthenticated, "Facebook account link refused");

		public static void LinkGoogleAccount(LinkGoogleAccountRequest request, Action<LinkGoogleAccountResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null) =>
			Fail(errorCallback, IsClientLoggedIn() ? PlayFabErrorCode.InvalidGoogleToken : PlayFabErrorCode.NotAuthenticated, "Google account link refused");

		public static void GetCloudScriptUrl(GetCloudScriptUrlRequest request, Action<GetCloudScriptUrlResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null) =>
			Fail(errorCallback, IsClientLoggedIn() ? PlayFabErrorCode.FeatureNotConfiguredForTitle : PlayFabErrorCode.NotAuthenticated, "No cloud script for this title");

		public static void RunCloudScript(RunCloudScriptRequest request, Action<RunCloudScriptResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null) =>
			Fail(errorCallback, IsClientLoggedIn() ? PlayFabErrorCode.FeatureNotConfiguredForTitle : PlayFabErrorCode.NotAuthenticated, "No cloud script for this title");

		public static void GetTitleData(GetTitleDataRequest request, Action<GetTitleDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
		{
			if (!IsClientLoggedIn()) { Fail(errorCallback, PlayFabErrorCode.NotAuthenticated, "Not signed in"); return; }
			Dictionary<string, string> data = PlayFabStandIn.TitleData
				.Where(p => request.Keys == null || request.Keys.Contains(p.Key))
				.ToDictionary(p => p.Key, p => p.Value);
			resultCallback?.Invoke(new GetTitleDataResult { Data = data });
		}

		public static void ValidateGooglePlayPurchase(ValidateGooglePlayPurchaseRequest request, Action<ValidateGooglePlayPurchaseResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
		{
			if (Validate(request.ReceiptJson, request.Signature, errorCallback))
				resultCallback?.Invoke(new ValidateGooglePlayPurchaseResult());
		}

		public static void ValidateIOSReceipt(ValidateIOSReceiptRequest request, Action<ValidateIOSReceiptResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
		{
			if (Validate(request.ReceiptData, null, errorCallback))
				resultCallback?.Invoke(new ValidateIOSReceiptResult());
		}

		static bool Validate(string receipt, string signature, Action<PlayFabError> errorCallback)
		{
			if (!IsClientLoggedIn()) Fail(errorCallback, PlayFabErrorCode.NotAuthenticated, "Not signed in");
			else if (receipt == null || !Soomla.Store.BillingStandIn.IssuedReceipts.TryGetValue(receipt, out string issued) || issued != signature)
				Fail(errorCallback, PlayFabErrorCode.InvalidReceipt, "Receipt not issued by the store");
			else if (!usedReceipts.Add(receipt)) Fail(errorCallback, PlayFabErrorCode.ReceiptAlreadyUsed, "Receipt already used");
			else
			{
				Debug.Log("PlayFab: receipt validated");
				return true;
			}
			return false;
		}

		static void Fail(Action<PlayFabError> errorCallback, PlayFabErrorCode code, string message)
		{
			Debug.Log("PlayFab: " + code + " -- " + message);
			errorCallback?.Invoke(new PlayFabError
			{
				HttpCode = code == PlayFabErrorCode.NotAuthenticated ? 401 : 400,
				Error = code,
				ErrorMessage = message
			});
		}
	}
}

namespace PlayFab.ClientModels
{
	public class LoginWithAndroidDeviceIDRequest
	{
		public string TitleId, AndroidDeviceId, OS, AndroidDevice;
		public bool? CreateAccount;
	}

	public class LoginWithCustomIDRequest
	{
		public string TitleId, CustomId;
		public bool? CreateAccount;
	}

	public class LoginResult
	{
		public string PlayFabId;
	}

	public class LinkFacebookAccountRequest
	{
		public string AccessToken;
		public bool? ForceLink;
	}

	public class LinkFacebookAccountResult { }

	public class LinkGoogleAccountRequest
	{
		public string AccessToken;
	}

	public class LinkGoogleAccountResult { }

	public class GetCloudScriptUrlRequest
	{
		public bool? Testing;
	}

	public class GetCloudScriptUrlResult
	{
		public string Url;
	}

	public class RunCloudScriptRequest
	{
		public string ActionId;
		public object Params;
	}

	public class RunCloudScriptResult
	{
		public string ResultsEncoded;
	}

	public class GetTitleDataRequest
	{
		public List<string> Keys;
	}

	public class GetTitleDataResult
	{
		public Dictionary<string, string> Data;
	}

	public class ValidateGooglePlayPurchaseRequest
	{
		public string ReceiptJson, Signature, CurrencyCode;
		public uint? PurchasePrice;
	}

	public class ValidateGooglePlayPurchaseResult { }

	public class ValidateIOSReceiptRequest
	{
		public string ReceiptData, CurrencyCode;
		public int PurchasePrice;
	}

	public class ValidateIOSReceiptResult { }
}

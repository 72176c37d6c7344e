/*
 * Rewarded videos follow a single cached-ad cycle. InitAdPlatform starts the SDK, subscribes the
 * four callbacks and requests the first video. The availability callbacks keep videoAd and
 * GameData.isAdAvailable in step. ShowVideoAd uses the cached ad once, and every finish or miss
 * requests the next one. A fully watched video leads to AwardVideoReward and its reward popup.
 */
using UnityEngine;
using System;
using FyberPlugin;

public static class AdsController
{
	private const string APP_ID = "FYBER_APP_ID";
	private const string SECURITY_TOKEN = "FYBER_SECURITY_TOKEN";
	private const string AD_TAG = "rewarded_video";

	private static Ad videoAd;

	public static void InitAdPlatform()
	{
		// Call this once: every call subscribes the four handlers again.
		FyberPlugin.Fyber.With(APP_ID).WithSecurityToken(SECURITY_TOKEN).Start();
		FyberCallback.AdAvailable += OnAdAvailable;
		FyberCallback.AdNotAvailable += OnAdNotAvailable;
		FyberCallback.RequestFail += OnRequestFail;
		FyberCallback.AdFinished += OnAdFinished;
		RequestVideo();
	}

	public static void ShowVideoAd()
	{
		AppEventsLogger.LogAdInitiated();
		// Both the flag and the cached ad must be present. The ad is cleared before Start, so it
		// can be shown only once.
		if (GameData.isAdAvailable && videoAd != null) {
			GameData.isAdAvailable = false;
			Ad ad = videoAd;
			videoAd = null;
			ad.Start();
		} else {
			AppEventsLogger.LogAdFailure(AD_TAG, "not_available");
			ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Free Picks", "No videos available\n\nPlease try again later", true), false);
			// A miss also asks for a fresh video, so a later tap may succeed.
			RequestVideo();
		}
	}

	private static void RequestVideo()
	{
		RewardedVideoRequester.Create().NotifyUserOnCompletion(false).Request();
	}

	private static void OnAdAvailable(Ad ad)
	{
		videoAd = ad;
		GameData.isAdAvailable = true;
	}

	private static void OnAdNotAvailable(AdFormat adFormat)
	{
		videoAd = null;
		GameData.isAdAvailable = false;
	}

	private static void OnRequestFail(RequestError error)
	{
		videoAd = null;
		GameData.isAdAvailable = false;
		AppEventsLogger.LogAdFailure(AD_TAG, "request_failed");
	}

	private static void OnAdFinished(AdResult result)
	{
		// Only status OK with the message "CLOSE_FINISHED" earns the reward. Any other outcome is
		// logged, and "CLOSE_ABORTED" is flagged as an abort.
		if (result.Status == AdStatus.OK && result.Message == "CLOSE_FINISHED") {
			AwardVideoReward();
		} else {
			AppEventsLogger.LogAdFailure(AD_TAG, result.Message, result.Message == "CLOSE_ABORTED");
		}
		// A new video is requested after every finish, whatever its result.
		RequestVideo();
	}

	// A watched video earns picks; the first of the day carries the daily bonus that AdRewardPopup multiplies in
	private static void AwardVideoReward()
	{
		int today = UnbiasedTime.Instance.UtcNow().DayOfYear;
		// The bonus is decided by day of year: last 45 and today 46 gives a bonus, and a second
		// video on day 46 does not.
		bool dailyBonus = today != GameData.lastAdDayOfTheYear;
		if (dailyBonus) {
			GameData.lastAdDayOfTheYear = today;
			ChestStoreView.dailyRewardAvailable = false;
		}
		// The reward is the chest cost times a random factor from 0.6 to 1.25, rounded up: cost
		// 1000 and factor 0.7331 give 734.
		double reward = Math.Ceiling(GameData.currentSMChestCost * UnityEngine.Random.Range(.6f, 1.25f));
		AppEventsLogger.LogAdComplete(AD_TAG, dailyBonus, (float)reward);
		ResourceManager.PopupViewController.ShowPopup(new AdRewardPopup(dailyBonus, reward), false);
	}
}

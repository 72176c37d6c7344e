/*
 * Schedules Android local notifications for chest reminders and for inactivity, and runs the
 * Twitter and Facebook share flows that can end in a once-a-day reward. The Facebook flow is a
 * chain of callbacks: initialise the SDK, log in with publish permission, check that permission
 * through the Graph API, then post a screenshot photo or fall back to a feed share. FBLoginCalled
 * and FB_publishActionsGranted are static state shared by those callbacks. Every successful share
 * ends in shareCallBackSuccess.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Facebook.Unity;
using Facebook.MiniJSON;

using Fentetix;

public class SocialEvent
{
	/// <summary>
	/// Set only when a login callback succeeds and never cleared here, so after that
	/// FacebookSDKShare stops starting new logins.
	/// </summary>
	private static bool FBLoginCalled = false;
	/// <summary>
	/// null means the permission is not yet checked, true means publish_actions is granted, and
	/// false means it was checked and not granted.
	/// </summary>
	private static bool? FB_publishActionsGranted = null;

	public enum shareType
	{
		Facebook,
		Twitter,
		Other
	}
	
	private const string FBlink = "https://facebook.com/pickcraftergame";
	private const string TWlink = "https://twitter.com/pickcraftergame";
	private const string Address = "http://twitter.com/intent/tweet";

	/// <summary>
	/// Ids are taken in order from index 0. When chest reminders are skipped, the five inactivity
	/// notifications use the first five ids instead of the last five.
	/// </summary>
	private static int[] ScheduledIds = new int[] {
		94173,	// Picks ready for SMChest
		14865,  // SMChest Available
		31831,  // SMChest Available
		22196,  // SMChest Available
		97750,  // Stale notification
		52374,  // Stale notification
		97639,  // Stale notification
		54900,  // Stale notification
		98014   // Stale notification
	};

	// All notifications here need to be rescheduled.  Should not be cancelled.  This is the "declared" setting, not
	// an accurate reflection of which are presented.
	public static void publishLocalNotifications() {
		// On iOS nothing is scheduled until push permission has been requested. Other platforms go
		// on, but scheduleNotification acts only on Android.
		if (Application.platform == RuntimePlatform.IPhonePlayer && !GameData.pushNotifPermRequested) {
			return;
		}

		string title;
		string body;
		int notificationIdIndex = 0;

		// The same ids are reused, so clearing first makes each call replace the earlier set
		// instead of adding to it.
		clearLocalNotifications();

		// Chest reminders need the setting turned on and an income of at least 0.1 picks per
		// second. The rate divides the shortfall below, so zero is kept out.
		if (GameData.chestNotifEnabled && GameData.picksPS >= 0.1) {

			int fireTimeSec;
			
			if (GameData.currentPicks >= GameData.currentSMChestCost) {
				fireTimeSec = 7200; // set for 2 hours because the player may quit now but come back soon, or with another Chest purchase, increasing calced time
			}
			else {	
				double timeToSMChestCost = GameData.currentSMChestCost - GameData.currentPicks;
				// Assumes only 60% of the current rate, then adds ten minutes. For example, being
				// 3,000 picks short at 5 picks/s gives 3000 / 3 = 1000 s, plus 600, for 1600 s.
				fireTimeSec = (int)(timeToSMChestCost / (GameData.picksPS * .6));
				fireTimeSec += 60 * 10; // add 10 minutes as a factor of safety!
			}

			title = "PickCrafter";
			body = "You have enough Picks for a Small Chest!";
			scheduleNotification(title, body, fireTimeSec, SocialEvent.ScheduledIds[notificationIdIndex++]);

			// Schedule several, future Chest Notifes
			string[] bodies = new string[] {
				"Don't forget to open your Small Chest!",
				"Feeling Lucky? Come open your Small Chest!",
				"There could be a suprise in your Small Chest... Curious?",
				"Small chest time! Best of luck!",
			};
			// Shuffling gives the three follow-up reminders different texts in random order. Only
			// three of the four bodies are used.
			Common.Shuffle(bodies);

			// Each += carries the running total forward. From a 1600 s start the follow-ups fire
			// at 8,800 s, 88,000 s and 160,000 s.
			scheduleNotification(title, bodies[0], (fireTimeSec += 7200), SocialEvent.ScheduledIds[notificationIdIndex++]);
			scheduleNotification(title, bodies[1], (fireTimeSec += 79200), SocialEvent.ScheduledIds[notificationIdIndex++]);
			scheduleNotification(title, bodies[2], (fireTimeSec += 72000), SocialEvent.ScheduledIds[notificationIdIndex++]);
		}
		
		generateStaleNotification(out title, out body);
		// Fires at 15, 30, 45, 60 and 90 days. Each text is drawn on its own, so two of them may
		// be the same.
		scheduleNotification(title, body, 15 * 24 * 60 * 60, SocialEvent.ScheduledIds[notificationIdIndex++]); // 15 days
		generateStaleNotification(out title, out body);
		scheduleNotification(title, body, 30 * 24 * 60 * 60, SocialEvent.ScheduledIds[notificationIdIndex++]); // 30 days
		generateStaleNotification(out title, out body);
		scheduleNotification(title, body, 45 * 24 * 60 * 60, SocialEvent.ScheduledIds[notificationIdIndex++]); // 45 days
		generateStaleNotification(out title, out body);
		scheduleNotification(title, body, 60 * 24 * 60 * 60, SocialEvent.ScheduledIds[notificationIdIndex++]); // 60 days
		generateStaleNotification(out title, out body);
		scheduleNotification(title, body, 90 * 24 * 60 * 60, SocialEvent.ScheduledIds[notificationIdIndex++]); // 90 days

	}
	
	private static void scheduleNotification( string title, string body, int fireTimeSec, int notificationId ) {
		if (Application.platform == RuntimePlatform.Android) {
			// The value is widened to long before multiplying: 90 days is 7,776,000 s, which is
			// 7,776,000,000 ms and past the int range.
			long delay = fireTimeSec;
			long delayInMS = delay * 1000;
			
			Area730.Notifications.NotificationBuilder notif = new Area730.Notifications.NotificationBuilder( notificationId, title, body);
			// Builds a one-shot, auto-cancelling notification with the default alerts, using the
			// "icon_512" resource for both icons.
			notif.setTicker(title)
				.setDefaults(Area730.Notifications.NotificationBuilder.DEFAULT_ALL)
				.setAlertOnlyOnce(false).setDelay(delayInMS).setRepeating(false).setAutoCancel(true)
				.setSmallIcon("icon_512").setLargeIcon("icon_512");

			Area730.Notifications.AndroidNotifications.scheduleNotification( notif.build() );
		}
	}
	
	private static void generateStaleNotification(out string title, out string body) {
		List<string> titles = new List<string>();
		List<string> bodies = new List<string>();
		
		titles.Add("BOOM!");
		bodies.Add("Explode a Creep lately?");
		
		titles.Add("Biomes!");
		bodies.Add("Have you reached all the biomes?");
		
		titles.Add("Extra Blocks!");
		bodies.Add("Boost yourself with some abilities!");
		
		titles.Add("It Burns!");
		bodies.Add("Caught On-Fire today?");
		
		titles.Add("PickCrafter");
		bodies.Add("It's time to upgrade your Gear!");
		
		titles.Add("Feeling Lucky?");
		bodies.Add("Come open a Chest!");
		
		titles.Add("Pickaxes!");
		bodies.Add("Unlock a new Pickaxe today!");
		
		titles.Add("Leaderboards!");
		bodies.Add("How do you stack up against the competition?");
		
		// Titles and bodies are added in pairs, so one index keeps them matched. Range with int
		// bounds excludes the upper bound, giving 0 to 7.
		int index = UnityEngine.Random.Range(0, titles.Count);
		
		title = titles[index];
		body = bodies[index];
	}

	public static void clearLocalNotifications() {
		// Scheduling happens only on Android, so other platforms have nothing to clear.
		if (Application.platform == RuntimePlatform.Android) {
			// Send clearAll (for Notification bar clean-up)
			// and then clear specific ids (for internal object clean-up).
			Area730.Notifications.AndroidNotifications.clearAll();
			
			for (int i = 0; i < SocialEvent.ScheduledIds.Length; i++) {
				Area730.Notifications.AndroidNotifications.cancelNotification(SocialEvent.ScheduledIds[i]);
			}
		}
	}

	public static void Share() {
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
			ResourceManager.PopupViewController.ShowPopup(new SharePopup(), force: false);
		}
		else {
			ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Error", "Unsupported platform\n\nCannot Share", true), force: false);
		}
	}

	public static void shareCallBackSuccess(shareType type) {
		// if type is other (i.e. user did not open twitter from game or other share hook) 
		// return as the player did not earn social media reward.
		if (type == shareType.Other) {
			ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Social", "Thanks for sharing!", false), force: false);
			return;
		}
		
		// The reward is given at most once per day of the year, and the day is stored before the
		// popup opens. The amount is the small chest cost times a random factor from 0.6 to 1.25,
		// rounded up; a cost of 1,000 and a factor of 0.8 give 800.
		if(shareRewardAvailable ()) {
			GameData.lastShareDayOfTheYear = UnbiasedTime.Instance.UtcNow().DayOfYear;
			double reward = Math.Ceiling(GameData.currentSMChestCost * UnityEngine.Random.Range(.6f, 1.25f));
			ResourceManager.PopupViewController.ShowPopup(new AdRewardPopup(false, reward, true), force: false);
		}
		
		// either a facebook or twitter share initiated from game
		else {
			String typeStr = type.ToString();
			// Reached when today's reward is already taken or Facebook permission is refused. It
			// shows a plain confirmation naming the service.
			ResourceManager.PopupViewController.ShowPopup(new SimplePopup(typeStr + " Share", "Posted to " + typeStr + "!", false), force: false);
		}
	}

	public static bool shareRewardAvailable() {
		// A refused (false) Facebook permission also blocks the reward, even for Twitter shares.
		// An unchecked (null) permission counts as allowed.
		return (UnbiasedTime.Instance.UtcNow().DayOfYear != GameData.lastShareDayOfTheYear &&
			(FB_publishActionsGranted == true || FB_publishActionsGranted == null)); 
	}

	/// <summary>
	/// Captures the frame after rendering and writes it as a PNG to the temporary cache under a
	/// file-time name, so each call gets a new path. It waits one more frame, then deletes the
	/// file.
	/// </summary>
	private static IEnumerator screenshotShareDiffusion()
	{
		// We should only read the screen buffer after rendering is complete
		yield return new WaitForEndOfFrame();
		
		double throwaway;
		string prettyPicksText;
		GameData.truncatePriceAndFormat(GameData.totalPicks, out throwaway, out prettyPicksText);
		
		// Create a texture the size of the screen, RGB24 format
		int width = Screen.width;
		int height = Screen.height;
		
		// The texture uses RGB24 without mipmaps. ReadPixels copies the screen into it, and Apply
		// uploads the pixels before encoding.
		Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
		// Read screen contents into the texture
		tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);

		tex.Apply();
		
		// Encode Texture into PNG
		byte[] screenshotBytes = tex.EncodeToPNG();
		UnityEngine.Object.Destroy(tex);
		
		// Generate a new image path each time
		string newImgPath = Application.temporaryCachePath + "/" + DateTime.UtcNow.ToFileTimeUtc().ToString() + ".png";
		System.IO.File.WriteAllBytes(newImgPath, screenshotBytes);
		
		yield return new WaitForEndOfFrame();
		System.IO.File.Delete(newImgPath);
	}

	private static string shareCaption() {
		string prettyPicks;
		double dummy;
		// Only the formatted string output is used. The numeric output is discarded.
		GameData.truncatePriceAndFormat(GameData.totalPicks, out dummy, out prettyPicks);
		return "I have mined " + prettyPicks + " picks, equipped with the " + PickaxeController.GetName(PickaxeController.activePickaxe) + "! #PickCrafter";
	}

	public static void TwitterShare() {
		// Open our Twitter tweeting page
		if (Application.platform == RuntimePlatform.Android) {
			// Android opens the web tweet intent with the caption URL-escaped. iOS runs the
			// screenshot coroutine through gameLogic, because a static class cannot start
			// coroutines itself.
			Application.OpenURL(Address + "?text=" + WWW.EscapeURL(shareCaption()) + "&amp;related=" + WWW.EscapeURL("PickCrafterGame") + "&amp;lang=" + WWW.EscapeURL("en"));
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			ResourceManager.gameLogic.StartCoroutineProxy(screenshotShareDiffusion());
		}
		// Logged on every platform, even when neither branch above ran.
		AppEventsLogger.LogShareInit(shareType.Twitter);
	}

	private static void FBLoginCall() {
		List<string> FB_permissions = new List<string>() { "publish_actions" };
		FB.LogInWithPublishPermissions(FB_permissions, FBloginCallback);
	}
	public static void FacebookSDKShare () {
		// Until the SDK is initialised, the method re-enters from Init's callback. The inner check
		// ends the chain if initialisation did not succeed.
		if(!FB.IsInitialized) {
			FB.Init(delegate() {
				if(FB.IsInitialized) {
					FacebookSDKShare();
				}
			});
			return;
		}


		// The order is: log in (only while no login has succeeded), then check the permission if
		// it is still unknown, then share.
		if(!FB.IsLoggedIn && !FBLoginCalled) {
			FBLoginCall();
		}
		else if (FB_publishActionsGranted == null) {
			FBcheckPermissions();
		}
		else {
			FBChooseShareOption();
		}
		// Logged even when the call only started a login or a permission check.
		AppEventsLogger.LogShareInit(shareType.Facebook);
	}

	public static void FBcheckPermissions() {
		// Request the Facebook Login response to determine if the publish_actions permission is still on
		FB.API("/me/permissions", HttpMethod.GET, response => {
			// The raw result is parsed on errors too, so the error's type and code can be read.
			var responseObject = Json.Deserialize(response.RawResult) as Dictionary<string, object>;
			if(!string.IsNullOrEmpty(response.Error)) {
				object errorObj;
				if(responseObject.TryGetValue("error", out errorObj)) {
					// Either an OAuthException type or code 190 marks the session as logged out.
					bool isLogOut = false;
					Dictionary<string, object> error = errorObj as Dictionary<string, object>;
					object errorTypeObj;
					if(error.TryGetValue("type",out errorTypeObj)) {
						string errorType = errorTypeObj as string;
						if(errorType.ToLower() == "oauthexception") {
							isLogOut = true;
						}
					}
					object errorCodeObj;
					if(error.TryGetValue("code", out errorCodeObj)) {
						long errorCode = (long) errorCodeObj;
						if(errorCode == 190) {
							isLogOut = true;
						}
					}		
					
					// Error Code 190 is LogOut not Deny - user logged out of their social media account
					if(isLogOut) {
						// Restart FB Login Call Procedure
						FBLoginCall();
						// Returning here skips both error logs and the popup at the end of the
						// callback.
						return;
					}
					
					AppEventsLogger.LogError("FB-Error-" + errorCodeObj);
				}
				// Any other error is logged, once with the code if present and once with the
				// message. The grant state stays unchanged.
				AppEventsLogger.LogError("FB-Error-" + response.Error);
			}
			else {
				object dataObj;
				if(responseObject.TryGetValue("data", out dataObj)) {						
					var permissionDetail = dataObj as List<object>;
					// Only a publish_actions entry whose status is granted sets the flag to true
					// and tries account linking.
					foreach(Dictionary<string, object> permission in permissionDetail) {					
						object perName;
						if(permission.TryGetValue("permission", out perName) && 
							((string)perName) == "publish_actions") {
							
							object perValue;
							if(permission.TryGetValue("status", out perValue) && ( (string)perValue ) == "granted") {
								FB_publishActionsGranted = true;
								PFAuthController.FBLink(); // if log in called, try linking accounts
							}
						}
					}
				}
				// If the above doesn't return publish_actions, it has been removed
				if(FB_publishActionsGranted != true) {
					FB_publishActionsGranted = false;
				}
			}

			// Granted means share now. Refused with no login yet means reset to null and log in
			// again. Anything else, such as refused after a login or an error that left the state
			// null, shows a retry popup.
			if(FB_publishActionsGranted == true) {
				FBChooseShareOption();
			}
			else if (FB_publishActionsGranted == false && !FBLoginCalled) {
				// reset FBPublishActionsGranted so we can logout and give the auto-share another try!
				FB_publishActionsGranted = null;
				FBLoginCall();
			}
			else {
				ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Facebook Error", "Please try again", true), force: false);
			}
		});
	}
	
	public static void FBChooseShareOption() {
		// Permission that is granted posts a screenshot photo. false or null falls back to the
		// feed dialog.
		if(FB_publishActionsGranted == true) {
			ResourceManager.gameLogic.StartCoroutineProxy(SocialEvent.CallFBPhotoAPI());
		}
		else {
			CallFBFeed();
		}
	}

	public static IEnumerator CallFBPhotoAPI() {
		// The screen is read only after two end-of-frame waits, so the capture happens after
		// rendering completes.
		yield return new WaitForEndOfFrame();
		
		yield return new WaitForEndOfFrame();
		
		
		Texture2D tex;
		tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);

		tex.ReadPixels(new Rect(0,0, Screen.width, Screen.height), 0, 0);
		tex.Apply();
		
		var screenshot = tex.EncodeToPNG();
		
		// A 5-second activity indicator covers the upload, and FBAPICallback stops it.
		ResourceManager.gameLogic.startActivityIndicatorWithTimeout(5);
		
		var wwwForm = new WWWForm();
		
		wwwForm.AddBinaryData("image", screenshot, "PickCrafter.png");
		wwwForm.AddField("message", shareCaption());
		
		// Posts the image bytes and the caption as a multipart form, with the result going to
		// FBAPICallback.
		FB.API("me/photos", HttpMethod.POST, FBAPICallback, wwwForm);
	}
	private static void CallFBFeed() {
		// Maps each pickaxe to the picture shown in the feed share. A pickaxe missing from the map
		// makes the lookup throw, and the catch below turns that into the error popup.
		var dict = new Dictionary<Pickaxe, string>() {
			{ Pickaxe.Wood, "http://i.imgur.com/9jT9nsm.png" },
			{ Pickaxe.Stone, "http://i.imgur.com/8kc7Sl7.png" },
			{ Pickaxe.Iron, "http://i.imgur.com/RK8zkSY.png" },
			{ Pickaxe.Gold, "http://i.imgur.com/G4bIJTD.png" },
			{ Pickaxe.Diamond, "http://i.imgur.com/3tAKfcV.png" },
			{ Pickaxe.Emerald, "http://i.imgur.com/sLniUyI.png" },
			{ Pickaxe.Ruby, "http://i.imgur.com/W6XElpX.png" },
			{ Pickaxe.Glass, "http://i.imgur.com/3MGvjQm.png" },
			{ Pickaxe.Bone, "http://i.imgur.com/o7ZyZM8.png" },
			{ Pickaxe.Cactus, "http://i.imgur.com/L4I6kuA.png" },
			{ Pickaxe.BlackAndWhite, "http://i.imgur.com/LXoXY98.png" },
			{ Pickaxe.Chest, "http://bit.ly/1DdQtWZ" },
			{ Pickaxe.Fire, "http://bit.ly/1o2W9OZ" },
			{ Pickaxe.Pumpkin, "http://i.imgur.com/ZxgKzTi.png" },
			{ Pickaxe.Obsidian, "http://i.imgur.com/Salih6S.png" },
			{ Pickaxe.CookieStaff, "http://i.imgur.com/4uXouYG.png" },
			{ Pickaxe.Torch, "http://i.imgur.com/6d6RIaZ.png" },
			{ Pickaxe.Candy, "http://bit.ly/1w286t3" }
		};
		
		try {
			Uri contentURL = new Uri("https://www.facebook.com/pickcraftergame");
			FB.FeedShare(string.Empty, contentURL, "PickCrafter", shareCaption(), "PickCrafter",
				new Uri(dict[PickaxeController.activePickaxe]), string.Empty, FBFeedCallback);

		}
		catch (Exception) {
			ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Facebook Error", "Please try again", true), force: false);
		}
	}
	
	private static void FBloginCallback(ILoginResult result) {
		
		
		// A login error shows nothing. No error but still not logged in shows a retry popup.
		// Success records the login, opens the post popup and links the account.
		if(!string.IsNullOrEmpty(result.Error))
		{
		}
		else if(!FB.IsLoggedIn)
		{
			ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Facebook Error", "Please try again", true), force: false);
		}
		else
		{
			FBLoginCalled = true;
			ResourceManager.PopupViewController.ShowPopup(new FBPostPopup(), force: false);
			PFAuthController.FBLink(); // if log in called, try linking accounts
		}
	}
	private static void FBFeedCallback(IShareResult result) {
		if(!string.IsNullOrEmpty(result.Error))
		{
			ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Facebook Error", "Please try again", true), force: false);
		}
		else if(!result.Cancelled) {		
			shareCallBackSuccess(shareType.Facebook);
		}
	}
	private static void FBAPICallback(IGraphResult result) {
		// Stopped first, so the indicator clears on errors as well.
		ResourceManager.gameLogic.stopActivityIndicator();
		
		
		if(!string.IsNullOrEmpty(result.Error))
		{
			ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Facebook Error", "Please try again", true), force: false);
		}
		else if(!result.Cancelled) {		
			shareCallBackSuccess(shareType.Facebook);
		}
	}
}

/*
 * Asks the player to rate the game and records the answer in GameData.RateStatus. The constructor
 * picks the store name from the running platform and the wording from the current RateStatus. It
 * then stacks the title, the message and three buttons inside the panel and fits each font to its
 * box. Yes hands off to RateConfirmed, Not now stores the current UTC day of year with NotNow, and
 * No disables the prompt; each of them closes the popup. RateConfirmed is static, so it can run
 * without an instance.
 */
using UnityEngine;

/// <summary>
/// Subclass of Popup which asks user to rate the game.
/// </summary>
public class RatePopup : PopupView {
	private LTRect backgroundRect, titleRect, messageRect, 
	yesButton, notNowButton, noButton;
	private string title, message, yesString, notNowString, noString;
	private GUIStyle titleStyle, messageStyle, buttonStyle;
	private Texture2D buttonTexture;

	//-------------------- Public Methods --------------------//

	public RatePopup() {

		string agent;

		// Any platform other than iPhone or Android gets the "Unknown platform." text in the
		// default message.
		switch (Application.platform)
		{
		case RuntimePlatform.IPhonePlayer:
			agent = "the AppStore.";
			break;
		case RuntimePlatform.Android:
			agent = "Google Play.";
			break;
		default:
			agent = "Unknown platform.";
			break;
		}
		// ShowTitle switches to a thank-you wording that asks for a rating of this version; every
		// other status gets the store-specific request.
		switch (GameData.RateStatus) {
		case Struts.RatePopUp.ShowTitle:
			title = "Thanks for Playing!";
			message = "Thanks for rating\nour previous version.\n\nCan you rate this version?";
			break;
		default:
			title = "Enjoying PickCrafter?";
			message = "Please consider\ntaking a moment\nto rate PickCrafter\non " + agent;
			break;
		}
		yesString = "Yes";
		notNowString = "Not now";
		noString = "No";

		backgroundRect = new LTRect(Screen.width*0.1f, 
		                            Screen.height*0.25f, 
		                            Screen.width*0.8f, 
		                            Screen.height*0.53f);
		// Vertical spacing is 1% of the panel height. On a 1000 px screen the panel runs from 250
		// to 780, the offset is 5.3 and the title is 74.2, and each button is 60 high with gaps of
		// 10.6, so the last button ends at 758.6.
		float offset = backgroundRect.height*0.01f;		
		titleRect = new LTRect(Screen.width*0.1f, 
		                       backgroundRect.y+offset, 
		                       Screen.width*0.8f, 
		                       backgroundRect.height*0.14f);
		messageRect = new LTRect(Screen.width*0.1f,
		                         titleRect.rect.yMax+offset,
		                         Screen.width*0.8f,
		                         backgroundRect.height*0.4f);		                         

		yesButton = new LTRect(Screen.width*0.3f,
		                       messageRect.rect.yMax + offset*2,
		                       Screen.width*0.4f,
		                       Screen.height*0.06f);
		notNowButton = new LTRect(Screen.width*0.3f,
		                       yesButton.rect.yMax + offset*2,
		                       Screen.width*0.4f,
		                       Screen.height*0.06f);
		noButton = new LTRect(Screen.width*0.3f,
		                       notNowButton.rect.yMax + offset*2,
		                       Screen.width*0.4f,
		                       Screen.height*0.06f);

		titleStyle = new GUIStyle(GUIUtil.baseTextStyle);
		titleStyle.alignment = TextAnchor.MiddleCenter;
		titleStyle.fontSize = GUIUtil.FontSizeCalc(titleStyle, title, 
		                                           new Vector2(titleRect.width*0.8f,
		                                                       titleRect.height*0.6f));

		messageStyle = new GUIStyle(titleStyle);
		messageStyle.fontSize = GUIUtil.FontSizeCalc(messageStyle, message, 
		                                             new Vector2(messageRect.width*0.8f,
		                                                         messageRect.height));

		// Sized from the "Yes" text alone but shared by all three button labels.
		buttonStyle = new GUIStyle(titleStyle);
		buttonStyle.fontSize = GUIUtil.FontSizeCalc(buttonStyle, yesString, 
		                                            new Vector2(yesButton.width*0.5f,
		                                                        yesButton.height*0.5f));
		buttonTexture = Resources.Load("Textures/GUI/empty_button") as Texture2D;

		popupJingle = ResourceManager.AudioLabel.CheerfulPopup;

		animationRects = new LTRect[6] {backgroundRect, titleRect, messageRect, 
			yesButton, notNowButton, noButton};
		animationSpeed = 0.4f;
		// Overrides the entry animation with a travel of 10% of the panel height and a bouncing
		// ease.
		animationDistance = backgroundRect.height*0.1f;
		animationTween = LeanTweenType.easeOutBounce;
	}

	public override void DrawView() {
		GUI.DrawTexture(backgroundRect.rect, ResourceManager.black95Pixel);
		GUI.Box(backgroundRect.rect, GUIContent.none, ResourceManager.whiteBorder80);

		GUI.Label(titleRect.rect, title, titleStyle);
		GUI.Label(messageRect.rect, message, messageStyle);

		GUI.DrawTexture(yesButton.rect, buttonTexture);
		GUI.DrawTexture(notNowButton.rect, buttonTexture);
		GUI.DrawTexture(noButton.rect, buttonTexture);
		GUI.Label(yesButton.rect, yesString, buttonStyle);
		GUI.Label(notNowButton.rect, notNowString, buttonStyle);
		GUI.Label(noButton.rect, noString, buttonStyle);
		// The buttons react only once the message has fully faded in. They are invisible hit areas
		// laid over the textures and labels drawn above.
		if (messageRect.alpha == 1) {
			if (GUI.Button(yesButton.rect, GUIContent.none, GUIStyle.none)) {
				RateConfirmed();
				popUpComplete = true;
			}
			if (GUI.Button(notNowButton.rect, GUIContent.none, GUIStyle.none)) {
				// Stores the same status and day pair that RateConfirmed stores when offline.
				GameData.ratePopUpDayOfYear = UnbiasedTime.Instance.UtcNow().DayOfYear;
				GameData.RateStatus = Struts.RatePopUp.NotNow;
				popUpComplete = true;
			}
			if (GUI.Button(noButton.rect, GUIContent.none, GUIStyle.none)) {
				GameData.RateStatus = Struts.RatePopUp.RateDisabled;
				popUpComplete = true;
			}
		}
	}

	/// <summary>
	/// The user has rated the game.
	/// Mark tentatively as complete.
	/// </summary>
	public static void RateConfirmed() {
		// Online, HasRated is saved before GameData.OpenStoreForUpdate is called. Offline, a
		// SimplePopup explains the failure, and the status falls back to NotNow with today's UTC
		// day of year, the same as tapping Not now.
		bool networkAvailable = Application.internetReachability != NetworkReachability.NotReachable;
		if (networkAvailable) {
			// Step 1: Set to has rated
			GameData.RateStatus = Struts.RatePopUp.HasRated;
			// Step 2: Link to receive review.
			GameData.OpenStoreForUpdate();
		}else{
			ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Thank you!",
				"Sorry, We are unable to \nlink you at this time.\n\nPlease try again later\nfrom the settings menu.",
				true), false);
			GameData.RateStatus = Struts.RatePopUp.NotNow;
			GameData.ratePopUpDayOfYear = UnbiasedTime.Instance.UtcNow().DayOfYear;
		}
	}
}

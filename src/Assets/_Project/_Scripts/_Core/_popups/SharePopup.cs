/*
 * Lets the player share through SocialEvent on Facebook or Twitter. Whether a share reward is
 * available is read once in the constructor, and if so a banner texture is drawn over the Facebook
 * button. Once the panel passes 0.7 alpha, a tap outside it closes the popup. The two buttons
 * respond only at full title alpha, and each calls its share method and closes.
 */
using UnityEngine;

/// <summary>
/// Subclass of Popup which gives share options.
/// </summary>
public class SharePopup : PopupView {
	private LTRect backgroundRect, titleRect, fbButton, twButton;
	private string title, fbString, twString;
	private GUIStyle titleStyle, buttonStyle;
	private Texture2D buttonTexture, buttonTextureBanner;
	private bool dailyBonus;
	//-------------------- Public Methods --------------------//
	
	public SharePopup() {
		title = "Share Platform";
		fbString = "Facebook";
		twString = "Twitter";
		dailyBonus = SocialEvent.shareRewardAvailable();
		
		backgroundRect = new LTRect(Screen.width*0.1f, 
		                            Screen.height*0.25f, 
		                            Screen.width*0.8f, 
		                            Screen.height*0.3f);
		// The title and buttons sit at fixed screen fractions rather than positions relative to
		// backgroundRect: the title at 30% of screen height and the buttons at 37% and 45%, inside
		// a panel spanning 25% to 55%.
		titleRect = new LTRect(Screen.width*0.1f, 
		                       Screen.height*0.30f, 
		                       Screen.width*0.8f,
		                       backgroundRect.height *0.1f);
		fbButton = new LTRect(Screen.width*0.3f,
		                       Screen.height*0.37f,
		                       Screen.width*0.4f,
		                       Screen.height*0.06f);
		twButton = new LTRect(Screen.width*0.3f,
		                       Screen.height*0.45f,
		                       Screen.width*0.4f,
		                       Screen.height*0.06f);
		CalcOutsideRects(backgroundRect.rect);
		
		titleStyle = new GUIStyle(GUIUtil.baseTextStyle);
		titleStyle.alignment = TextAnchor.MiddleCenter;
		titleStyle.fontSize = GUIUtil.FontSizeCalc(titleStyle, title, new Vector2(titleRect.width, titleRect.height));
		
		// Fitted to "Facebook" and reused for the Twitter label.
		buttonStyle = new GUIStyle(titleStyle);
		buttonStyle.fontSize = GUIUtil.FontSizeCalc(buttonStyle, fbString, 
		                                            new Vector2(fbButton.width*0.6f, fbButton.height*0.6f));
		buttonTexture = Resources.Load("Textures/GUI/empty_button") as Texture2D;
		buttonTextureBanner = Resources.Load("Textures/GUI/bannerWrap") as Texture2D;
		
		popupJingle = ResourceManager.AudioLabel.CheerfulPopup;
		
		animationRects = new LTRect[4] {backgroundRect, titleRect, fbButton, twButton};
		animationSpeed = 0.4f;
		animationTween = LeanTweenType.easeOutBounce;
	}
	
	public override void DrawView() {
		if (ButtonOutsideRects() && backgroundRect.alpha > 0.7f) {
			// if outside, quit
			popUpComplete = true;
		}
		GUI.DrawTexture(backgroundRect.rect, ResourceManager.black95Pixel);
		GUI.Box(backgroundRect.rect, GUIContent.none, ResourceManager.whiteBorder80);
		GUI.Label(titleRect.rect, title, titleStyle);
        GUI.DrawTexture(fbButton.rect, buttonTexture);
		GUI.DrawTexture(twButton.rect, buttonTexture);
		GUI.Label(fbButton.rect, fbString, buttonStyle);
		GUI.Label(twButton.rect, twString, buttonStyle);
		// dailyBonus is not read again, so the banner reflects the reward state when the popup
		// opened.
		if (dailyBonus) {
			GUI.DrawTexture(fbButton.rect, buttonTextureBanner);
		}
		if (titleRect.alpha == 1) {
			if (GUI.Button(fbButton.rect, GUIContent.none, GUIStyle.none)) {
				SocialEvent.FacebookSDKShare();
				popUpComplete = true;
			}
			if (GUI.Button(twButton.rect, GUIContent.none, GUIStyle.none)) {
				SocialEvent.TwitterShare();
				popUpComplete = true;
			}
		}
	}
}

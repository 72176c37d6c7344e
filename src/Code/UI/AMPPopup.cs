/*
 * Shows a popup that invites the player to follow a feed on Twitter, with a follow button and a
 * dismiss button. The constructor sizes every rect as a share of the screen and the background
 * box, and fits font sizes to those rects. It then sets the inherited jingle, animationRects and
 * speed. DrawView runs each GUI pass: it paints textures and labels, then lays invisible buttons
 * over the same rects. Either button sets popUpComplete and logs the choice through
 * AppEventsLogger.
 */
using UnityEngine;

/// <summary>
/// PopUp for the AMP Twitter
/// </summary>
public class AMPPopup : PopupView
{

    /// <summary>
    /// Application.OpenURL opens this when the follow button is pressed.
    /// </summary>
    private const string ampURL = "https://twitter.com/intent/follow?user_id=1234567890";

    private LTRect backgroundRect,
                   titleRect,
				   messageRect,
				   twitterButton,
				   dismissButton;

    private string title,
				   message,
				   twBtnText,
				   noBtnText;

    private GUIStyle titleStyle,
					 buttonStyle,
					 descrStyle;
	private Texture2D btnTex, blueBtnTex;

    public AMPPopup() : base()
    {
        //Initilize Strings
        title = "Free Stuff!";
        message = "Follow @BonusDropFeed on Twitter\nto be the first to\nsee new AMP Codes!";
        twBtnText = "@BonusDropFeed";
        noBtnText = "Dismiss";

        //Initialize rects
        backgroundRect = new LTRect(Screen.width * 0.1f, Screen.height * 0.24f, Screen.width * 0.8f, Screen.height * 0.45f, 0f);
        // Spacers are shares of the background, so the vertical stack is 6% gap + 8% title + 6%
        // gap + 50% message + 6% gap + 18% buttons = 94% of the background height.
        float vertSpacer = backgroundRect.height * 0.06f;
        float horzSpacer = backgroundRect.width * 0.05f;
        titleRect = new LTRect(backgroundRect.x, backgroundRect.y + vertSpacer, backgroundRect.width, backgroundRect.height * 0.08f, 0f);
        messageRect = new LTRect(backgroundRect.x + horzSpacer, titleRect.rect.yMax + vertSpacer, backgroundRect.width - (horzSpacer * 2f), backgroundRect.height * 0.5f, 0f);
        twitterButton = new LTRect(backgroundRect.x + horzSpacer, messageRect.rect.yMax + vertSpacer, backgroundRect.width * 0.425f, backgroundRect.height * 0.18f, 0f);
        // Two buttons 42.5% wide, each after a 5% spacer, take 95% of the background width and
        // leave a 5% margin on the right.
        dismissButton = new LTRect(twitterButton.rect.xMax + horzSpacer, twitterButton.y, twitterButton.width, twitterButton.height, 0f);

        //Initialize styles
        titleStyle = new GUIStyle(GUIUtil.baseTextStyle);
        titleStyle.alignment = TextAnchor.MiddleCenter;
        titleStyle.fontSize = GUIUtil.FontSizeCalc(titleStyle, title, new Vector2(titleRect.width, titleRect.height));
        titleStyle.clipping = TextClipping.Overflow;
        buttonStyle = new GUIStyle(titleStyle);
        // One font size is fitted to the follow label at 60% of a button, and both button labels
        // share it.
        buttonStyle.fontSize = GUIUtil.FontSizeCalc(buttonStyle, twBtnText, new Vector2(dismissButton.width * 0.6f, dismissButton.height * 0.6f));
        descrStyle = new GUIStyle(titleStyle);
        descrStyle.fontSize = GUIUtil.FontSizeCalc(descrStyle, message, new Vector2(messageRect.width, messageRect.height));
        btnTex = (Texture2D)Resources.Load("Textures/GUI/empty_button");
        blueBtnTex = (Texture2D)Resources.Load("Textures/GUI/blue_button");

        //Assign pop-up sound effect and animation rects
        this.popupJingle = ResourceManager.AudioLabel.CheerfulPopup;
        // Any rect added to the layout must also be listed here to be part of animationRects.
        animationRects = new LTRect[] { backgroundRect, titleRect, messageRect, twitterButton, dismissButton };
        animationSpeed = 0.4f;
    }

    public override void DrawView()
    {

        GUI.DrawTexture(backgroundRect.rect, ResourceManager.black95Pixel);
        GUI.Box(backgroundRect.rect, GUIContent.none, ResourceManager.whiteBorder80);
        GUI.Label(titleRect.rect, title, titleStyle);
		GUI.Label(messageRect.rect, message, descrStyle);
		GUI.DrawTexture(dismissButton.rect, btnTex);
		GUI.DrawTexture(twitterButton.rect, blueBtnTex);
		
		GUI.Label(dismissButton.rect, noBtnText, buttonStyle);
		GUI.Label(twitterButton.rect, twBtnText, buttonStyle);
		
		// Clicks count only once the message rect's alpha is exactly 1, so presses before that do
		// nothing.
		if(messageRect.alpha == 1f)
		{
		
			// With GUIContent.none and GUIStyle.none the button draws nothing; it only catches
			// clicks on the rect painted above.
			if (GUI.Button(dismissButton.rect, GUIContent.none, GUIStyle.none)) {
				popUpComplete = true;
                AppEventsLogger.LogAMPPopupComplete(false);
            }
			
		    if (GUI.Button(twitterButton.rect, GUIContent.none, GUIStyle.none)) {
                Application.OpenURL(ampURL);
                popUpComplete = true;
                AppEventsLogger.LogAMPPopupComplete(true);
            }
            
        }
		
	}
}

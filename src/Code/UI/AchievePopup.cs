/*
 * Asks the player whether to enable achievements, offering Yes, Not now and No buttons stacked
 * under a message. The constructor lays out the box, text and buttons as fractions of the screen
 * and fits the fonts. It then sets the inherited jingle and animation fields, using a bounce ease.
 * DrawView paints everything each GUI pass. Once the message is fully opaque, a button press
 * records the choice in GameData, and Yes also starts a sign-in. Each button then sets
 * popUpComplete.
 */
using UnityEngine;

public class AchievePopup : PopupView {

    private string title,
                   message,
                   yesString,
                   notNowString,
                   noString;

    private LTRect backgroundRect,
                   titleRect,
                   messageRect,
                   yesButton,
				   notNowButton,
                   noButton;

    private LTRect[] rectGroup;

    private GUIStyle titleStyle, messageStyle, buttonStyle;

    private Texture2D buttonTexture;

    public AchievePopup() : base()
    {

        title = "Achievements";
        message = "You have earned\nan achievement!\n\nWould you like to enable\nachievements?";
        yesString = "Yes";
        notNowString = "Not now";
        noString = "No";
		backgroundRect = new LTRect(Screen.width * .1f, Screen.height * .25f, Screen.width * 0.8f, Screen.height * 0.53f, 0f);
		// Gaps are 1% of the background height. The title, message, three buttons of 0.06 screen
		// height and eight gaps add up to about 0.51 of the screen height, which fits inside the
		// 0.53 background.
		float bufferSpace = backgroundRect.height * .01f;
        titleRect = new LTRect(Screen.width * .1f, backgroundRect.y + bufferSpace, Screen.width * 0.8f, backgroundRect.height * 0.14f, 0f);
        messageRect = new LTRect(Screen.width * .1f, titleRect.rect.yMax + bufferSpace, Screen.width * 0.8f, backgroundRect.height * .4f, 0f);
        // Buttons start at 30% of the screen width and are 40% wide, which leaves 30% on each side
        // and centres them.
        yesButton = new LTRect(Screen.width * .3f, messageRect.rect.yMax + (bufferSpace*2), Screen.width * .4f, Screen.height * .06f,0f);
		notNowButton = new LTRect(Screen.width * .3f, yesButton.rect.yMax + (bufferSpace*2), Screen.width * .4f, Screen.height * .06f, 0f);
		noButton = new LTRect(Screen.width * .3f, notNowButton.rect.yMax + (bufferSpace*2), Screen.width * .4f, Screen.height * .06f,0f);

        titleStyle = new GUIStyle(GUIUtil.baseTextStyle);
        titleStyle.alignment = TextAnchor.MiddleCenter;
        titleStyle.fontSize = GUIUtil.FontSizeCalc(titleStyle, title, new Vector2(titleRect.width*0.8f, titleRect.height*0.6f));
        messageStyle = new GUIStyle(titleStyle);
        messageStyle.fontSize = GUIUtil.FontSizeCalc(messageStyle, message, new Vector2(messageRect.width*0.8f, messageRect.height));
        buttonStyle = new GUIStyle(titleStyle);
        // The one button font size is fitted to the "Yes" label and reused for "Not now" and "No".
        buttonStyle.fontSize = GUIUtil.FontSizeCalc(buttonStyle, yesString, new Vector2(yesButton.width*0.5f, yesButton.height*0.5f));

        buttonTexture = (Texture2D)Resources.Load("Textures/GUI/empty_button");

        popupJingle = ResourceManager.AudioLabel.CheerfulPopup;

        animationRects = new LTRect[] { backgroundRect, titleRect, messageRect, yesButton, notNowButton, noButton };
        animationSpeed = 0.4f;
        animationDistance = backgroundRect.height * 0.1f;
        animationTween = LeanTweenType.easeOutBounce;

    }

    public override void DrawView()
	{
    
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

        // Buttons respond only once the message rect's alpha is exactly 1.
        if (messageRect.alpha == 1f)
        {
        
            // Yes sets AchievementPopUpReply to true and starts the Achievements SignIn task.
            if (GUI.Button(yesButton.rect, GUIContent.none, GUIStyle.none))
			{
				GameData.AchievementPopUpReply = true;
				Achievements.View(Achievements.WorkerTask.SignIn, null);
				popUpComplete = true;
            }
			
			// Not now and No both clear UserAchievementAuth. They differ only in
			// AchievementPopUpReply, which is false here and true for No.
			if (GUI.Button(notNowButton.rect, GUIContent.none, GUIStyle.none))
			{
				GameData.UserAchievementAuth = false;
				GameData.AchievementPopUpReply = false;
				popUpComplete = true;
			}
			
			if (GUI.Button(noButton.rect, GUIContent.none, GUIStyle.none))
			{
				GameData.UserAchievementAuth = false;
				GameData.AchievementPopUpReply = true;
				popUpComplete = true;
            }

        }
    }
}

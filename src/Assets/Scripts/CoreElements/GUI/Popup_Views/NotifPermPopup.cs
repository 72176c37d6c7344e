/*
 * Shows a popup asking whether to send a notification when the player has enough picks for a small
 * chest, plus a grey note pointing to the Settings Menu. The constructor adapts the message to the
 * screen's aspect ratio, builds every rect from the background rect and sizes each font to its
 * rect. DrawView draws all of it and, once faded in, handles the two buttons. Both buttons set
 * GameData.pushNotifPermRequested and GameData.chestNotifEnabled to true and finish the popup.
 * Only the bool passed to AppEventsLogger.LogNotifPopupComplete tells them apart.
 */
using UnityEngine;

public class NotifPermPopup : PopupView{

	//Background Rect
	LTRect backgroundRect;
	LTRect titleRect;
	LTRect messageRect;
	LTRect noteRect;
	LTRect yesButton;
	LTRect dismissButton;

	//String Content
	string title;
	string message;
	string note;
	string yesBtnText;
	string noBtnText;
	
	//Styles
	GUIStyle titleStyle;
	GUIStyle buttonStyle;
	GUIStyle messageStyle;
	GUIStyle noteStyle;
	
	//Textures
	Texture2D white65;
	Texture2D black95;
	Texture2D btnTex;
	Texture2D blueBtnTex;
	
	public NotifPermPopup(){
		
		title = "More Chests!";

		message = "Send notification when\n\nyou have enough picks\n\nfor a small chest?";

        // When height divided by width is 1.55 or less, the double line breaks become single ones
        // so the message takes fewer lines. A 1536x2048 screen gives 1.33 and collapses them; a
        // 1080x1920 screen gives 1.78 and keeps them.
        if (((float)Screen.height / (float)Screen.width) <= 1.55f)
        {
            message = message.Replace("\n\n", "\n");
        }

		note = "Disable small chest notifs in the Settings Menu.";
		
		yesBtnText = "Notify me";
		
		noBtnText = "Dismiss";
		
		//Class Rects
		backgroundRect = new LTRect(Screen.width * 0.1f, Screen.height * 0.24f, Screen.width * 0.8f, Screen.height * 0.45f, 0);

        // Vertical gaps are 6% and horizontal margins 5% of the background. Title, message,
        // buttons and note stack downward, each starting one gap below the previous rect's bottom,
        // with a double gap before the note.
        float heightPadding = backgroundRect.height * 0.06f;
        float widthPadding = backgroundRect.width * 0.05f;

		titleRect = new LTRect(backgroundRect.x, backgroundRect.y + heightPadding, backgroundRect.width, backgroundRect.height * 0.08f, 0);
		
		messageRect = new LTRect(backgroundRect.x + widthPadding, titleRect.rect.yMax + heightPadding,
                                 backgroundRect.width - (widthPadding*2f),
                                backgroundRect.height * 0.4f, 0);
		
		// Dismiss starts at 5% of the background width and is 42.5% wide, ending at 47.5%. Notify
		// starts one more 5% gap later and ends at 95%, matching the left margin.
		dismissButton = new LTRect(backgroundRect.x + widthPadding, messageRect.rect.yMax + heightPadding,
                                   backgroundRect.width * 0.425f, backgroundRect.height * 0.14f, 0);
		
		yesButton = new LTRect(dismissButton.rect.xMax + widthPadding, dismissButton.y, dismissButton.width, dismissButton.height, 0);
		
		noteRect = new LTRect(backgroundRect.x + widthPadding, yesButton.rect.yMax + (heightPadding * 2f),
                                backgroundRect.width - (widthPadding * 2f),
                                backgroundRect.height * 0.2f, 0);
		
		//Styles

		titleStyle = new GUIStyle(GUIUtil.baseTextStyle);
		titleStyle.alignment = TextAnchor.MiddleCenter;
		titleStyle.fontSize = GUIUtil.FontSizeCalc(titleStyle, title, new Vector2(titleRect.width * 0.8f, titleRect.height));
        // Overflow lets the title draw past its rect instead of being clipped. The message, note
        // and button styles are copied from titleStyle, so they inherit this.
        titleStyle.clipping = TextClipping.Overflow;
		
		buttonStyle = new GUIStyle(titleStyle);
		buttonStyle.fontSize = GUIUtil.FontSizeCalc(buttonStyle, yesBtnText, new Vector2(yesButton.width * 0.8f, yesButton.height * 0.8f));
		
		messageStyle = new GUIStyle(titleStyle);
		messageStyle.alignment = TextAnchor.MiddleCenter;
		messageStyle.fontSize = GUIUtil.FontSizeCalc(messageStyle, message, new Vector2(messageRect.width * 0.9f, messageRect.height));
		
		noteStyle = new GUIStyle(messageStyle);
		// The note copies messageStyle, including the overflow clipping, but is grey and
		// top-aligned within its rect.
		noteStyle.normal.textColor = new Color(0.55f, 0.55f, 0.55f);
		noteStyle.alignment = TextAnchor.UpperCenter;
		noteStyle.fontSize = GUIUtil.FontSizeCalc(noteStyle, note, new Vector2(noteRect.width, noteRect.height));
		
		//Textures
		btnTex = Resources.Load("Textures/GUI/empty_button") as Texture2D;
		blueBtnTex = Resources.Load("Textures/GUI/blue_button") as Texture2D;

        popupJingle = ResourceManager.AudioLabel.CheerfulPopup;

        animationRects = new LTRect[] { backgroundRect, titleRect, messageRect, noteRect, yesButton, dismissButton };

        animationSpeed = 0.4f;
	}
	
	public override void DrawView()
	{
		//Backgrounds
		GUI.DrawTexture(backgroundRect.rect, ResourceManager.black95Pixel);
		GUI.Box(backgroundRect.rect, GUIContent.none, ResourceManager.whiteBorder80);
		
		//Display Text
		GUI.Label(titleRect.rect, title, titleStyle);
		GUI.Label(messageRect.rect, message, messageStyle);
		GUI.Label(noteRect.rect, note, noteStyle);
		
		//Buttons
		GUI.DrawTexture(dismissButton.rect, btnTex);
		GUI.DrawTexture(yesButton.rect, blueBtnTex);
		// Labels are drawn after both textures so the text sits on top. Dismiss uses the plain
		// button texture and Notify the blue one.
		GUI.Label(dismissButton.rect, noBtnText, buttonStyle);
		GUI.Label(yesButton.rect, yesBtnText, buttonStyle);

        // Input is ignored until the message rect's alpha tween reaches exactly 1.
        if (messageRect.alpha == 1)
        {
            //Button Click Detection
            if (GUI.Button(dismissButton.rect, GUIContent.none, GUIStyle.none))
            {
				GameData.pushNotifPermRequested = true;
				GameData.chestNotifEnabled = true;
                popUpComplete = true;
				AppEventsLogger.LogNotifPopupComplete(false);
            }

            if (GUI.Button(yesButton.rect, GUIContent.none, GUIStyle.none))
            {
				GameData.pushNotifPermRequested = true;
				GameData.chestNotifEnabled = true;
                popUpComplete = true;
				AppEventsLogger.LogNotifPopupComplete(true);
            }
        }
	}
}

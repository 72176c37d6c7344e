/*
 * Shows a two-button dialog offering to restore locally detected save progress. The constructor
 * lays out every rect from the screen size and fits fonts to them, and DrawView draws the dialog
 * on each GUI pass. Yes calls the game logic's local-load recovery and No calls its cloud
 * check-and-save; either one sets popUpComplete so the controller tears the popup down. The five
 * rects go to the base class as animationRects, which slides and fades them in before the buttons
 * accept clicks.
 */
using UnityEngine;

public class LoadRecovPopup : PopupView
{
    //Rects
    LTRect backgroundRect;
    LTRect titleRect;
    LTRect messageRect;
    LTRect yesButton;
    LTRect noButton;

    LTRect[] rectGroup;

    //String Content
    string title;
    string message;
    string yesString;
    string noString;

    //Styles
    GUIStyle titleStyle;
    GUIStyle messageStyle;
    GUIStyle buttonStyle;

    //Textures
    Texture2D buttonTexture;

    public LoadRecovPopup()
    {
        title = "Save Recovery";
        message = "Auto-detected local save data" + "\n" +
            "with further progression." + "\n\n" +
            "Would you like to recover" +"\n" +
            "this progress?";

        yesString = "Yes";
        noString = "No";

        //Class Rects
        backgroundRect = new LTRect(Screen.width * 0.1f, Screen.height * 0.25f, Screen.width * 0.8f, Screen.height * 0.3f, 0);

        // Layout is relative to the screen: on a 1080x1920 screen the background is 864x576 at
        // (108, 480). The title starts 5% of that height below the background's top, and each
        // later rect is stacked below the previous one with a gap of 5% of the background height.
        titleRect = new LTRect(Screen.width * 0.1f, backgroundRect.y + (backgroundRect.height * 0.05f), Screen.width * 0.8f,
                                backgroundRect.height * 0.1f, 0);

        messageRect = new LTRect(backgroundRect.x + (backgroundRect.width * 0.05f), titleRect.rect.yMax + (backgroundRect.height * 0.05f), 
                                backgroundRect.width * 0.9f, backgroundRect.height * 0.5f, 0);

        // Each button is 39.5% of the background wide, with a 7% gap before each, so together they
        // fill 93% and leave 7% on the right. On the 864-wide example they start at about x 168
        // and 570 and are about 341 wide.
        yesButton = new LTRect(backgroundRect.x + (backgroundRect.width * 0.07f), messageRect.rect.yMax + (backgroundRect.height * 0.05f),
                                backgroundRect.width * 0.395f, backgroundRect.height * 0.15f, 0);

        noButton = new LTRect(yesButton.rect.xMax + (backgroundRect.width * 0.07f),
						                      yesButton.y, yesButton.width, yesButton.height, 0);

        //Styles
        titleStyle = new GUIStyle(GUIUtil.baseTextStyle);
        titleStyle.alignment = TextAnchor.MiddleCenter;
        titleStyle.fontSize = GUIUtil.FontSizeCalc(titleStyle, title, new Vector2(titleRect.width, titleRect.height));

        messageStyle = new GUIStyle(titleStyle);
        messageStyle.fontSize = GUIUtil.FontSizeCalc(messageStyle, message, new Vector2(messageRect.width, messageRect.height));

        buttonStyle = new GUIStyle(titleStyle);
        // The font is fitted to 60% of the button using the "Yes" string, which is one character
        // longer than "No". The same style then serves both labels.
        buttonStyle.fontSize = GUIUtil.FontSizeCalc(buttonStyle, yesString, new Vector2(yesButton.width * 0.6f, yesButton.height * 0.6f));

        buttonTexture = (Texture2D)Resources.Load("Textures/GUI/empty_button");

        popupJingle = ResourceManager.AudioLabel.CheerfulPopup;

        animationRects = new LTRect[] { backgroundRect, titleRect, messageRect, yesButton, noButton };
    }

    public override void DrawView()
    {
        //Backgrounds
        GUI.DrawTexture(backgroundRect.rect, ResourceManager.black95Pixel);
        GUI.Box(backgroundRect.rect, GUIContent.none, ResourceManager.whiteBorder80);

        //Display Text
        GUI.Label(titleRect.rect, title, titleStyle);
        GUI.Label(messageRect.rect, message, messageStyle);

		//Buttons
		GUI.DrawTexture(yesButton.rect, buttonTexture);
		GUI.Label(yesButton.rect, yesString, buttonStyle);
		GUI.DrawTexture(noButton.rect, buttonTexture);
		GUI.Label(noButton.rect, noString, buttonStyle);

        // Clicks are read only once the message rect's fade has reached exactly 1, so taps during
        // the intro animation do nothing. The buttons are invisible and lie over the textures and
        // labels drawn above.
        if (messageRect.alpha == 1)
        {
            //Button Click Detection
            if (GUI.Button(yesButton.rect, GUIContent.none, GUIStyle.none))
            {
                ResourceManager.gameLogic.FinishLocalLoadRecovery();
                popUpComplete = true;
            }

            if (GUI.Button(noButton.rect, GUIContent.none, GUIStyle.none))
            {
                ResourceManager.gameLogic.AutoCloudCheckAndSave();
                popUpComplete = true;
            }
        }
    }
}

/*
 * Asks the player whether to turn on cloud save. The constructor places a background 30% of screen
 * height tall with a title, a message and two side-by-side buttons, and sizes each font to fit its
 * rect. DrawView draws them every GUI pass and accepts presses only once messageRect is fully
 * opaque. Either answer sets GameData.CloudPopupReply and closes the popup, but only Yes calls
 * UserEnableCloud.
 */
using UnityEngine;

public class CloudEnablePopup : PopupView
{
    LTRect backgroundRect;
    LTRect titleRect;
    LTRect messageRect;
    LTRect yesButton;
    LTRect noButton;

    string title;
    string message;
    string yesString;
    string noString;

    GUIStyle titleStyle;
    GUIStyle messageStyle;
    GUIStyle buttonStyle;

    Texture2D buttonTexture;

    public CloudEnablePopup() {

        title = "Enable Cloud Save";
        message = "Would you like to enable\ncloud save functionality?\n\nThis will protect\nyour game progress.";
        yesString = "Yes";
        noString = "No";

        backgroundRect = new LTRect(Screen.width * 0.1f, Screen.height * 0.25f, Screen.width * 0.8f, Screen.height * 0.3f, 0f);
        titleRect = new LTRect(Screen.width * 0.1f, backgroundRect.y + backgroundRect.height * 0.05f, Screen.width * 0.8f, backgroundRect.height * 0.1f, 0f);
        messageRect = new LTRect(backgroundRect.x + backgroundRect.width * 0.05f, titleRect.rect.yMax + backgroundRect.height * 0.05f, backgroundRect.width * 0.9f, backgroundRect.height * 0.5f, 0f);
        // Margins and widths add up to 0.07 + 0.395 + 0.07 + 0.395 = 0.93 of the width, leaving
        // 0.07 on the right, so the pair is symmetric.
        yesButton = new LTRect(backgroundRect.x + backgroundRect.width * 0.07f, messageRect.rect.yMax + backgroundRect.height * 0.05f, backgroundRect.width * 0.395f, backgroundRect.height * 0.15f, 0f);
        noButton = new LTRect(yesButton.rect.xMax + backgroundRect.width * 0.07f, yesButton.y, yesButton.width, yesButton.height, 0f);

        titleStyle = new GUIStyle(GUIUtil.baseTextStyle);
        titleStyle.alignment = TextAnchor.MiddleCenter;
        titleStyle.fontSize = GUIUtil.FontSizeCalc(titleStyle, title, new Vector2(titleRect.width, titleRect.height));

        messageStyle = new GUIStyle(titleStyle);
        messageStyle.fontSize = GUIUtil.FontSizeCalc(messageStyle, message, new Vector2(messageRect.width, messageRect.height));

        buttonStyle = new GUIStyle(titleStyle);
        // Sized from "Yes" at 60% of the button; the "No" label reuses the same style.
        buttonStyle.fontSize = GUIUtil.FontSizeCalc(buttonStyle, yesString, new Vector2(yesButton.width * 0.6f, yesButton.height * 0.6f));


        buttonTexture = Resources.Load("Textures/GUI/empty_button") as Texture2D;

        // The jingle and animation rects are base-view fields; messageRect in this array supplies
        // the alpha checked in DrawView.
        popupJingle = ResourceManager.AudioLabel.CheerfulPopup; ;
        animationRects = new LTRect[] { backgroundRect, titleRect, messageRect, yesButton, noButton };
    }

    public override void DrawView()
    {
        GUI.DrawTexture(backgroundRect.rect, ResourceManager.black95Pixel);
        GUI.Box(backgroundRect.rect, GUIContent.none, ResourceManager.whiteBorder80);

        GUI.Label(titleRect.rect, title, titleStyle);
        GUI.Label(messageRect.rect, message, messageStyle);

        GUI.DrawTexture(yesButton.rect, buttonTexture);
        GUI.Label(yesButton.rect, yesString, buttonStyle);

        GUI.DrawTexture(noButton.rect, buttonTexture);
        GUI.Label(noButton.rect, noString, buttonStyle);

        // Presses are ignored until the message is fully faded in, so a tap during the opening
        // animation can't answer.
        if(messageRect.alpha == 1f) {

            if (GUI.Button(yesButton.rect, GUIContent.none, GUIStyle.none)) {

                // Set on both answers, so either choice records that the question was answered.
                GameData.CloudPopupReply = true;
                ResourceManager.cloudSave.UserEnableCloud();
                popUpComplete = true;

            }

            if (GUI.Button(noButton.rect, GUIContent.none, GUIStyle.none)) {

                GameData.CloudPopupReply = true;
                popUpComplete = true;

            }

        }
    }
}

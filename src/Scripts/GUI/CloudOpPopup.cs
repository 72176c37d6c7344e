/*
 * Confirms a cloud upload or download before it runs. The constructor fixes the upload warning
 * text, stores the save timestamp for a download, and lays out the title, message and Yes/No
 * buttons on a background half the screen tall. For a download, DrawView rebuilds the message with
 * the saved timestamp and a live clock. Yes calls UploadConfirmed(true) or DownloadConfirmed, No
 * only closes, and presses count only once messageRect is fully opaque.
 */
using UnityEngine;
using System;

public class CloudOpPopup : PopupView
{
    LTRect backgroundRect;
    LTRect titleRect;
    LTRect messageRect;
    LTRect yesButton;
    LTRect noButton;
    LTRect[] rectGroup;

    string title;
    string message;
    string yesString;
    string noString;
    
    GUIStyle titleStyle;
    GUIStyle messageStyle;
    GUIStyle buttonStyle;

    Texture2D buttonTexture;

    bool IsUpload;
    /// <summary>
    /// Only set for a download.
    /// </summary>
    string saveTime;
    string currentTime;

    /// <summary>
    /// dlTstamp is used only when isupload is false.
    /// </summary>
    public CloudOpPopup (bool isupload, string dlTstamp = null)
    {
        IsUpload = isupload;
        //upload / dl specific text
        if (IsUpload) {
            title = "Cloud Upload";
            message = "Are you sure?\n\nThis will overwrite your\ncurrent cloud save.\n\nYou will not be able to\nrecover older cloud data.";

        } else {
            title = "Cloud Download";
            saveTime = dlTstamp;
        }
        yesString = "Yes";
        noString = "No";

        backgroundRect = new LTRect(Screen.width * 0.1f, Screen.height * 0.25f, Screen.width * 0.8f, Screen.height * 0.5f, 0f);
        titleRect = new LTRect(Screen.width * 0.1f, backgroundRect.y + backgroundRect.height * 0.05f, Screen.width * 0.8f, backgroundRect.height * 0.1f, 0f);
        messageRect = new LTRect(Screen.width * 0.1f, titleRect.rect.yMax + backgroundRect.height * 0.05f, Screen.width * 0.8f, backgroundRect.height * 0.5f, 0f);
        yesButton = new LTRect(backgroundRect.x + backgroundRect.width * 0.07f, messageRect.rect.yMax + backgroundRect.height * 0.05f, backgroundRect.width * 0.395f, backgroundRect.height * 0.15f, 0f);
        noButton = new LTRect(yesButton.rect.xMax + backgroundRect.width * 0.07f, yesButton.y, yesButton.width, yesButton.height, 0f);


        titleStyle = new GUIStyle(GUIUtil.baseTextStyle);
        titleStyle.alignment = TextAnchor.MiddleCenter;
        titleStyle.fontSize = GUIUtil.FontSizeCalc(titleStyle, title, new Vector2(titleRect.width, titleRect.height));

        messageStyle = new GUIStyle(titleStyle);
        // Fitted to 80% of the rect width, matching the refit in DrawView.
        messageStyle.fontSize = GUIUtil.FontSizeCalc(messageStyle, message, new Vector2(messageRect.width * 0.8f, messageRect.height));

        buttonStyle = new GUIStyle(titleStyle);
        // Sized from "Yes" at 40% of the button; "No" shares the style.
        buttonStyle.fontSize = GUIUtil.FontSizeCalc(buttonStyle, yesString, new Vector2(yesButton.width * 0.4f, yesButton.height * 0.4f));


        buttonTexture = Resources.Load("Textures/GUI/empty_button") as Texture2D;

        popupJingle = ResourceManager.AudioLabel.CheerfulPopup; ;
        animationRects = new LTRect[] { backgroundRect, titleRect, messageRect, yesButton, noButton };

    }

    public override void DrawView()
    {
        // The clock string has one-second resolution, so the message and its font size are rebuilt
        // about once a second instead of on every GUI pass.
        if (!IsUpload) {
            string currtime = DateTime.Now.ToString("MM-dd-yyyy HH:mm:ss");
            if (currentTime != currtime) {
                currentTime = currtime;
                message = "Are you sure?\n\nThis will override your\ncurrent progress with:\n\nSave from:\n" + saveTime + "\n\n\nCurrent Time:\n" + currentTime;
                messageStyle.fontSize = GUIUtil.FontSizeCalc(messageStyle, message, new Vector2(messageRect.width * 0.8f, messageRect.height));
            }
        }
        GUI.DrawTexture(backgroundRect.rect, ResourceManager.black95Pixel);
        GUI.Box(backgroundRect.rect, GUIContent.none, ResourceManager.whiteBorder80);

        GUI.Label(titleRect.rect, title, titleStyle);
        GUI.Label(messageRect.rect, message, messageStyle);

        GUI.DrawTexture(yesButton.rect, buttonTexture);
        GUI.Label(yesButton.rect, yesString, buttonStyle);

        GUI.DrawTexture(noButton.rect, buttonTexture);
        GUI.Label(noButton.rect, noString, buttonStyle);

        // Presses are ignored until the message is fully opaque, so a tap during the fade-in can't
        // confirm an overwrite.
        if (messageRect.alpha == 1f) {

            if (GUI.Button(yesButton.rect, GUIContent.none, GUIStyle.none)) {
                if (IsUpload) {
                    ResourceManager.cloudSave.UploadConfirmed(true);
                } else {
                    ResourceManager.cloudSave.DownloadConfirmed();
                }
                popUpComplete = true;

            }

            if (GUI.Button(noButton.rect, GUIContent.none, GUIStyle.none)) {
                popUpComplete = true;
            }
        }
    }
}

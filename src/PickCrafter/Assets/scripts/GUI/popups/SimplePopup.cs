/*
 * A single-button message box. The constructor works out every rect from the current screen size,
 * fits each font to its rect, and picks which jingle to play. DrawView is then called for each GUI
 * pass and paints the box, the title, the message and an Okay button. It sets the inherited
 * popUpComplete flag when Okay is tapped after the background is fully opaque.
 */
using System;
using UnityEngine;

public class SimplePopup : PopupView {

  private LTRect backgroundRect;
  private LTRect titleRect;
  private LTRect messageRect;
  private LTRect okayButton;
  private LTRect okayButton_s;

  private string title;
  private string message;
  private string okayString;
  private GUIStyle titleStyle;
  private GUIStyle messageStyle;
  private GUIStyle buttonStyle;
  private GUIStyle buttonStyle_s;
  private Texture2D buttonTexture;

  /// <summary>
  /// ErrorSound only changes which jingle is chosen; the layout and text are the same either way.
  /// </summary>
  public SimplePopup(string pTitle, string pMessage, Boolean ErrorSound = false) {
    this.title = pTitle;
    this.message = pMessage;
    this.okayString = "Okay";

    // All later rects hang off this one. On a 1000x2000 screen the background is (100, 700, 800,
    // 700). The title starts at y 742 with height 70. The message sits at (140, 847) and is
    // 720x371. The button sits at (260, 1253) and is 480x105, which leaves 42 px below it inside
    // the box.
    backgroundRect = new LTRect(Screen.width * 0.10f,
                                Screen.height * 0.35f,
                                Screen.width * 0.8f,
                                Screen.height * 0.35f, 0f);

    titleRect = new LTRect(Screen.width * 0.1f,
                          backgroundRect.y + (backgroundRect.height * 0.06f),
                          Screen.width * 0.8f,
                          backgroundRect.height * 0.1f, 0f);
    messageRect = new LTRect(backgroundRect.x + (backgroundRect.width * 0.05f),
                            titleRect.rect.yMax + (backgroundRect.height * 0.05f),
                            backgroundRect.width * 0.9f,
                            backgroundRect.height * 0.53f, 0f);
    okayButton = new LTRect(backgroundRect.x + (backgroundRect.width * 0.2f),
                            messageRect.rect.yMax + (backgroundRect.height * 0.05f),
                            backgroundRect.width * 0.6f,
                            backgroundRect.height * 0.15f, 0f);
    // The shadow copy is shifted right and down by 1% of the button height, so the black label
    // drawn here peeks out behind the white one.
    okayButton_s = new LTRect(okayButton.x + (okayButton.height * 0.01f),
                              okayButton.y + (okayButton.height * 0.01f),
                              okayButton.width,
                              okayButton.height, 0f);

    // The message and button styles are copied from titleStyle after its alignment is set, so all
    // three are centred. Each then gets its own font size, fitted to its own string and a box
    // slightly smaller than its rect.
    titleStyle = new GUIStyle(GUIUtil.baseTextStyle);
    titleStyle.alignment = TextAnchor.MiddleCenter;
    titleStyle.fontSize = GUIUtil.FontSizeCalc(titleStyle,
                                              title,
                                              new Vector2(titleRect.width * 0.8f,
                                              titleRect.height));
    messageStyle = new GUIStyle(titleStyle);
    messageStyle.fontSize = GUIUtil.FontSizeCalc(messageStyle,
                                                message,
                                                new Vector2(messageRect.width * 0.9f,
                                                            messageRect.height));
    buttonStyle = new GUIStyle(titleStyle);
    buttonStyle.fontSize = GUIUtil.FontSizeCalc(buttonStyle,
                                                okayString,
                                                new Vector2(okayButton.width * 0.6f,
                                                            okayButton.height * 0.6f));
    buttonStyle_s = new GUIStyle(buttonStyle);
    buttonStyle_s.normal.textColor = Color.black;

    buttonTexture = Resources.Load("Textures/GUI/empty_button") as Texture2D;

    // With the error flag set, WarningPopup plays; otherwise PopupClose plays.
    popupJingle = ErrorSound ? ResourceManager.AudioLabel.WarningPopup : ResourceManager.AudioLabel.PopupClose;

    // The shadow rect is not in this array, unlike the four rects it lists.
    animationRects = new LTRect[]{backgroundRect,
                                  titleRect,
                                  messageRect,
                                  okayButton,};
  }

  public override void DrawView() {
    GUI.DrawTexture(backgroundRect.rect, ResourceManager.black95Pixel);
    GUI.Box(backgroundRect.rect, GUIContent.none, ResourceManager.whiteBorder80);

    GUI.Label(titleRect.rect, title, titleStyle);
    GUI.Label(messageRect.rect, message, messageStyle);

    GUI.DrawTexture(okayButton.rect, buttonTexture);

    // Drawing order matters here: the black shadow label goes first so the normal label paints
    // over it.
    GUI.Label(okayButton_s.rect, okayString, buttonStyle_s);
    GUI.Label(okayButton.rect, okayString, buttonStyle);
    // The invisible button covers the drawn texture and takes the tap. The background is built
    // with alpha 0, so taps are ignored until its alpha is exactly 1.
    if (backgroundRect.alpha == 1f && GUI.Button(okayButton.rect, GUIContent.none, GUIStyle.none)) {
      popUpComplete = true;
    }
  }
}

/*
 * A confirmation box for spending Runic. The constructor checks the balance once against the cost
 * and, based on that, builds either a Yes/No purchase prompt or a "not enough" message with a
 * single store button. It lays out both button sets on the same row and fits fonts. DrawView
 * paints only the set that applies and, once the message rect is fully opaque, handles taps. Yes
 * runs the callback; the store button either opens the Runic menu or, when offline, shows a
 * network error. Every choice, and a tap outside the box, sets popUpComplete.
 */
using System;
using UnityEngine;

public class SpendRunicPopup : PopupView {
  private Action callback;
  /// <summary>
  /// This is fixed at construction and not re-read in DrawView. A balance change while the popup is
  /// open does not switch the layout.
  /// </summary>
  private bool enoughCurrency;

  private LTRect backgroundRect;
  private LTRect titleRect;
  private LTRect messageRect;
  private LTRect yesButton;
  private LTRect dismissButton;
  private LTRect storeButton;
  private LTRect yesButton_s;
  private LTRect dismissButton_s;
  private LTRect storeButton_s;

  private string title;
  private string message;
  private string yesBtnText;
  private string noBtnText;
  private string storeBtnText;
  private GUIStyle titleStyle;
  private GUIStyle descrStyle;
  private GUIStyle buttonStyle;
  private GUIStyle buttonStyle_s;
  private Texture2D btnTex;
  private Texture2D blueBtnTex;


  public SpendRunicPopup(string itemName, int cost, Action YesCallback) {
    callback = YesCallback;
    // A balance exactly equal to the cost counts as enough, so the purchase layout is used.
    if (RunicDust.GetRunic() >= cost) {
      enoughCurrency = true;
      title = itemName;
      // The cost is wrapped in a colour tag, so the message depends on rich text being honoured by
      // the style copied from baseTextStyle.
      message = "Are you sure you would like\n\n" +
                "to purchase " + itemName + "\n\n" +
                "for <color=#D732E3>" + cost + " Runic</color>?";
    } else {
      enoughCurrency = false;
      title = "Not Enough Runic";
      message = "Uh oh!\n\nYou do not have enough Runic.\n\nCheck out the Runic Store.";
    }
    yesBtnText = "Yes";
    noBtnText = "No";
    storeBtnText = "Open Store";

    backgroundRect = new LTRect(Screen.width * 0.10f,
                                Screen.height * 0.35f,
                                Screen.width * 0.8f,
                                Screen.height * 0.35f, 0f);

    // On a 1000x2000 screen the background is (100, 700, 800, 700), smallPadding is 42 and padding
    // is 40. The title spans y 742 to 798. The message spans y 840 to 1190 and is 720 px wide.
    float smallPadding = backgroundRect.height * 0.06f;
    float padding = backgroundRect.width * 0.05f;
    titleRect = new LTRect(backgroundRect.x,
                          backgroundRect.y + smallPadding,
                          backgroundRect.width,
                          backgroundRect.height * 0.08f, 0f);
    messageRect = new LTRect(backgroundRect.x + padding,
                            titleRect.rect.yMax + smallPadding,
                            backgroundRect.width - (padding * 2),
                            backgroundRect.height * 0.5f, 0f);
    // The Yes/No row divides the width as padding + 42.5% + padding + 42.5% + padding, which is
    // exactly 100%. In the example, Yes spans x 140 to 480 and No spans x 520 to 860, both from y
    // 1232 with height 126.
    yesButton = new LTRect(backgroundRect.x + padding,
                          messageRect.rect.yMax + smallPadding,
                          backgroundRect.width * 0.425f,
                          backgroundRect.height * 0.18f, 0f);
    dismissButton = new LTRect(yesButton.rect.xMax + padding,
                               yesButton.y,
                               yesButton.width,
                               yesButton.height, 0f);
    // The store button uses the same row as Yes/No but is inset by two paddings on each side; in
    // the example it spans x 180 to 820. Only one of the two layouts is ever drawn.
    storeButton = new LTRect(backgroundRect.x + (padding * 2),
                            messageRect.rect.yMax + smallPadding,
                            backgroundRect.width - (padding * 4),
                            backgroundRect.height * 0.18f, 0f);

    // Each shadow rect is offset by 1% of its button's height on both axes, for the black label
    // drawn underneath.
    yesButton_s = new LTRect(yesButton.x + (yesButton.height * 0.01f),
                              yesButton.y + (yesButton.height * 0.01f),
                              yesButton.width,
                              yesButton.height, 0f);
    dismissButton_s = new LTRect(dismissButton.x + (dismissButton.height * 0.01f),
                                dismissButton.y + (dismissButton.height * 0.01f),
                                dismissButton.width,
                                dismissButton.height, 0f);
    storeButton_s = new LTRect(storeButton.x + (storeButton.height * 0.01f),
                              storeButton.y + (storeButton.height * 0.01f),
                              storeButton.width,
                              storeButton.height, 0f);
    // This passes the background to the inherited outside-tap helper; ButtonOutsideRects in
    // DrawView relies on it.
    CalcOutsideRects(backgroundRect.rect);

    titleStyle = new GUIStyle(GUIUtil.baseTextStyle);
    titleStyle.alignment = TextAnchor.MiddleCenter;
    titleStyle.fontSize = GUIUtil.FontSizeCalc(titleStyle,
                                              title,
                                              new Vector2(titleRect.width,
                                              titleRect.height));
    // Overflow is set after the title font is fitted. Because the description and button styles
    // are copied from titleStyle afterwards, they also overflow instead of clipping.
    titleStyle.clipping = TextClipping.Overflow;
    descrStyle = new GUIStyle(titleStyle);
    descrStyle.fontSize = GUIUtil.FontSizeCalc(descrStyle,
                                               message,
                                               new Vector2(messageRect.width * 0.9f,
                                                           messageRect.height * 0.9f));

    // The button font is fitted to "Yes" in 60% of the No button's size. That one size is then
    // reused for the No and Open Store labels.
    buttonStyle = new GUIStyle(titleStyle);
    buttonStyle.fontSize = GUIUtil.FontSizeCalc(buttonStyle,
                                                yesBtnText,
                                                new Vector2(dismissButton.width * 0.6f,
                                                            dismissButton.height * 0.6f));
    buttonStyle_s = new GUIStyle(buttonStyle);
    buttonStyle_s.normal.textColor = Color.black;

    btnTex = Resources.Load("Textures/GUI/empty_button") as Texture2D;
    blueBtnTex = Resources.Load("Textures/GUI/blue_button") as Texture2D;

    // A purchase prompt plays BuyClick; the not-enough layout plays WarningPopup.
    popupJingle = (enoughCurrency) ? ResourceManager.AudioLabel.BuyClick : ResourceManager.AudioLabel.WarningPopup;

    // All nine rects are listed, including the shadows and both button layouts, so the hidden
    // layout's rects are included alongside the visible ones.
    animationRects = new LTRect[] {backgroundRect,
                                   titleRect,
                                   messageRect,
                                   yesButton,
                                   dismissButton,
                                   storeButton,
                                   yesButton_s,
                                   dismissButton_s,
                                   storeButton_s};
    // This shortens the animation compared with VersionPopup and WelcomeV2Popup, which set 0.4.
    animationSpeed = 0.25f;
  }

  public override void DrawView() {
    GUI.DrawTexture(backgroundRect.rect, ResourceManager.black95Pixel);
    GUI.Box(backgroundRect.rect, GUIContent.none, ResourceManager.whiteBorder80);

    GUI.Label(titleRect.rect, title, titleStyle);
    GUI.Label(messageRect.rect, message, descrStyle);

    if (enoughCurrency) {
      GUI.DrawTexture(dismissButton.rect, btnTex);
      GUI.DrawTexture(yesButton.rect, blueBtnTex);
      GUI.Label(dismissButton_s.rect, noBtnText, buttonStyle_s);
      GUI.Label(dismissButton.rect, noBtnText, buttonStyle);
      GUI.Label(yesButton_s.rect, yesBtnText, buttonStyle_s);
      GUI.Label(yesButton.rect, yesBtnText, buttonStyle);
    } else {
      GUI.DrawTexture(storeButton.rect, btnTex);
      GUI.Label(storeButton_s.rect, storeBtnText, buttonStyle_s);
      GUI.Label(storeButton.rect, storeBtnText, buttonStyle);
    }

    // Taps are only read once the message rect, built with alpha 0, has reached alpha 1 exactly.
    if (messageRect.alpha == 1f) {
      // A tap outside the background closes the popup without invoking the callback in either
      // layout.
      if (ButtonOutsideRects()) {
        popUpComplete = true;
      }
      if (enoughCurrency) {
        if (GUI.Button(dismissButton.rect, GUIContent.none, GUIStyle.none)) {
          popUpComplete = true;
        }
        // The callback runs before the flag is set, so it executes while the popup is still marked
        // open.
        if (GUI.Button(yesButton.rect, GUIContent.none, GUIStyle.none)) {
          callback.Invoke();
          popUpComplete = true;
        }
      } else {
        if (GUI.Button(storeButton.rect, GUIContent.none, GUIStyle.none)) {
          // When offline, a SimplePopup with the error jingle is shown instead of switching menus.
          // This popup is completed either way.
          if (Application.internetReachability == NetworkReachability.NotReachable) {
            ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Network Error",
                                                                          "Cannot open Runic Store\n" +
                                                                          "without an internet connection.\n\n" +
                                                                          "Please try again when\n" +
                                                                          "network connection is restored.",
                                                                          true), true);
          } else {
            ResourceManager.mainGUI.switchToRunicMenu();
          }
          popUpComplete = true;
        }
      }
    }
  }
}

/*
 * The "update available" box. The constructor builds the title and message, falling back to
 * defaults when either is null or empty. It re-wraps the message into short lines and lays out a
 * Dismiss button above an Update button. For a required update, the message is enlarged, the
 * update button is centred, and Dismiss is dropped. DrawView paints the box and, once the message
 * is fully opaque, handles the buttons, logging each choice with the version string.
 */
using System.Text;
using UnityEngine;

public class VersionPopup : PopupView {

	private LTRect backgroundRect;
	private LTRect titleRect;
	private LTRect messageRect;
	private LTRect topButton;
	private LTRect bottomButton;


	private bool requiredUpdate;
	private string version;
	private string title;
	private string message;
	private string updateBtnTxt;
	private string DismissBtnTxt;
	private GUIStyle titleStyle;
	private GUIStyle buttonStyle;
	private GUIStyle descrStyle;
	private Texture2D buttonTex;

	/// <summary>
	/// All arguments are optional, so the popup can show the generic title and default text with no
	/// version known.
	/// </summary>
	public VersionPopup(string newVersion = null, string newMessage = null, bool required = false) {
		requiredUpdate = required;
		version = newVersion;
		title = string.IsNullOrEmpty(newVersion) ? "Update Available" : "Update " + newVersion + " Available";
		message = string.IsNullOrEmpty(newMessage) ? "A new version of PickCrafter is available. We recommend you update now."
			: newMessage;
		updateBtnTxt = "Update";
		DismissBtnTxt = "Dismiss";

		// Newlines become spaces before splitting, so the incoming line breaks are discarded and
		// rebuilt here. The counter counts words on the current line. After four words, a newline
		// goes in before the next word. For the default text the result is "A new version of
		// \nPickCrafter is available. We \nrecommend you update now. ".
		string[] words = message.Replace('\n', ' ').Split(' ');
		StringBuilder reassembledMsg = new StringBuilder();
		int charcount = 0;
		foreach (string word in words) {
			// A word containing a colon ends its line at once, with no trailing space. The
			// exception is a colon word that arrives right after four words: the first branch
			// wins, so it simply starts the new line.
			if (charcount >= 4) {
				reassembledMsg.Append('\n'); charcount = 0;
			}
			else if (word.Contains(":")) {
				reassembledMsg.Append(word);
				reassembledMsg.Append('\n'); charcount = 0;
				continue;
			}
			reassembledMsg.Append(word);
			reassembledMsg.Append(' '); charcount++;
		}
		message = reassembledMsg.ToString();
		// On a 1000x2000 screen the background is (100, 360, 800, 1320), smallPadding is 33 and
		// padding is 40. The message runs from y 515.1 to 1307.1. Dismiss spans x 300 to 700 from
		// y 1340.1, and Update spans x 220 to 780 from y 1505.1; both are 132 px tall.
		backgroundRect = new LTRect(Screen.width * 0.10f,
																Screen.height * 0.18f,
																Screen.width * 0.8f,
																Screen.height * 0.66f, 0f);

		float smallPadding = backgroundRect.height * 0.025f;
		float padding = backgroundRect.width * 0.05f;
		titleRect = new LTRect(backgroundRect.x,
													backgroundRect.y + (smallPadding / 2),
													backgroundRect.width,
													backgroundRect.height * 0.08f, 0f);
		messageRect = new LTRect(backgroundRect.x + padding,
														titleRect.rect.yMax + smallPadding,
														backgroundRect.width - (padding * 2),
														backgroundRect.height * 0.6f, 0f);
		topButton = new LTRect(backgroundRect.x + (padding * 5),
		                        messageRect.rect.yMax + smallPadding,
		                        backgroundRect.width - (padding * 10),
		                        backgroundRect.height * 0.1f, 0f);
		bottomButton = new LTRect(backgroundRect.x + (padding * 3),
		                          topButton.rect.yMax + smallPadding,
		                          backgroundRect.width - (padding * 6),
		                          backgroundRect.height * 0.1f, 0f);

		// For a required update, these rects replace the ones built above. In the example the
		// message grows to end at y 1452.3, and Update moves to x 340 to 660 at y 1485.3 with
		// height 158.4. topButton keeps its old rect but is never drawn or tapped.
		if (requiredUpdate) {
			messageRect = new LTRect(backgroundRect.x + padding,
				titleRect.rect.yMax + smallPadding,
				backgroundRect.width - (padding * 2),
				backgroundRect.height * 0.71f, 0f);
			bottomButton = new LTRect(backgroundRect.x + (backgroundRect.width * 0.3f),
												messageRect.rect.yMax + smallPadding,
												backgroundRect.width * 0.4f,
												backgroundRect.height * 0.12f, 0f);
		}

		titleStyle = new GUIStyle(GUIUtil.baseTextStyle);
		titleStyle.alignment = TextAnchor.MiddleCenter;
		titleStyle.fontSize = GUIUtil.FontSizeCalc(titleStyle,
		                                          title,
		                                          new Vector2(titleRect.width * 0.7f,
		                                          titleRect.height * 0.7f));
		buttonStyle = new GUIStyle(titleStyle);
		// The button font is fitted to "Dismiss" in the top button's size and is used for both
		// button labels.
		buttonStyle.fontSize = GUIUtil.FontSizeCalc(buttonStyle,
																								 DismissBtnTxt,
																			           new Vector2(topButton.width * 0.6f,
																			           topButton.height * 0.6f));
		descrStyle = new GUIStyle(titleStyle);
		// The description font is fitted after the required-update swap, so it matches whichever
		// message rect is actually drawn.
		descrStyle.fontSize = GUIUtil.FontSizeCalc(descrStyle,
		                                           message,
		                                           new Vector2(messageRect.width * 0.9f,
		                                                       messageRect.height));

		buttonTex = Resources.Load("Textures/GUI/empty_button") as Texture2D;

		popupJingle = ResourceManager.AudioLabel.CheerfulPopup;

		// This array is built after the swap, so it holds the rects that are drawn.
		animationRects = new LTRect[]{backgroundRect,
		                              titleRect,
		                              messageRect,
		                              topButton,
																	bottomButton};
		animationSpeed = 0.4f;
	}

	public override void DrawView() {
		GUI.DrawTexture(backgroundRect.rect, ResourceManager.black95Pixel);
		GUI.Box(backgroundRect.rect, GUIContent.none, ResourceManager.whiteBorder80);

		GUI.Label(titleRect.rect, title, titleStyle);
		GUI.Label(messageRect.rect, message, descrStyle);

		// When the update is required, Dismiss is neither drawn nor clickable, leaving Update as
		// the only control.
		if (!requiredUpdate) {
			GUI.DrawTexture(topButton.rect, buttonTex);
			GUI.Label(topButton.rect, DismissBtnTxt, buttonStyle);
		}
		GUI.DrawTexture(bottomButton.rect, buttonTex);
		GUI.Label(bottomButton.rect, updateBtnTxt, buttonStyle);

		if (messageRect.alpha == 1f) {
			// version may be null here when no version string was passed in.
			if (!requiredUpdate && GUI.Button(topButton.rect, GUIContent.none, GUIStyle.none)) {
				popUpComplete = true;
				AppEventsLogger.LogVersionPopupComplete(false,version);
			}
			// Update opens the store and logs, but does not set popUpComplete, so the popup stays
			// up afterwards. Dismiss is the only path in this file that completes it.
			if (GUI.Button(bottomButton.rect, GUIContent.none, GUIStyle.none)) {
				GameData.OpenStoreForUpdate();
				AppEventsLogger.LogVersionPopupComplete(true, version);
			}
		}
	}
}

/*
 * Collects a code of up to 12 characters, submits it through AMPCodes.RedeemCode and shows
 * progress and the outcome. Two flags drive DrawView. keyboardSummoned flips when the player taps
 * the text field and grows the window to reveal Submit. processingCode flips on submit, after
 * which only the title and an animated dots line are drawn. The redemption callback starts
 * ShowResult on ResourceManager.gameLogic, which replaces the dots with the result and closes the
 * popup after a pause.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Popup subclass that calls to AMPCodes.RedeemCode, after accepting a 12 character key.
/// </summary>
public class RedeemCodePopup : PopupView {    
    const int inputTextLength = 12;
	private const float aniSpeed = 0.35f;
    private string inputString = string.Empty;
    bool processingCode;
    /// <summary>
    /// Set by a tap on the text field and never cleared. It gates the Submit button and the
    /// keyboard shutdown at the top of DrawView.
    /// </summary>
    bool keyboardSummoned;
	const float RESPONSE_WAIT = 1.25f;
    TouchScreenKeyboard keyboard;

	int dot_counter = 0;
    private LTRect backgroundRect, titleRect, textField, redeemButton, cancelButton;
    private string title,
        redeemText, cancelText, dots = ".";
    private GUIStyle titleStyle, midStyle, smallStyle;
    private Texture2D black40, buttonTex;

	private enum windowState { CodeEntry, Submitted };

    //-------------------- Public Methods --------------------//

    public RedeemCodePopup() {
        // aHeight is the expanded window height (30% of the screen) and sets spacing and row
        // heights, while the panel starts at 24%. On a 1000 px screen the offset is 15, the field
        // spans 262.5 to 322.5 and Submit spans 337.5 to 397.5. Cancel starts at 337.5 with height
        // 48, inside the panel bottom at 420.
        float aHeight = Screen.height * 0.3f;
        backgroundRect = new LTRect(Screen.width * 0.1f, 
		                            Screen.height * 0.18f,
		                            Screen.width * 0.8f,
		                            Screen.height * 0.24f);
		float offset = aHeight * 0.05f;
		float offsetWidth = backgroundRect.width*0.05f;
		titleRect = new LTRect(backgroundRect.x, 
		                       backgroundRect.y+offset/2,
		                       backgroundRect.width,
		                       aHeight * 0.2f);
		textField = new LTRect(backgroundRect.x+offsetWidth,
		                       titleRect.rect.yMax + offset,
		                       backgroundRect.width-offsetWidth*2,
		                       aHeight * 0.2f);
		// Insets of 4 and 8 times offsetWidth give a centred button 60% of the panel wide. It
		// shares its top with Cancel until CodeEntry moves Cancel below it.
		redeemButton = new LTRect(backgroundRect.x+offsetWidth*4,
		                          textField.rect.yMax + offset,
		                          backgroundRect.width-offsetWidth*8,
		                          aHeight * 0.2f);
		cancelButton = new LTRect(backgroundRect.x+backgroundRect.width*0.30f,
		                          textField.rect.yMax + offset,
		                          backgroundRect.width*0.40f,
		                          aHeight * 0.16f);
		title = "Enter AMP Code";
        redeemText = "Submit";
        cancelText = "Cancel";

        titleStyle = new GUIStyle(GUIUtil.baseTextStyle);
        titleStyle.alignment = TextAnchor.MiddleCenter;
        titleStyle.fontSize = (int)(Screen.width / 640f * 32);

        midStyle = new GUIStyle(titleStyle);
		midStyle.fontSize = (int)(Screen.width / 640f * 30);

        smallStyle = new GUIStyle(titleStyle);
        smallStyle.fontSize = (int)(Screen.width / 640f * 22);

        buttonTex = Resources.Load("Textures/GUI/empty_button") as Texture2D;
		black40 = GUIUtil.colorPixel(new Color(0,0,0,0.4f));

        // Hides the text box that the OS keyboard would show above its keys, leaving GUI.TextField
        // as the visible input.
        TouchScreenKeyboard.hideInput = true;

        keyboard = new TouchScreenKeyboard(string.Empty, TouchScreenKeyboardType.Default, false, false, false, false, string.Empty);
        keyboard.active = false;

		popupJingle = ResourceManager.AudioLabel.CheerfulPopup;

		animationRects = new LTRect[4] {backgroundRect, titleRect, textField, cancelButton};
		animationSpeed = 0.4f;
    }

	public override void Cleanup() {
		keyboard.active = false;
	}

    public override void DrawView() {

        // Until the field is tapped, any visible keyboard is switched off on each draw.
        if (!keyboardSummoned) {
            if (TouchScreenKeyboard.visible || keyboard.active) {
                keyboard.active = false;
            }
        }
        GUI.DrawTexture(backgroundRect.rect, ResourceManager.black95Pixel);
        GUI.Box(backgroundRect.rect, GUIContent.none, ResourceManager.whiteBorder80);
        GUI.Label(titleRect.rect, title, titleStyle);

        // The early return leaves out Cancel, Submit and the field while the request is pending,
        // so nothing can be tapped.
        if (processingCode) {
			AnimateDots();
			GUI.Label(textField.rect, dots, titleStyle);
            return;
        }
		if (GUI.Button(cancelButton.rect, GUIContent.none, GUIStyle.none)) {
			popUpComplete = true;
		}
		GUI.DrawTexture(textField.rect, ResourceManager.white65Pixel);
		GUI.DrawTexture(cancelButton.rect, buttonTex);
		GUI.Label(cancelButton.rect, cancelText, smallStyle);
        if (!keyboardSummoned) {
            GUI.DrawTexture(textField.rect, buttonTex);
            GUI.Label(textField.rect, "Enter Code", midStyle);
        } else {
            GUI.DrawTexture(redeemButton.rect, buttonTex);
            GUI.Label(redeemButton.rect, redeemText, midStyle);
            if (string.IsNullOrEmpty(inputString)) {
                GUI.DrawTexture(redeemButton.rect, black40);
            }
        }

        // The field, the tap detection and Submit work only after the field's alpha reaches 1.
        // GUI.TextField caps the text at inputTextLength.
        if (textField.alpha == 1.0f) {
            inputString = GUI.TextField(textField.rect, inputString, inputTextLength, titleStyle);
            if (!keyboardSummoned) {
                // Touch positions have a bottom-left origin, so y is flipped with Screen.height to
                // match the GUI rect. The mouse path already uses GUI coordinates from
                // Event.current.
                if ((Input.touchCount > 0 && textField.rect.Contains(new Vector2(Input.touches[0].position.x, Screen.height - Input.touches[0].position.y))) ||
                    (Input.GetMouseButtonDown(0) && textField.rect.Contains(Event.current.mousePosition))) {
                    keyboardSummoned = true;
                    AnimateWindowToState(windowState.CodeEntry);
                }
            }
			// A Submit hit counts only after the keyboard was summoned. An empty string plays the
			// InsufficientFunds sound instead of submitting.
			if (GUI.Button(redeemButton.rect, GUIContent.none, GUIStyle.none) &&
                keyboardSummoned) {
                if (!string.IsNullOrEmpty(inputString)) {
                    keyboard.active = false;
                    processingCode = true;
                    title = "Contacting AMP...";
                    AMPCodes.RedeemCode(inputString, RedemptionCallback);
                    AnimateWindowToState(windowState.Submitted);
                } else {
                    ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.InsufficientFunds, 0f);
                }
            }
        }
    }

    public void RedemptionCallback(bool success) {
        ResourceManager.gameLogic.StartCoroutineProxy(ShowResult(success));
    }

    /// <summary>
    /// Success leaves "Success!" on screen for RESPONSE_WAIT (1.25 s), and failure shows "X_X" for
    /// 0.2 s. The -1 counter stops AnimateDots from overwriting either text.
    /// </summary>
    public IEnumerator ShowResult(bool success) {
		dot_counter = -1;
        if (success) {
			dots = "Success!";
            yield return new WaitForSeconds(RESPONSE_WAIT);
        } else {
			dots = "X_X";
            yield return new WaitForSeconds(0.2f);
        }
        popUpComplete = true;
    }



    /// <summary>
    /// CodeEntry grows the panel to 30% of screen height, moves Cancel 5% of that below Submit and
    /// fades Submit in. Submitted shrinks the panel to 60% of its current height: 300 to 180 px on
    /// a 1000 px screen if the first tween has finished.
    /// </summary>
    private void AnimateWindowToState(windowState state) {
        switch (state) {
            case windowState.CodeEntry:
                float windowHeight = Screen.height * 0.3f;
                LeanTween.scale(backgroundRect, new Vector2(backgroundRect.width, windowHeight), aniSpeed).setEase(LeanTweenType.easeOutCubic);
                LeanTween.move(cancelButton, new Vector2(cancelButton.x, redeemButton.rect.yMax + windowHeight * 0.05f), aniSpeed).setEase(LeanTweenType.easeOutCubic);
                LeanTween.alpha(redeemButton, 1f, aniSpeed).setEase(LeanTweenType.easeOutCubic);
                ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.TabSmallClick);
                break;
            case windowState.Submitted:
                float newScale = backgroundRect.height * 0.6f;
                LeanTween.scale(backgroundRect, new Vector2(backgroundRect.width, newScale), aniSpeed).setEase(LeanTweenType.easeOutCubic);
                ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.TabClick);
                break;
        }
    }

	/// <summary>
	/// Steps once per DrawView call while processing and adds a dot every 26 steps, going back to
	/// "." after "....".
	/// </summary>
	private void AnimateDots() {
		if (dot_counter < 0)
			return;
		dot_counter++;
		if (dot_counter > 25) {
			dot_counter = 0;
			if (dots.Length > 3)
				dots = ".";
			else
				dots += ".";
		}
	}
}

/*
 * Shows a blocking "In Progress" panel while an in-app purchase is pending, animating dots until
 * the purchase flow reports an outcome through SignalState. Success and Failed show a status line
 * and close the panel after 1.5 s. ShowRetry shows a cancelled message and then opens a
 * PurchaseRetryPopup for the same IAP. A 30 s timeout started in the constructor opens that retry
 * popup if the panel has not closed by then, and DrawView picks between the dots and the status
 * text from currentWindowState.
 */
using UnityEngine;
using System.Collections;
using Soomla.Store;

/// <summary>
/// Subclass of Popup which confirms IAP purchase, locks input, and reveals
/// after success or fail.
/// </summary>
public class PurchasePopup : PopupView {
	public enum PurchasePopupStates {
	Waiting, Success, Failed, ShowRetry
	};
	private PurchasePopupStates currentWindowState;
	private Struts.IAP iapType;

	private LTRect backgroundRect, titleRect, statusRect;
	private int dot_counter;
	private string titleText;
	private string statusText;
	private GUIStyle titleStyle, statusStyle, dotsStyle;
	private string dots = ".";
	public PurchasePopup(Struts.IAP iap) {
		currentWindowState = PurchasePopupStates.Waiting;
		iapType = iap;
		titleText = "In Progress";
		statusText = "...";

		backgroundRect = new LTRect(Screen.width*0.1f,
		                            Screen.height*0.24f,
		                            Screen.width*0.8f,
		                            Screen.height*0.3f);
		// Offsets scale with the panel: on a 1000 px high screen the panel is 300 high and starts
		// at y 240, the offset is 12 and the title is 90, so the status area starts at y 354 with
		// height 300-90-36=174, leaving 12 px under it.
		float offset = backgroundRect.height*0.04f;
		float offsetWidth = backgroundRect.width*0.05f;
		titleRect = new LTRect(backgroundRect.x,
		                       backgroundRect.y+offset,
		                       backgroundRect.width,
		                       backgroundRect.height*0.3f);
		statusRect = new LTRect(backgroundRect.x+offsetWidth,
		                        titleRect.rect.yMax+offset,
		                        backgroundRect.width-offsetWidth*2,
		                        backgroundRect.height-titleRect.height-offset*3);
		titleStyle = new GUIStyle(GUIUtil.baseTextStyle);
		titleStyle.alignment = TextAnchor.MiddleCenter;
		titleStyle.fontSize = (int)(Screen.width/640f*32);

		statusStyle = new GUIStyle(titleStyle);
		statusStyle.fontSize = (int)(Screen.width/640f*32);
		dotsStyle = new GUIStyle(titleStyle);
		dotsStyle.fontSize = (int)(Screen.width / 640f * 40);

		// The timeout coroutine runs on ResourceManager.gameLogic and tests popUpComplete, which
		// the Success, Failed and ShowRetry paths set only after their own delay has passed.
		ResourceManager.gameLogic.StartCoroutineProxy(showTimeoutAfter(30f));
		
		animationRects = new LTRect[3]{backgroundRect, titleRect, statusRect};
		animationSpeed = 0.4f;
	}

	private IEnumerator markCompleteAfter(float delay) {
		yield return new WaitForSeconds(delay);
		popUpComplete = true;
	}

	private IEnumerator showRetryAfter(float delay) {
		yield return new WaitForSeconds(delay);
		ResourceManager.PopupViewController.ShowPopup(new PurchaseRetryPopup(iapType), false);
		popUpComplete = true;
	}

	private IEnumerator showTimeoutAfter(float delay) {
		yield return new WaitForSeconds(delay);
		if (!popUpComplete) {
			ResourceManager.gameLogic.StartCoroutineProxy(showRetryAfter(0f));
		}
	}

	/// <summary>
	/// Every state except Waiting also stops the OS activity indicator, and only ShowRetry leads to
	/// the retry popup. The state is stored after the switch, so DrawView moves from the dots to
	/// statusText only once a recognised value arrives.
	/// </summary>
	public void SignalState(PurchasePopupStates pState) {
		switch (pState) {
		case PurchasePopupStates.Waiting: statusText = "..."; break;
		case PurchasePopupStates.Success: statusText = "Success!";
			ResourceManager.gameLogic.StartCoroutineProxy(markCompleteAfter(1.5f));
			Handheld.StopActivityIndicator();
			break;
		case PurchasePopupStates.Failed: statusText = "Purchase Failed";
			ResourceManager.gameLogic.StartCoroutineProxy(markCompleteAfter(1.5f));
			Handheld.StopActivityIndicator();
			break;
		case PurchasePopupStates.ShowRetry: statusText = "Purchase Cancelled";
			ResourceManager.gameLogic.StartCoroutineProxy(showRetryAfter(1.5f));
			Handheld.StopActivityIndicator();
			break;
		default: return;
		}
		currentWindowState = pState;
	}
    public override void DrawView() {
        GUI.DrawTexture(backgroundRect.rect, ResourceManager.black95Pixel);
        GUI.Box(backgroundRect.rect, GUIContent.none, ResourceManager.whiteBorder80);
        GUI.Label(titleRect.rect, titleText, titleStyle);
		switch(currentWindowState) {
		case PurchasePopupStates.Waiting: 
			AnimateDots();
			GUI.Label(statusRect.rect, dots, dotsStyle);			
			break;
		default:
			GUI.Label(statusRect.rect, statusText, statusStyle);
			break;
		}
    }

	/// <summary>
	/// Advances once per DrawView call in the Waiting state and adds a dot every 26 calls, cycling
	/// ".", "..", "...", "...." and then back to "." because any length above 3 resets it; a
	/// negative counter freezes the text.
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

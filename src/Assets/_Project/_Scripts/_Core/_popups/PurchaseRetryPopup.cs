/*
 * Offers to retry an in-app purchase after a cancel or timeout. The constructor lays out a panel
 * with a title, a message, a centred Retry button and a square close button over the top-right
 * corner. Once the message has fully faded in, DrawView handles input. A tap outside the panel, on
 * the close button or on Retry ends the popup. Retry first starts a new Soomla purchase for the
 * stored IAP, or opens a "No Network Detected" popup if the device has no network.
 */
using UnityEngine;
using Soomla.Store;

/// <summary>
/// Subclass of Popup which displays a retry purchase popup window.
/// </summary>
public class PurchaseRetryPopup : PopupView {
	private Struts.IAP iap;

	private LTRect backgroundRect, titleRect, messageRect, retryBtn, xBtn;
	private string title, message, retryText, xText;
	private GUIStyle titleStyle, messageStyle, btnStyle, xStyle;
	private Texture2D btnTex;

	//-------------------- Public Methods --------------------//

	public PurchaseRetryPopup(Struts.IAP iapType) {
		iap = iapType;
		title = "Error!";
		message = "The transaction\nwas cancelled,\nno money was removed\nfrom your account";
		retryText = "Retry";
		xText = " X";
		
		backgroundRect = new LTRect(Screen.width*0.1f, 
		                            Screen.height*0.24f, 
		                            Screen.width*0.8f, 
		                            Screen.height*0.45f);

		float offset = backgroundRect.height*0.06f;
		float offsetWidth = backgroundRect.width*0.05f;
		titleRect = new LTRect(backgroundRect.x,
		                       backgroundRect.y+offset,
		                       backgroundRect.width,
		                       backgroundRect.height*0.08f);
		messageRect = new LTRect(backgroundRect.x+offsetWidth,
		                         titleRect.rect.yMax+offset,
		                         backgroundRect.width-offsetWidth*2,
		                         backgroundRect.height*0.50f);
		// A left edge at 20% of the panel width plus a width of 60% centres the button.
		retryBtn = new LTRect(backgroundRect.x+backgroundRect.width*0.4f/2,
		                      messageRect.rect.yMax+offset,
		                      backgroundRect.width*0.6f,
		                      backgroundRect.height*0.18f);

		// The close square is 15% of the panel height. Placing it 0.75 of its size left of the
		// right edge and half its size above the top makes it overlap the corner.
		float xSize = backgroundRect.height*0.15f;
		xBtn = new LTRect(backgroundRect.rect.xMax - xSize*0.75f,
		                  backgroundRect.y - xSize/2,
		                  xSize, xSize);
		// Pairs with the ButtonOutsideRects check in DrawView, which ends the popup on a tap
		// outside this panel.
		CalcOutsideRects(backgroundRect.rect);

		titleStyle = new GUIStyle(GUIUtil.baseTextStyle);
		titleStyle.alignment = TextAnchor.MiddleCenter;
		titleStyle.fontSize = (int)(Screen.width/640f*38);
		titleStyle.clipping = TextClipping.Overflow;

		messageStyle = new GUIStyle(titleStyle);
		messageStyle.clipping = TextClipping.Clip;
		messageStyle.fontSize = (int)(Screen.width/640f*30);
	
		btnStyle = new GUIStyle(messageStyle);
		btnStyle.fontSize = (int)(Screen.width/640f*36);
	
		xStyle = new GUIStyle(messageStyle);
		xStyle.fontSize = (int)(Screen.width/640f*42);

		btnTex = Resources.Load("Textures/GUI/empty_button") as Texture2D;

		popupJingle = ResourceManager.AudioLabel.GenericError;

		animationRects = new LTRect[5] {backgroundRect, titleRect, messageRect, retryBtn, xBtn};
		animationSpeed = 0.4f;
	}

	public override void DrawView() {
		GUI.DrawTexture(backgroundRect.rect, ResourceManager.black95Pixel);
		GUI.Box(backgroundRect.rect, GUIContent.none, ResourceManager.whiteBorder80);
		GUI.Label(titleRect.rect, title, titleStyle);
		GUI.Label(messageRect.rect, message, messageStyle);
		GUI.DrawTexture(retryBtn.rect, btnTex);
		GUI.Label(retryBtn.rect, retryText, btnStyle);
		GUI.DrawTexture(xBtn.rect, ResourceManager.black95Pixel);
		GUI.Label(xBtn.rect, xText, xStyle);
		// Input waits until messageRect's alpha is exactly 1, so taps made during the reveal
		// animation are ignored.
		if (messageRect.alpha == 1) {
			// if outside, quit
			if (ButtonOutsideRects()) {
				popUpComplete = true;
			}

			// Button initialized to nothing so that my button texture will show
			if (GUI.Button(xBtn.rect, GUIContent.none, GUIStyle.none)) {
				popUpComplete = true;
			}
			if (GUI.Button(retryBtn.rect, GUIContent.none, GUIStyle.none)) {
				// Both branches close this popup, so the new purchase or the network message goes
				// on without it on screen.
				bool networkAvailable = Application.internetReachability != NetworkReachability.NotReachable;
				if (networkAvailable) {
					StoreInventory.BuyItem(Struts.SoomlaIDforIAP(iap));
				} else {
					ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Error", "No Network Detected", true), false);
				}
				popUpComplete = true;
			}
		}
	}
}

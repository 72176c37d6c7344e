/*
 * Draws four runic purchase packages as a 2x2 grid of textured squares and starts a store purchase
 * when one is tapped. Each square shows a title, a runic icon with the reward amount, and a price
 * strip. The constructor computes every rectangle, loads the textures and fits the fonts once from
 * the window rect. Prices change only through updateData, which runs on BlockChange while
 * subscribed and acts only after the static updateCurrencyStrings flag is set elsewhere.
 */
using UnityEngine;

public class RunicStoreView {
	/// <summary>
	/// Display strings for one purchase, read from Struts on construction. Only costString can be
	/// refreshed later.
	/// </summary>
	private class RunicPackage
	{
		public Struts.IAP iapType;
		public string title;
		public string costString;
		public string runicRewardString;

		public RunicPackage(Struts.IAP iap) {
			iapType = iap;
			title = Struts.GetEnumDescription(iapType);
			runicRewardString = Struts.RunicRewardForIAP(iapType)+"";
			costString = Struts.CostStringForIAP(iapType);
		}
		public void UpdateCurrencyString() {
			costString = Struts.CostStringForIAP(iapType);
		}
	}

	private RunicPackage[] runicPacks;
  public Rect windowRect;
	private Rect[] buttonLocations;
	private Rect[] costRects;
  private Rect[] titleRects;
	private Rect[] titleRects_s;
	private Rect[] runicImgRects;
	private Rect[] runicCountRects;
	private Rect[] runicCountRects_s;
	private Texture2D[] buttonTextures;
	private Texture2D runicIcon;

	private string youHave;
	private string runicText;

	private GUIStyle costText;
	private GUIStyle titleStyle;
	private GUIStyle titleStyle_s;
	private GUIStyle countText;
	private GUIStyle countText_s;

  /// <summary>
  /// Set from outside to request new price strings. updateData clears it after a single refresh.
  /// </summary>
  public static bool updateCurrencyStrings = false;

	public RunicStoreView(Rect wRect) {
    windowRect = wRect;

    // For a 600x1000 window: buttonSquare = min(400, 252) = 252 and buttonMargin = 25.2. buttonX =
    // (600 - 504 - 25.2)/2 = 35.4, and buttonY = (1000 - 504)/2*0.8 = 198.4, which lifts the grid
    // above true centre.
    float buttonSquare = Mathf.Min((windowRect.height*0.4f),(windowRect.width*0.42f)); // 40% of height , 42% of width
    float buttonMargin = buttonSquare*0.1f;
    float buttonX = (windowRect.width-buttonSquare*2-buttonMargin)/2; // center on x
    float buttonY = (windowRect.height-buttonSquare*2)/2*0.8f; // center on y

    // Index 0 is top-left, 1 top-right, 2 bottom-left and 3 bottom-right. Every other rect array
    // and runicPacks share these indexes.
    buttonLocations = new Rect[4];
    buttonLocations[0] = new Rect( windowRect.x+buttonX, windowRect.y+buttonY, buttonSquare, buttonSquare );
    buttonLocations[1] = new Rect( buttonLocations[0].xMax+buttonMargin, buttonLocations[0].y, buttonSquare, buttonSquare );
    buttonLocations[2] = new Rect( buttonLocations[0].x, buttonLocations[0].yMax+buttonMargin, buttonSquare, buttonSquare );
    buttonLocations[3] = new Rect( buttonLocations[1].x, buttonLocations[2].y, buttonSquare, buttonSquare );

    //price tag
    costRects = new Rect[4];

    // TITLE...
    titleRects = new Rect[4];
		titleRects_s = new Rect[4];
    for (int i=0; i<buttonLocations.Length; i++) {
      // The title strip spans 4% to 20% of the button height.
      titleRects[i] = new Rect(buttonLocations[i].x, buttonLocations[i].y+buttonLocations[i].height*0.04f,
                                buttonLocations[i].width, buttonLocations[i].height*0.16f );
    }

		// ICON PRICETAG...
		runicImgRects = new Rect[4];
		runicCountRects = new Rect[4];
		runicCountRects_s = new Rect[4];
		for (int i=0; i<buttonLocations.Length; i++) {
			// The icon is a square 15% of the button height, placed under the title and inset 23%
			// of the width on the top row and 18% on the bottom row. The count runs from a tenth
			// of the icon width past the icon to the button's right edge. The price strip covers
			// 80% to 98% of the height.
			runicImgRects[i] = new Rect(buttonLocations[i].x+((i<2)?buttonLocations[i].width*0.23f:buttonLocations[i].width*0.18f),
																	titleRects[i].yMax, buttonLocations[i].height*0.15f, buttonLocations[i].height*0.15f);

			runicCountRects[i] = new Rect(runicImgRects[i].xMax+runicImgRects[i].width*0.1f, runicImgRects[i].y,
                                buttonLocations[i].xMax-runicImgRects[i].xMax-runicImgRects[i].width*0.1f, runicImgRects[i].height);
			costRects[i] = new Rect(buttonLocations[i].x, buttonLocations[i].yMax-buttonLocations[i].height*0.2f,
                                buttonLocations[i].width, buttonLocations[i].height*0.18f );

			//shadows locations
			titleRects_s[i] = new Rect(titleRects[i].x+Screen.width*0.0025f,titleRects[i].y+Screen.width*0.0025f,
                                titleRects[i].width, titleRects[i].height );
			// Shadow rects are offset down and right by a fraction of the screen width and drawn
			// before the main text, so the text sits on top.
			runicCountRects_s[i] = new Rect(runicCountRects[i].x+Screen.width*0.0035f, runicCountRects[i].y+Screen.width*0.0035f,
                                runicCountRects[i].width, runicCountRects[i].height );

    }

    // RUNIC PACKAGE DISPLAYS
   runicPacks = new RunicPackage[4];
   runicPacks[0] = new RunicPackage(Struts.IAP.RunicSmall);
   runicPacks[1] = new RunicPackage(Struts.IAP.RunicMed);
   runicPacks[2] = new RunicPackage(Struts.IAP.RunicLarge);
   runicPacks[3] = new RunicPackage(Struts.IAP.RunicXLarge);

   // Costs were just read above, so no refresh is pending.
   updateCurrencyStrings = false;


   buttonTextures = new Texture2D[4];
   for ( int i=0 ; i<buttonTextures.Length ; i++ ) {
     buttonTextures[i] = Resources.Load("Textures/GUI/runicStore"+i) as Texture2D;
   }

   runicIcon =  ResourceManager.GetBlockInventoryTexture(BlockIndex.Runic);


   titleStyle = new GUIStyle(GUIUtil.baseTextStyle);
   titleStyle.alignment = TextAnchor.MiddleCenter;
   // Each font is fitted to pack 3's string, and that size is then used for all four packs.
   titleStyle.fontSize = GUIUtil.FontSizeCalc(titleStyle, runicPacks[3].title, new Vector2((titleRects[0].width*.86f),(titleRects[0].height*.9f)));

   titleStyle_s = new GUIStyle(titleStyle);
   titleStyle_s.normal.textColor = new Color(0f,0f,0f,0.8f);

   countText = new GUIStyle(GUIUtil.baseTextStyle);
   countText.alignment = TextAnchor.MiddleLeft;
   countText.fontSize = GUIUtil.FontSizeCalc(countText, runicPacks[3].runicRewardString, new Vector2((runicCountRects[0].width*.9f),(runicCountRects[0].height*.9f)));
   countText_s = new GUIStyle(countText);
   countText_s.normal.textColor = new Color(0f,0f,0f,0.8f);


   costText = new GUIStyle(GUIUtil.baseTextStyle);
   costText.alignment = TextAnchor.MiddleCenter;
   costText.fontSize = GUIUtil.FontSizeCalc(costText, runicPacks[3].costString, new Vector2((costRects[0].width*.9f),(costRects[0].height*.8f)));
	}

  public void ActionSubscribe() {
    // Each subscribe needs a matching ActionUnSubscribe, or updateData stays attached to
    // BlockChange.
    ResourceManager.BlockLevelManager.BlockChange += updateData;
  }

  public void ActionUnSubscribe() {
    // unsubcribe from events
    ResourceManager.BlockLevelManager.BlockChange -= updateData;
  }

  public void updateData()  {
		if (updateCurrencyStrings) {
			updateCurrencyStrings = false;
			for (int i=0; i<runicPacks.Length; i++) {
				runicPacks[i].UpdateCurrencyString();
			}
			// The price font is refitted because the new strings may differ in length.
			costText.fontSize = GUIUtil.FontSizeCalc(costText, runicPacks[3].costString, new Vector2((costRects[0].width*.9f),(costRects[0].height*.8f)));
		}
  }

	public void DrawWindow() {

		GUI.depth = 4;

		for (int i=0; i<runicPacks.Length; i++) {
      GUI.DrawTexture(buttonLocations[i], buttonTextures[i]);
      GUI.Label(titleRects_s[i], runicPacks[i].title, titleStyle_s);
      GUI.Label(titleRects[i], runicPacks[i].title, titleStyle);

			GUI.DrawTexture(runicImgRects[i], runicIcon);
			GUI.Label(runicCountRects_s[i], runicPacks[i].runicRewardString, countText_s);
			GUI.Label(runicCountRects[i], runicPacks[i].runicRewardString, countText);

      // A dark backing drawn before the price so the text shows over it.
      GUI.DrawTexture(costRects[i], ResourceManager.black30Pixel);
			GUI.Label(costRects[i], runicPacks[i].costString, costText);

			//button
			if (GUI.Button(buttonLocations[i], GUIContent.none, GUIStyle.none) && mainGUI.IsGUIinteractable(GUI.depth) ) {
				// Reached when the invisible button covering the square is tapped while the GUI
				// accepts input at this depth. It buys only when a network is reachable and shows
				// a popup otherwise.
				if (Application.internetReachability!=NetworkReachability.NotReachable) {
					Soomla.Store.StoreInventory.BuyItem(Struts.SoomlaIDforIAP(runicPacks[i].iapType));
				} else {
					ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Network Error","No Network Detected",true));
				}
			}
		}
	}
}

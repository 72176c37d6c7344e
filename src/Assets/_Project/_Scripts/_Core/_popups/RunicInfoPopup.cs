/*
 * Shows a short text panel explaining Runic that closes on any tap once it is mostly visible. Font
 * sizes are fitted to the title and info boxes at construction, and the panel enters with a fast
 * 0.2 s downward animation.
 */
using UnityEngine;

/// <summary>
/// Subclass of Popup which informs Runic at a glance.
/// </summary>
public class RunicInfoPopup : PopupView {
	private string Title;
	private string Info;

    private GUIStyle TitleStyle, InfoStyle;
    private LTRect backgroundRect, TitleRect, InfoRect;
	private Rect screenRect;

	//-------------------- Public Methods --------------------//

	public RunicInfoPopup() {
		Title = "Runic";
		Info = "Runic is an extremely rare\n\n" +
			"resource that can be found\n\n" +
				"in all biomes.\n\n\n" +
				"Runic is used to unlock\n\n" +
				"and upgrade all kinds of\n\n" +
				"gear and treasure.";
		float aHeight = Screen.height*0.3f;
		screenRect = new Rect(0,0,Screen.width, Screen.height); 
		backgroundRect = new LTRect(Screen.width*0.1f, Screen.height*0.4f, Screen.width*0.8f, aHeight);
		float offset = backgroundRect.height*0.05f;
		TitleRect = new LTRect(backgroundRect.x, backgroundRect.y+offset, 
		                       backgroundRect.width, backgroundRect.height*0.1f);
		// Info fills the space left under the title less three offsets: for a 300 px panel that is
		// 300-30-45=225 px.
		InfoRect = new LTRect(backgroundRect.x, TitleRect.rect.yMax+offset,
		                      backgroundRect.width, backgroundRect.height-TitleRect.height-offset*3);
		
		TitleStyle = new GUIStyle(GUIUtil.baseTextStyle);
		TitleStyle.alignment = TextAnchor.MiddleCenter;
		TitleStyle.fontSize = GUIUtil.FontSizeCalc(TitleStyle, Title, new Vector2(TitleRect.width*0.7f,TitleRect.height*0.85f));
		
		InfoStyle = new GUIStyle(TitleStyle);
		InfoStyle.fontSize = GUIUtil.FontSizeCalc(InfoStyle, Info, new Vector2(InfoRect.width*0.9f,InfoRect.height*0.9f));

		popupJingle = ResourceManager.AudioLabel.DetailPopup;

		animationRects = new LTRect[3] {backgroundRect, TitleRect, InfoRect};
		animationSpeed = 0.2f;
		animationDistance = backgroundRect.height*0.1f;
		animationDirectionUP = false;
	}
	
	public override void DrawView () {
		// The full-screen invisible button catches taps anywhere, inside the panel too. The alpha
		// test above 0.7 keeps taps made early in the fade-in from closing it.
		if (GUI.Button(screenRect, GUIContent.none, GUIStyle.none) && backgroundRect.alpha > 0.7f) {
			// if outside, quit
			popUpComplete = true;
		}
		GUI.DrawTexture(backgroundRect.rect, ResourceManager.black95Pixel);
        GUI.Box(backgroundRect.rect, GUIContent.none, ResourceManager.whiteBorder80);
        GUI.Label(TitleRect.rect, Title, TitleStyle);
        GUI.Label(InfoRect.rect, Info, InfoStyle);
	}
}

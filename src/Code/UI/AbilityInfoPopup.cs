/*
 * Shows the name and description of one Ability in a dark bordered box, and closes on any click
 * once the box is mostly opaque. The constructor copies the two strings and sizes rects and fonts
 * from the screen. It also sets the inherited animation fields. DrawView repaints each GUI pass.
 */
using UnityEngine;

// Represents a popup that pops up and displays ability
// description for a specific ability, returns nothing.
public class AbilityInfoPopup : PopupView {

    private string Title,
                   Info;

    private GUIStyle TitleStyle,
                     InfoStyle;
    private Rect screenRect;

    private LTRect backgroundRect,
                   TitleRect,
                   InfoRect;

    // Constructor
	public AbilityInfoPopup(Ability abilityRef) {

        Title = abilityRef.AbilityName;
		Info = abilityRef.AbilityDescription;
		float backgroundHeight = Screen.height * 0.18f;

        // This full-screen rect backs the invisible close button, so a tap anywhere, inside the
        // box or outside it, closes the popup.
        screenRect = new Rect(0f, 0f, Screen.width, Screen.height);

		// Create rects
		backgroundRect = new LTRect(Screen.width * .1f, Screen.height * 0.4f, Screen.width * 0.8f, backgroundHeight, 0f);
        float vertSpacer = backgroundRect.height * .08f;
        TitleRect = new LTRect(backgroundRect.x, backgroundRect.y + vertSpacer, backgroundRect.width, backgroundRect.height * .25f);
		// Info gets what is left after the 25% title and three 8% spacers: 100 − 25 − 24 = 51% of
		// the background height.
		InfoRect = new LTRect(backgroundRect.x, TitleRect.rect.yMax + vertSpacer, backgroundRect.width, backgroundRect.height - TitleRect.height - (vertSpacer * 3f));

		// Create styles
		TitleStyle = new GUIStyle(GUIUtil.baseTextStyle);
		TitleStyle.alignment = TextAnchor.MiddleCenter;
        TitleStyle.fontSize = GUIUtil.FontSizeCalc(TitleStyle, Title, new Vector2(TitleRect.width * 0.7f, TitleRect.height * 0.9f));
		InfoStyle = new GUIStyle(TitleStyle);
		InfoStyle.fontSize = GUIUtil.FontSizeCalc(InfoStyle, Info, new Vector2(InfoRect.width * 0.90f, InfoRect.height * 0.9f));

        // Assign audio and animation
        popupJingle = ResourceManager.AudioLabel.DetailPopup;
        animationRects = new LTRect[] { backgroundRect, TitleRect, InfoRect };
        animationSpeed = 0.2f;
        animationDistance = backgroundRect.height * 0.1f;
        animationDirectionUP = false;

    }

    public override void DrawView() {

        //Close view
        if (GUI.Button(screenRect, GUIContent.none, GUIStyle.none) && backgroundRect.alpha > 0.7f) {
            popUpComplete = true;
        }
        GUI.DrawTexture(backgroundRect.rect, ResourceManager.black95Pixel);
        GUI.Box(backgroundRect.rect, GUIContent.none, ResourceManager.whiteBorder80);
		GUI.Label(TitleRect.rect, Title, TitleStyle);
		GUI.Label(InfoRect.rect, Info, InfoStyle);

    }

}

/*
 * Draws an on-fire icon in the top-left corner. enableFireIndicator plays a grow-then-shrink
 * entrance with a short text notice, using LeanTween on LTRect position, size and alpha. Start
 * builds the rects, textures, text and style, and the other methods depend on it having run. OnGUI
 * draws each part whose alpha is non-zero.
 */
using UnityEngine;

public class onFireIndicatorGUI : MonoBehaviour{

	public bool onFireGUIAnimated_logic;

    public LTRect onfireLoc, onfireLocOutline;
	private Vector2 onfireDestXY, onfireDestScale;
	private LTRect onFireTextLoc;
	private GUIStyle titleTextStyler;
	private string notificationText;
	public Texture2D onfireSolid, onfireOutline;

    private void Start() {
		onfireLoc = new LTRect(Screen.width * 0.02f, Screen.height * 0.1f, Screen.height * 0.04f, Screen.height * 0.04f, 0f);
        onfireLocOutline = new LTRect(onfireLoc.rect.x, onfireLoc.rect.y, onfireLoc.width, onfireLoc.height, 0f);
        // The resting corner position and size are captured once here, so the entrance tweens know
        // where to return.
        onfireDestXY = new Vector2(onfireLoc.x, onfireLoc.y);
        onfireDestScale = new Vector2(onfireLoc.width, onfireLoc.height);
		// The rect is one pixel tall with Overflow clipping, so the centred text draws past it.
		// Its alpha starts at 0, which keeps the text hidden until enableFireIndicator fades it
		// in.
		onFireTextLoc = new LTRect(0f, Screen.height * 0.17f, Screen.width, 1f, 0f);
        onfireSolid = (Texture2D)Resources.Load("Textures/GUI/firesolid");
        onfireOutline = (Texture2D)Resources.Load("Textures/GUI/fireoutline");
		notificationText = "On Fire Cooldown Complete!";
		
		titleTextStyler = new GUIStyle(GUIUtil.baseTextStyle);
		titleTextStyler.clipping = TextClipping.Overflow;
		// The font scales from 32 on a 640-pixel-wide screen; a 1080-wide screen gives 54.
		titleTextStyler.fontSize = (int)((Screen.width / 640.0f) * 32);
		titleTextStyler.alignment = TextAnchor.MiddleCenter;
    }

    private void OnGUI() {
        GUI.depth = 3;
        if (onfireLocOutline.alpha != 0f) {
            GUI.DrawTexture(onfireLocOutline.rect, onfireOutline);
        }
        if (onfireLoc.alpha != 0f) {
            GUI.DrawTexture(onfireLoc.rect, onfireSolid);
			// The text is drawn only while the solid icon is visible.
			if(onFireTextLoc.alpha != 0f) {
				GUI.Label(onFireTextLoc.rect, notificationText, titleTextStyler);
			}
        }
    }

	public void enableFireIndicator() {
		
		// The entrance restarts from an invisible 1×1 point at the screen centre.
		onfireLoc.alpha = 0f;
        onfireLoc.width = 1f;
        onfireLoc.height = 1f;
        onfireLoc.x = Screen.width * 0.5f;
        onfireLoc.y = Screen.height * 0.5f;

        // The large size is a square 60% of the screen width, centred vertically. On 1080×1920
        // that is 648 px at y = (1920 − 648) / 2 = 636.
        Vector2 sizeLargeXY = new Vector2(Screen.width * 0.2f, (Screen.height - (Screen.width * 0.6f)) * 0.5f);
        Vector2 sizeLargeScale = new Vector2(Screen.width * 0.6f, Screen.width * 0.6f);

		// The text fades in over 0.2 s. The last tween fades it out over 1 s, starting at 1.5 s.
		LeanTween.alpha(onFireTextLoc, 1f, 0.2f).setEase(LeanTweenType.easeOutQuad);
		
		LeanTween.alpha(onfireLoc, 0.8f, 1f).setEase(LeanTweenType.easeOutBounce);
        LeanTween.move(onfireLoc, sizeLargeXY, 1f).setEase(LeanTweenType.easeOutBounce);
        LeanTween.scale(onfireLoc, sizeLargeScale, 1f).setEase(LeanTweenType.easeOutBounce);
        // After 1 s these delayed tweens take the icon back to its corner spot and size at full
        // alpha.
        LeanTween.alpha(onfireLoc, 1f, 1f).setEase(LeanTweenType.easeOutQuad).setDelay(1f);
        LeanTween.move(onfireLoc, onfireDestXY, 1f).setEase(LeanTweenType.easeOutQuad).setDelay(1f);
        LeanTween.scale(onfireLoc, onfireDestScale, 1f).setEase(LeanTweenType.easeOutQuad).setDelay(1f);
		
		LeanTween.alpha(onFireTextLoc, 0f, 1f).setEase(LeanTweenType.easeOutQuad).setDelay(1.5f);
    }

    /// <summary>
    /// Both icon layers are shown at once, without a tween, and the text alpha is left alone.
    /// </summary>
    public void forceShow() {
        onfireLoc.alpha = 1f;
        onfireLocOutline.alpha = 1f;
    }

    public void forceDisable() {
        onfireLoc.alpha = 0f;
        onfireLocOutline.alpha = 0f;
    }

}

/*
 * Draws a texture in an LTRect that LeanTween animates. showIndicator resets the rectangle to an
 * invisible one-pixel box at screen centre. It then fades it in, moves and scales it with a bounce
 * into a square 80% of the screen width, centred on the screen, and fades it out after two
 * seconds.
 */
using UnityEngine;

public class GUI_imagePulse : MonoBehaviour {
	public bool isActive;
	public LTRect tweenRect;
	public Texture2D textureToShow;

	void Start () {
		tweenRect = new LTRect(Screen.width*.5f, Screen.height * .5f, 1f, 1f, 0f);
	}

	void OnGUI() {
		GUI.depth = 3;
		// Nothing is drawn while alpha is exactly zero.
		if(tweenRect.alpha != 0 && textureToShow != null) {
			GUI.DrawTexture(tweenRect.rect, textureToShow);
		}
	}

	public void showIndicator(Texture2D image) {
		tweenRect.alpha = 0;
		tweenRect.width = 1;
		tweenRect.height = 1;
		tweenRect.x = Screen.width * .5f;
		tweenRect.y = Screen.height * .5f;
		textureToShow = image;
		// Centres the square vertically, e.g. at 640×1136 the square is 512 pixels and its top
		// sits at 312.
		Vector2 targetLocation = new Vector2(Screen.width * .1f, (Screen.height - Screen.width * .8f)/2);
		Vector2 tagetSize = new Vector2(Screen.width * .8f, Screen.width * .8f);
		LeanTween.alpha(tweenRect, 1f, .6f).setEase(LeanTweenType.easeOutCirc);
		LeanTween.move(tweenRect, targetLocation, 1f).setEase (LeanTweenType.easeOutBounce);
		LeanTween.scale(tweenRect, tagetSize, 1f).setEase (LeanTweenType.easeOutBounce);
		// The delay lets the fade-out start after the one-second move and scale have finished.
		LeanTween.alpha(tweenRect, 0f, .8f).setEase(LeanTweenType.easeOutCirc).setDelay(2);
	}
}

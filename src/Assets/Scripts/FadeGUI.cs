using UnityEngine;


/// <summary>
/// A simple screen fading OnGUI class
/// </summary>
public class FadeGUI : MonoBehaviour
{
    [SerializeField] private float FADE_TIME = 1.0F;        // The amount of time it takes to fade the screen

    private bool  fadeBegun = false;
    private bool fadeCompleted = false;
    private Texture2D ColorPixel;
    private LTRect screenRect;
    // Use this for initialization
    void Start ()
    {
        // Create a pixel for this thing
        ColorPixel = GUIUtil.colorPixel(Color.black);

        // Sized once at Start, so later screen size changes are not covered.
        screenRect = new LTRect(0, 0, UnityEngine.Screen.width, UnityEngine.Screen.height, 1);

        FadeOut(FADE_TIME);
    }

    void OnGUI() 
    {
        // Nothing is drawn after a fade finishes.
        if (fadeCompleted) { return; }

        // Higher depth than the chest window, so that window draws in front.
        GUI.depth = 6;
        GUI.DrawTexture(screenRect.rect, ColorPixel);    
    }

    private void FadeWorker(float duration, bool fadingOut)
    {
        // Reset to the start value so each call runs a full fade.
        screenRect.alpha = (fadingOut ? 1f : 0f);
        fadeCompleted = false;

        LeanTween.alpha(screenRect, fadingOut ? 0f : 1f, duration).setEase(LeanTweenType.easeInCubic).
            setOnComplete(() => { fadeCompleted = true; });
    }

    public void SetColor(Color newColor)
    {
        ColorPixel = GUIUtil.colorPixel(newColor);
    }

    public void FadeOut(float duration)
    {
        FadeWorker(duration, true);
    }

    public void FadeIn(float duration)
    {
        FadeWorker(duration, false);
    }
}

/*
 * Base class for popups run by PopupViewController. baseDrawView runs on every GUI pass, fires the
 * intro animation once, then calls the subclass's DrawView; baseCleanup runs when the popup ends.
 * Subclasses set popUpComplete to ask the controller to close them. They configure the intro
 * through animationRects, animationSpeed, animationDistance, animationDirectionUP, animationTween
 * and popupJingle, or set customAnimations and override CustomAnimations. CalcOutsideRects and
 * ButtonOutsideRects provide an optional tap-outside check.
 */
using UnityEngine;

public class PopupView
{

    Rect[] OutsideRects;

    public bool popUpComplete;

    public bool introAnimationsFired;

    public bool customAnimations;

    public ResourceManager.AudioLabel? popupJingle;

    public LTRect[] animationRects;
    public float animationSpeed = 0.2f;
    /// <summary>
    /// A negative distance means IntroAnimations replaces it with 10% of the screen height.
    /// </summary>
    public float animationDistance = -1f;
    public bool animationDirectionUP = true;
    public LeanTweenType animationTween = LeanTweenType.easeOutBack;
    
    public void baseDrawView()
    {
        mainGUI.ToggleGUIState(mainGUI.GUIState.PopupViews, true);
        GUI.depth = 1;
        // introAnimationsFired makes the intro run only on the first draw. The custom branch sets
        // it here, while IntroAnimations sets it itself.
        if (!introAnimationsFired)
        {
            if(customAnimations){
                introAnimationsFired = true;
                CustomAnimations();
            }
            else{
                IntroAnimations();
            }
            
        }
        DrawView();
    }

    public void baseCleanup()
    {
        mainGUI.ToggleGUIState(mainGUI.GUIState.PopupViews, false);
        Cleanup();
    }

    public virtual void DrawView()
    {

    }

    public virtual void Cleanup()
    {
    }

    /// <summary>
    /// Splits the screen outside the popup into four rects. On a 600x800 screen with the popup at
    /// (100, 200, 400x300): left is (0, 200, 100x300), right (500, 200, 100x300), top (0, 0,
    /// 600x200) and bottom (0, 500, 600x300).
    /// </summary>
    public void CalcOutsideRects(Rect popUpSize)
    {
        OutsideRects = new Rect[4];

        //Left 
        OutsideRects[0] = new Rect(0, popUpSize.y, popUpSize.x, popUpSize.height);

        //Right
        OutsideRects[1] = new Rect(popUpSize.xMax, popUpSize.y, Screen.width - popUpSize.xMax, popUpSize.height);

        //Top
        OutsideRects[2] = new Rect(0, 0, Screen.width, popUpSize.y);

        //Bottom
        OutsideRects[3] = new Rect(0, popUpSize.yMax, Screen.width, Screen.height - popUpSize.yMax);
    }

    /// <summary>
    /// Returns false until CalcOutsideRects has run, and true as soon as one of the four invisible
    /// buttons reports a click.
    /// </summary>
    public bool ButtonOutsideRects()
    {
        if (OutsideRects != null)
        {
            for (int i = 0; i < OutsideRects.Length; i++)
            {
                if (GUI.Button(OutsideRects[i], GUIContent.none, GUIStyle.none))
                    return true;
            }
        }
        return false;
    }
    public virtual void CustomAnimations()
    {

    }

    public void IntroAnimations()
    {
        introAnimationsFired = true;
        if(popupJingle != null)
            ResourceManager.AudioManager.Play((ResourceManager.AudioLabel)popupJingle);
        if (animationDistance < 0)
            animationDistance = Screen.height * 0.1f;
        
        if (animationRects != null && animationRects.Length > 0)
        {
            for(int i = 0; i < animationRects.Length; i++)
            {
                // Each rect is pushed away by animationDistance, down when animationDirectionUP is
                // true and up otherwise. It is then tweened back to the position it held before
                // the push.
                Vector2 originalPos = new Vector2(animationRects[i].x, animationRects[i].y);

                if (animationDirectionUP)
                    animationRects[i].y += animationDistance;
                else
                    animationRects[i].y -= animationDistance;

                LeanTween.move(animationRects[i], originalPos, animationSpeed).setEase(animationTween);
                // With these ease-in tween types the tween is used only for movement, and alpha
                // uses easeOutBack instead.
                if (animationTween == LeanTweenType.easeInBack || animationTween == LeanTweenType.easeInExpo || animationTween == LeanTweenType.easeInQuint)
                {
                    LeanTween.alpha(animationRects[i], 1, animationSpeed).setEase(LeanTweenType.easeOutBack);
                }
                else
                {
                    LeanTween.alpha(animationRects[i], 1, animationSpeed).setEase(animationTween);
                }

                
                
            }
        }
    }
    
}

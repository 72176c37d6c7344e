/*
 * Shows a bouncing, fading-in indicator above one screen rect at a time and waits for a tap inside
 * that rect, handling queued crumbs in order. Each Breadcrumb keeps its tap rect, an LTRect for
 * the indicator, an optional condition that must hold before it shows, and an optional callback
 * run on the tap. OnGUI looks only at the front of the queue. It starts the animation the first
 * time the condition holds, draws the indicator and tests for the tap, and dequeues the crumb once
 * it is complete, cancelling its move tween. Separately, one flag per SpecialCrumbs value can be
 * set, read and cleared, with no drawing of its own.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BreadcrumbGUI : MonoBehaviour
{
    public enum SpecialCrumbs
    {
        Boots,
        Carrot,
        Chest,
        ClayPickaxe,
        BiomeDesert,
        BiomeUnlock,
        AbilityUpgrade
    }
    
    private class Breadcrumb
    {
        public bool complete = false;
        public Rect clickLoc;
        public LTRect indicatorLoc;
        public bool isAnimating;
        public LTDescr moveAnimation;
        public Action callback;
        public Func<bool> condition;

        public Breadcrumb(Rect loc)
        {
            clickLoc = new Rect(loc);
            indicatorLoc = new LTRect(IndicatorRectFromBounds(clickLoc));
            // Stays hidden until beginAnimation, since OnGUI draws only when alpha is above zero.
            indicatorLoc.alpha = 0f;
        }

        public void AddCallback(Action cback)
        {
            callback = cback;
        }

        public void AddCondition(Func<bool> cond)
        {
            condition = cond;
        }

        /// <summary>
        /// With no condition the crumb always qualifies.
        /// </summary>
        public bool MeetsConditions()
        {
            if (condition != null)
            {
                return condition();
            }

            return true;
        }

        public void beginAnimation()
        {
            isAnimating = true;

            // Bobs up by a quarter of its height over 0.5s and back, looping without end (-1). The
            // fade starts at 0.01 rather than 0, so the crumb is drawn at once.
            moveAnimation = LeanTween.move(indicatorLoc, new Vector2(indicatorLoc.x, indicatorLoc.y - indicatorLoc.height / 4), 0.5f).
                setEase(LeanTweenType.easeInOutSine).setLoopPingPong(-1);

            indicatorLoc.alpha = 0.01f;
            LeanTween.alpha(indicatorLoc, 1f, 0.75f);
        }

        /// <summary>
        /// Marks the crumb done. OnGUI dequeues it on the same pass that saw the tap.
        /// </summary>
        public void FinishCrumb()
        {
            complete = true;
            if (callback != null)
            {
                callback();
            }
        }
    }

    public static Texture2D breadCrumbTexture;

    /// <summary>
    /// Set in Awake from screen width. Before that they hold the default zero, so indicator rects
    /// built earlier have no size.
    /// </summary>
    private static float CRUMB_WIDTH;
    private static float CRUMB_HEIGHT;

    private Queue<Breadcrumb> bCrumbs;

    private bool[] specialCrumbsEnabled;

    private void Awake()
    {
        CRUMB_WIDTH = Screen.width * 0.05f;
        CRUMB_HEIGHT = Screen.width * 0.12f;
        bCrumbs = new Queue<Breadcrumb>();

        // One flag per enum value, indexed by casting the value to int.
        specialCrumbsEnabled = new bool[Enum.GetNames(typeof(SpecialCrumbs)).Length];
    }

    private void Start()
    {
        breadCrumbTexture = Resources.Load("Textures/GUI/crumb") as Texture2D;
    }
    
    private void OnGUI()
    {
        // Only the front crumb is handled; crumbs behind it wait even if their conditions hold.
        if (bCrumbs.Count > 0)
        {
            GUI.depth = 3;

            Breadcrumb crumb = bCrumbs.Peek();

            // While the front crumb's condition is false, nothing is drawn and the whole queue
            // waits.
            if (crumb.MeetsConditions())
            {
                if (!crumb.isAnimating)
                {
                    crumb.beginAnimation();
                }

                if (crumb.indicatorLoc.alpha > 0) //voodoo because LeanTween is not updating every frame I think
                {
                    GUI.DrawTexture(crumb.indicatorLoc.rect, breadCrumbTexture);

                    if (GUI.Button(crumb.clickLoc, GUIContent.none, GUIStyle.none))
                    {
                        crumb.FinishCrumb();
                    }
                }

                if (crumb.complete)
                {
                    LeanTween.cancel(crumb.indicatorLoc, crumb.moveAnimation.uniqueId);
                    bCrumbs.Dequeue();
                }
            }
        }
    }

    public void CreateCrumb(Rect loc)
    {
        Breadcrumb crumb = new Breadcrumb(loc);
        bCrumbs.Enqueue(crumb);
    }

    public void CreateCrumbWithCallback(Rect loc, Action callback)
    {
        Breadcrumb crumb = new Breadcrumb(loc);
        crumb.AddCallback(callback);
        bCrumbs.Enqueue(crumb);
    }

    public void CreateCrumbWithCallbackAndCondition(Rect loc, Func<bool> condition, Action callback)
    {
        Breadcrumb crumb = new Breadcrumb(loc);
        crumb.AddCallback(callback);
        crumb.AddCondition(condition);
        bCrumbs.Enqueue(crumb);
    }

    public void CreateSpeicalCrumb(SpecialCrumbs type)
    {
        specialCrumbsEnabled[(int) type] = true;
    }

    public bool IsSpecialCrumbEnabled(SpecialCrumbs type)
    {
        return specialCrumbsEnabled[(int) type];
    }

    public void ClearSpecialCrumb(SpecialCrumbs type)
    {
        specialCrumbsEnabled[(int)type] = false;
    }

    /// <summary>
    /// Centres the indicator horizontally over bounds and raises it by half its height: bounds at x
    /// 100, width 200, with CRUMB_WIDTH 50 give x 175.
    /// </summary>
    public static Rect IndicatorRectFromBounds(Rect bounds)
    {
        return new Rect(bounds.x + (bounds.width - CRUMB_WIDTH)/2, bounds.y - CRUMB_HEIGHT/2, CRUMB_WIDTH, CRUMB_HEIGHT);
    }

    /// <summary>
    /// Applies the same bob to any LTRect, using the default ping-pong loop count. A FadeSpeed of 0
    /// shows it at full alpha at once.
    /// </summary>
    public static void StartTween(LTRect aniRect, float FadeSpeed = 0.5f)
    {
        LeanTween.move(aniRect, new Vector2(aniRect.x, aniRect.y - aniRect.height / 4), 0.5f).
                   setEase(LeanTweenType.easeInOutSine).setLoopPingPong();

        if (FadeSpeed == 0f)
        {
            aniRect.alpha = 1f;
        }
        else
        {
            aniRect.alpha = 0.01f;
            LeanTween.alpha(aniRect, 1f, FadeSpeed);
        }
    }
}

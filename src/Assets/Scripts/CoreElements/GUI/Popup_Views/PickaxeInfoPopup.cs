/*
 * Shows a short pickaxe info panel that closes on a tap anywhere once it has mostly faded in. The
 * constructor picks one of three layouts from the pickaxe's state: an upgrade preview if it can be
 * upgraded now, a max-level notice if it is at max level, and the description alone otherwise.
 * DrawView switches on that stored choice. The rects slide down and fade into place through the
 * base class intro animation, here over a distance of 10% of the panel height.
 */
using UnityEngine;

public class PickaxeInfoPopup : PopupView {

    /// <summary>
    /// Set once in the constructor and read by DrawView to decide which labels and rects are drawn.
    /// </summary>
    enum PopupStyle
    {
        NormalInfo, NextLevelStats, MaxLevel
    }

    Pickaxe pickaxe;
    PopupStyle pStyle;

    string pickLabel;
    string lowerLabel;
    
    GUIStyle infoStyle;
    GUIStyle lowerStyle;

    Rect screenRect;
    LTRect backgroundRect;
    LTRect infoRect;
    LTRect lowerRect;

    public PickaxeInfoPopup(Pickaxe pick)
    {
        this.pickaxe = pick;

        pickLabel = PickaxeController.GetDescription(pickaxe);

        float mainPopupHeight = Screen.height * 0.2f;

        screenRect = new Rect(0, 0, Screen.width, Screen.height);

        backgroundRect = new LTRect(Screen.width * 0.1f, Screen.height * 0.44f, Screen.width * 0.8f, mainPopupHeight, 0);

        float heightPadding = backgroundRect.height * 0.03f;

        // The description takes the top 65% of the panel. The lower label gets the rest minus a 3%
        // gap, so it is 32% tall.
        infoRect = new LTRect(backgroundRect.x, backgroundRect.y, backgroundRect.width,
            backgroundRect.height * 0.65f);

        lowerRect = new LTRect(infoRect.x, infoRect.rect.yMax + heightPadding, infoRect.width,
                backgroundRect.height - infoRect.height - heightPadding);

        infoStyle = new GUIStyle(GUIUtil.baseTextStyle);
        infoStyle.alignment = TextAnchor.MiddleCenter;

        lowerStyle = new GUIStyle(infoStyle);

        // Upgradability is checked before max level, so if both hold the pickaxe gets the
        // next-level layout.
        if (PickaxeController.IsUpgradableNow(pickaxe))
        {
            pStyle = PopupStyle.NextLevelStats;

            lowerLabel = PickaxeController.GetNextLevelStats(pickaxe,false);

            infoStyle.fontSize = GUIUtil.FontSizeCalc(infoStyle, pickLabel, new Vector2(infoRect.width * 0.9f, infoRect.height * 0.9f));

            lowerStyle.fontSize = GUIUtil.FontSizeCalc(lowerStyle, lowerLabel, new Vector2(lowerRect.width * 0.8f, lowerRect.height * 0.8f));

        }else if (PickaxeController.IsMaxLevel(pickaxe))
        {
            pStyle = PopupStyle.MaxLevel;

            lowerLabel = PickaxeController.GetName(pickaxe) + " is at max level";

            // In this layout the description grows to 75% and the lower label shrinks to 25% minus
            // two gaps, which is 19% of the panel. The lower label is drawn in light grey.
            infoRect = new LTRect(backgroundRect.x, backgroundRect.y, backgroundRect.width,
            backgroundRect.height * 0.75f);

            lowerRect = new LTRect(infoRect.x, infoRect.rect.yMax + heightPadding, infoRect.width,
            backgroundRect.height - infoRect.height - (heightPadding * 2));

            infoStyle.fontSize = GUIUtil.FontSizeCalc(infoStyle, pickLabel, new Vector2(infoRect.width * 0.9f, infoRect.height * 0.9f));

            lowerStyle.fontSize = GUIUtil.FontSizeCalc(lowerStyle, lowerLabel, new Vector2(lowerRect.width * 0.7f, lowerRect.height * 0.9f));
            lowerStyle.normal.textColor = new Color(0.8f, 0.8f, 0.8f);

        }else
        {

            pStyle = PopupStyle.NormalInfo;

            // Counts the line breaks in the description. More than two breaks (four or more lines)
            // lets the text fit 0.9 of the panel; fewer uses 0.8. For example, "a\nb\nc" has two
            // breaks and gets 0.8.
            float modifier = pickLabel.Split('\n').Length - 1 > 2 ? 0.9f : 0.8f;

            infoStyle.fontSize = GUIUtil.FontSizeCalc(infoStyle, pickLabel, new Vector2(backgroundRect.width * modifier, backgroundRect.height * modifier));
        }

        popupJingle = ResourceManager.AudioLabel.DetailPopup;

        animationRects = new LTRect[] { backgroundRect, infoRect, lowerRect };

        animationSpeed = 0.2f;

        animationDistance = backgroundRect.height * 0.1f;
        // False makes the base class move each rect up by animationDistance and tween it back down
        // to its laid-out position.
        animationDirectionUP = false;
    }

    public override void DrawView()
    {
        // The full-screen invisible button catches any tap, but it completes the popup only once
        // the background alpha is above 0.7. Earlier taps during the fade are dropped.
        if (GUI.Button(screenRect, GUIContent.none, GUIStyle.none))
        {
            if (backgroundRect.alpha > 0.7f)
				popUpComplete = true;
        }
        
        //Draw Background
        GUI.DrawTexture(backgroundRect.rect, ResourceManager.black95Pixel);
        GUI.Box(backgroundRect.rect, GUIContent.none, ResourceManager.whiteBorder80);

        switch (pStyle)
        {
            case PopupStyle.NextLevelStats:
                GUI.Label(infoRect.rect, pickLabel, infoStyle);
                GUI.Label(lowerRect.rect, lowerLabel, lowerStyle);
                break;
            case PopupStyle.MaxLevel:
                GUI.Label(infoRect.rect, pickLabel, infoStyle);
                GUI.Label(lowerRect.rect, lowerLabel, lowerStyle);
                break;
            case PopupStyle.NormalInfo:
                // The normal layout draws the description across the whole background, which is
                // why its font was fitted to the background size.
                GUI.Label(backgroundRect.rect, pickLabel, infoStyle);
                break;
            default:
                break;
        }
    }

    
}

/*
 * Shows a pickaxe preview card that grows out of a given screen point: title, image, stats beside
 * the image and description below. The constructor lays everything out from the screen size and
 * sets customAnimations, so the base class calls CustomAnimations instead of its slide-in. That
 * override plays the sound itself and tweens each rect from a 1x1 rect at the origin to its
 * laid-out place and size. A tap anywhere closes the card once the background alpha is above 0.7.
 */
using System.Collections.Generic;
using UnityEngine;

public class PickaxePreviewPopup : PopupView {

    Pickaxe pickaxe;

    Texture2D pickImg;

    Rect screenRect;
    Rect animation_origin;

    string pickName;
    string pickInfo;
    string pickStats;

    LTRect backgroundRect;
    LTRect titleRect;
    LTRect pickImgRect;
    LTRect statsRect;
    LTRect infoRect;

    GUIStyle titleStyle;
    GUIStyle statsStyle;
    GUIStyle infoStyle;

    public PickaxePreviewPopup(Pickaxe pick, Texture2D img, Vector2 origin)
    {
        this.pickaxe = pick;
        this.pickImg = img;

        this.pickName = PickaxeController.GetName(pickaxe);
        this.pickInfo = PickaxeController.GetDescription(pickaxe);
        this.pickStats = PickaxeController.GetStatsString(pickaxe, true);

        float popupHeight = Screen.height * 0.3f;
        // The image size comes from the 30% height before a description with a line break raises
        // the panel to 35%. So the image does not grow with the taller panel.
        float popupImageSize = popupHeight * 0.43f;

        if (pickInfo.Contains("\n"))
        {
            popupHeight = Screen.height * 0.35f;
        }

        // The origin is kept as a 1x1 rect because CustomAnimations assigns it to each LTRect as
        // the starting shape.
        animation_origin = new Rect(origin.x, origin.y, 1, 1);

        screenRect = new Rect(0, 0, Screen.width, Screen.height);

        backgroundRect = new LTRect(Screen.width * 0.1f, Screen.height * 0.32f, Screen.width * 0.8f, popupHeight, 0);

        float heightPadding = backgroundRect.height * 0.05f;
        // One horizontal padding is a third of 10% of the panel width. The image is one padding
        // in; the stats start three paddings right of the image and are half the panel wide minus
        // two paddings.
        float widthPadding = (backgroundRect.width * 0.1f) / 3f;

        titleRect = new LTRect(backgroundRect.x, backgroundRect.y + heightPadding, backgroundRect.width,
            backgroundRect.height * 0.12f, 0);

        pickImgRect = new LTRect(backgroundRect.x + widthPadding,
        titleRect.rect.yMax + heightPadding, popupImageSize, popupImageSize, 0);

        statsRect = new LTRect(pickImgRect.rect.xMax + (widthPadding * 3), pickImgRect.y + heightPadding,
        (backgroundRect.width * 0.5f) - (widthPadding * 2), popupImageSize - heightPadding, 0);

        infoRect = new LTRect(backgroundRect.x, pickImgRect.rect.yMax + heightPadding, backgroundRect.width, 
            backgroundRect.height * 0.3f, 0);
        
        titleStyle = new GUIStyle(GUIUtil.baseTextStyle);
        titleStyle.alignment = TextAnchor.LowerCenter;
        // The title size scales with screen width from 36 at 640 pixels wide. A 1080-wide screen
        // gives 60.75, which truncates to 60.
        titleStyle.fontSize = (int)((Screen.width / 640f) * 36);

        statsStyle = new GUIStyle(GUIUtil.baseTextStyle);
        statsStyle.fontSize = GUIUtil.FontSizeCalc(statsStyle, pickStats, new Vector2(statsRect.width, statsRect.height));

        infoStyle = new GUIStyle(GUIUtil.baseTextStyle);
        infoStyle.alignment = TextAnchor.MiddleCenter;
        infoStyle.fontSize = GUIUtil.FontSizeCalc(infoStyle, pickInfo, new Vector2(infoRect.width, infoRect.height));

        // No jingle or animationRects are set here, because CustomAnimations handles both the
        // sound and the motion.
        customAnimations = true;
    }

    public override void DrawView()
    {
        if (GUI.Button(screenRect, GUIContent.none, GUIStyle.none))
        {
            if (backgroundRect.alpha > 0.7f)
				popUpComplete = true;
        }
        
        //Backgrounds
        GUI.DrawTexture(backgroundRect.rect, ResourceManager.black95Pixel);
        GUI.Box(backgroundRect.rect, GUIContent.none, ResourceManager.whiteBorder80);

        //Labels
        GUI.Label(titleRect.rect, pickName , titleStyle);

        GUI.DrawTexture(pickImgRect.rect, pickImg);

        GUI.Label(statsRect.rect, pickStats, statsStyle);

        GUI.Label(infoRect.rect, pickInfo, infoStyle); 
    }

    public override void CustomAnimations()
    {
        ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.DetailPopup);

        float speed = 0.4f;

        LeanTweenType easeType = LeanTweenType.easeOutBack;
        
        // These are the same five rects DrawView uses, and each one gets its own move, scale and
        // alpha tweens.
        List<LTRect> rects = new List<LTRect>{backgroundRect,pickImgRect,titleRect,statsRect,infoRect};

        foreach (LTRect rect in rects)
        {
            // Size and position are read before the rect is overwritten. After the next assignment
            // they would hold the origin's 1x1 values.
            Vector2 originalSize = new Vector2(rect.width, rect.height);
            Vector2 originalPos = new Vector2(rect.x, rect.y);

            rect.rect = animation_origin;

            // Move, scale and alpha run together over 0.4 s with easeOutBack, so the card
            // overshoots slightly before settling.
            LeanTween.move(rect, originalPos, speed).setEase(easeType);

            LeanTween.scale(rect, originalSize, speed).setEase(easeType);

            LeanTween.alpha(rect, 1, speed).setEase(easeType);
        }
    }

}

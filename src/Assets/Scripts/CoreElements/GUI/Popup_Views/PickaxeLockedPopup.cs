/*
 * Shows details of a locked pickaxe: its image on the left with the next-level stats below it, and
 * the name above the locked-info text on the right. The constructor takes all three strings from
 * PickaxeController, lays out rects inside a panel 20% of the screen tall, and caps the font sizes
 * using a reference string. DrawView draws everything on each pass and completes the popup on a
 * tap anywhere once the background alpha is above 0.7.
 */
using UnityEngine;

public class PickaxeLockedPopup : PopupView {

    Pickaxe pickaxe;

    Texture2D pickImg;

    Rect screenRect;

    string pickName;
    string pickInfo;
    string pickStats;

    GUIStyle titleStyle;
    GUIStyle infoStyle;
    GUIStyle statsStyle;

    LTRect backgroundRect;
    LTRect titleRect;
    LTRect pickImgRect;
    LTRect infoRect;
    LTRect statsRect;
    
    public PickaxeLockedPopup(Pickaxe pick, Texture2D img)
    {
        this.pickaxe = pick;
        this.pickImg = img;

        this.pickName = PickaxeController.GetName(pickaxe);
        this.pickInfo = PickaxeController.GetLockedInfo(pickaxe);
        this.pickStats = PickaxeController.GetNextLevelStats(pickaxe, true);

        // Only the displayed name is replaced for the Fire pickaxe. Its info and stats strings
        // were already taken from the real pickaxe.
        if (pick == Pickaxe.Fire)
        {
            pickName = "???";
        }

        float popupHeight = Screen.height * 0.2f;
        // The image is a square half the panel height. It sits two vertical paddings below the top
        // and one horizontal padding in from the left.
        float popupImageSize = popupHeight / 2f;

        screenRect = new Rect(0, 0, Screen.width, Screen.height);

        backgroundRect = new LTRect(Screen.width * 0.1f, Screen.height * 0.56f, Screen.width * 0.8f, popupHeight, 0);

        float heightPadding = backgroundRect.height * 0.05f;
        float widthPadding = backgroundRect.width * 0.05f;

        pickImgRect = new LTRect(backgroundRect.x + widthPadding, backgroundRect.y + (heightPadding * 2),
        popupImageSize, popupImageSize, 0);

        // The stats rect is as wide as the image and fills the height left below it. That height
        // is the panel minus the image minus five 5% paddings, i.e. 25% of the panel.
        statsRect = new LTRect(pickImgRect.x, pickImgRect.rect.yMax + heightPadding,
            popupImageSize, backgroundRect.height - popupImageSize - (heightPadding * 5), 0);

        // Title and info share the column to the right of the image. Its width is the panel width
        // minus three horizontal paddings minus the image width.
        titleRect = new LTRect(pickImgRect.rect.xMax + (widthPadding), backgroundRect.y + (heightPadding),
        backgroundRect.width - (widthPadding * 3) - popupImageSize, popupHeight * 0.22f, 0);

        infoRect = new LTRect(pickImgRect.rect.xMax + (widthPadding), titleRect.rect.yMax + (heightPadding/4),
            titleRect.width, backgroundRect.rect.yMax - titleRect.rect.yMax - heightPadding, 0);


        titleStyle = new GUIStyle(GUIUtil.baseTextStyle);
        titleStyle.alignment = TextAnchor.MiddleCenter;

        // The size "Pumpkin Pickaxe" needs in the title rect is the ceiling, so a shorter name is
        // never drawn larger than that. The info text is capped two points below the same ceiling.
        int maxTitleSize = GUIUtil.FontSizeCalc(titleStyle, "Pumpkin Pickaxe", new Vector2(titleRect.width, titleRect.height * 0.9f));
        titleStyle.fontSize = Mathf.Min(maxTitleSize, GUIUtil.FontSizeCalc(titleStyle, pickName, new Vector2(titleRect.width, titleRect.height * 0.9f)));

        infoStyle = new GUIStyle(titleStyle);
        infoStyle.fontSize = Mathf.Min(maxTitleSize-2, GUIUtil.FontSizeCalc(infoStyle, pickInfo, new Vector2(infoRect.width * 0.85f, infoRect.height * 0.9f)));

        statsStyle = new GUIStyle(GUIUtil.baseTextStyle);
        statsStyle.alignment = TextAnchor.MiddleCenter;
        statsStyle.fontSize = GUIUtil.FontSizeCalc(statsStyle, pickStats, new Vector2(statsRect.width, statsRect.height));

        popupJingle = ResourceManager.AudioLabel.DetailPopup;

        animationRects = new LTRect[] { backgroundRect, pickImgRect, titleRect, infoRect, statsRect };

        animationSpeed = 0.2f;

        animationDistance = backgroundRect.height * 0.1f;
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
        GUI.Label(titleRect.rect, pickName, titleStyle);

        GUI.DrawTexture(pickImgRect.rect, pickImg);

        GUI.Label(infoRect.rect, pickInfo, infoStyle);

        GUI.Label(statsRect.rect, pickStats, statsStyle);
    }
}

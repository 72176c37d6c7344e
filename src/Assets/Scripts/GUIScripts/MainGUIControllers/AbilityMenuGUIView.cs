/*
 * Lays out and draws a menu of ability rows, one per entry in PlayerController.AbilityArray, and
 * handles their upgrade buttons. The constructor turns the window rect into per-row Rect arrays
 * and builds every style, with font sizes fitted to row 0's boxes. It also builds the fixed
 * strings. updateData fills the cost labels, and ActionSubscribe hooks it to the block-change
 * event. DrawWindow must run inside OnGUI. For each row it picks one of three layouts (locked, max
 * level or upgradable) and handles clicks on the button and the image. After an upgrade,
 * PulseRowYellow sets that row's showUpgradePulse flag for 0.2 s, and while it is set DrawWindow
 * swaps in the yellow "_y" styles.
 */
using UnityEngine;
using System.Collections;

public class AbilityMenuGUIView {

    /// <summary>
    /// Every rect below is built from this one, so they are absolute screen positions, not offsets
    /// inside the window.
    /// </summary>
    public Rect windowRect;
    
    /// <summary>
    /// Per-row rect arrays are parallel: index i in any of them belongs to ability i and to the row
    /// drawn at that position.
    /// </summary>
    public Rect[] RowRects;
    public Rect[] RowDividers;
    public Rect[] ImgRects;
    public Rect[] ImgLockRects;
    public Rect[] LevelRects;
    public Rect[] ButtonRects;
    public Rect[] ButtonTextRects;
    public Rect[] ButtonTextRects_s;
    public Rect[] ButtonCurrencyRects;
    public Rect[] CenterRects;
    public Rect[] CenterTopRects;
    public Rect[] CenterMiddle1Rects;
    public Rect[] CenterMiddle2Rects;
    public Rect[] CenterLowerRects;
    public Rect[] WideRects;
    public Rect[] WideTopRects;
    public Rect[] WideMiddleRects;
    public Rect[] WideLowerHalf;

    /// <summary>
    /// Created on the first DrawWindow call that sees the AbilityUpgrade special crumb enabled.
    /// Nothing in this class sets it back to null. A non-null value is also what lets a free
    /// upgrade of ability 0 close the tutorial.
    /// </summary>
    private LTRect rBreadcrumbContainer;

    //data feeds
    private string[] costProgress;
    /// <summary>
    /// Holds "Level 0" to "Level 5", indexed directly by an ability's Level. A Level outside 0..5
    /// would index past this array.
    /// </summary>
    private string[] levelStrings;
    private string[] maxStrings;
    private string[] lockedStrings;
    /// <summary>
    /// True for a row only during its 0.2 s pulse after an upgrade. DrawWindow reads it to choose
    /// the yellow style variants.
    /// </summary>
    private bool[] showUpgradePulse;
    private string nextLevelStr;

    //textures
    private Texture2D buttonTex;
    
    //styles
    private GUIStyle  TitleStyle,
                      WideTitleStyle,
                      SubTitleStyle,
                      WideSubTitleStyle,
                      LevelStyle,
                      NextLevelStyle, 
                      NextLevelStatsStyle,
                      MaxLevelStyle,
                      LockedStyle,
                      TitleStyle_y,
                      WideTitleStyle_y,
                      SubTitleStyle_y,
                      WideSubTitleStyle_y,
                      LevelStyle_y,
                      NextLevelStatsStyle_y,
                      costStyle,
                      costStyleShadow;




    /// <summary>
    /// Computes all geometry once from wRect. If the screen or window size changes, a new instance
    /// is needed to get a new layout.
    /// </summary>
    public AbilityMenuGUIView(Rect wRect) {
        windowRect = wRect;


        // Gaps are 5% of the window height. Example: height 1000 gives interval 50 and a side
        // indent of 4% of the width.
        float interval = windowRect.height * 0.05f;
        float indent = windowRect.width * 0.04f;


        RowRects = new Rect[PlayerController.AbilityArray.Length];        
        // Four rows share the height left after five gaps. Example: (1000 - 5*50)/4 = 187.5, so
        // row 0 starts at y+50, row 1 at y+287.5, and row 3 ends at y+950, which leaves one gap at
        // the bottom.
        RowRects[0] = new Rect(windowRect.x, windowRect.y + interval, windowRect.width, (windowRect.height - (interval*5)) / 4.0f);
        for (int i = 1; i < RowRects.Length; i++) {
            RowRects[i] = new Rect(RowRects[0].x, RowRects[i-1].yMax + interval, windowRect.width, RowRects[0].height);
        }

        
        ImgRects = new Rect[PlayerController.AbilityArray.Length];
        // The image is a square whose side is 85% of the row height, vertically centred. With a
        // 187.5 row the side is 159.375 and the top offset is (187.5-159.375)/2 ≈ 14.06.
        float imgHeight = RowRects[0].height * 0.85f;
        for (int i = 0; i < ImgRects.Length; i++) {
            ImgRects[i] = new Rect(RowRects[i].x+ indent, RowRects[i].y + ((RowRects[i].height - imgHeight)/2), imgHeight, imgHeight);
        }

        //The lock icon for the image when the ability isn't unlocked
        ImgLockRects = new Rect[4];
        // The lock icon is half the image's size and sits centred inside the image square.
        float imgLHeight = imgHeight * 0.5f;
        for (int i = 0; i < ImgLockRects.Length; i++) {
            ImgLockRects[i] = new Rect(ImgRects[i].x + ((imgHeight - imgLHeight)/2), ImgRects[i].y + ((imgHeight - imgLHeight)/2), imgLHeight, imgLHeight);
        }

        //The LEVEL X area below the image
        LevelRects = new Rect[4];
        // This strip starts at the image's bottom edge, which is 92.5% of the way down the row. It
        // takes the remaining 15% of row height, so it reaches 7.5% of a row height into the gap
        // below.
        float lvlHeight = RowRects[0].height - imgHeight;
        for (int i = 0; i < LevelRects.Length; i++) {
            LevelRects[i] = new Rect(ImgRects[i].x, ImgRects[i].yMax, ImgRects[i].width, lvlHeight);
        }

        //The button interactivity
        ButtonRects = new Rect[4];
        ButtonTextRects = new Rect[4];
        ButtonCurrencyRects = new Rect[4];
        ButtonTextRects_s = new Rect[4];

        Vector2 btnDimensions = new Vector2(windowRect.width * 0.22f, RowRects[0].height*0.8f);
        // The shadow offset scales with screen width: 0.2%, or about 2.6 px at 1280 wide.
        float btnTextDropShadowNudge = UnityEngine.Screen.width * 0.002f;

        for (int i = 0; i < ButtonRects.Length; i++) {
            ButtonRects[i] = new Rect (windowRect.xMax - btnDimensions.x - indent, 
                                       RowRects[i].y + ((RowRects[i].height - btnDimensions.y)/2),
                                       btnDimensions.x, btnDimensions.y);

            // The cost text takes the band from 5% to 50% of the button's height.
            ButtonTextRects[i] = new Rect (ButtonRects[i].x,
                                       ButtonRects[i].y + (ButtonRects[i].height * 0.05f),
                                       ButtonRects[i].width, ButtonRects[i].height* 0.45f);

            // The square currency icon is 60% of the button height. Its top starts 15% of button
            // height above the text band's bottom, so it overlaps the lower part of the text band.
            ButtonCurrencyRects[i] = new Rect(ButtonRects[i].x + (ButtonRects[i].width - (ButtonRects[i].height * 0.55f)) / 2, 
                                              ButtonTextRects[i].yMax - (ButtonRects[i].height * 0.15f), 
                                              ButtonRects[i].height * 0.6f, ButtonRects[i].height * 0.6f )      ;

            // Same size as the text rect, moved right and down by the nudge. The shadow label is
            // drawn here first and the real label over it.
            ButtonTextRects_s[i] = new Rect(ButtonTextRects[i].x + btnTextDropShadowNudge, ButtonTextRects[i].y + btnTextDropShadowNudge,
                                                              ButtonTextRects[i].width, ButtonTextRects[i].height);
        }


        CenterRects = new Rect[4];
        CenterTopRects = new Rect[4];
        CenterMiddle1Rects = new Rect[4];
        CenterMiddle2Rects = new Rect[4];
        CenterLowerRects = new Rect[4];
        WideRects = new Rect[4];
        WideTopRects = new Rect[4];
        WideMiddleRects = new Rect[4];
        WideLowerHalf = new Rect[4];
        for (int i = 0; i < 4; i++) {
            // Used in the upgradable layout. It spans from half an indent right of the image to
            // half an indent left of the button. Its height is split 40/20/20/20 into title,
            // current stat, "Next Level:" and next stat.
            CenterRects[i] = new Rect(ImgRects[i].xMax + (indent/2), RowRects[i].y, ButtonRects[i].x - ImgRects[i].xMax - indent, RowRects[i].height);
            CenterTopRects[i] = new Rect(CenterRects[i].x, CenterRects[i].y, CenterRects[i].width, CenterRects[i].height*0.4f);
            CenterMiddle1Rects[i] = new Rect(CenterRects[i].x, CenterTopRects[i].yMax, CenterRects[i].width, CenterRects[i].height*0.2f);
            CenterMiddle2Rects[i] = new Rect(CenterRects[i].x, CenterMiddle1Rects[i].yMax, CenterRects[i].width, CenterRects[i].height*0.2f);
            CenterLowerRects[i] = new Rect(CenterRects[i].x, CenterMiddle2Rects[i].yMax, CenterRects[i].width, CenterRects[i].height*0.2f);

            // Used for locked and max-level rows, which have no button. It runs from the image to
            // one and a half indents plus half an image width short of the row end, split 5% top
            // margin, 35% title, 20% stat and 40% message.
            WideRects[i] = new Rect(ImgRects[i].xMax + (indent/2), RowRects[i].y, RowRects[i].xMax - ImgRects[i].xMax - indent - (ImgRects[i].width/2), RowRects[i].height);
            WideTopRects[i] = new Rect(WideRects[i].x, WideRects[i].y + (WideRects[i].height * 0.05f), WideRects[i].width, WideRects[i].height*0.35f);
            WideMiddleRects[i] = new Rect(WideRects[i].x, WideTopRects[i].yMax, WideRects[i].width, WideRects[i].height*0.2f);
            WideLowerHalf[i] = new Rect(WideRects[i].x, WideMiddleRects[i].yMax, WideRects[i].width, WideRects[i].height*0.4f);
        }

        RowDividers = new Rect[3];
        float dividerHeight = windowRect.height*0.005f;
        for (int i = 0; i < 3; i++) {
            // Three dividers sit between the four rows, each centred in the gap. The gap centre is
            // the row's yMax plus interval/2, and subtracting half the divider height centres the
            // 0.5%-high bar on it.
            RowDividers[i] = new Rect( windowRect.x + (windowRect.width * 0.02f), RowRects[i].yMax - (dividerHeight/2) + (interval/2), windowRect.width*0.96f, dividerHeight);
        }




        //fixed strings are built in this constructor; cost strings are refreshed by updateData()
        costProgress = new string[4];
        // costProgress entries stay null until updateData runs, so updateData must be called
        // before the upgrade buttons show a cost.
        showUpgradePulse = new bool[4];
        nextLevelStr = "Next Level:";
        maxStrings = new string[4];
        lockedStrings = new string[4];
        for (int i = 0; i < 4; i++) {
            maxStrings[i] = PlayerController.AbilityArray[i].AbilityShortName + " is at Max Level";
            // For ability i the message names the Struts.Biomes value at i + 1.
            lockedStrings[i] = "Unlock the " + ((Struts.Biomes)(i + 1)).ToString() + " biome\nto obtain the " + PlayerController.AbilityArray[i].AbilityShortName;
        }
        levelStrings = new string[6];
        for (int i = 0; i < levelStrings.Length; i++) {
            levelStrings[i] = "Level " + i.ToString();
        }




        buttonTex = Resources.Load("Textures/GUI/small_button") as Texture2D;







        //style initialization
        costStyle = new GUIStyle(GUIUtil.baseTextStyle);
        costStyle.alignment = TextAnchor.MiddleCenter;
        // The cost font is fitted to the sample "150" in 60% of a button text rect. All rows share
        // the same sizes, so sizing against row 0 serves every row.
        costStyle.fontSize = GUIUtil.FontSizeCalc(costStyle, "150", new Vector2(ButtonTextRects[0].width *0.6f, ButtonTextRects[0].height*0.6f));
        costStyleShadow = new GUIStyle(costStyle);
        costStyleShadow.normal.textColor = new Color(0,0, 0, 0.35f);

        TitleStyle = new GUIStyle(GUIUtil.baseTextStyle);
        TitleStyle.alignment = TextAnchor.LowerCenter;
        // Title and stat fonts are fitted against the Potion ability's text. Longer names in other
        // rows get the same font size.
        TitleStyle.fontSize = GUIUtil.FontSizeCalc(TitleStyle, PlayerController.Potion.AbilityName, new Vector2(CenterTopRects[0].width *0.95f, CenterTopRects[0].height*0.9f));

        SubTitleStyle = new GUIStyle(GUIUtil.baseTextStyle);
        SubTitleStyle.alignment = TextAnchor.MiddleCenter;
        SubTitleStyle.fontSize = GUIUtil.FontSizeCalc(SubTitleStyle, PlayerController.Potion.CurrentLevelAbilityStat, new Vector2(CenterMiddle1Rects[0].width *0.9f, CenterMiddle1Rects[0].height*0.7f));

        WideTitleStyle = new GUIStyle(TitleStyle);
        WideTitleStyle.fontSize = GUIUtil.FontSizeCalc(WideTitleStyle, PlayerController.Potion.AbilityName, new Vector2(WideTopRects[0].width *0.9f, WideTopRects[0].height*0.9f));

        WideSubTitleStyle = new GUIStyle(SubTitleStyle);
        WideSubTitleStyle.fontSize = GUIUtil.FontSizeCalc(WideSubTitleStyle, PlayerController.Potion.CurrentLevelAbilityStat, new Vector2(WideMiddleRects[0].width *0.9f, WideMiddleRects[0].height*0.7f));

        LevelStyle = new GUIStyle(GUIUtil.baseTextStyle);
        LevelStyle.alignment = TextAnchor.MiddleCenter;
        LevelStyle.fontSize = GUIUtil.FontSizeCalc(LevelStyle, "Level 5", new Vector2(LevelRects[0].width * 0.9f, LevelRects[0].height*0.8f));

        NextLevelStyle = new GUIStyle(GUIUtil.baseTextStyle);
        NextLevelStyle.alignment = TextAnchor.LowerLeft;
        NextLevelStyle.normal.textColor = new Color(0.8f, 0.8f, 0.8f);
        NextLevelStyle.fontSize = GUIUtil.FontSizeCalc(NextLevelStyle, nextLevelStr, new Vector2(CenterMiddle2Rects[0].width *0.9f, CenterMiddle2Rects[0].height*0.6f));

        NextLevelStatsStyle = new GUIStyle(GUIUtil.baseTextStyle);
        NextLevelStatsStyle.alignment = TextAnchor.MiddleLeft;
        NextLevelStatsStyle.fontSize = GUIUtil.FontSizeCalc(NextLevelStatsStyle, PlayerController.Potion.AbilityName, new Vector2(CenterLowerRects[0].width *0.9f, CenterLowerRects[0].height*0.8f));

        MaxLevelStyle = new GUIStyle(GUIUtil.baseTextStyle);
        MaxLevelStyle.alignment = TextAnchor.MiddleCenter;
        MaxLevelStyle.normal.textColor = new Color(0.8f, 0.8f, 0.8f);
        // The max and locked fonts are fitted using ability 1's message as the sample text.
        MaxLevelStyle.fontSize = GUIUtil.FontSizeCalc(MaxLevelStyle, maxStrings[1], new Vector2(CenterLowerRects[0].width, CenterLowerRects[0].height*0.8f));

        LockedStyle = new GUIStyle(MaxLevelStyle);
        LockedStyle.normal.textColor = ResourceManager.darkred;
        LockedStyle.fontSize = GUIUtil.FontSizeCalc(LockedStyle, lockedStrings[1], new Vector2(WideLowerHalf[0].width, WideLowerHalf[0].height*0.8f));



        // The yellow variants copy their base style, including font size, and change only the
        // colour (and the +2 size where noted). Any change to a base style must be made before
        // these copies to carry over.
        TitleStyle_y = new GUIStyle(TitleStyle);
        TitleStyle_y.normal.textColor = Color.yellow;

        WideTitleStyle_y = new GUIStyle(WideTitleStyle);
        WideTitleStyle_y.normal.textColor = Color.yellow;

        SubTitleStyle_y = new GUIStyle(SubTitleStyle);
        SubTitleStyle_y.normal.textColor = Color.yellow;
        SubTitleStyle_y.fontSize += 2; // this is an arbitrary small sized font increase to accentuate the point that the ability has increased

        WideSubTitleStyle_y = new GUIStyle(WideSubTitleStyle);
        WideSubTitleStyle_y.normal.textColor = Color.yellow;
        WideSubTitleStyle_y.fontSize += 2; // this is an arbitrary small sized font increase to accentuate the point that the ability has increased

        LevelStyle_y = new GUIStyle(LevelStyle);
        LevelStyle_y.normal.textColor = Color.yellow;
        LevelStyle_y.fontSize += 2; // this is an arbitrary small sized font increase to accentuate the point that the ability has increased

        NextLevelStatsStyle_y = new GUIStyle(NextLevelStatsStyle);
        NextLevelStatsStyle_y.normal.textColor = Color.yellow;

        
    }


    #region actions

    public void ActionSubscribe() {
        // Each call adds updateData to the event once more. Calls should pair one-to-one with
        // ActionUnSubscribe, or updateData keeps running after the menu closes or runs several
        // times per change.
        ResourceManager.BlockLevelManager.BlockChange += updateData;
    }
    public void ActionUnSubscribe() {
        ResourceManager.BlockLevelManager.BlockChange -= updateData;
    }


    #endregion






    public void updateData() {
        // A cost of 0 shows "FREE"; anything else shows the number, so a cost of 150 shows "150".
        // This is the same test DrawWindow uses to choose a direct upgrade or the spend popup.
        for (int i = 0; i < PlayerController.AbilityArray.Length; i++) {
            costProgress[i] = PlayerController.AbilityArray[i].NextLevelRunicCost == 0 ? "FREE" : PlayerController.AbilityArray[i].NextLevelRunicCost.ToString();
        }
    }

    public void DrawWindow() {
        // The same depth value is passed to IsGUIinteractable below, so click handling follows the
        // depth set here.
        GUI.depth = 4; //manually setting depth
        for (int i=0; i<RowRects.Length; i++) {
            //Draw background row content
            GUI.DrawTexture(ImgRects[i], ResourceManager.AbilityGUIController.ButtonTextures[i]);
            // Only rows 0 to 2 get a divider below them, because RowDividers holds three entries.
            if (i < RowDividers.Length) {
                GUI.DrawTexture(RowDividers[i], ResourceManager.white65Pixel);
            }

			if (!PlayerController.AbilityArray [i].IsUnlocked ()) {
                // The tint and lock alpha are applied through GUI.color. It is restored before the
                // labels so the text and later rows are not tinted.
                Color cache = GUI.color;
				GUI.color = ResourceManager.AbilityGUIController.lockedTint;
				GUI.DrawTexture (ImgRects [i], ResourceManager.AbilityGUIController.fillTexture);
                GUI.color = ResourceManager.AbilityGUIController.lockAlpha;
                GUI.DrawTexture( ImgLockRects[i], ResourceManager.AbilityGUIController.lockTexture);
                GUI.color = cache;
				GUI.Label (WideTopRects [i], PlayerController.AbilityArray [i].AbilityName, WideTitleStyle);
				GUI.Label (WideMiddleRects [i], PlayerController.AbilityArray [i].CurrentLevelAbilityStat, WideSubTitleStyle);
				GUI.Label (WideLowerHalf [i], lockedStrings [i], LockedStyle);
            }
            else {
				// Max-level rows use the wide layout with no button and no level label. Only
				// unlocked rows below max level reach the button code.
				if (PlayerController.AbilityArray [i].IsMaxLevel ()) { 

                    GUI.Label (WideTopRects [i], PlayerController.AbilityArray [i].AbilityName, showUpgradePulse[i] ? WideTitleStyle_y : WideTitleStyle);
					GUI.Label (WideMiddleRects [i], PlayerController.AbilityArray [i].CurrentLevelAbilityStat, showUpgradePulse[i] ? WideSubTitleStyle_y : WideSubTitleStyle);
					GUI.Label (WideLowerHalf [i], maxStrings [i], MaxLevelStyle);
				}
				else {
                    // Each label uses its yellow style while this row's pulse flag is set. The
                    // "Next Level:" label keeps one style.
                    GUI.Label (LevelRects[i], levelStrings[PlayerController.AbilityArray[i].Level], showUpgradePulse[i] ? LevelStyle_y : LevelStyle);
                    GUI.Label(CenterTopRects[i], PlayerController.AbilityArray[i].AbilityName, showUpgradePulse[i] ? TitleStyle_y : TitleStyle);
                    GUI.Label(CenterMiddle1Rects[i], PlayerController.AbilityArray[i].CurrentLevelAbilityStat, showUpgradePulse[i] ? SubTitleStyle_y : SubTitleStyle);
                    GUI.Label(CenterMiddle2Rects[i], nextLevelStr, NextLevelStyle);
                    GUI.Label(CenterLowerRects[i], PlayerController.AbilityArray[i].NextLevelAbilityStat, showUpgradePulse[i] ? NextLevelStatsStyle_y : NextLevelStatsStyle); 
                    

                    //Button
                    GUI.DrawTexture(ButtonRects[i], buttonTex);
                    GUI.DrawTexture(ButtonCurrencyRects[i], ResourceManager.GetBlockInventoryTexture(BlockIndex.Runic));
                    GUI.Label(ButtonTextRects_s[i], costProgress[i], costStyleShadow);
                    GUI.Label(ButtonTextRects[i], costProgress[i], costStyle);
                    // The button is an invisible GUI.Button laid over the drawn texture.
                    // GUI.Button returns true on the frame it is clicked, and only when
                    // IsGUIinteractable allows input at depth 4.
                    if (mainGUI.IsGUIinteractable(GUI.depth) && GUI.Button(ButtonRects[i], GUIContent.none, GUIStyle.none)) {
                        int abilityIndex = i;
                        // A free upgrade is applied at once without a confirmation popup. A paid
                        // one goes through SpendRunicPopup, which runs the same upgrade steps in
                        // its callback.
                        if (PlayerController.AbilityArray[abilityIndex].NextLevelRunicCost == 0) {
                            if (PlayerController.attemptAbilityUpgrade (PlayerController.AbilityArray [abilityIndex])) { 
                                updateData ();
                                    ResourceManager.AbilityGUIController.UpdateUnlocks ();
                                    //pulse the column!
                                    ResourceManager.gameLogic.StartCoroutineProxy (PulseRowYellow (abilityIndex));
                                    // Only a free upgrade of the first ability, while the
                                    // breadcrumb container exists, ends the AbilityUpgrade
                                    // tutorial. The paid path never reaches this code.
                                    if (abilityIndex == 0 && rBreadcrumbContainer != null)
                                    {
                                        //assume tutorial over, clear tutorial lock
                                        GameData.DisableTutorial(Struts.TutorialType.AbilityUpgrade);
                                        ResourceManager.breadcrumbGUI.ClearSpecialCrumb(BreadcrumbGUI.SpecialCrumbs.AbilityUpgrade);

                                        ResourceManager.TutorialController.ReleaseTutorialLock();
                                        AppEventsLogger.LogTutorial(Struts.TutorialType.AbilityUpgrade, true);
                                    }
                            }
                        } else {
                            // The popup header shows the level being bought: the short name plus
                            // Level + 1. At Level 2 it reads "... Level 3".
                            string header = PlayerController.AbilityArray[abilityIndex].AbilityShortName + " Level " + (PlayerController.AbilityArray[abilityIndex].Level+1);
                            ResourceManager.PopupViewController.ShowPopup(
                                new SpendRunicPopup(
                                    header, 
                                    PlayerController.AbilityArray[abilityIndex].NextLevelRunicCost, 
                                    () => {
                                        //the local copy of the index is captured for the callback
                                        if (PlayerController.attemptAbilityUpgrade (PlayerController.AbilityArray [abilityIndex])) { 
                                            updateData ();
                                            ResourceManager.AbilityGUIController.UpdateUnlocks ();
                                            //pulse the column!
                                            ResourceManager.gameLogic.StartCoroutineProxy (PulseRowYellow (abilityIndex));
                                        }
                                    }),
                                false);
                        }
                    }
                }
            }
            // This invisible button over the image is checked in all three layouts, so the info
            // popup opens for locked and max-level abilities too.
            if (mainGUI.IsGUIinteractable(GUI.depth) && GUI.Button(ImgRects[i], GUIContent.none, GUIStyle.none)) {
                ResourceManager.PopupViewController.ShowPopup(new AbilityInfoPopup(PlayerController.AbilityArray[i]), true);
            }
            



        }

        if (ResourceManager.breadcrumbGUI.IsSpecialCrumbEnabled(BreadcrumbGUI.SpecialCrumbs.AbilityUpgrade)) {
            // The indicator is created and its tween started only once. Later frames just draw it
            // at the tween's current rect while the crumb stays enabled.
            if (rBreadcrumbContainer == null) {
                rBreadcrumbContainer = new LTRect(BreadcrumbGUI.IndicatorRectFromBounds(ButtonRects[0]));
                BreadcrumbGUI.StartTween(rBreadcrumbContainer, 0.5f);
            }
            GUI.DrawTexture(rBreadcrumbContainer.rect, BreadcrumbGUI.breadCrumbTexture);
        }

    }

    /// <summary>
    /// This class is not a MonoBehaviour, so the coroutine runs through
    /// gameLogic.StartCoroutineProxy. If a second pulse on the same row starts within 0.2 s, the
    /// first coroutine clears the flag early.
    /// </summary>
    private IEnumerator PulseRowYellow(int index) {
        showUpgradePulse[index] = true;
        yield return new WaitForSeconds(0.2f);
        showUpgradePulse[index] = false;
    }
}

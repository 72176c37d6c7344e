/*
 * Builds and runs the prestige popup as an immediate-mode GUI view. The constructor lays out every
 * rectangle as a fraction of the screen, sizes the fonts to fit, and snapshots the block inventory
 * and the runic total it would give. It also decides whether prestige is allowed. DrawView runs
 * each GUI pass: it draws the popup, handles its buttons, and layers the info and confirmation
 * sub-popups on top. Confirming starts two coroutines that count the blocks down and play the
 * particle conversion, and PrestigeController.ExecutePrestige runs near the end of that sequence.
 * The static particle fields are shared with the nested AniParticle class, which feeds alpha back
 * into the block and runic images.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static Struts;
using Fyber;

/// <summary>
/// Positions live in LTRect objects so LeanTween can fade, move and scale them while DrawView keeps
/// reading their current rect and alpha.
/// </summary>
public class PrestigePopup : PopupView {
    //Animation
    private LTRect backgroundRect;
    private LTRect titleRect;
    private LTRect pickaxeImgRect;
    private LTRect subtitleRect;
    private LTRect transmuteImgRect;
    private LTRect arrowRect;
    /// <summary>
    /// Second rectangle over the same spot as arrowRect, so a tinted arrow can fade in over the
    /// plain one during the conversion without changing arrowRect.
    /// </summary>
    private LTRect arrowRectAni;
    private LTRect blocksRect;
    private LTRect blocksTitleRect;
    private LTRect runicRect;
    private LTRect runicTitleRect;
    private LTRect runicUnderRect;
    private LTRect blocksQuantityRect;
    private LTRect runicQuantityRect;
    /// <summary>
    /// Overlay rectangle for the yellow highlighted count; only its alpha is animated, pulsing over
    /// the plain count once the runic total reaches the limit.
    /// </summary>
    private LTRect runicQuantityRect_hl;
    private LTRect readyTextRect;
    private LTRect potionRect;
    private LTRect infoButton;
    /// <summary>
    /// Copy of the info button rectangle used only for the pulsing yellow tutorial hint, so fading
    /// it never touches the real button's alpha.
    /// </summary>
    private LTRect infoButtonFade;
    private LTRect yesButton;
    /// <summary>
    /// The _s rectangles are drop shadows: the same size as their button, shifted right and down by
    /// 1% of the button width, and drawn first in black.
    /// </summary>
    private LTRect yesButton_s;
    private LTRect noButton;
    private LTRect noButton_s;

    //Text
    private string title = "Prestige";
    private string subtitle = "Level up Biomes, Unlock Pickaxe Upgrades,\nand Transmute all blocks into Runic!";
    private string blocksTitleStr = "All Blocks";
    private string runicTitleStr = "Runic";
    private string runicMaxStr = "MAX";
    private string readyStr = "Ready to Prestige?";
    private string yesStr = "Yes!";
    private string noStr = "Not yet";
    /// <summary>
    /// Label of the cancel button in the "Are you sure?" confirmation, distinct from noStr, which
    /// belongs to the main popup.
    /// </summary>
    private string holdStr = "No";
    //Textures
    private Texture2D buttonTexture;
    private Texture2D potionTexture;
    private Texture2D infoTexture;
    private Texture2D arrowTexture;
    private Texture2D blocksTexture;
    private Texture2D runicTexture;
    private Texture2D pickaxeTexture;

    //Styles
    private GUIStyle titleStyle;
    private GUIStyle subtitleStyle;
    private GUIStyle transmuteTitleStyle;
    private GUIStyle runicQuantityStyle;
    private GUIStyle runicQuantityStyle_hl;
    private GUIStyle rdyStyle;
    private GUIStyle buttonStyle;
    private GUIStyle buttonStyle_s;
    private GUIStyle runicMaxStyle;
    private GUIStyle subtitleStyleCenter;
    private GUIStyle subtitleStyleCenterBlack;
    private LTRect runicMaxTxtRect;
    /// <summary>
    /// Shadow copy of the MAX text rectangle, offset by 0.5% of screen width on both axes.
    /// </summary>
    private LTRect runicMaxTxtRect_s;
    /// <summary>
    /// Handle to the looping highlight tween, kept so PrestigeConfirmAnimation can cancel that loop
    /// by its uniqueId before fading the highlight out.
    /// </summary>
    private LTDescr maxPingPongAni;

    //Inner Popup
    private LTRect popupBox;
    private LTRect popupTitle;
    private LTRect popupMessage;
    private LTRect popupYesBtn;
    private LTRect popupYesBtn_s;
    private LTRect popupHoldBtn;
    private LTRect popupHoldBtn_s;
    /// <summary>
    /// Four strips that together cover the screen around popupBox (left, right, full-width top,
    /// full-width bottom), so a click anywhere outside the box can close it.
    /// </summary>
    private Rect[] popupOutsideRects;

    //About
    private LTRect infoRect;
    private LTRect infoTitleRect;
    private LTRect infoMessageRect;
    private LTRect infoOkayButton;
    private LTRect infoOkayButton_s;
    private string infoTitle = "Prestige Info";
    private string infoMessage = "Prestige will <color=orange>NOT</color> reset any\nPickaxe unlocks, Gear unlocks,\nor upgrades.\n\nPrestige is the next adventure\nafter reaching the Moon.";
    private string infoOkay = "Okay";
    private Rect[] infoOutsideRects;

    //Other
    private string blockCountStr;
    private string runicCountStr;
    /// <summary>
    /// Starts false and is set in the constructor; it is true only when PrestigeController allows
    /// it and at least one block is held.
    /// </summary>
    private bool prestigeAvailable = false;
    private bool maxRunic = false;
    private bool runicIntroAniBegun = false;
    /// <summary>
    /// Gates the Yes button of the confirmation, so prestige cannot start while the runic count-up
    /// or the MAX reveal is still running.
    /// </summary>
    private bool runicIntroAniComplete = false;
    private bool showRunicHighlight = false;
    /// <summary>
    /// Once set, this flag locks out every button and outside-click close, and switches DrawView
    /// into drawing the particle animation.
    /// </summary>
    private bool prestigeAnimationsBegun = false;
    private bool showConfPopup = false;
    private bool showInfoPopup = false;
    private bool infoTutAnimationBegun = false;
    private int runicCount;
    private int blockCount;
    /// <summary>
    /// Counts taps on the potion icon; the fifteenth tap plays a sound clip and resets the count to
    /// zero.
    /// </summary>
    private int potionClicks = 0;
    //Prestige Conf Particle Animation
    private static Vector2 particleStart;
    /// <summary>
    /// Static because the nested AniParticle reads these positions and sizes without holding a
    /// PrestigePopup instance; the constructor sets them from the block, arrow and runic
    /// rectangles.
    /// </summary>
    private static Vector2 particleSize;
    private static Vector2 particleDest1;//Arrow
    private static Vector2 particleDest2;//RunicPile
    /// <summary>
    /// Once true, returning particles stop adding to the runic image's alpha. Because it is static
    /// it outlives a popup, which is why the constructor sets it back to false.
    /// </summary>
    private static bool runicLock = false;
    /// <summary>
    /// Block types that have a positive count in the active inventory; each particle picks its
    /// picture at random from this array.
    /// </summary>
    private static BlockIndex[] availableBlockIndexList;
    /// <summary>
    /// Created in PrestigeConfirmAnimation before its first yield, so it exists by the next
    /// DrawView, the first call that reaches DrawPrestigeAnimation.
    /// </summary>
    private List<AniParticle> AniParticles;
    //End Prestige Conf Animation

    public PrestigePopup() {
        //Background and asset rects
        backgroundRect = new LTRect(Screen.width * 0.1f,
                                    Screen.height * 0.18f,
                                    Screen.width * 0.8f,
                                    Screen.height * 0.66f);
        // Vertical gap of 2.5% of the background height. For example, on a 1080x1920 screen the
        // background is 864x1267.2 at (108, 345.6), so spacer is 31.68 and sideSpacer is 43.2.
        float spacer = backgroundRect.height * 0.025f;
        float sideSpacer = backgroundRect.width * 0.05f;
        titleRect = new LTRect(backgroundRect.x,
                                backgroundRect.y + spacer,
                                backgroundRect.width,
                                backgroundRect.height * 0.05f);
        float pickaxeHeight = backgroundRect.height * 0.2f;
        // The width follows from the height by a fixed aspect factor. On the 1080x1920 example the
        // height is 253.44 and the width about 364.5, centred at x of about 357.75.
        float pickaxeWidth = pickaxeHeight * 1.43835f;
        pickaxeImgRect = new LTRect(backgroundRect.x + (backgroundRect.width - pickaxeWidth) / 2f,
                                    titleRect.rect.yMax + spacer/2f,
                                    pickaxeWidth,
                                    pickaxeHeight);
        subtitleRect = new LTRect(backgroundRect.x,
                                  pickaxeImgRect.rect.yMax + spacer/3f,
                                  backgroundRect.width,
                                  backgroundRect.height * 0.12f);
        transmuteImgRect = new LTRect(backgroundRect.x,
                                      subtitleRect.rect.yMax,
                                      backgroundRect.width,
                                      backgroundRect.height * 0.25f);
        runicUnderRect = new LTRect(backgroundRect.x,
                                    transmuteImgRect.rect.yMax,
                                    backgroundRect.width,
                                    backgroundRect.height * 0.05f);
        float arrowWidth = transmuteImgRect.width * 0.15f;
        // arrowMargin is the width on each side of the centred arrow; the two transmute titles
        // fill exactly that width. For example, 864 wide gives an arrow of 129.6 and margins of
        // 367.2.
        float arrowMargin = (transmuteImgRect.width - arrowWidth)/2f;
        // The block and runic images are squares of 85% of the transmute band's height, and their
        // titles take the other 15%. With a band of 316.8 that is 269.28 for the image and 47.52
        // for the title.
        float spaceHeight = transmuteImgRect.height * 0.85f;
        arrowRect = new LTRect(transmuteImgRect.rect.center.x - arrowWidth/2f,
                            transmuteImgRect.rect.center.y - arrowWidth/2f,
                            arrowWidth,
                            arrowWidth);
        arrowRectAni = new LTRect(arrowRect.x,
                            arrowRect.y,
                            arrowRect.width,
                            arrowRect.height);
        blocksTitleRect = new LTRect(transmuteImgRect.x,
                                transmuteImgRect.y,
                                arrowMargin,
                                transmuteImgRect.height - spaceHeight);
        runicTitleRect = new LTRect(transmuteImgRect.rect.xMax - arrowMargin,
                                transmuteImgRect.y,
                                arrowMargin,
                                blocksTitleRect.height);
        // Half the spare width between the background's left edge and the arrow, so the blocks
        // image sits centred in that gap and the runic image mirrors it past the arrow. Example:
        // (475.2 - 108 - 269.28) / 2 = 48.96.
        float remainingSpace = (arrowRect.x - backgroundRect.x - spaceHeight)/2f;
        blocksRect = new LTRect(backgroundRect.x + remainingSpace,
                                blocksTitleRect.rect.yMax,
                                spaceHeight,
                                spaceHeight);
        runicRect = new LTRect(arrowRect.rect.xMax  + remainingSpace,
                                runicTitleRect.rect.yMax,
                                spaceHeight,
                                spaceHeight);
        blocksQuantityRect = new LTRect(blocksTitleRect.x,
                                        blocksRect.rect.yMax,
                                        blocksTitleRect.width,
                                        blocksTitleRect.height);
        runicQuantityRect = new LTRect(runicTitleRect.x,
                                        runicRect.rect.yMax,
                                        runicTitleRect.width,
                                        blocksTitleRect.height);
        runicQuantityRect_hl = new LTRect(runicQuantityRect.x,
                                            runicQuantityRect.y,
                                            runicQuantityRect.width,
                                            runicQuantityRect.height);

        // The info icon is a square 5% of the background height, inset by 3% of the background
        // width from the top-right corner; the potion icon mirrors it at the top-left, 20% larger.
        float infoButDim = backgroundRect.height * 0.05f;
        float sideSpace = backgroundRect.width * 0.03f;
        infoButton = new LTRect(backgroundRect.rect.xMax - sideSpace - infoButDim,
                                    backgroundRect.rect.y + sideSpace,
                                    infoButDim,
                                    infoButDim);
        infoButtonFade = new LTRect(infoButton.rect);
        potionRect = new LTRect(backgroundRect.x + sideSpace,
                                infoButton.y,
                                infoButDim * 1.2f,
                                infoButDim * 1.2f);

        float buttonDimHeight = backgroundRect.height * 0.1f;
        // Three sideSpacer gaps (left, middle, right) are subtracted before halving, so the Yes
        // and No buttons are equal width. Example: (864 - 129.6) / 2 = 367.2 each.
        yesButton = new LTRect(backgroundRect.x + sideSpacer,
                                        backgroundRect.rect.yMax - buttonDimHeight - spacer,
                                        (backgroundRect.width - sideSpacer*3)/2f,
                                        buttonDimHeight);
        noButton = new LTRect(backgroundRect.rect.xMax - yesButton.width - sideSpacer,
                                        yesButton.y,
                                        yesButton.width,
                                        yesButton.height);
        yesButton_s = new LTRect(   yesButton.x + yesButton.width * 0.01f,
                                        yesButton.y + yesButton.width*0.01f,
                                        yesButton.width,
                                        yesButton.height);
        noButton_s = new LTRect(noButton.x + noButton.width * 0.01f,
                                        noButton.y + noButton.width*0.01f,
                                        noButton.width,
                                        noButton.height);
        // Stretches from the bottom of the runic count to the top of the buttons, so the "ready"
        // line fills whatever height is left in between.
        readyTextRect = new LTRect(backgroundRect.x,
                                    runicQuantityRect.rect.yMax,
                                    backgroundRect.width,
                                    yesButton.y - runicQuantityRect.rect.yMax);
        runicMaxTxtRect = new LTRect(runicRect.x,
                                     runicRect.y,
                                     runicRect.width,
                                     runicRect.height);
        runicMaxTxtRect_s = new LTRect(runicMaxTxtRect.x + 0.005f * Screen.width,
                                     runicMaxTxtRect.y + 0.005f * Screen.width,
                                     runicMaxTxtRect.width,
                                     runicMaxTxtRect.height);

        CalcOutsideRects(backgroundRect.rect);

        //Confirm Animation
        runicLock = false;
        particleSize = new Vector2(blocksRect.width * 0.25f, blocksRect.width * 0.25f);
        particleStart = blocksRect.rect.center;
        particleDest1 = arrowRect.rect.center;
        particleDest2 = runicRect.rect.center;
        // Collects every block ID the player holds at least one of, cast to BlockIndex, for the
        // particles to sample from.
        List<BlockIndex> availableBlocksList = new List<BlockIndex>();
        for (int i = 0; i < Inventory.static_BlockIDs.Length; i++) {
            if (GameData.activeBlockInventory[Inventory.static_BlockIDs[i]] > 0) {
                availableBlocksList.Add((BlockIndex)Inventory.static_BlockIDs[i]);
            }
        }
        availableBlockIndexList = availableBlocksList.ToArray();

        // The total feeds the count-down label, the font fit below and the blockCount < 1 check.
        // The runic total starts shown as "0" and RunicIntroAnimation counts it up.
        blockCount = PrestigeController.GetTotalBlockInventory();
        blockCountStr = string.Format("{0:n0}", blockCount);
        runicCount = PrestigeController.GetRunicTotalOfInventory();
        runicCountStr = "0";

        //Popup 
        popupBox = new LTRect(backgroundRect.x + backgroundRect.width * 0.1f,
                              backgroundRect.y + backgroundRect.height * 0.32f,
                              backgroundRect.width * 0.8f,
                              backgroundRect.height * 0.35f);
        // The confirmation box is 80% of the background's width and 35% of its height; its title,
        // message and buttons stack down from its top.
        popupTitle = new LTRect(popupBox.x,
                                popupBox.y,
                                popupBox.width,
                                popupBox.height * 0.3f);
        popupMessage = new LTRect(popupBox.x,
                                  popupTitle.rect.yMax + popupBox.height * 0.05f,
                                  popupBox.width,
                                  popupBox.height * 0.225f);

        // The margins and button widths add up across the box: 0.07 + 0.395 + 0.07 + 0.395 + 0.07
        // = 1.0, so both buttons are equal with equal gaps.
        popupYesBtn = new LTRect(popupBox.x + popupBox.width * 0.07f,
                                 popupMessage.rect.yMax + popupBox.height * 0.03f,
                                 popupBox.width * 0.395f,
                                 popupBox.height * 0.3f);
        popupHoldBtn = new LTRect(popupYesBtn.rect.xMax + popupBox.width * 0.07f,
                                  popupYesBtn.y,
                                  popupYesBtn.width,
                                  popupYesBtn.height);
        popupYesBtn_s = new LTRect(popupYesBtn.x + popupYesBtn.width * 0.01f,
                                   popupYesBtn.y + popupYesBtn.width * 0.01f,
                                   popupYesBtn.width,
                                   popupYesBtn.height);
        popupHoldBtn_s = new LTRect(popupHoldBtn.x + popupHoldBtn.width * 0.01f,
                                    popupHoldBtn.y + popupHoldBtn.width * 0.01f,
                                    popupHoldBtn.width,
                                    popupHoldBtn.height);

        // Each strip runs to the screen edge. The side strips share the box's height, and the top
        // and bottom strips span the full width, so the four cover everything but the box.
        popupOutsideRects = new Rect[4];
        popupOutsideRects[0] = new Rect(0f, 
                                popupBox.y,
                                popupBox.x,
                                popupBox.height);
        popupOutsideRects[1] = new Rect(popupBox.rect.xMax, 
                                popupBox.y,
                                Screen.width - popupBox.rect.xMax,
                                popupBox.height);
        popupOutsideRects[2] = new Rect(0f, 
                                0f,
                                Screen.width,
                                popupBox.y);
        popupOutsideRects[3] = new Rect(0, 
                                popupBox.rect.yMax,
                                Screen.width,
                                Screen.height - popupBox.rect.yMax);

        //Info popup
        infoRect = new LTRect(Screen.width * 0.15f,
                              Screen.height * 0.35f,
                              Screen.width * 0.7f,
                              Screen.height * 0.35f);
        infoTitleRect = new LTRect(infoRect.x,
                                   infoRect.y + infoRect.height * 0.06f,
                                   infoRect.width,
                                   infoRect.height * 0.1f);
        infoMessageRect = new LTRect(infoRect.x + infoRect.width * 0.05f,
                                     infoTitleRect.rect.yMax + infoRect.height*0.05f,
                                     infoRect.width * 0.9f,
                                     infoRect.height * 0.53f);
        infoOkayButton = new LTRect(infoRect.x + infoRect.width * 0.35f,
                                    infoMessageRect.rect.yMax + infoRect.height*0.05f,
                                    infoRect.width * 0.3f,
                                    infoRect.height * 0.15f);
        infoOkayButton_s = new LTRect(infoOkayButton.x + infoOkayButton.width * 0.01f,
                                    infoOkayButton.y + infoOkayButton.width * 0.01f,
                                    infoOkayButton.width,
                                    infoOkayButton.height);
        // Same four-strip cover as for the confirmation box. With infoRect spanning 15%–85% of the
        // width and 35%–70% of the height, the strips are x < 0.15W, x ≥ 0.85W, y < 0.35H and y ≥
        // 0.70H.
        infoOutsideRects = new Rect[4];
        infoOutsideRects[0] = new Rect(0f, 
                                infoRect.y,
                                infoRect.x,
                                infoRect.height);
        infoOutsideRects[1] = new Rect(infoRect.rect.xMax, 
                                infoRect.y,
                                Screen.width - infoRect.rect.xMax,
                                infoRect.height);
        infoOutsideRects[2] = new Rect(0f, 
                                0f,
                                Screen.width,
                                infoRect.y);
        infoOutsideRects[3] = new Rect(0, 
                                infoRect.rect.yMax,
                                Screen.width,
                                Screen.height - infoRect.rect.yMax);

        //Styles
        titleStyle = new GUIStyle(GUIUtil.baseTextStyle);
        titleStyle.alignment = TextAnchor.MiddleCenter;
        // Fit the font to the text and the target box; the other styles are copied from this one
        // and refitted to their own strings.
        titleStyle.fontSize = GUIUtil.FontSizeCalc(titleStyle, title, new Vector2(titleRect.width * 0.8f, titleRect.height));

        subtitleStyle = new GUIStyle(titleStyle);
        subtitleStyle.normal.textColor = new Color(0.9f, 0.9f, 0.9f);
        subtitleStyle.alignment = TextAnchor.UpperCenter;
        subtitleStyle.fontSize = GUIUtil.FontSizeCalc(subtitleStyle, subtitle, new Vector2(subtitleRect.width * 0.95f, subtitleRect.height));

        subtitleStyleCenter = new GUIStyle(subtitleStyle);
        subtitleStyleCenter.alignment = TextAnchor.MiddleCenter;

        subtitleStyleCenterBlack = new GUIStyle(subtitleStyleCenter);
        subtitleStyleCenterBlack.normal.textColor = Color.black;

        transmuteTitleStyle = new GUIStyle(titleStyle);
        transmuteTitleStyle.clipping = TextClipping.Overflow;
        // Takes the smaller of two fits, so both "All Blocks" and the formatted block count fit in
        // the same-sized title cells with one font.
        transmuteTitleStyle.fontSize = Mathf.Min(GUIUtil.FontSizeCalc(transmuteTitleStyle, blocksTitleStr, new Vector2(blocksTitleRect.width * 0.9f, blocksTitleRect.height * 0.9f)),
            GUIUtil.FontSizeCalc(transmuteTitleStyle, blockCountStr, new Vector2(blocksTitleRect.width * 0.7f, blocksTitleRect.height * 0.9f)));

        runicQuantityStyle = new GUIStyle(transmuteTitleStyle);
        runicQuantityStyle.normal.textColor = GUIUtil.hexToColor("#c562ef");
        // Takes the larger of its own fit and the title size, so the runic count is never drawn
        // smaller than the transmute titles.
        runicQuantityStyle.fontSize = Mathf.Max(GUIUtil.FontSizeCalc(runicQuantityStyle, runicCount.ToString(), new Vector2(runicQuantityRect.width * 0.8f, runicQuantityRect.height * 0.8f)), transmuteTitleStyle.fontSize);

        runicQuantityStyle_hl = new GUIStyle(runicQuantityStyle);
        // The highlight and MAX styles are 4 points larger than the count style.
        // RunicIntroAnimation also grows the base count style by 4 at the limit, so the two then
        // match.
        runicQuantityStyle_hl.fontSize = runicQuantityStyle_hl.fontSize + 4;
        runicQuantityStyle_hl.normal.textColor = Color.yellow;

        runicMaxStyle = new GUIStyle(runicQuantityStyle_hl);
        runicMaxStyle.normal.textColor = Color.black;

        rdyStyle = new GUIStyle(titleStyle);
        rdyStyle.fontSize = GUIUtil.FontSizeCalc(rdyStyle, readyStr, new Vector2(readyTextRect.width * 0.6f, readyTextRect.height * 0.7f));
        buttonStyle = new GUIStyle(titleStyle);
        // Sized on noStr ("Not yet") at 70% of the button width; the same font is used for "Yes!"
        // and in the confirmation buttons.
        buttonStyle.fontSize = GUIUtil.FontSizeCalc(buttonStyle, noStr, new Vector2(yesButton.width * 0.7f, yesButton.height * 0.85f));
        buttonStyle_s = new GUIStyle(buttonStyle);
        buttonStyle_s.normal.textColor = Color.black;

        //Textures
        buttonTexture = Resources.Load("Textures/GUI/empty_button") as Texture2D;
        infoTexture = Resources.Load("Textures/GUI/info") as Texture2D;
        potionTexture = Resources.Load("Textures/GUI/pBottle") as Texture2D;
        arrowTexture = Resources.Load("Textures/GUI/convertIcon2") as Texture2D;
        blocksTexture = Resources.Load("Textures/GUI/BlockCollection") as Texture2D;
        runicTexture = Resources.Load("Textures/GUI/RunicPile") as Texture2D;
        pickaxeTexture = Resources.Load("Textures/GUI/PickaxeUpgradePreview") as Texture2D;

        // Two independent checks: the controller's rule first, then a block count of at least one.
        // The second check's message replaces the first when both fail.
        prestigeAvailable = PrestigeController.CanPrestige();
        if (!prestigeAvailable) {
            readyStr = "Reach the Moon to Prestige!";
        }
        if (blockCount < 1) {
            prestigeAvailable = false;
            readyStr = "Prestige requires Blocks!";
        }
        // When prestige is not possible, the message turns dark red, the Yes button is never
        // drawn, and the No button becomes one centred "Okay" button, from 25% to 75% of the
        // background width, with its font refitted.
        if (!prestigeAvailable) {
            rdyStyle.normal.textColor = ResourceManager.darkred;
            rdyStyle.fontSize = GUIUtil.FontSizeCalc(rdyStyle, readyStr,
                new Vector2(readyTextRect.width * 0.75f, readyTextRect.height * 0.7f));

            noStr = "Okay";
            noButton = new LTRect(backgroundRect.x + backgroundRect.width * 0.25f,
                                        yesButton.y,
                                        backgroundRect.width * 0.5f,
                                        yesButton.height);
            noButton_s = new LTRect(noButton.x + yesButton.width * 0.01f,
                                        noButton.y + yesButton.width * 0.01f,
                                        noButton.width,
                                        noButton.height);
            buttonStyle.fontSize = GUIUtil.FontSizeCalc(buttonStyle, noStr,
                    new Vector2(noButton.width * 0.8f, noButton.height * 0.6f));
            buttonStyle_s.fontSize = buttonStyle.fontSize;
        }

        popupJingle = ResourceManager.AudioLabel.CheerfulPopup;
        // Rectangles handed to the base view. The inner confirmation and info rectangles are left
        // out because their own click handlers tween them.
        animationRects = new LTRect[] {backgroundRect, titleRect, subtitleRect,transmuteImgRect,
            arrowRect, blocksRect, blocksTitleRect, runicRect, runicTitleRect, runicUnderRect, 
            pickaxeImgRect, readyTextRect, blocksQuantityRect, runicQuantityRect, 
            potionRect, infoButton, yesButton, yesButton_s, noButton, noButton_s};
    }

    /// <summary>
    /// Runs each GUI pass. Click checks and drawing are mixed, and later draws sit on top, so the
    /// sub-popups and tutorial hint come last.
    /// </summary>
    public override void DrawView() {

        // An outside click closes the popup only once the background is more than 70% opaque and
        // no confirmation or prestige animation is active.
        if (ButtonOutsideRects() && backgroundRect.alpha > 0.7f &&
                        !prestigeAnimationsBegun && !showConfPopup) {
            popUpComplete = true;
        }

        GUI.DrawTexture(backgroundRect.rect, ResourceManager.black95Pixel);
        GUI.Box(backgroundRect.rect, GUIContent.none, ResourceManager.whiteBorder80);

        GUI.DrawTexture(infoButton.rect, infoTexture);
        GUI.DrawTexture(potionRect.rect, potionTexture);
        GUI.DrawTexture(arrowRect.rect, arrowTexture);
        GUI.DrawTexture(blocksRect.rect, blocksTexture);
        GUI.DrawTexture(runicRect.rect, runicTexture);
        GUI.DrawTexture(pickaxeImgRect.rect, pickaxeTexture);
        // Drawn after the static images but before the labels, so particles pass over the pictures
        // and under the text.
        if (prestigeAnimationsBegun) {
            DrawPrestigeAnimation();
        }

        //Labels
        GUI.Label(titleRect.rect, title, titleStyle);
        GUI.Label(subtitleRect.rect, subtitle, subtitleStyle);
        GUI.Label(blocksTitleRect.rect, blocksTitleStr, transmuteTitleStyle);
        GUI.Label(runicTitleRect.rect, runicTitleStr, transmuteTitleStyle);

        GUI.Label(readyTextRect.rect, readyStr, rdyStyle);
        GUI.Label(blocksQuantityRect.rect, blockCountStr, transmuteTitleStyle);
        GUI.Label(runicQuantityRect.rect, runicCountStr, runicQuantityStyle);
        // The count is drawn once plainly and again through the pulsing overlay, with the MAX
        // label drawn twice for its shadow.
        if (showRunicHighlight) {
            GUI.Label(runicQuantityRect_hl.rect, runicCountStr, runicQuantityStyle_hl);
            GUI.Label(runicMaxTxtRect_s.rect, runicMaxStr, runicMaxStyle);
            GUI.Label(runicMaxTxtRect.rect, runicMaxStr, runicQuantityStyle_hl);
        }

        // Once the confirm animation fades noButton to 0, both main buttons stop drawing. The Yes
        // button also needs prestigeAvailable.
        if (noButton.alpha > 0) {
            GUI.DrawTexture(noButton.rect, buttonTexture);
            GUI.Label(noButton_s.rect, noStr, buttonStyle_s);
            GUI.Label(noButton.rect, noStr, buttonStyle);
            if (prestigeAvailable) {
                GUI.DrawTexture(yesButton.rect, buttonTexture);
                GUI.Label(yesButton_s.rect, yesStr, buttonStyle_s);
                GUI.Label(yesButton.rect, yesStr, buttonStyle);
            }
        }

        // Buttons respond only once the background is fully opaque (alpha exactly 1), and not
        // during the confirmation or prestige animation.
        if (backgroundRect.alpha == 1 && !showConfPopup && !prestigeAnimationsBegun) {
            // The runic count-up starts on the first fully visible frame and only once, guarded by
            // the flag.
            if (!runicIntroAniBegun) {
                runicIntroAniBegun = true;
                ResourceManager.gameLogic.StartCoroutineProxy(RunicIntroAnimation());
            }
            // An invisible button over the potion icon, used only to count taps.
            if (GUI.Button(potionRect.rect, GUIContent.none, GUIStyle.none) ) {
                potionClicks++;
                if (potionClicks >= 15) {
                    potionClicks = 0;
                    AudioClip potionSellerClip = Resources.Load("Audio/gui/PotionSeller") as AudioClip;
                    ResourceManager.AudioManager.audioPlay(potionSellerClip, 1);
                }
            }
            // The info popup cannot reopen over itself or over the confirmation.
            if (!showConfPopup && !showInfoPopup &&
                    GUI.Button(infoButton.rect, GUIContent.none, GUIStyle.none) && !prestigeAnimationsBegun) {
                InfoButtonClick();
            }
            // Closing through No is blocked while the info popup is open, but still works while
            // the confirmation is showing.
            if (!showInfoPopup && GUI.Button(noButton.rect, GUIContent.none, GUIStyle.none) && !prestigeAnimationsBegun) {
                popUpComplete = true;
            }
            if (!prestigeAnimationsBegun) {
                // Yes exists only when prestige is possible, and it opens the confirmation rather
                // than prestiging directly.
                if (prestigeAvailable && !showConfPopup && !showInfoPopup &&
                     GUI.Button(yesButton.rect, GUIContent.none, GUIStyle.none)) {
                    PrestigeButtonClick();
                }
            }
        }

        // The click check runs before drawing, so a click outside or on Okay hides the popup on
        // the frame it happens, but it is still drawn that frame.
        if (showInfoPopup) {
            if (GUI.Button(infoOutsideRects[0], GUIContent.none, GUIStyle.none) ||
                GUI.Button(infoOutsideRects[1], GUIContent.none, GUIStyle.none) ||
                GUI.Button(infoOutsideRects[2], GUIContent.none, GUIStyle.none) ||
                GUI.Button(infoOutsideRects[3], GUIContent.none, GUIStyle.none) || 
                GUI.Button(infoOkayButton.rect, GUIContent.none, GUIStyle.none)) {
                showInfoPopup = false;
            }

            GUI.DrawTexture(infoRect.rect, ResourceManager.black95Pixel);
            GUI.Box(infoRect.rect, GUIContent.none, ResourceManager.whiteBorder80);
            GUI.Label(infoTitleRect.rect, infoTitle, titleStyle);
            GUI.Label(infoMessageRect.rect, infoMessage, subtitleStyleCenter);
            GUI.DrawTexture(infoOkayButton.rect, buttonTexture);
            GUI.Label(infoOkayButton_s.rect, infoOkay, subtitleStyleCenterBlack);
            GUI.Label(infoOkayButton.rect, infoOkay, subtitleStyleCenter);
        }

        // Any outside strip or the No button dismisses the confirmation and leaves the main popup
        // open underneath.
        if (showConfPopup) {
            if (GUI.Button(popupOutsideRects[0], GUIContent.none, GUIStyle.none) ||
                GUI.Button(popupOutsideRects[1], GUIContent.none, GUIStyle.none) ||
                GUI.Button(popupOutsideRects[2], GUIContent.none, GUIStyle.none) ||
                GUI.Button(popupOutsideRects[3], GUIContent.none, GUIStyle.none) ||
                GUI.Button(popupHoldBtn.rect, GUIContent.none, GUIStyle.none)) {
                showConfPopup = false;
            }

            GUI.DrawTexture(popupBox.rect, ResourceManager.black95Pixel);
            GUI.Box(popupBox.rect, GUIContent.none, ResourceManager.whiteBorder80);
            GUI.Label(popupTitle.rect, "Are you sure?", titleStyle);
            GUI.Label(popupMessage.rect, "This cannot be undone.", subtitleStyle);

            GUI.DrawTexture(popupYesBtn.rect, buttonTexture);
            GUI.DrawTexture(popupHoldBtn.rect, buttonTexture);

            GUI.Label(popupYesBtn_s.rect, yesStr, buttonStyle_s);
            GUI.Label(popupYesBtn.rect, yesStr, buttonStyle);
            GUI.Label(popupHoldBtn_s.rect, holdStr, buttonStyle_s);
            GUI.Label(popupHoldBtn.rect, holdStr, buttonStyle);

            // The confirmation is ignored until runicIntroAniComplete, so the runic total on
            // screen has finished updating before prestige can begin.
            if (GUI.Button(popupYesBtn.rect, GUIContent.none, GUIStyle.none) && runicIntroAniComplete) {
                PrestigeConfirmClick();
            }
        }
        //Draw over everything
        if (GameData.IsTutorialEnabled(TutorialType.PrestigeInfo)) {
            // While the tutorial is enabled, a yellow copy of the info icon pulses on top of
            // everything; its ping-pong tween is started only once.
            if (!infoTutAnimationBegun) {
                infoTutAnimationBegun = true;
                infoButtonFade.alpha = 0f;
                LeanTween.alpha(infoButtonFade, 1f, 0.3f).setDelay(1f).setLoopPingPong();
            }
            // GUI.color is global state for the rest of the pass, so the original tint is saved
            // and restored around the yellow draw.
            Color tempCol = GUI.color;
            GUI.color = Color.yellow;
            GUI.DrawTexture(infoButtonFade.rect, infoTexture);
            GUI.color = tempCol;
        }
    }

    /// <summary>
    /// Opening the info popup permanently turns off the tutorial hint, so the pulsing icon stops
    /// drawing from the next pass.
    /// </summary>
    private void InfoButtonClick() {
        //Turn off Tutorial "!" for button
        if (GameData.IsTutorialEnabled(TutorialType.PrestigeInfo)) {
            GameData.DisableTutorial(TutorialType.PrestigeInfo);
        }
        ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.DetailPopup);
        LTRect[] introAniRects = new LTRect[] {infoRect, infoTitleRect, infoMessageRect,
                            infoOkayButton, infoOkayButton_s};

        // Each part starts transparent and 5% of screen height lower, then eases back to its
        // stored position and full alpha over 0.2 s, giving a slide-up fade-in.
        foreach (LTRect tempRect in introAniRects) {
            tempRect.alpha = 0f;
            Vector2 tempVec = new Vector2(tempRect.x, tempRect.y);
            tempRect.y += Screen.height *0.05f;
            LeanTween.move(tempRect, tempVec, 0.2f).setEase(LeanTweenType.easeInOutExpo);
            LeanTween.alpha(tempRect, 1f, 0.2f).setEase(LeanTweenType.easeInOutExpo);
        }
        showInfoPopup = true;
    }

    /// <summary>
    /// Uses the same slide-up fade-in as the info popup, applied to the confirmation box and its
    /// shadowed buttons.
    /// </summary>
    private void PrestigeButtonClick() {
        ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.TabClick);
        LTRect[] introAniRects = new LTRect[] {popupBox, popupTitle, popupMessage, popupYesBtn,
            popupHoldBtn, popupYesBtn_s, popupHoldBtn_s};
        foreach (LTRect tempRect in introAniRects) {
            tempRect.alpha = 0f;
            Vector2 tempVec = new Vector2(tempRect.x, tempRect.y);
            tempRect.y += Screen.height *0.05f;
            LeanTween.move(tempRect, tempVec, 0.2f).setEase(LeanTweenType.easeInOutExpo);
            LeanTween.alpha(tempRect, 1f, 0.2f).setEase(LeanTweenType.easeInOutExpo);
        }
        showConfPopup = true;
    }

    private void PrestigeConfirmClick() {
        // While GameData.isOnFire is set, prestige is refused: a notice popup is shown and this
        // popup is closed instead.
        if (GameData.isOnFire) {
            SimplePopup newPopup = new SimplePopup("On Fire!", "You're still on fire!", true);
            ResourceManager.PopupViewController.ShowPopup(newPopup, false);
            popUpComplete = true;
        } else {
            ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.BiomeUnlock);
            // The flag is set before the coroutines start, so from the next pass all buttons and
            // outside clicks are ignored while the animation runs.
            prestigeAnimationsBegun = true;
            showConfPopup = false;
            ResourceManager.gameLogic.StartCoroutine(PrestigeConfirmAnimation());
            ResourceManager.gameLogic.StartCoroutine(DecrementBlockQuantity());
        }
    }

    /// <summary>
    /// Draws the tinted arrow overlay and the flying block particles; called only after prestige is
    /// confirmed.
    /// </summary>
    private void DrawPrestigeAnimation () {
        Color startColor = GUI.color;
        // Tints the arrow with the runic count's text colour, then restores the previous colour so
        // later draws are unaffected.
        GUI.color = runicQuantityStyle.normal.textColor;
        GUI.DrawTexture(arrowRectAni.rect, arrowTexture);
        GUI.color = startColor;
        // Particles whose alpha is 0 are skipped; each one draws the inventory texture of its
        // current block, which switches to Runic halfway through its flight.
        if (AniParticles.Count > 0) {
            foreach (var tempParticle in AniParticles) {
                if (tempParticle.lRect.alpha > 0) {
                    GUI.DrawTexture(tempParticle.lRect.rect, ResourceManager.GetBlockInventoryTexture(tempParticle.block));
                }
            }
        }
    }

    /// <summary>
    /// Counts the displayed runic total up from 0 to runicCount. The pace depends on how many
    /// digits the total has, then it sets runicIntroAniComplete, which the confirmation's Yes
    /// button waits for.
    /// </summary>
    private IEnumerator RunicIntroAnimation() {
        float iterateYieldTime = 0.01f;
        bool frameIncrement = false;
        int incrementer = 1;
        // Unity's integer Random.Range excludes its upper bound, so {6, 9} yields steps of 6 to 8.
        int[] incrementRange = new int[] {1, 1};
        int runicStrLength = runicCount.ToString().Length;
        // Three-digit totals step by a random amount each frame. For example, 400 is above 350, so
        // it rises 6–8 per frame and finishes in about 55 frames.
        switch (runicStrLength) {
            case 3:
                frameIncrement = true;
                if (runicCount > 350) {
                    incrementRange = new int[] {6, 9};
                } else if (runicCount > 200) {
                    incrementRange = new int[] {4, 6};
                } else {
                    incrementRange = new int[] {1, 4};
                }
                break;
            case 2:
                // Two-digit totals step by one with waits adding up to about 1 s. For example, 40
                // waits 0.025 s per step.
                iterateYieldTime = 1f/(float)runicCount;
                break;
            default:
                // Other lengths step by one with waits adding up to about 0.5 s. For 0 the loop
                // never runs, so the infinite wait is never used.
                iterateYieldTime = 0.5f/(float)runicCount;
                break;
        }
        // The first step is always 1 because incrementer is only randomised after the first frame.
        for (int i = 0; i < runicCount; i += incrementer) {
            runicCountStr = i.ToString();
            if (frameIncrement) {
                yield return new WaitForEndOfFrame();
                incrementer = UnityEngine.Random.Range(incrementRange[0], incrementRange[1]);
            } else {
                yield return new WaitForSeconds(iterateYieldTime);
            }
        }
        // Sets the exact total, since random steps can skip past it.
        runicCountStr = runicCount.ToString();
        // Only a total equal to the conversion limit gets the MAX reveal: the count grows, the
        // yellow overlay pulses and the MAX text fades in. The complete flag is set when that last
        // fade finishes.
        if (runicCount == PrestigeController.RUNIC_CONVERSION_LIMIT) {
            runicQuantityStyle.fontSize = runicQuantityStyle.fontSize + 4;
            runicQuantityRect_hl.alpha = 0.5f;
            showRunicHighlight = true;
            ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.PrestigeRunicMax);
            LeanTween.alpha(runicQuantityRect_hl, 1f, 0.2f);
            // Starts at full alpha after the 0.2 s fade-in, then loops down and back after a 0.3 s
            // delay; the handle is kept so the loop can be cancelled.
            maxPingPongAni = LeanTween.alpha(runicQuantityRect_hl, 0f, 0.5f).setLoopPingPong().setDelay(0.3f);
            LeanTween.alpha(runicMaxTxtRect, 1f, 0.5f).setDelay(0.5f);
            LeanTween.alpha(runicMaxTxtRect_s, 1f, 0.5f).setDelay(0.5f).setOnComplete(() => { runicIntroAniComplete = true;});
        } else {
            runicIntroAniComplete = true;
        }
    }

    /// <summary>
    /// Runs the confirmed prestige in timed stages: fade the controls, stream particles until the
    /// runic image fills, merge everything into a centred runic pile, fly it out, call
    /// ExecutePrestige, and close.
    /// </summary>
    private IEnumerator PrestigeConfirmAnimation() {
        // Spawns a one-off effect from a prefab; this method keeps no further reference to it.
        GameObject go = GameObject.Instantiate(Resources.Load("Prefabs/Biomes/PrestigeEffect") as GameObject);
        // The looping pulse must be cancelled first, or it would keep raising the overlay's alpha
        // against the fade-out below.
        if (maxPingPongAni != null) {
            LeanTween.cancel(runicQuantityRect_hl, maxPingPongAni.uniqueId);
        }
        LeanTween.alpha(runicMaxTxtRect, 0f, 0.5f).setEase(LeanTweenType.easeInOutCirc);
        LeanTween.alpha(runicMaxTxtRect_s, 0f, 0.5f).setEase(LeanTweenType.easeInOutCirc);
        LeanTween.alpha(runicQuantityRect_hl, 0f, 0.5f);
        LeanTween.alpha(readyTextRect, 0f, 0.5f).setEase(LeanTweenType.easeInOutCirc);
        LeanTween.alpha(infoButton, 0f, 0.5f).setEase(LeanTweenType.easeInOutCirc);
        LeanTween.alpha(noButton, 0f, 0.5f).setEase(LeanTweenType.easeInOutCirc);
        LeanTween.alpha(noButton_s, 0f, 0.5f).setEase(LeanTweenType.easeInOutCirc);
        LeanTween.alpha(yesButton, 0f, 0.5f).setEase(LeanTweenType.easeInOutCirc);
        LeanTween.alpha(yesButton_s, 0f, 0.5f).setEase(LeanTweenType.easeInOutCirc);
        // Both buttons and their shadows rise by 20% of the background height while fading, as the
        // background shrinks to 80% of its height.
        LeanTween.move(noButton, new Vector2(noButton.x, noButton.y - backgroundRect.height * 0.2f), 1f).setEase(LeanTweenType.easeInOutCirc);
        LeanTween.move(noButton_s, new Vector2(noButton_s.x, noButton_s.y - backgroundRect.height * 0.2f), 1f).setEase(LeanTweenType.easeInOutCirc);
        LeanTween.move(yesButton, new Vector2(yesButton.x, yesButton.y - backgroundRect.height * 0.2f), 1f).setEase(LeanTweenType.easeInOutCirc);
        LeanTween.move(yesButton_s, new Vector2(yesButton_s.x, yesButton_s.y - backgroundRect.height * 0.2f), 1f).setEase(LeanTweenType.easeInOutCirc);
        LeanTween.scale(backgroundRect, new Vector2(backgroundRect.width, backgroundRect.height *0.8f), 0.7f).setEase(LeanTweenType.easeInOutCirc);
        // The runic image dims to 0.1 over 1 s. Returning particles then raise it from there; the
        // first ones arrive after about 1.3 s, after this tween ends.
        LeanTween.alpha(runicRect, 0.1f, 1f).setEase(LeanTweenType.easeInOutCirc);
        LeanTween.alpha(arrowRectAni, 1f, 1f).setEase(LeanTweenType.easeInOutCirc);

        // Each wave adds 1–2 particles for the first five waves and 2–3 after that, with 0.15–0.25
        // s between waves, for at most 25 waves.
        AniParticles = new List<AniParticle>();
        int maxParticleWaves = 25;
        for (int i = 0; i < maxParticleWaves; i++) {
            if (i < 5) {
                QueueParticles(UnityEngine.Random.Range(1, 3));
            } else {
                QueueParticles(UnityEngine.Random.Range(2, 4));
            }
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.15f, 0.25f));
            // Stops the waves once particles have raised the runic image to 0.95. Each return adds
            // 0.04–0.08, so from 0.1 this takes 11 to 22 returns.
            if (runicRect.alpha >= 0.95f) {
                // The lock stops further alpha changes, and the 1.5 s wait lets particles still in
                // flight finish. The images are then snapped to full runic and nearly empty
                // blocks; if all 25 waves run first, this pause and snap are skipped.
                runicLock = true;
                yield return new WaitForSeconds(1.5f);
                runicRect.alpha = 1f;
                blocksRect.alpha = 0.05f;
                break;
            }
        }

        //Blocks to Runic conversion
        LeanTween.alpha(blocksTitleRect, 0f, 0.5f);
        // The block side and both arrows fade out before the runic image grows.
        LeanTween.alpha(blocksRect, 0f, 0.5f);
        LeanTween.alpha(blocksQuantityRect, 0f, 0.5f);
        LeanTween.alpha(arrowRect, 0f, 0.5f);
        LeanTween.alpha(arrowRectAni, 0f, 0.5f);
        yield return new WaitForSeconds(0.4f);
        ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.RunicSFX, 0.25f);
        LeanTween.scale(runicRect, new Vector2(runicRect.width * 1.2f, runicRect.height * 1.2f), 1.2f).setEase(LeanTweenType.easeOutSine);
        // Centres the 1.2×-scaled pile using its final width, not its current one. For example,
        // 269.28 grows to about 323.1, so x = 108 + (864 - 323.1) / 2 ≈ 378.4.
        LeanTween.move(runicRect, 
            new Vector2(backgroundRect.x + (backgroundRect.width - runicRect.width * 1.2f)/2f,
                runicRect.y - runicRect.height * 0.1f) ,
            1.2f).setEase(LeanTweenType.easeOutSine);
        LeanTween.move(runicQuantityRect, 
            new Vector2(backgroundRect.x + (backgroundRect.width - runicQuantityRect.width)/2f,
                runicQuantityRect.y + runicRect.width * 0.15f) ,
            1.2f).setEase(LeanTweenType.easeOutSine);
        LeanTween.move(runicTitleRect, 
            new Vector2(backgroundRect.x + (backgroundRect.width - runicTitleRect.width)/2f,
                runicTitleRect.y - runicRect.width * 0.08f) ,
            1.2f).setEase(LeanTweenType.easeOutSine);
        yield return new WaitForSeconds(2f);
        LeanTween.alpha(runicTitleRect, 0f, 0.5f);
        LeanTween.alpha(runicQuantityRect, 0f, 0.5f);
        yield return new WaitForSeconds(0.4f);
        //Turn off runic badge
        ResourceManager.inventoryPop.TweenIntoPop(runicTexture, runicRect.rect, 0.8f, 0f, LeanTweenType.easeInCirc);
        // The pile is hidden on the same frame it is handed to inventoryPop, so only the flying
        // copy is visible.
        runicRect.alpha = 0;
        yield return new WaitForSeconds(1f);
        LeanTween.alpha(titleRect, 0f, 0.5f);
        LeanTween.alpha(subtitleRect, 0f, 0.5f);
        LeanTween.alpha(potionRect, 0f, 0.5f);
        LeanTween.alpha(pickaxeImgRect, 0f, 0.5f);
        yield return new WaitForSeconds(0.4f);
        // The background collapses to zero height while fading over 1.5 s. ExecutePrestige is
        // called as that starts, and the popup is marked complete 0.5 s later.
        LeanTween.scale(backgroundRect, new Vector2(backgroundRect.width, 0f), 1.5f).setEase(LeanTweenType.easeInOutCirc);
        LeanTween.alpha(backgroundRect, 0, 1.5f);
        PrestigeController.ExecutePrestige();
        yield return new WaitForSeconds(0.5f);
        popUpComplete = true;
    }

    /// <summary>
    /// One flying block: it travels from around the block image to the arrow, turns into a runic,
    /// then flies to the runic image and shifts alpha from blocks to runic when it lands.
    /// </summary>
    private class AniParticle {
        public LTRect lRect;
        public BlockIndex block;
        LTRect runicRect;
        LTRect blockRect;
        static System.Action aam;

        /// <summary>
        /// Stores the popup's own LTRect objects, so the alpha changes made on landing are the ones
        /// DrawView shows.
        /// </summary>
        public AniParticle(ref LTRect runicLoc, ref LTRect blockLoc) {
            runicRect = runicLoc;
            blockRect = blockLoc;
            block = availableBlockIndexList[UnityEngine.Random.Range(0, availableBlockIndexList.Length)];
            // Scatters the start point up to two particle sizes either side of the block image
            // centre. With a 269.28 block image the particle is 67.32, so the offset is up to
            // ±134.6.
            float xx = particleStart.x + UnityEngine.Random.Range(-2f, 2f) * particleSize.x;
            float yy = particleStart.y + UnityEngine.Random.Range(-2f, 2f) * particleSize.y;
            lRect = new LTRect(xx, yy, particleSize.x, particleSize.y);
            // Fades in over 0.15 s, flies to the arrow over 0.7 s, and starts fading out at 0.5 s.
            // The end of that fade triggers the second leg.
            LeanTween.alpha(lRect, 1f, 0.15f);
            LeanTween.move(lRect, particleDest1, 0.7f).setEase(LeanTweenType.easeInCirc);
            LeanTween.alpha(lRect, 0f, 0.15f).setDelay(0.5f).setOnComplete(EndAnimations);

        }

        private void EndAnimations() {
            ResourceManager.AudioManager.PlayRunicRemove();
            // Switching the block makes DrawPrestigeAnimation draw the runic texture for the rest
            // of the flight.
            block = BlockIndex.Runic; //"change" block
            float xx = particleDest2.x + UnityEngine.Random.Range(-1.2f, 1.2f) * particleSize.x;
            float yy = particleDest2.y + UnityEngine.Random.Range(-1.2f, 1.2f) * particleSize.y;
            LeanTween.alpha(lRect, 1f, 0.15f);
            ResourceManager.AudioManager.PlayRunicAdd();
            LeanTween.move(lRect, new Vector2(xx, yy), 0.7f).setEase(LeanTweenType.easeInCirc).setOnComplete(() => {});
            // Landing transfers a random 0.04–0.08 of alpha from the block image to the runic
            // image. This happens only before runicLock is set and while the runic image is below
            // 0.95.
            LeanTween.alpha(lRect, 0f, 0.15f).setDelay(0.5f).setOnComplete(() => {
                if (!runicLock && runicRect.alpha < 0.95f) {
                    float p = UnityEngine.Random.Range(0.04f, 0.08f);
                    runicRect.alpha = runicRect.alpha + p;
                    blockRect.alpha = blockRect.alpha - p;
                }
            });
        }
    }

    /// <summary>
    /// Creates num particles; each starts its own tweens in its constructor and is kept in
    /// AniParticles for drawing.
    /// </summary>
    private void QueueParticles(int num) {
        for (int i = 0; i < num; i++) {
            AniParticle tempAni = new AniParticle(ref runicRect, ref blocksRect);
            AniParticles.Add(tempAni);
        }
    }

	/// <summary>
	/// Counts the block label down to zero over about 3.6 s, alongside the particle animation.
	/// </summary>
	private IEnumerator DecrementBlockQuantity() {
        yield return new WaitForSeconds(0.2f);
        float timeToZero = 3.6f;
        // Frame count is estimated from the graphics quality setting: 30 fps gives 108 steps and
        // 60 fps gives 216.
        float fps = (GameData.gfxQualitySetting == 0) ? 30f : 60f;
        int framesToShow = (int)(timeToZero * fps);
        // Per-frame amount with a floor of 5. For example, 10,800 blocks at 60 fps gives 50, so
        // each frame subtracts 46–53; at the floor each frame subtracts 1–8.
        int decrementer = blockCount/framesToShow;
        if (decrementer < 5) { decrementer = 5; }
        for (int i = 0; i < framesToShow; i++) {
            yield return new WaitForEndOfFrame();
            blockCount -= UnityEngine.Random.Range(decrementer - 4, decrementer + 4);
            if (blockCount <= 0) {
                break;
            } else {
                blockCountStr = string.Format("{0:n0}", blockCount);
            }
        }
        // Forces "0" whether the loop broke at or below zero or ran out of frames first.
        blockCountStr = "0";
	}
}

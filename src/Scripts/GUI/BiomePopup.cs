/*
 * Shows a popup where the player spends a stock of one block type to unlock a biome, sometimes
 * with an ability as reward. The constructor picks the cost and reward from the biome, lays out
 * every rect relative to a screen-sized background, builds the text styles, and subscribes
 * UpdateData to the block-change event so the quantity text and its colour follow the inventory.
 * Cleanup removes that subscription. DrawView runs each GUI pass and draws either a gated "coming
 * soon" view with three social icons or the unlock view. On a press of the unlock button it either
 * spends the cost and switches biome, or counts a failure, plays an error sound and shakes the
 * button rects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BiomePopup : PopupView
{
    Struts.Biomes biome;
    /// <summary>
    /// Null when the biome grants no ability or the ability is already unlocked; this null decides
    /// both the smaller background and whether the reward rows are drawn.
    /// </summary>
    Ability biomeReward;
    /// <summary>
    /// Selects the reward icon path and the reward row width; it is reset to 0 when the reward is
    /// dropped.
    /// </summary>
    int abilityIndex;

    //view rects and styles
    LTRect backgroundRect;
    LTRect titleRect;
    LTRect rewardsTextRect;
    LTRect unlockButton;
    LTRect unlockBlock;
    LTRect blockQuantityRect;
    LTRect blockQuantityRect_B;
    LTRect itemTitleRect;
    LTRect itemTitleRect_B;
    LTRect itemRect;

    /// <summary>
    /// Created lazily on the first Desert draw while the BiomeUnlock crumb is enabled, so its tween
    /// starts only once.
    /// </summary>
    LTRect rBreadcrumbContainer; //breadcrumb rect

    string title;
    string rewardText;
    string itemName;
    string itemQuantity;

    //unlock cost
    Inventory.ItemCost iCost;
    /// <summary>
    /// Recomputed by UpdateData and read when the unlock button is pressed.
    /// </summary>
    bool isUnlockable;

    GUIStyle titleStyle; //title
    GUIStyle rewardStyle; //reward label
    GUIStyle itemTitleStyle; // itemTitle
    GUIStyle itemQuantityStyle; //quantity
    GUIStyle itemQuantityStyle_B; //border

    Texture2D buttonTex;
    Texture2D itemTex;
    Texture2D blockTex;

    //shake animation
    List<LTRect> shakeableRects;
    /// <summary>
    /// Stays true for the 0.2 s shake so repeated failed presses don't stack new tweens on rects
    /// that are already moving.
    /// </summary>
    bool isShaking;
    /// <summary>
    /// Reset to zero when the helper popup opens, so the helper appears on every fifth failed
    /// press.
    /// </summary>
    int errorCount; //show the helper popup when they try 5+ times
    //popup gating
    bool contentGated;
    LTRect socialTextRect;
    string socialText;
    GUIStyle socialTextStyle;
    Texture2D[] socialIcons;
    LTRect[] socialRects;
    string[] socialLinks;

    /// <summary>
    /// Cost and reward are settled first, because biomeReward and abilityIndex decide the widths
    /// and heights of the layout that follows.
    /// </summary>
    public BiomePopup(Struts.Biomes targetBiome) {
        biome = targetBiome;

        // Mesa, Jungle, Ocean and Moon set only a cost, so biomeReward stays null and the popup
        // uses the short background.
        switch (biome) {
            case Struts.Biomes.Desert:
                iCost = new Inventory.ItemCost(BlockIndex.Dirt, 1000);
                biomeReward = PlayerController.Potion;
                abilityIndex = 0;
                // Opening the Desert popup clears its BiomeDesert crumb so the indicator stops
                // showing.
                if (ResourceManager.breadcrumbGUI.IsSpecialCrumbEnabled(BreadcrumbGUI.SpecialCrumbs.BiomeDesert)) { ResourceManager.breadcrumbGUI.ClearSpecialCrumb(BreadcrumbGUI.SpecialCrumbs.BiomeDesert); }
                break;
            case Struts.Biomes.Snow:
                iCost = new Inventory.ItemCost(BlockIndex.Sandstone, 1000);
                biomeReward = PlayerController.EnchantSpell;
                abilityIndex = 1;
                break;
            case Struts.Biomes.Cave:
                iCost = new Inventory.ItemCost(BlockIndex.Ice, 2000);
                biomeReward = PlayerController.TNT;
                abilityIndex = 2;
                break;
            case Struts.Biomes.Nether:
                iCost = new Inventory.ItemCost(BlockIndex.Obsidian, 500);
                biomeReward = PlayerController.Drill;
                abilityIndex = 3;
                break;
            case Struts.Biomes.Mesa:
                iCost = new Inventory.ItemCost(BlockIndex.NetherBrick, 1000);
                break;
            case Struts.Biomes.Jungle:
                iCost = new Inventory.ItemCost(BlockIndex.RedSandstone, 2000);
                break;
            case Struts.Biomes.Ocean:
                iCost = new Inventory.ItemCost(BlockIndex.JungleLog, 2000);
                break;
            case Struts.Biomes.Moon:
                iCost = new Inventory.ItemCost(BlockIndex.Prismarine, 1500);
                break;
            default:
                break;
        }
        //Don't show an already unlocked ability as reward
        if(biomeReward != null) {
            // abilityIndex goes back to 0 so the reward row falls back to the default 70% width.
            if (biomeReward.IsUnlocked()) { biomeReward = null; abilityIndex = 0; }
        }

        blockTex = ResourceManager.GetBlockInventoryTexture(iCost.currencyBlock);

        //custom height depending on biome type
        float h = Screen.height * 0.35f;
        backgroundRect = new LTRect(Screen.width * 0.1f, Screen.height * 0.38f, Screen.width * 0.8f, h, 0f);

        // Layout spacing is 5% of the background height; for example, a 1000 px tall screen gives
        // h = 350 and unit = 17.5.
        float unit = backgroundRect.height * 0.05f;
        titleRect = new LTRect(backgroundRect.x + unit, backgroundRect.y + unit, backgroundRect.width - (unit * 2), backgroundRect.height * 0.15f, 0f);

        float uWidth = backgroundRect.width * 0.45f;
        // Centred horizontally: x = bg.x + (bg.width − 0.45·bg.width) / 2.
        unlockButton = new LTRect(backgroundRect.x + (backgroundRect.width - uWidth) / 2f, titleRect.rect.yMax + unit, uWidth, backgroundRect.height * 0.35f, 0f);

        blockQuantityRect = new LTRect(unlockButton.x, unlockButton.rect.y + (unlockButton.height * 0.14f), unlockButton.width, unlockButton.height * 0.25f, 0f);
        // Square icon 0.48 of the button height; its left edge sits 0.28 height left of the button
        // centre, so with height 100 the 48 px icon spans centre −28 to centre +20.
        unlockBlock = new LTRect(((unlockButton.x + (unlockButton.width / 2)) - (unlockButton.height * 0.28f)), blockQuantityRect.rect.yMax + (unlockButton.height * 0.008f), unlockButton.height * 0.48f, unlockButton.height * 0.48f, 0f);

        rewardsTextRect = new LTRect(backgroundRect.x, unlockButton.rect.yMax + unit, backgroundRect.width, backgroundRect.height * 0.06f, 0f);

        // Reward row width as a share of the background: 70% by default, 65% for index 1, 36% for
        // indexes 2 and 3.
        float itemWidth = backgroundRect.width * 0.7f;
        //exceptions for certain abilities
        if(abilityIndex == 1) {
            itemWidth = backgroundRect.width * 0.65f;
        } else if (abilityIndex > 1) {
            itemWidth = backgroundRect.width * 0.36f;
        }
        
        // Centred row rect: itemRect is a square of the row height at its left, and the title
        // takes the rest after a 4% gap.
        Rect itemRoundCorrection = new Rect(backgroundRect.x + (backgroundRect.width - itemWidth) / 2f, rewardsTextRect.rect.yMax + unit, itemWidth, backgroundRect.height * 0.16f);
        itemRect = new LTRect(itemRoundCorrection.x, itemRoundCorrection.y, itemRoundCorrection.height, itemRoundCorrection.height, 0f);
        itemTitleRect = new LTRect(itemRect.rect.xMax + (backgroundRect.width * 0.04f), itemRoundCorrection.y, itemRoundCorrection.width - itemRect.width - (backgroundRect.width * 0.04f), itemRoundCorrection.height, 0f);

        //calculate smaller bounds for popup without ability reward
        if(biomeReward == null) {
            h = Screen.height * 0.25f;
            backgroundRect = new LTRect(Screen.width * 0.1f, Screen.height * 0.38f, Screen.width * 0.8f, h, 0f);
        }
        // Called after the final background size so it receives the shrunk bounds.
        CalcOutsideRects(backgroundRect.rect);

        // Shadow copies are shifted right and down by 0.2% of screen height and drawn in black
        // behind the main text.
        float bOffset = Screen.height * 0.002f;
        itemTitleRect_B = new LTRect(itemTitleRect.x + bOffset, itemTitleRect.y + bOffset, itemTitleRect.width, itemTitleRect.height, 0f);
        blockQuantityRect_B = new LTRect(blockQuantityRect.x + bOffset, blockQuantityRect.y + bOffset, blockQuantityRect.width, blockQuantityRect.height, 0f);

        //shake animation
        shakeableRects = new List<LTRect>() { unlockButton, blockQuantityRect, blockQuantityRect_B, unlockBlock };

        title = "Unlock " + Struts.GetEnumDescription(biome) + " Biome";
        titleStyle = new GUIStyle(GUIUtil.baseTextStyle);
        titleStyle.alignment = TextAnchor.MiddleCenter;
        titleStyle.fontSize = GUIUtil.FontSizeCalc(titleStyle, title, new Vector2(titleRect.width, titleRect.height));

        // Font size for the quantity styles is set in UpdateData, once the quantity string exists.
        itemQuantityStyle = new GUIStyle(titleStyle);
        itemQuantityStyle_B = new GUIStyle(itemQuantityStyle);
        itemQuantityStyle_B.normal.textColor = Color.black;

        //ability reward
        if (biomeReward != null) {
            rewardText = "Reward:";
            itemName = biomeReward.AbilityName;

            // Index 3 loads the "drill1" icon; the other indexes load the icon named by their
            // number.
            string rDir = abilityIndex == 3 ? "drill1" : abilityIndex.ToString();
            itemTex = Resources.Load("Textures/GUI/ability-" + rDir) as Texture2D;

            rewardStyle = new GUIStyle(titleStyle);
            rewardStyle.fontSize = GUIUtil.FontSizeCalc(rewardStyle, rewardText, new Vector2(rewardsTextRect.width, rewardsTextRect.height));

            itemTitleStyle = new GUIStyle(titleStyle);
            itemTitleStyle.alignment = TextAnchor.MiddleLeft;
            itemTitleStyle.fontSize = GUIUtil.FontSizeCalc(itemTitleStyle, itemName, new Vector2(itemTitleRect.width, itemTitleRect.height * 0.65f));
        }

        buttonTex = Resources.Load("Textures/GUI/small_button") as Texture2D;

        popupJingle = ResourceManager.AudioLabel.DetailPopup;

        // The alpha values that DrawView checks belong to rects in this array.
        animationRects = new LTRect[] { backgroundRect, titleRect, rewardsTextRect, unlockButton, unlockBlock, itemTitleRect, itemRect,
            blockQuantityRect, itemTitleRect_B, blockQuantityRect_B};
        animationDistance = backgroundRect.height * 0.1f;

        //populate store related info if biome content is gated
        if ((int)biome > 5) {
            contentGated = true;
            title = Struts.GetEnumDescription(biome) + " coming soon!";
            socialText = "Follow PickCrafter for the latest news";
            socialTextRect = new LTRect(backgroundRect.x, titleRect.rect.yMax + unit, backgroundRect.width, backgroundRect.height * 0.15f, 0f);
            socialTextStyle = new GUIStyle(GUIUtil.baseTextStyle);
            socialTextStyle.alignment = TextAnchor.MiddleCenter;
            socialTextStyle.fontSize = GUIUtil.FontSizeCalc(socialTextStyle, socialText, new Vector2(socialTextRect.width * 0.9f, socialTextRect.height * 0.9f));

            //calculate social icons
            float icSize = backgroundRect.height * 0.3f;
            float iy = (backgroundRect.rect.yMax - socialTextRect.rect.yMax - icSize) / 2f;
            // Gap that spreads three icons across the middle 60% of the width: with width 800 and
            // height 350, icSize = 105 and ix = (480 − 315) / 2 = 82.5, and the first icon starts
            // 160 px in.
            float ix = (backgroundRect.width * 0.6f - (icSize * 3f)) / 2f;
            socialRects = new LTRect[3];
            socialRects[0] = new LTRect(backgroundRect.x + backgroundRect.width * 0.2f, socialTextRect.rect.yMax + iy, icSize, icSize, 0f);
            socialRects[1] = new LTRect(socialRects[0].rect.xMax + ix, socialRects[0].y, icSize, icSize, 0f);
            socialRects[2] = new LTRect(socialRects[1].rect.xMax + ix, socialRects[0].y, icSize, icSize, 0f);

            //icons
            socialIcons = new Texture2D[3];
            socialIcons[0] = Resources.Load("Textures/GUI/fbicon") as Texture2D;
            socialIcons[1] = Resources.Load("Textures/GUI/twicon") as Texture2D;
            socialIcons[2] = Resources.Load("Textures/GUI/igicon") as Texture2D;

            //urls
            socialLinks = new string[3];
            socialLinks[0] = "https://facebook.com/samplegamestudio";
            socialLinks[1] = "https://twitter.com/samplegamestudio";
            socialLinks[2] = "https://www.instagram.com/samplegamestudio";

            //animation array
            animationRects = new LTRect[] { backgroundRect, titleRect, rewardsTextRect, unlockButton, unlockBlock, itemTitleRect, itemRect,
            blockQuantityRect, itemTitleRect_B, blockQuantityRect_B, socialRects[0], socialRects[1], socialRects[2], socialTextRect};
        }


        // Called once before subscribing so the quantity text and colours exist before the first
        // draw.
        UpdateData();
        // Stays attached until Cleanup runs.
        ResourceManager.BlockLevelManager.BlockChange += UpdateData;
    }

    public override void Cleanup()
    {
        ResourceManager.BlockLevelManager.BlockChange -= UpdateData;
    }

    //Respond to block level change or new block found
    public void UpdateData()
    {
        // Inventory count of the cost block, indexed by its enum value.
        int amt = GameData.activeBlockInventory[(int)iCost.currencyBlock];
        isUnlockable = amt >= iCost.cost;

        // With cost 1000, holding 400 shows "400/1000", while holding 1200 shows just "1000".
        itemQuantity = isUnlockable ? iCost.cost.ToString() : amt.ToString() + "/" + iCost.cost.ToString();

        itemQuantityStyle.fontSize = GUIUtil.FontSizeCalc(itemQuantityStyle, itemQuantity, new Vector2(blockQuantityRect.width * 0.85f, blockQuantityRect.height));
        // The shadow copies the size so both labels line up.
        itemQuantityStyle_B.fontSize = itemQuantityStyle.fontSize;
        itemQuantityStyle.normal.textColor = isUnlockable ? Color.white : ResourceManager.darkred;
    }

    public override void DrawView()
    {

        // Taps outside close the popup only when the background alpha is above 0.7, so taps during
        // the fade-in are ignored.
        if (ButtonOutsideRects() && backgroundRect.alpha > 0.7f)
        {
            popUpComplete = true;
        }

        GUI.DrawTexture(backgroundRect.rect, ResourceManager.black95Pixel);
        GUI.Box(backgroundRect.rect, GUIContent.none, ResourceManager.whiteBorder80);

        //social gating..
        if (contentGated) {
            GUI.Label(titleRect.rect, title, titleStyle);
            GUI.Label(socialTextRect.rect, socialText, socialTextStyle);

            for (int icn = 0; icn < 3; icn++) {

                GUI.DrawTexture(socialRects[icn].rect, socialIcons[icn]);

                // An invisible button over each icon opens the link with the same index.
                if (GUI.Button(socialRects[icn].rect, GUIContent.none, GUIStyle.none)) {
                    Application.OpenURL(socialLinks[icn]);
                }

            }
            return;
        }

        GUI.Label(titleRect.rect, title, titleStyle);

        GUI.DrawTexture(unlockButton.rect, buttonTex);
        GUI.DrawTexture(unlockBlock.rect, blockTex);
        // The shadow is drawn first so the coloured label lands on top.
        GUI.Label(blockQuantityRect_B.rect, itemQuantity, itemQuantityStyle_B);
        GUI.Label(blockQuantityRect.rect, itemQuantity, itemQuantityStyle);

        //ability reward 
        if (biomeReward != null)
        {

            GUI.Label(rewardsTextRect.rect, rewardText, rewardStyle);
            GUI.DrawTexture(itemRect.rect, itemTex);
            GUI.Label(itemTitleRect.rect, itemName, itemTitleStyle);
        }

        //desert notification
        if (biome == Struts.Biomes.Desert && ResourceManager.breadcrumbGUI.IsSpecialCrumbEnabled(BreadcrumbGUI.SpecialCrumbs.BiomeUnlock))
        {
            if (rBreadcrumbContainer == null) {
                rBreadcrumbContainer = new LTRect(BreadcrumbGUI.IndicatorRectFromBounds(unlockButton.rect));
                BreadcrumbGUI.StartTween(rBreadcrumbContainer, 0.5f);
            }
            if (backgroundRect.alpha == 1) {
                GUI.DrawTexture(rBreadcrumbContainer.rect, BreadcrumbGUI.breadCrumbTexture);
            }

        }

        // An invisible button covers the drawn button texture.
        if (GUI.Button(unlockButton.rect, GUIContent.none, GUIStyle.none))
        {
            // Spending is attempted only when UpdateData last saw enough blocks, and the result of
            // AttemptToSpendCurrency also gates the unlock.
            if (isUnlockable && GameData.AttemptToSpendCurrency(iCost, Struts.ItemType.BiomeUnlock))
            {
                GameData.biomesUnlocked[(int)biome] = true;
                if (biomeReward != null && !biomeReward.IsUnlocked()) { biomeReward.UnlockAbility();  }
                //New biome - check beginner tutorial
                if (biome == Struts.Biomes.Desert) {
                    GameData.DisableTutorial(Struts.TutorialType.Biome);
                    ResourceManager.breadcrumbGUI.ClearSpecialCrumb(BreadcrumbGUI.SpecialCrumbs.BiomeUnlock);
                    ResourceManager.TutorialController.ReleaseTutorialLock();
                    AppEventsLogger.LogTutorial(Struts.TutorialType.Biome, true);
                }
                //happiness audio
                ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.BiomeUnlock, 0f);
                Achievements.EventBiomeUnlock(biome);
                AppEventsLogger.LogBiomeUnlock(biome, GameData.picksPStext, PickaxeController.GetBestPickaxe(), PrestigeController.GetRunicTotalOfInventory());
                //change biome
                GameData.setActiveBiomeWithEffect(biome, 0.5f);
                popUpComplete = true;
            }
            else
            {
                // This also runs when the spend call fails despite isUnlockable.
                errorCount++;
                if (errorCount >= 5) {
                    errorCount = 0;
                    ResourceManager.PopupViewController.ShowPopup(new FlybyPopup(iCost.currencyBlock, 2.5f), true);
                }
                //disappointment audio
                ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.InsufficientFunds, 0f);
                if (!isShaking){
                    buttonShake();
                }
            }
        }
    }

    //Make UI element shake
    void buttonShake()
    {
        // Each rect moves left by 5% of its width in 0.05 s, then right to +5% over 0.1 s from
        // 0.05 s, then back to origin at 0.15 s; the total of 0.2 s matches the wait passed to
        // shakeComplete.
        isShaking = true;
        float originX;

        foreach (LTRect ltr in shakeableRects) {
            // The origin is read before any tween starts, so every step is relative to the resting
            // x.
            originX = ltr.rect.x;
            LeanTween.move(ltr, new Vector2(originX - (ltr.rect.width * 0.05f), ltr.rect.y), 0.05f);
            LeanTween.move(ltr, new Vector2(originX + (ltr.rect.width * 0.05f), ltr.rect.y), 0.1f).setDelay(0.05f);
            LeanTween.move(ltr, new Vector2(originX, ltr.rect.y), 0.05f).setDelay(0.15f);
        }

        // Started through the gameLogic proxy rather than on this object.
        ResourceManager.gameLogic.StartCoroutineProxy(shakeComplete(0.2f));
    }

    IEnumerator shakeComplete(float timeToWait)
    {
        yield return new WaitForSeconds(timeToWait);
        // Re-enables shaking once the three tween steps have had time to finish.
        isShaking = false;
    }

} //end

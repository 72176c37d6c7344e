/*
 * Builds a scrollable grid of round gear buttons grouped into headed sections, with a progress
 * line at the bottom. The constructor works out the layout from the screen aspect and list width
 * and loads textures. It then calls initGearData, which makes one GearItem per entry for every
 * GearGroup and ends with updateSkipCalc and updateViewCalc. updateData refreshes each item from
 * GameData and then rebuilds, in order, the skipped groups, the progress text and the scroll
 * height. DrawWindow walks the groups in enum order through the shared GearGroupList and
 * skippedGroups, centres short rows, draws only buttons in view and opens a GearInfoPopup on tap.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.ComponentModel;

public class GearInventoryScrollView : GUITouchScrollView {

    /// <summary>
    /// Every layout rect here is relative to the scroll content, and every size scales from
    /// listSize.x. For example, a wide screen with listSize.x = 1000 gives buttonSize 160, and five
    /// buttons use 800. That leaves 200 / 6 ≈ 33.3 for each gap, and the row height is (int)(160 *
    /// 1.285) = 205.
    /// </summary>
    public GearInventoryScrollView(Rect wRect, int rowHeight) : base(wRect, rowHeight) { 
        float borderOffset = rowHeight * 0.04f;

        // The aspect ratio is height over width, so a 2340x1080 screen gives about 2.17. It is
        // therefore narrow and gets 4 larger buttons per row instead of 5.
        isNarrowSize = ((float)Screen.height / (float)Screen.width) > 1.8f ? true : false;
        maxItemsPerRow = isNarrowSize ? 4 : 5;

        // The frame is inset by borderOffset (4% of rowHeight) at the top and bottom. listSize.y
        // takes its height, and updateViewCalc later subtracts that height to get scrollMax.
        rScrollFrame = new Rect(windowRect.x + listMargin.x, windowRect.y + borderOffset,
            listSize.x, windowRect.height - (borderOffset*2));
        listSize.y = rScrollFrame.height;

        if (isNarrowSize) {
            buttonSize = listSize.x * 0.22f;
        } else {
            buttonSize = listSize.x * 0.16f;
        }
        rowSize.y = (int)(buttonSize * 1.285f);

        rHeaderContainer = new Rect(0, 0, listSize.x, buttonSize/4);

        // A full row has maxItemsPerRow + 1 equal gaps: one before each button and one after the
        // last. For example, narrow with listSize.x = 1000 gives buttons of 220 and 4 * 220 = 880,
        // so each gap is 120 / 5 = 24.
        rCircX_padding = (listSize.x - (maxItemsPerRow * buttonSize)) / (maxItemsPerRow + 1);
        rCircContainer = new Rect(rCircX_padding, listSize.x * 0.04f, buttonSize, buttonSize);

        // The image offset is 0.19 and its size is 0.62, which sums to 0.19 + 0.62 + 0.19 = 1, so
        // it sits centred in the circle. The lock icon likewise uses 0.3 + 0.4 + 0.3.
        rCircImg_padding = (buttonSize * 0.19f);
        rCircImgContainer = new Rect(rCircContainer.x + rCircImg_padding,
            rCircContainer.y + rCircImg_padding, (buttonSize * 0.62f), (buttonSize * 0.62f));

        rCircLock_padding = (buttonSize * 0.3f);
        rCircLockContainer = new Rect(rCircContainer.x + rCircLock_padding,
            rCircContainer.y + rCircLock_padding, (buttonSize * 0.4f), (buttonSize * 0.4f));

        // Entry k holds the starting x that centres a short row of k + 1 buttons with k gaps. A
        // full row uses rCircX_padding instead, so only maxItemsPerRow - 1 entries exist. For
        // example, width 1000, button 160, gap 33.3 and a row of two give (1000 - 320 - 33.3) / 2
        // ≈ 323.3.
        rCircX_centerPadding = new float[maxItemsPerRow-1];
        for (int k = 0; k < rCircX_centerPadding.Length; k++) {
            rCircX_centerPadding[k] = (listSize.x - (buttonSize * (k + 1)) - (rCircX_padding * k)) / 2;
        }


        lightOverlay = new Color(0f, 0f, 0f, 0.65f);
        darkOverlay = new Color(0f, 0f, 0f, 0.95f);
        whiteOverlay = new Color(1f, 1f, 1f, 0.8f);

        GroupTitleStyle = new GUIStyle(GUIUtil.baseTextStyle);
        GroupTitleStyle.alignment = TextAnchor.MiddleCenter;
        // The font size is fitted once to the header box using a long sample string, so every
        // group title shares one size.
        GroupTitleStyle.fontSize = GUIUtil.FontSizeCalc(GroupTitleStyle, "Equipment Long String Test",
            new Vector2(rHeaderContainer.width, rHeaderContainer.height));

        btn_texture = Resources.Load("Textures/GUI/c_btn") as Texture2D;
        lockTex = Resources.Load("Textures/GUI/lock") as Texture2D;
        qMarkTex = Resources.Load("Textures/GUI/qMark") as Texture2D;

        // Titles are filled by casting 0..groupOptions-1 to GearGroup, which relies on the enum
        // values running from 0 with no gaps.
        groupOptions = Enum.GetValues(typeof(GearGroup)).Length;
        groupHeaderTitles = new string[groupOptions];
        for (int i = 0; i < groupOptions; i++) {
            groupHeaderTitles[i] = Struts.GetEnumDescription((GearGroup)i);
        }

        initGearData();
    }


    /// <summary>
    /// The declaration order is both the draw order and the index used everywhere. initGearData
    /// maps biome index i to BiomePlain + i, so the nine biome entries must line up with the order
    /// of Struts.Biomes.
    /// </summary>
    public enum GearGroup {
        Armor, Weapons,
        [Description("Plain Biome")] BiomePlain,
        [Description("Desert Biome")] BiomeDesert,
        [Description("Tundra Biome")] BiomeTundra,
        [Description("Cave Biome")] BiomeCave,
        [Description("Nether Biome")] BiomeNether,
        [Description("Mesa Biome")] BiomeMesa,
        [Description("Jungle Biome")] BiomeJungle,
        [Description("Ocean Biome")] BiomeOcean,
        [Description("Moon Biome")] BiomeMoon,
        [Description("Chest Treasures")] Treasures,
        [Description("Harvest Season")] SeasonHarvest,
        [Description("Winter Season")] SeasonWinter,
        Companions, [Description("Special Items")] Special
    };
    /// <summary>
    /// Each GearItem is one cell in the grid: an item type plus an index into that type's GameData
    /// array, with cached textures. skipped removes the cell from the layout and totals. hidden
    /// draws it darkened with a question mark. A locked cell that is not hidden gets the lock
    /// overlay.
    /// </summary>
    public class GearItem {
        public Struts.ItemType iType;
        public int itemIndex;
        public bool unlocked, hidden, skipped, firstLoad;
        public int level;
        public Texture2D Img, GlowImg;
        public Color GlowColor;

        /// <summary>
        /// firstLoad starts true so the first UpdateItem call loads the image and sets the initial
        /// flags.
        /// </summary>
        public GearItem(Struts.ItemType type, int index) {
            iType = type;
            itemIndex = index;
            firstLoad = true;
            UpdateItem();
        }

        /// <summary>
        /// Refreshes the cell from GameData. Equipment and Special reload their textures only when
        /// the level changes, because their image depends on the level. The other types load their
        /// image once, on the first call, and re-read unlocked and level on every call.
        /// </summary>
        public void UpdateItem() {
            switch (iType) {
                case Struts.ItemType.Equipment:
                    int curLevel = GameData.ppsEquipmentLevels[itemIndex];
                    // An equipment level of 0 means locked. Any other level fetches the textures
                    // and glow tint for that level.
                    if (firstLoad || level != curLevel) {
                        firstLoad = hidden = false;
                        level = curLevel;
                        unlocked = (level == 0) ? false : true;
                        PPSGear.GetTextures((Struts.PPSEquipment)itemIndex, level,
                            out Img, out GlowImg, out GlowColor);
                    }
                    break;
                case Struts.ItemType.BiomeSpecific:
                    if (firstLoad) {
                        firstLoad = hidden = false;
                        Img = Resources.Load(PPSGear.biomeTexPath +
                            ((Struts.BiomeItem)itemIndex).ToString()) as Texture2D;
                    }
                    unlocked = GameData.biomeItems[itemIndex] > 0;
                    level = GameData.biomeItems[itemIndex];
                    // A locked AsteroidKey is shown as a question mark rather than a lock, and it
                    // stops being hidden once its count rises above 0.
                    if (itemIndex == (int)Struts.BiomeItem.AsteroidKey && !unlocked) {
                        hidden = true;
                    }
                    break;
                case Struts.ItemType.SeasonalItem:
                    if (firstLoad) {
                        firstLoad = hidden = false;
                        Img = Resources.Load(PPSGear.seasonTexPath +
                            ((Struts.SeasonalItem)itemIndex).ToString()) as Texture2D;
                    }
                    unlocked = GameData.seasonalItemLevels[itemIndex] > 0;
                    level = GameData.seasonalItemLevels[itemIndex];
                    break;
                case Struts.ItemType.SeasonalTreasure:
                    unlocked = GameData.seasonalTreasures[itemIndex];
                    // CorpseHead and HayHead are settled only on the first load. If CorpseHead is
                    // locked and HayHead is owned, CorpseHead is hidden. If both are locked,
                    // CorpseHead is skipped, so only HayHead shows. If CorpseHead is owned,
                    // HayHead is skipped. Later unlocks do not change these two flags on an
                    // existing item.
                    if (firstLoad) {
                        firstLoad = hidden = false;
                        Img = Resources.Load(PPSGear.seasonTexPath +
                            ((Struts.SeasonalTreasure)itemIndex).ToString()) as Texture2D;
                        if (itemIndex == (int)Struts.SeasonalTreasure.CorpseHead) {
                            if (!unlocked) { //hides locked treasures - the other side has not been unlocked
                                if (GameData.seasonalTreasures[(int)Struts.SeasonalTreasure.HayHead]) {
                                    hidden = true;
                                } else {
                                    skipped = true;
                                }
                            }
                        } else if (itemIndex == (int)Struts.SeasonalTreasure.HayHead) {
                            if (GameData.seasonalTreasures[(int)Struts.SeasonalTreasure.CorpseHead]) {
                                skipped = true;
                            }
                        }
                    }
                    break;
                case Struts.ItemType.Treasure:
                    if (firstLoad) {
                        firstLoad = hidden = false;
                        Img = Resources.Load(PPSGear.treasureTexPath +
                            ((Struts.ChestTreasure)itemIndex).ToString()) as Texture2D;
                    }
                    unlocked = GameData.chestTreasures[itemIndex];
                    break;
                case Struts.ItemType.Companion:
                    if (firstLoad) {
                        firstLoad = hidden = false;
                        Img = Resources.Load(PPSGear.companTexPath +
                            ((Struts.PPSCompanion)itemIndex).ToString()) as Texture2D;
                    }
                    unlocked = GameData.ppsCompanionLevels[itemIndex] > 0;
                    level = GameData.ppsCompanionLevels[itemIndex];
                    break;
                case Struts.ItemType.Special:
                    // curLevel is the variable declared in the Equipment case, since all cases
                    // share one switch scope. While locked, the Halloween boss costume is skipped
                    // and no image is fetched for it.
                    curLevel = SpecialItems.ItemLevel((Struts.SpecialItem)itemIndex);
                    if (firstLoad || level != curLevel) {
                        firstLoad = hidden = false;
                        level = curLevel;
                        unlocked = curLevel > 0;
                        skipped = (itemIndex == (int)Struts.SpecialItem.BossCostumeHalloween && !unlocked) 
                            ? true : false;
                        if (!skipped) {
                            Img = SpecialItems.GetImage((Struts.SpecialItem)itemIndex, curLevel);
                        }
                    }
                    break;
            }
        }
    }


    /// <summary>
    /// rList is the content rect passed to BeginScrollView; updateViewCalc rebuilds it whenever the
    /// counts change.
    /// </summary>
    private Rect rScrollFrame, rList, rCircContainer, rCircImgContainer, 
        rCircLockContainer, rHeaderContainer;
    private float rCircX_padding, rCircImg_padding, rCircLock_padding;
    /// <summary>
    /// This array is indexed by rowLength - 1, where rowLength is the number of buttons in a short
    /// final row.
    /// </summary>
    private float[] rCircX_centerPadding;

    private Color lightOverlay, darkOverlay, whiteOverlay;
    private GUIStyle GroupTitleStyle;
    private Texture2D btn_texture, lockTex, qMarkTex;

    private int maxItemsPerRow;
    private bool isNarrowSize;
    private float buttonSize;

    /// <summary>
    /// DrawWindow, updateData and updateProgressText look up every GearGroup value here, so
    /// initGearData must add a list for each one. The biome keys come from the length of
    /// GameData.biomesUnlocked.
    /// </summary>
    private Dictionary<GearGroup, List<GearItem>> GearGroupList;
    /// <summary>
    /// This list is rebuilt from scratch by updateSkipCalc and read by the draw, progress and view
    /// calculations.
    /// </summary>
    private List<GearGroup> skippedGroups;
    private string[] groupHeaderTitles;
    private int groupOptions;
    private int numOfItems;
    private string unlockProgressTxt;


    /// <summary>
    /// The four rects are working cursors copied from the layout templates. They move right along a
    /// row and down through every group, so each group starts where the previous one ended.
    /// </summary>
    public override void DrawWindow() {
        GUI.depth = 4;
        Rect rCirc = new Rect(rCircContainer);
        Rect rImg = new Rect(rCircImgContainer);
        Rect rLock = new Rect(rCircLockContainer);
        Rect rHeader = new Rect(rHeaderContainer);

        // A NaN scroll value would propagate into BeginScrollView, so it is reset to the top.
        if (float.IsNaN(scrollPosition.y)) {
            scrollPosition.y = 0;
        }
        scrollPosition = GUI.BeginScrollView(rScrollFrame, scrollPosition, rList,
            GUIStyle.none, GUIStyle.none);

        int col = 1, row = 1;
        for (int i = 0; i < groupOptions; i++) {
            GearGroup gg = (GearGroup)i;
            List<GearItem> curGearItemList = GearGroupList[gg];
            if (skippedGroups.Contains(gg) || curGearItemList.Count == 0) {
                continue;
            }


            int activeCt = 0;
            foreach (GearItem g in curGearItemList) {
                if (!g.skipped) {
                    activeCt += 1;
                }
            }
            // numOfRows counts full rows and rowLength is the size of the leftover row. With no
            // full row, that single row is centred from the start. For example, 3 active items
            // with 5 per row give 0 full rows, so the row starts at rCircX_centerPadding[2].
            int numOfRows = activeCt / maxItemsPerRow;
            int rowLength = activeCt % maxItemsPerRow;

            if (numOfRows < 1) {
                SetCenterRowPadding(ref rCirc, ref rImg, ref rLock, rowLength);
            } 

            // The title sits slightly above the cursor row, and then all three cursors drop by the
            // header height so the buttons start below it.
            rHeader.y = rCirc.y - (rowSize.y * 0.03f);
            GUI.Label(rHeader, groupHeaderTitles[i], GroupTitleStyle);
            rCirc.y += rHeader.height; rImg.y += rHeader.height; rLock.y += rHeader.height;
            
            for (int k = 0; k < curGearItemList.Count; k++) {
                if (curGearItemList[k].skipped) {
                    continue;
                }
                // Only cells that overlap the visible band between scrollPosition.y and the frame
                // height are drawn or clickable. Off-screen cells still advance the cursors below,
                // so positions stay the same while scrolling.
                if (rCirc.yMax >= scrollPosition.y &&
                    rCirc.yMin <= scrollPosition.y + rScrollFrame.height) {

                    // The tinted glow is drawn first so the button and item image sit on top of
                    // it, and GUI.color is restored afterwards.
                    if (curGearItemList[k].GlowImg != null) {
                        Color tmpColor = GUI.color;
                        GUI.color = curGearItemList[k].GlowColor;
                        GUI.DrawTexture(rImg, curGearItemList[k].GlowImg);
                        GUI.color = tmpColor;
                    }
                    GUI.DrawTexture(rCirc, btn_texture);
                    GUI.DrawTexture(rImg, curGearItemList[k].Img);

                    //Covering Overlays
                    if (curGearItemList[k].hidden) {
                        Color origColor = GUI.color;
                        GUI.color = lightOverlay;
                        GUI.DrawTexture(rCirc, btn_texture);
                        GUI.color = darkOverlay;
                        GUI.DrawTexture(rImg, curGearItemList[k].Img);
                        GUI.color = whiteOverlay;
                        GUI.DrawTexture(rLock, qMarkTex);
                        GUI.color = origColor;
                    } else if (!curGearItemList[k].unlocked) {
                        Color origColor = GUI.color;
                        GUI.color = lightOverlay;
                        GUI.DrawTexture(rCirc, btn_texture);
                        GUI.DrawTexture(rImg, curGearItemList[k].Img);
                        GUI.color = whiteOverlay;
                        GUI.DrawTexture(rLock, lockTex);
                        GUI.color = origColor;
                    }

                    // An invisible button over the circle takes the tap. It only opens the popup
                    // when the main GUI accepts input at this depth.
                    if (GUI.Button(rCirc, GUIContent.none, GUIStyle.none) &&
                        mainGUI.IsGUIinteractable(GUI.depth)) {
                        GearInfoPopup dp = new GearInfoPopup(curGearItemList[k]);
                        ResourceManager.PopupViewController.ShowPopup(dp, false);
                    }
                }

                // After each drawn cell, the cursor moves one button plus one gap to the right.
                // When a row fills, it wraps and checks whether the next row is the short last
                // one. For example, 7 items with 5 per row give numOfRows 1 and rowLength 2. After
                // the fifth item, row becomes 2, so the row is centred with
                // rCircX_centerPadding[1].
                col++;
                rCirc.x = rCirc.xMax + rCircX_padding;
                rImg.x = rCirc.x + rCircImg_padding;
                rLock.x = rCirc.x + rCircLock_padding;

                if (col > maxItemsPerRow) {
                    col = 1;
                    row++;
                    FreshRowPosition(ref rCirc, ref rImg, ref rLock);
                    if (row > numOfRows && rowLength > 0) {
                        SetCenterRowPadding(ref rCirc, ref rImg, ref rLock, rowLength);
                    }
                }
            } 
            // A group that ended partway through a row still needs a line break before the next
            // header. One that ended exactly on a full row already wrapped inside the loop.
            if (col != 1) {
                col = 1;
                FreshRowPosition(ref rCirc, ref rImg, ref rLock);
            }
            row = 1;
        }
        // The progress line goes below the last group, in the space that updateViewCalc reserves
        // as the static header height.
        rHeader.y = rCirc.y;
        GUI.Label(rHeader, unlockProgressTxt, GroupTitleStyle);
        GUI.EndScrollView();

        // The scroll thumb and the saved-scroll restore run after EndScrollView, outside the
        // scrolled area.
        if (scrollThumbEnabled) { 
            DrawScrollThumb();
        }
        if (savedScroll) {
            RestoreSavedScrollPosition();
        }
    }

    /// <summary>
    /// Moves the cursors to the start of the next row, using the normal left gap and one row height
    /// down.
    /// </summary>
    private void FreshRowPosition(ref Rect circle, ref Rect img, ref Rect lockimg) {
        circle.x = rCircX_padding;
        img.x = circle.x + rCircImg_padding;
        lockimg.x = circle.x + rCircLock_padding;
        circle.y += rowSize.y; img.y += rowSize.y; lockimg.y += rowSize.y;
    }

    /// <summary>
    /// Moves the cursors to the centred start x for a short row without changing y.
    /// </summary>
    private void SetCenterRowPadding(ref Rect circle, ref Rect img, ref Rect lockimg, int rowLength) {
        circle.x = rCircX_centerPadding[rowLength - 1];
        img.x = circle.x + rCircImg_padding;
        lockimg.x = circle.x + rCircLock_padding;
    }


    /// <summary>
    /// Builds one list for every GearGroup. The order of the Add calls does not matter, because
    /// drawing follows enum order through the dictionary keys.
    /// </summary>
    private void initGearData() {
        GearGroupList = new Dictionary<GearGroup, List<GearItem>>();
        List<GearItem> tmpGearList = new List<GearItem>();
        List<GearItem> tmpGearList2 = new List<GearItem>();

        for (int i = 0; i < GameData.ppsEquipmentLevels.Length; i++) {
            // Equipment indices below Struts.PPSArmorWeaponSplit go to Armor and the rest go to
            // Weapons.
            if (i < Struts.PPSArmorWeaponSplit) {
                tmpGearList.Add(new GearItem(Struts.ItemType.Equipment, i));
            } else {
                tmpGearList2.Add(new GearItem(Struts.ItemType.Equipment, i));
            }
        }
        GearGroupList.Add(GearGroup.Armor, tmpGearList);
        GearGroupList.Add(GearGroup.Weapons, tmpGearList2);

        // Each biome index i fills the group at BiomePlain + i with that biome's items.
        // Dictionary.Add throws if two biomes map to the same key.
        for (int i = 0; i < GameData.biomesUnlocked.Length; i++) {
            tmpGearList = new List<GearItem>();
            List<int> biomeItems = new List<int>(PPSBiomeItems.GetIntIndexesForBiome((Struts.Biomes)i));
            foreach (int t in biomeItems) {
                tmpGearList.Add(new GearItem(Struts.ItemType.BiomeSpecific, t));
            }
            int gearGroupInt = ((int)GearGroup.BiomePlain) + i;
            GearGroupList.Add((GearGroup)gearGroupInt, tmpGearList);
        }

        tmpGearList = new List<GearItem>();
        for (int i = 0; i < GameData.chestTreasures.Length; i++) {
            tmpGearList.Add(new GearItem(Struts.ItemType.Treasure, i));
        }
        GearGroupList.Add(GearGroup.Treasures, tmpGearList);

        tmpGearList = new List<GearItem>();
        // Each seasonal group lists its items first and then its treasures, so treasures appear
        // after items in the grid.
        foreach (Struts.SeasonalItem k in Struts.SeasonHarvest_Items) {
            tmpGearList.Add(new GearItem(Struts.ItemType.SeasonalItem, (int)k));
        }
        foreach (Struts.SeasonalTreasure j in Struts.SeasonHarvest_Treasures) {
            tmpGearList.Add(new GearItem(Struts.ItemType.SeasonalTreasure, (int)j));
        }
        GearGroupList.Add(GearGroup.SeasonHarvest, tmpGearList);
        tmpGearList = new List<GearItem>();
        foreach (Struts.SeasonalItem k in Struts.SeasonWinter_Items) {
            tmpGearList.Add(new GearItem(Struts.ItemType.SeasonalItem, (int)k));
        }
        foreach (Struts.SeasonalTreasure j in Struts.SeasonWinter_Treasures) {
            tmpGearList.Add(new GearItem(Struts.ItemType.SeasonalTreasure, (int)j));
        }
        GearGroupList.Add(GearGroup.SeasonWinter, tmpGearList);

        tmpGearList = new List<GearItem>();
        for (int i = 0; i < GameData.ppsCompanionLevels.Length; i++) {
            tmpGearList.Add(new GearItem(Struts.ItemType.Companion, i));
        }
        GearGroupList.Add(GearGroup.Companions, tmpGearList);

        tmpGearList = new List<GearItem>();
        foreach (int i in Enum.GetValues(typeof(Struts.SpecialItem))) {
            tmpGearList.Add(new GearItem(Struts.ItemType.Special, i));
        }
        GearGroupList.Add(GearGroup.Special, tmpGearList);


        // updateSkipCalc reads the seasonal lists built above, and updateViewCalc reads
        // skippedGroups, so these two calls must come last and in this order.
        updateSkipCalc();
        updateViewCalc();
    }


    /// <summary>
    /// Items are refreshed first because updateSkipCalc reads their unlocked flags. The progress
    /// text and scroll size then use the new skippedGroups.
    /// </summary>
    public override void updateData() {
        for (int i = 0; i < groupOptions; i++) {
            List<GearItem> curGearItemList = GearGroupList[(GearGroup)i];
            foreach (GearItem g in curGearItemList) {
                g.UpdateItem();
            }
        }
        updateSkipCalc();
        updateProgressText();
        updateViewCalc();
    }

    /// <summary>
    /// Builds the "owned / total" text over the groups that are not skipped. Equipment adds its
    /// level to the owned count, and its total comes from its tier and tail. Biome items count
    /// their level, out of 1 for single-purchase items or PrestigeController.Level + 1 for the
    /// rest. Special items count level against their maximum unless skipped. Every other item
    /// counts 1 toward the total, unless it is skipped and still locked.
    /// </summary>
    private void updateProgressText() {
        int unlockCt = 0;
        int subUnlockCt = 0;
        for (int i = 0; i < groupOptions; i++) {
            GearGroup gg = (GearGroup)i;
            List<GearItem> curGearItemList = GearGroupList[gg];
            if (skippedGroups.Contains(gg) || curGearItemList.Count == 0) {
                continue;
            }

            foreach (GearItem g in curGearItemList) {
                if (g.iType == Struts.ItemType.Equipment) {
                    int tier, tail;
                    PPSGear.GetTierAndTailForLevel((Struts.PPSEquipment)g.itemIndex,
                        GameData.ppsEquipmentLevels[g.itemIndex], out tier, out tail);

                    unlockCt += GameData.ppsEquipmentLevels[g.itemIndex];
                    // The total for an equipment item is maxPPSTierLevel for every tier up to and
                    // including the current one. The checks below then adjust it by one in two
                    // tail cases.
                    subUnlockCt += (PPSGear.maxPPSTierLevel * (tier + 1));
                    if (tail == PPSGear.maxPPSTierLevel) {
                        subUnlockCt++; //Accounts for the final tail item
                    }
                    if (tail == (PPSGear.maxPPSTierLevel-1) && tier == 24) { //Very last item in list
                        subUnlockCt--; //Accounts for final item (does not have a tail equip)
                    }
                } else if (g.iType == Struts.ItemType.BiomeSpecific) {
                    unlockCt += GameData.biomeItems[g.itemIndex];
                    subUnlockCt += (PPSBiomeItems.IsSinglePurchase((Struts.BiomeItem)g.itemIndex)) ? 1 : 
                        PrestigeController.Level + 1;
                } else if (g.iType == Struts.ItemType.Special) {
                    if (!g.skipped) {
                        unlockCt += SpecialItems.ItemLevel((Struts.SpecialItem)g.itemIndex);
                        subUnlockCt += SpecialItems.MaxItemLevel((Struts.SpecialItem)g.itemIndex);
                    }
                } else {
                    if (g.unlocked) {
                        unlockCt++; subUnlockCt++;
                    } else if (!g.skipped) {
                        subUnlockCt++;
                    }
                }
            }
        }
        unlockProgressTxt = unlockCt.ToString() + " / " + subUnlockCt.ToString() + " unlocked";
    }

    private void updateSkipCalc() {
        // Each biome group is skipped while its biome is locked. The remaining groups are skipped
        // when nothing in them is owned. The seasonal groups stay visible during their active
        // season even if nothing is owned yet.
        skippedGroups = new List<GearGroup>();
        if (!GameData.biomesUnlocked[(int)Struts.Biomes.Desert]) { //Note: Grass View is never skipped
            skippedGroups.Add(GearGroup.BiomeDesert);
        }
        if (!GameData.biomesUnlocked[(int)Struts.Biomes.Snow]) {
            skippedGroups.Add(GearGroup.BiomeTundra);
        }
        if (!GameData.biomesUnlocked[(int)Struts.Biomes.Cave]) {
            skippedGroups.Add(GearGroup.BiomeCave);
        }
        if (!GameData.biomesUnlocked[(int)Struts.Biomes.Mesa]) {
            skippedGroups.Add(GearGroup.BiomeMesa);
        }
        if (!GameData.biomesUnlocked[(int)Struts.Biomes.Nether]) {
            skippedGroups.Add(GearGroup.BiomeNether);
        }
        if (!GameData.biomesUnlocked[(int)Struts.Biomes.Moon]) {
            skippedGroups.Add(GearGroup.BiomeMoon);
        }
        if (!GameData.biomesUnlocked[(int)Struts.Biomes.Jungle]) {
            skippedGroups.Add(GearGroup.BiomeJungle);
        }
        if (!GameData.biomesUnlocked[(int)Struts.Biomes.Ocean]) {
            skippedGroups.Add(GearGroup.BiomeOcean);
        }

        bool anyTreasure = false;
        for (int i = 0; i < GameData.chestTreasures.Length; i++) {
            if (GameData.chestTreasures[i]) {
                anyTreasure = true;
            }
        }
        if (!anyTreasure) {
            skippedGroups.Add(GearGroup.Treasures);
        }

        bool anySeasonItem = false;
        foreach (GearItem g in GearGroupList[GearGroup.SeasonHarvest]) {
            if (g.unlocked) {
                anySeasonItem = true;
            }
        }
        // This reads the GearItem flags rather than GameData directly, so it depends on UpdateItem
        // having run first.
        if (!anySeasonItem && GameData.ACTIVE_SEASON != Struts.SpecialEvent.Harvest) {
            skippedGroups.Add(GearGroup.SeasonHarvest);
        }
        anySeasonItem = false;
        foreach (GearItem g in GearGroupList[GearGroup.SeasonWinter]) {
            if (g.unlocked) {
                anySeasonItem = true;
            }
        }
        if (!anySeasonItem && GameData.ACTIVE_SEASON != Struts.SpecialEvent.Winter) {
            skippedGroups.Add(GearGroup.SeasonWinter);
        }

        bool anyCompanion = false;
        for (int i = 0; i < GameData.ppsCompanionLevels.Length; i++) {
            if (GameData.ppsCompanionLevels[i] > 0) {
                anyCompanion = true;
            }
        }
        if (!anyCompanion) {
            skippedGroups.Add(GearGroup.Companions);
        }

        bool anySpecialItem = false;
        foreach (int i in Enum.GetValues(typeof(Struts.SpecialItem))) {
            if (SpecialItems.ItemLevel((Struts.SpecialItem)i) > 0) {
                anySpecialItem = true;
            }
        }
        if (!anySpecialItem) {
            skippedGroups.Add(GearGroup.Special);
        }
    }

    /// <summary>
    /// Computes the scroll content height. Each non-skipped group takes the ceiling of activeCt /
    /// maxItemsPerRow rows plus one header, and a further 2.5 header heights go to the progress
    /// line. For example, 7 active items with 5 per row give 1 + 1 = 2 rows.
    /// </summary>
    private void updateViewCalc() {
        numRows = 0;
        int activeGroupCt = 0;
        for (int i = 0; i < groupOptions; i++) {
            if (!skippedGroups.Contains((GearGroup)i)) {
                List<GearItem> curGearItemList = GearGroupList[(GearGroup)i];

                int activeCt = 0;
                foreach (GearItem g in curGearItemList) {
                    if (!g.skipped) {
                        activeCt += 1;
                    }
                }
                int lastRow = activeCt / maxItemsPerRow;
                int rowLength = activeCt % maxItemsPerRow;
                if (rowLength > 0) {
                    lastRow += 1;
                }
                numRows += lastRow;
                activeGroupCt += 1; //counts the number of active groups
            }
        }

        float sMax = numRows * rowSize.y;
        sMax += rHeaderContainer.height * activeGroupCt; //header height
        sMax += rHeaderContainer.height * 2.5f; //static header height
        // scrollMax is the content height minus the visible height, so it is negative when
        // everything fits.
        scrollMax = sMax - listSize.y;
        // The extra 10% of a row adds a small margin below the progress line.
        rList = new Rect(0, 0, rowSize.x, sMax + (rowSize.y * 0.1f));
        // The scroll thumb is shown only when the content is taller than the visible list.
        scrollThumbEnabled = (rList.height > listSize.y) ? true : false;
    }
}

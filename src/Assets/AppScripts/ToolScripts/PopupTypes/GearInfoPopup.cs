/*
 * Builds a detail card for one gear inventory entry: a picture on the left, a name, a rate line,
 * and a level caption under the picture for leveled items. The constructor first turns the item
 * type and index into label, ppsLabel and imgLabl, choosing a layout along the way. It then
 * computes base rects and styles, lets the chosen layout reshape them, and hands every rect to the
 * base animations. Each frame, DrawView reads gearInfo's hidden, unlocked and glow data to draw
 * the picture as a dark silhouette with a question mark, as locked, or in full. A tap anywhere on
 * screen closes the card.
 */
using UnityEngine;
using System.Collections.Generic;

public class GearInfoPopup : PopupView
{
    enum layoutConfig
    {
        ImgTitleSubtitle,
        ImgWsubTitleSubtitle,
        ImgTitleBigSubtitle
    }
    layoutConfig activeLayout;
    GearInventoryScrollView.GearItem gearInfo;

    LTRect backgroundRect, centerLock, imgRect, underImgRect, titleRect, underTitleRect;

    Texture2D lockTex;
    Texture2D qMarkTex;

    Color darkOverlay;
    Color whiteOverlay;

    string label = string.Empty;
    string imgLabl = string.Empty;
    string ppsLabel = string.Empty;
    GUIStyle titleStyle;
    GUIStyle ppsStyle;
    GUIStyle underImgStyle;

    Rect screenRect;

    public GearInfoPopup(GearInventoryScrollView.GearItem item)
    {
        gearInfo = item;

        switch (gearInfo.iType)
        {
            case Struts.ItemType.Equipment:
                label = PPSGear.GetName((Struts.PPSEquipment)gearInfo.itemIndex);
                int level = GameData.ppsEquipmentLevels[gearInfo.itemIndex];
                // Levels below 1 count as 1, so a zero level still shows the level-1 rate. Only
                // levels of 2 or more switch to the layout with a "Level N" caption.
                level = (level < 1) ? 1 : level;
                if (level > 1)
                {
                    activeLayout = layoutConfig.ImgWsubTitleSubtitle;
                    imgLabl = "Level " + level.ToString();
                }
                ppsLabel = PPSGear.GetPPSrateForItem((Struts.PPSEquipment)gearInfo.itemIndex, level).ToString() + " PPS";
                break;
            case Struts.ItemType.BiomeSpecific:
                label = Struts.GetEnumDescription((Struts.BiomeItem)gearInfo.itemIndex);
                int blevel = GameData.biomeItems[gearInfo.itemIndex];
                blevel = (blevel < 1) ? 1 : blevel;
                if (blevel > 1)
                {
                    activeLayout = layoutConfig.ImgWsubTitleSubtitle;
                    imgLabl = "Level " + blevel.ToString();
                }

                // This check runs after the level check and overrides its layout. A leveled item
                // here therefore gets the big-subtitle layout, and its level caption is never
                // drawn.
                if (gearInfo.itemIndex == (int)Struts.BiomeItem.CarrotOnStick)
                {
                    activeLayout = layoutConfig.ImgTitleBigSubtitle;
                    ppsLabel = "Collect picks while PickCrafter\nis in the background";
                }
                else if (gearInfo.itemIndex == (int)Struts.BiomeItem.AsteroidKey)
                {
                    ppsLabel = "???";
                }
                else
                {
                    ppsLabel = PPSBiomeItems.GetPPSrateForItem((Struts.BiomeItem)gearInfo.itemIndex, blevel).ToString() + " PPS";
                }
                break;
            case Struts.ItemType.Treasure:
                label = Struts.GetEnumDescription((Struts.ChestTreasure)gearInfo.itemIndex);
                if (gearInfo.unlocked)
                    ppsLabel = "+" + (Struts.getTreasureStrength((Struts.ChestTreasure)gearInfo.itemIndex) * 100).ToString() + "% PPS";
                break;
            case Struts.ItemType.SeasonalItem:
                label = Struts.GetEnumDescription((Struts.SeasonalItem)gearInfo.itemIndex);
                int slevel = GameData.seasonalItemLevels[gearInfo.itemIndex];
                // Unlike equipment, seasonal and companion levels are not clamped. Level 0 leaves
                // the rate line empty, and level 3 gives "Name x3" with three times the strength.
                if (slevel > 1)
                {
                    label = label + " x" + slevel.ToString();
                }

                if (slevel > 0)
                    ppsLabel = (Struts.getSeasonalItemStrength((Struts.SeasonalItem)gearInfo.itemIndex) * slevel).ToString() + " PPS";
                break;
            case Struts.ItemType.SeasonalTreasure:
                label = Struts.GetEnumDescription((Struts.SeasonalTreasure)gearInfo.itemIndex);
                if (gearInfo.unlocked)
                    ppsLabel = "+" + (Struts.getSeasonalTreasureStrength((Struts.SeasonalTreasure)gearInfo.itemIndex) * 100).ToString() + "% PPS";
                break;
            case Struts.ItemType.Companion:
                label = Struts.GetEnumDescription((Struts.PPSCompanion)gearInfo.itemIndex);
                int ccLevel = GameData.ppsCompanionLevels[gearInfo.itemIndex];
                if (ccLevel > 1)
                {
                    label = label + " x" + ccLevel.ToString();
                }
                if (ccLevel > 0)
                    ppsLabel = (Struts.getPPSCompanionStrength((Struts.PPSCompanion)gearInfo.itemIndex) * ccLevel).ToString() + " PPS";
                break;
            case Struts.ItemType.Special: //SpecialItems
                Struts.SpecialItem spItem = (Struts.SpecialItem)gearInfo.itemIndex;
                int spLvl = SpecialItems.ItemLevel(spItem);
                label = SpecialItems.GetName(spItem, spLvl);
                ppsLabel = SpecialItems.GetSubLabel(spItem, spLvl, true);
                break;
            default:
                label = "???";
                break;
        }

        List<LTRect> collectedRects = new List<LTRect>();

        // The card is 14% of screen height tall and the picture 80% of that. On a 600×1000 screen
        // the card sits at (60,550) at 480×140, and the picture is 112 square at (76,564).
        float mRectWidth = Screen.height * 0.14f;
        float inRectWidth = mRectWidth * 0.8f;

        screenRect = new Rect(0, 0, Screen.width, Screen.height);
        backgroundRect = new LTRect(Screen.width * 0.1f, Screen.height * 0.55f, Screen.width * 0.8f, mRectWidth, 0f);

        // Three equal gaps (left margin, picture-to-title gap, right margin) share 10% of the card
        // width, 16 pixels each in the example. That leaves the title 480 − 48 − 112 = 320 pixels,
        // starting at x = 204.
        float centerOffset = ((backgroundRect.width * 0.1f) / 3);
        imgRect = new LTRect(backgroundRect.x + centerOffset, backgroundRect.y + ((mRectWidth - inRectWidth) / 2), inRectWidth, inRectWidth, 0f);
        titleRect = new LTRect(imgRect.rect.xMax + centerOffset, imgRect.y, backgroundRect.width - (centerOffset * 3) - inRectWidth, inRectWidth * 0.55f, 0f);
        // This takes a third of the space left below the title. With the title ending at 625.6 and
        // the card at 690, it is about 21.2, used both as the gap and as the rate line height.
        float underTitleHeight = ((backgroundRect.rect.yMax - titleRect.rect.yMax) * 0.33f);
        underTitleRect = new LTRect(titleRect.x, titleRect.rect.yMax + underTitleHeight, titleRect.width, underTitleHeight, 0f);

        titleStyle = new GUIStyle(GUIUtil.baseTextStyle);
        titleStyle.alignment = TextAnchor.LowerCenter;
        titleStyle.fontSize = Mathf.Min(GUIUtil.FontSizeCalc(titleStyle, label, new Vector2(titleRect.width, titleRect.height * 0.8f)), GUIUtil.FontSizeCalc(titleStyle, "Wooden Axe", new Vector2(titleRect.width, titleRect.height * 0.8f))); //capped at the size that fits the wooden axe name

        ppsStyle = new GUIStyle(titleStyle);
        ppsStyle.alignment = TextAnchor.UpperCenter;
        ppsStyle.fontSize = GUIUtil.FontSizeCalc(ppsStyle, ppsLabel, new Vector2(underTitleRect.width, underTitleRect.height));

        switch (activeLayout)
        {
            case layoutConfig.ImgWsubTitleSubtitle:
                // Only the picture is rebuilt, smaller (105 square in the example), to make room
                // for the caption; the title and rate rects keep the positions computed above.
                inRectWidth = (Screen.height * 0.14f) * 0.75f;
                underTitleHeight = backgroundRect.height * 0.04f;

                centerOffset = ((backgroundRect.width * 0.1f) / 3);
                imgRect = new LTRect(backgroundRect.x + centerOffset, backgroundRect.y + underTitleHeight, inRectWidth, inRectWidth, 0f);
                // The caption gets what remains of the card after the picture and four small gaps:
                // 140 − 105 − 22.4 = 12.6 in the example.
                underImgRect = new LTRect(imgRect.x, imgRect.rect.yMax + (underTitleHeight / 2), inRectWidth, backgroundRect.height - (inRectWidth) - (underTitleHeight * 4), 0f);

                collectedRects.Add(underImgRect);

                underImgStyle = new GUIStyle(GUIUtil.baseTextStyle);
                underImgStyle.alignment = TextAnchor.UpperCenter;
                underImgStyle.fontSize = GUIUtil.FontSizeCalc(underImgStyle, imgLabl, new Vector2(underImgRect.width, underImgRect.height));
                break;
            case layoutConfig.ImgTitleBigSubtitle:
                // The title shrinks to 35% of the original picture size (39.2), and the rate rect
                // takes the rest of the card, about 68.9 in the example, so a two-line description
                // fits. The title font is refitted because its rect changed.
                titleRect.height = inRectWidth * 0.35f;
                underTitleRect = new LTRect(titleRect.x, titleRect.rect.yMax + (underTitleHeight / 2), titleRect.width, backgroundRect.height - (titleRect.rect.height + (underTitleHeight * 1.5f)), 0f);

                titleStyle.fontSize = GUIUtil.FontSizeCalc(titleStyle, label, new Vector2(titleRect.width, titleRect.height));

                ppsStyle.alignment = TextAnchor.MiddleCenter;
                ppsStyle.fontSize = GUIUtil.FontSizeCalc(ppsStyle, ppsLabel, new Vector2(underTitleRect.width, underTitleRect.height));
                ppsStyle.clipping = TextClipping.Overflow;
                break;
        }

        // Built after the layout switch so the lock and question mark are centered on whichever
        // picture rect is in use, at 70% of its height.
        float lockRectWidth = imgRect.height * 0.7f;
        centerLock = new LTRect(imgRect.x + (imgRect.width - lockRectWidth) / 2, imgRect.y + (imgRect.height - lockRectWidth) / 2, lockRectWidth, lockRectWidth, 0f); //ajus lock location

        darkOverlay = new Color(0, 0, 0, 0.95f);
        whiteOverlay = new Color(1, 1, 1, 0.8f);

        lockTex = Resources.Load("Textures/GUI/lock") as Texture2D;
        qMarkTex = Resources.Load("Textures/GUI/qMark") as Texture2D;

        //animation setup
        collectedRects.AddRange(new List<LTRect>() { backgroundRect, imgRect, titleRect, underTitleRect, centerLock });
        animationRects = collectedRects.ToArray();
        popupJingle = ResourceManager.AudioLabel.DetailPopup;
        animationSpeed = 0.15f;
        animationDistance = backgroundRect.height * 0.1f;
    }

    public override void DrawView()
    {
        // The invisible full-screen button catches taps anywhere, but it closes the card only once
        // the background alpha, which starts at 0, is above 0.1. Taps during the opening fade are
        // therefore ignored.
        if (GUI.Button(screenRect, GUIContent.none, GUIStyle.none) && (backgroundRect.alpha > 0.1f))
            popUpComplete = true;

        GUI.DrawTexture(backgroundRect.rect, ResourceManager.black95Pixel);
        GUI.Box(backgroundRect.rect, GUIContent.none, ResourceManager.whiteBorder80);

        switch (activeLayout)
        {
            case layoutConfig.ImgTitleBigSubtitle:
            case layoutConfig.ImgTitleSubtitle:
                GUI.Label(titleRect.rect, label, titleStyle);
                GUI.Label(underTitleRect.rect, ppsLabel, ppsStyle);
                break;
            case layoutConfig.ImgWsubTitleSubtitle:
                GUI.Label(titleRect.rect, label, titleStyle);
                GUI.Label(underTitleRect.rect, ppsLabel, ppsStyle);
                GUI.Label(underImgRect.rect, imgLabl, underImgStyle);
                break;
        }

        // Hidden items show only a darkened silhouette with a question mark, and then the whole
        // card, label text included, is dimmed.
        if (gearInfo.hidden)
        {
            Color tempCol = GUI.color;
            GUI.color = darkOverlay;
            GUI.DrawTexture(imgRect.rect, gearInfo.Img); //dark picture
            GUI.color = whiteOverlay;
            GUI.DrawTexture(centerLock.rect, qMarkTex); //q mark texture
            GUI.color = tempCol;

            GUI.DrawTexture(backgroundRect.rect, ResourceManager.black60Pixel);
        }
        else
        {
            //if item has a valid glow, set image to that glow, so under layer is displayed
            if (gearInfo.GlowImg != null)
            {
                Color tempCol = GUI.color;
                GUI.color = gearInfo.GlowColor;
                // The glow is drawn first in its own tint so the picture lies on top of it.
                // GUI.color is restored so later draws are untinted.
                GUI.DrawTexture(imgRect.rect, gearInfo.GlowImg);
                GUI.color = tempCol;
            }

            GUI.DrawTexture(imgRect.rect, gearInfo.Img); //picture alone

            if (!gearInfo.unlocked)
            {
                // The dimming is drawn before the lock, so the lock sits on top at full
                // brightness.
                GUI.DrawTexture(backgroundRect.rect, ResourceManager.black60Pixel);
                GUI.DrawTexture(centerLock.rect, lockTex); //add lock to end of image (go over glows)
            }
        }
    }
}

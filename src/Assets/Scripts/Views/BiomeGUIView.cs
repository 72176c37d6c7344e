/*
 * Draws a scrollable grid of biome tiles, two per row, and a prestige button with a pulsing glow.
 * When the biome count is odd, the last biome is drawn as a full-width "wide" tile. The
 * constructor computes every layout rect once, in scroll-content coordinates, and loads the
 * textures and styles. DrawWindow copies those template rects each frame and moves the copies
 * across columns and down rows. updateData refreshes the prestige flag, and ActionUnSubscribe
 * stops the glow tween so DrawWindow can start it again later.
 */
using System;
using UnityEngine;
using FyberPlugin;

public class BiomeGUIView : GUITouchScrollView
{
	Rect rScrollFrame;

	Rect rList;

	Rect ScrollThumbRect;

	Rect prestigeRect;

	//normal mode
	Rect rBiomeButton;

	Rect rBiomeUnlockButton;

	Rect rBiomeLockIcon;

	/// <summary>
	/// Offset rects are the same rects nudged down and right; a black-styled label is drawn there
	/// first, then the normal label on top, which gives a drop shadow.
	/// </summary>
	Rect rBiomeButton_offset;

	Rect rBiomeUnlockButton_offset;


	//wide mode
	Rect rBiomeWideButton;

	Rect rBiomeWideUnlockButton;

	Rect rBiomeWideLockIcon;

	Rect rBiomeWideTitle;

	Rect rBiomeWideButton_offset;

	Rect rBiomeWideTitle_offset;

	Rect rBiomeWideUnlockButton_offset;

	//breadcrumb 
	private LTRect rBreadcrumbContainer;
	private LTRect rBreadcrumbContainer2;

	/// <summary>
	/// Only its alpha is tweened; it drives the prestige glow.
	/// </summary>
	private LTRect prestigeRectAlpha;

	GUIStyle bTextBig, bTextBig_B;

	GUIStyle bTextMed, bTextMed_B;

	Texture2D[] bImgs;

	Texture2D lockIcon;

	Texture2D buttonTex;
	Texture2D presTex;
    Texture2D presTexGlow;

	string[] biomeNames;

	string unlockText;

	float btn_spacer = 0;

	int itemsPerRow;

	bool showPrestige;

	bool wideMode;

	LTDescr prestigeAnimations;

	public BiomeGUIView (Rect wRect, int rowHeight) : base (wRect, rowHeight)
	{
		//base layout parameters

		biomeNames = new string[Enum.GetValues (typeof(Struts.Biomes)).Length];
		for (int i = 0; i < biomeNames.Length; i++) {
			biomeNames [i] = Struts.GetEnumDescription ((Enum)(Struts.Biomes)i);
		}
		itemsPerRow = 2;

		// Rows round up. With seven biomes, 7 / 2 = 3 and the remainder is 1, so there are 4 rows
		// and wideMode is on for the last biome.
		numRows = biomeNames.Length / itemsPerRow;
		if (biomeNames.Length % 2 == 1) {
			numRows++;
			wideMode = true;

		}
		rScrollFrame = new Rect (windowRect.x + listMargin.x, windowRect.y + listMargin.y, listSize.x, listSize.y);

		btn_spacer = rScrollFrame.width * 0.05f;

		// Two tiles and three spacers (left, middle, right) fill the frame width. For a 400-wide
		// frame the spacer is 20, b_size = (400 - 60) / 2 = 170, and the row height is 190.
		float b_size = (rScrollFrame.width - btn_spacer * 3f) / 2f;

		rowSize.y = b_size + btn_spacer;

		//normal mode
		rBiomeButton = new Rect (btn_spacer, 0, b_size, b_size);

		rBiomeUnlockButton = new Rect (rBiomeButton.x + b_size * 0.2f, rBiomeButton.y + b_size * 0.65f, b_size * 0.6f, b_size * 0.26f);

		rBiomeLockIcon = new Rect (rBiomeButton.x + b_size * 0.35f, rBiomeButton.y + b_size * 0.1f, b_size * 0.3f, b_size * 0.3f);

		float offset = Screen.width * 0.0075f;
		rBiomeButton_offset = new Rect (rBiomeButton.x + offset, rBiomeButton.y + offset, b_size, b_size);

		offset = Screen.width * 0.005f;
		rBiomeUnlockButton_offset = new Rect (rBiomeUnlockButton.x + offset, rBiomeUnlockButton.y + offset, rBiomeUnlockButton.width, rBiomeUnlockButton.height);

		//wide mode
		rBiomeWideButton = new Rect (btn_spacer, 0, rScrollFrame.width - btn_spacer * 2f, (rScrollFrame.width - btn_spacer * 2f) * 0.275f);

		// The wide unlock button has the same size as the normal one. It is right-aligned with a
		// margin of 0.2 of its width and centred vertically in the wide tile.
		rBiomeWideUnlockButton = new Rect (rBiomeWideButton.xMax - rBiomeUnlockButton.width * 1.2f, (rBiomeWideButton.height - rBiomeUnlockButton.height) / 2f, rBiomeUnlockButton.width, rBiomeUnlockButton.height);

		rBiomeWideLockIcon = new Rect (rBiomeWideButton.x + rBiomeUnlockButton.width * 0.2f, rBiomeWideUnlockButton.y, rBiomeWideUnlockButton.height, rBiomeWideUnlockButton.height);

		rBiomeWideTitle = new Rect (rBiomeWideLockIcon.xMax, rBiomeWideButton.y, rBiomeWideUnlockButton.x - rBiomeWideLockIcon.xMax, rBiomeWideButton.height);

		offset = Screen.width * 0.0075f;
		rBiomeWideButton_offset = new Rect (rBiomeWideButton.x + offset, rBiomeWideButton.y + offset, rBiomeWideButton.width, rBiomeWideButton.height);
		rBiomeWideTitle_offset = new Rect (rBiomeWideTitle.x + offset, rBiomeWideTitle.y + offset, rBiomeWideTitle.width, rBiomeWideTitle.height);

		offset = Screen.width * 0.005f;
		rBiomeWideUnlockButton_offset = new Rect (rBiomeWideUnlockButton.x + offset, rBiomeWideUnlockButton.y + offset, rBiomeWideUnlockButton.width, rBiomeWideUnlockButton.height);
		
		// The prestige button reuses the main GUI's menu prestige rect, so both appear in the same
		// place.
		prestigeRect = new Rect (ResourceManager.mainGUI.MenuPrestigeBtn);

		prestigeRectAlpha = new LTRect (prestigeRect.x, prestigeRect.y, prestigeRect.width, prestigeRect.height, 0);
		prestigeRectAlpha.alpha = 0;

		// In wide mode the last row contributes 1.1 times the wide tile height instead of
		// rowSize.y, so the scroll content ends just below the wide tile.
		float rList_h = (numRows * rowSize.y) + (wideMode ? rBiomeWideButton.height * 1.1f - rowSize.y : 0);

		rList = new Rect (0, 0, rowSize.x, rList_h);

		// The furthest scroll offset is the content height minus the visible height, with the same
		// wide-mode adjustment.
		scrollMax = numRows * rowSize.y - listSize.y + (wideMode ? rBiomeWideButton.height * 1.1f - rowSize.y : 0);
		// The scroll thumb is only drawn when the content is taller than the visible area.
		scrollThumbEnabled = rList.height > listSize.y ? true : false;

		//setup textures

		bImgs = new Texture2D[biomeNames.Length];
		for (int i = 0; i < biomeNames.Length; i++) {

			//Hack: WINTER EVENT TEXTURE OVERRIDE. 
			if (i == (int)Struts.Biomes.Snow && GameData.ACTIVE_SEASON == Struts.SpecialEvent.Winter) {
				bImgs [i] = Resources.Load ("Textures/Biome/biome2_xmas") as Texture2D;

			} else {

				// Textures are found by enum ordinal, so the order of Struts.Biomes must match the
				// numbered texture files.
				bImgs [i] = Resources.Load ("Textures/Biome/biome" + i.ToString ()) as Texture2D;
			
			}

		}

		lockIcon = Resources.Load ("Textures/GUI/lock") as Texture2D;
		buttonTex = Resources.Load ("Textures/GUI/small_button") as Texture2D;
		presTex = Resources.Load ("Textures/GUI/pBottle") as Texture2D;
		presTexGlow = Resources.Load ("Textures/GUI/pBottle_glow") as Texture2D;

		unlockText = "Unlock";

		bTextBig = new GUIStyle (GUIUtil.baseTextStyle);
		bTextBig.alignment = TextAnchor.MiddleCenter;
		// The font size is fitted so "Tundra" fits in 85% of a tile's width, and every biome name
		// shares that size.
		bTextBig.fontSize = GUIUtil.FontSizeCalc (bTextBig, "Tundra", new Vector2 (rBiomeButton.width * 0.85f, rBiomeButton.height));

		bTextBig_B = new GUIStyle (bTextBig);
		bTextBig_B.normal.textColor = Color.black;

		bTextMed = new GUIStyle (bTextBig);
		bTextMed.fontSize = GUIUtil.FontSizeCalc (bTextMed, unlockText, new Vector2 (rBiomeUnlockButton.width * 0.8f, rBiomeUnlockButton.height * 0.85f));

		bTextMed_B = new GUIStyle (bTextMed);
		bTextMed_B.normal.textColor = Color.black;

	}

	public override void updateData ()
	{
		showPrestige = PrestigeController.ShowPrestige ();
	}

	public override void ActionUnSubscribe ()
	{
		// Cancelling the tween and nulling the reference lets DrawWindow start a new one.
		// Resetting alpha to 0 hides the glow immediately.
		if (prestigeAnimations != null) {
			LeanTween.cancel (prestigeAnimations.id);
			prestigeAnimations = null;
			prestigeRectAlpha.alpha = 0;

		}

	}

	public override void DrawWindow ()
	{
		GUI.depth = 4;

		// Column position within the current row, from 1 to itemsPerRow.
		int widthCounter = 1;

		Rect b = new Rect (rBiomeButton);
		Rect u = new Rect (rBiomeUnlockButton);
		Rect l = new Rect (rBiomeLockIcon);
		Rect bOff = new Rect (rBiomeButton_offset);
		Rect uOff = new Rect (rBiomeUnlockButton_offset);

		Rect bWide = new Rect (rBiomeWideButton);
		Rect uWide = new Rect (rBiomeWideUnlockButton);
		Rect lWide = new Rect (rBiomeWideLockIcon);
		Rect tWide = new Rect (rBiomeWideTitle);
		Rect bWideOff = new Rect (rBiomeWideButton_offset);
		Rect tWideOff = new Rect (rBiomeWideTitle_offset);
		Rect uWideOff = new Rect (rBiomeWideUnlockButton_offset);

		// Resets a NaN scroll value before it reaches GUI.BeginScrollView.
		if (float.IsNaN (scrollPosition.y)) {
			scrollPosition.y = 0;
		}

		scrollPosition = GUI.BeginScrollView (rScrollFrame, scrollPosition, rList, GUIStyle.none, GUIStyle.none);
		for (int i = 0; i < biomeNames.Length; i++) {

			// Tiles outside the visible vertical range are skipped, but their rects still advance
			// at the bottom of the loop.
			if (b.yMax >= scrollPosition.y && b.yMin <= scrollPosition.y + rScrollFrame.height) {

				if (wideMode && i == biomeNames.Length - 1) {

					GUI.DrawTexture (bWide, bImgs [i]);

					if (GameData.biomesUnlocked [i]) {
						GUI.Label (bWideOff, biomeNames [i], bTextBig_B);

						GUI.Label (bWide, biomeNames [i], bTextBig);

					} else { //LOCKED

						GUI.Label (bWideOff, biomeNames [i], bTextBig_B);

						GUI.Label (bWide, biomeNames [i], bTextBig);

						GUI.DrawTexture (bWide, ResourceManager.black60Pixel);
						
						GUI.DrawTexture (lWide, lockIcon);


						// The unlock button is drawn only for indices up to 5; other locked biomes
						// show just the lock icon.
						if (i <= 5) {

							GUI.DrawTexture (uWide, buttonTex);

							GUI.Label (uWideOff, unlockText, bTextMed_B);
							
							GUI.Label (uWide, unlockText, bTextMed);

						}


					}
					// The wide rect replaces b so the click button below covers the whole wide
					// tile.
					b = bWide;

					
				} else {

					GUI.DrawTexture (b, bImgs [i]);

					GUI.Label (bOff, biomeNames [i], bTextBig_B);

					GUI.Label (b, biomeNames [i], bTextBig);

					if (!GameData.biomesUnlocked [i]) { //LOCKED

						GUI.DrawTexture (b, ResourceManager.black60Pixel);
						
						GUI.DrawTexture (l, lockIcon);

						if (i <= 5) {

							GUI.DrawTexture (u, buttonTex);

							GUI.Label (uOff, unlockText, bTextMed_B);
							
							GUI.Label (u, unlockText, bTextMed);

						}


					}

					if (i == (int)Struts.Biomes.Desert && ResourceManager.breadcrumbGUI.IsSpecialCrumbEnabled(BreadcrumbGUI.SpecialCrumbs.BiomeDesert))
					{

						if (rBreadcrumbContainer == null) {
							// The indicator is placed from the Desert tile's unlock-button rect,
							// and its tween is started only once.
							rBreadcrumbContainer = new LTRect( BreadcrumbGUI.IndicatorRectFromBounds (u));
							BreadcrumbGUI.StartTween (rBreadcrumbContainer, 0.5f);
						}

					

					
						GUI.DrawTexture (rBreadcrumbContainer.rect, BreadcrumbGUI.breadCrumbTexture);


					}



				}

				// An invisible button over the tile. A click counts only when the main GUI reports
				// that this depth is interactable.
				if (GUI.Button (b, GUIContent.none, GUIStyle.none) && mainGUI.IsGUIinteractable (GUI.depth)) {

						if (GameData.biomesUnlocked [i]) {
							
							GameData.setActiveBiomeWithEffect ((Struts.Biomes)i, 0f);
							 
				
						} else {
							// Locked biomes open a BiomePopup for that biome instead of activating
							// it.
							BiomePopup popup = new BiomePopup((Struts.Biomes)i);
							ResourceManager.PopupViewController.ShowPopup(popup, false);
						}
					}

			}


			widthCounter++;

			// Each tile moves the next one right by a tile width plus a spacer.
			float x_offset = b.width + btn_spacer;
			b.x += x_offset;
			u.x += x_offset;
			l.x += x_offset;
			bOff.x += x_offset;
			uOff.x += x_offset;

			// Example: at i = 0 the counter becomes 2 and the row stays; at i = 1 it becomes 3, so
			// x returns to the first column and y drops one row.
			if (widthCounter > itemsPerRow) {
				widthCounter = 1;
				
				b.x = rBiomeButton.x;
				u.x = rBiomeUnlockButton.x;
				l.x = rBiomeLockIcon.x;
				bOff.x = rBiomeButton_offset.x;
				uOff.x = rBiomeUnlockButton_offset.x;
				
				
				b.y += rowSize.y;
				u.y += rowSize.y;
				l.y += rowSize.y;
				bOff.y += rowSize.y;
				uOff.y += rowSize.y;

				// Wide rects span the full width, so only their y follows the rows.
				bWide.y += rowSize.y;
				uWide.y += rowSize.y;
				lWide.y += rowSize.y;
				tWide.y += rowSize.y;
				bWideOff.y += rowSize.y;
				tWideOff.y += rowSize.y;
				uWideOff.y += rowSize.y;

				
			}


		}
		GUI.EndScrollView ();

		if (scrollThumbEnabled) {
			DrawScrollThumb ();

		}
		// Applies a previously saved scroll position after the list has been drawn.
		if (savedScroll) {
			RestoreSavedScrollPosition ();
		}

		if (showPrestige) {
			// While the glow is visible, the bottle is drawn under the glow and again on top of
			// it.
			if (prestigeRectAlpha.alpha > 0) {
				GUI.DrawTexture (prestigeRect, presTex);
				GUI.DrawTexture (prestigeRectAlpha.rect, presTexGlow);
			}
			GUI.DrawTexture (prestigeRect, presTex);
			if (GUI.Button (prestigeRect, GUIContent.none, GUIStyle.none) && mainGUI.IsGUIinteractable (GUI.depth)) {
                // While the fire state is active, prestige is blocked and a notice is shown
                // instead.
                if (GameData.isOnFire)
                {
                    ResourceManager.PopupViewController.ShowPopup(new SimplePopup("On Fire!", "You're still on fire!", true), false);
                }
                else
                {
				    ResourceManager.PopupViewController.ShowPopup (new PrestigePopup (), false);
				    // After opening the prestige popup, the main GUI goes back to its default
				    // view.
				    ResourceManager.mainGUI.returnToDefaultGUI ();
                }
			}

			// The glow starts only once, when prestige is possible. It then ping-pongs alpha
			// between 0 and 1 every 0.5 seconds until ActionUnSubscribe cancels it.
			if (prestigeAnimations == null && PrestigeController.CanPrestige()) {
				prestigeAnimations = LeanTween.alpha ( prestigeRectAlpha, 1f, 0.5f).setEase (LeanTweenType.easeInOutCubic).setLoopPingPong();
			}

		}

	}


}

/*
 * Displays the pickaxe store as a scrollable Unity IMGUI list. It has one row for each pickaxe
 * that is locked and purchasable, and each row decides for itself whether it is hidden and what
 * cost text it shows. DrawWindow lays out the visible rows by moving a set of template rects down
 * one row height per drawn row. Tapping a cost area tries to buy that pickaxe and rebuilds the
 * list if the purchase succeeds. While subscribed, block changes call updateData, which refreshes
 * each row and then recomputes the row count and scroll extents in updateViewCalc. The constructor
 * sets the static styles and font sizes that rows read, and it builds the rows only after setting
 * them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using FyberPlugin;

public class PickaxeStoreScrollView : GUITouchScrollView 
{
	// position vars
	Rect rScrollFrame,rList,rBtnContainer,rImgContainer,rTitleContainer,rStrContainer;
	Rect rCostContainer, rCostTextContainer, rCostTextContainer_s , rCostCurrencyContainer;

	Rect rDividerStart, rSkipRow, rAllUnlock;
	GUIStyle StatsText, SkipRowStyle, AllUnlockStyle;
	/// <summary>
	/// These are static so the nested row class can read them; each new instance overwrites them.
	/// </summary>
	static GUIStyle TitleText, TitleTextSmall;
	static Vector2 TitleSize;
	static int costFontSmall, costFontMed, costFontBig;
	Texture2D BuyBackground, dividerTexture;

	string skipRowText, allUnlockedText;

	// list of Stat UI elements we need    
	private List<PickaxeStoreRow> PickaxeStoreItemList;
	/// <summary>
	/// True when a trailing message row, telling the player to unlock biomes, is appended after the
	/// drawn rows.
	/// </summary>
	private bool skipRowEnabled;
	/// <summary>
	/// nonBiomeSkips counts rows hidden for seasonal reasons; errorCount counts failed purchase
	/// taps between popups.
	/// </summary>
	private int nonBiomeSkips, errorCount;
	/// <summary>
	/// Created the first time the Clay breadcrumb is drawn, then reused until updateData sets it
	/// back to null.
	/// </summary>
	LTRect rBreadcrumbContainer;
	public PickaxeStoreScrollView (Rect wRect, int rowHeight): base(wRect, rowHeight)                       
	{
		rScrollFrame = new Rect (windowRect.x + listMargin.x, windowRect.y + listMargin.y, listSize.x, listSize.y);
		listSize.y = rScrollFrame.height;

		rBtnContainer = new Rect (0, 0, rowSize.x - rowSize.x * .25f, rowSize.y);
		rImgContainer = new Rect (.1f * rowSize.y, .2f * rowSize.y, .7f * rowSize.y, .7f * rowSize.y);
		// The title takes the row width left after the image with its margins, a 3% gap and the
		// 25% cost column. For a 400x100 row: 400 - (70 + 20 + 12 + 100) = 198.
		float titleWidth = rowSize.x - (rImgContainer.width + rImgContainer.x*2 + rowSize.x*.03f + rowSize.x * .25f);

		rTitleContainer = new Rect (rImgContainer.xMax + .04f * rowSize.x, 0, titleWidth, rowSize.y * .6f);
		rStrContainer = new Rect (rImgContainer.xMax + rowSize.x * 0.06f, rTitleContainer.yMax, rowSize.x * .9f - (rImgContainer.width + rImgContainer.x*2), rowSize.y * .4f);
		rCostContainer = new Rect (rowSize.x - rowSize.x * 0.25f, .1f * rowSize.y, rowSize.x * 0.25f, 0.8f * rowSize.y);
		rCostTextContainer = new Rect (rCostContainer.x, rCostContainer.y, rCostContainer.width, rCostContainer.height * 0.45f);
		// The shadow copy of the cost text is offset by 0.25% of the screen width on both axes.
		rCostTextContainer_s = new Rect (rCostTextContainer.x + Screen.width * 0.0025f, rCostTextContainer.y + Screen.width * 0.0025f, rCostTextContainer.width, rCostTextContainer.height);
		// The currency icon is a square whose side is 55% of the cost area height; it is centred
		// horizontally, with its top at 85% of the cost text's bottom edge.
		rCostCurrencyContainer = new Rect (rCostContainer.x + (rCostContainer.width - rCostContainer.height * .55f)/2, rCostTextContainer.yMax * .85f, rCostContainer.height * 0.55f, rCostContainer.height * 0.55f);

		// The divider sits at the bottom edge of the first row, since its y equals the row height.
		rDividerStart = new Rect (rowSize.x * .02f, rowSize.y, rowSize.x * .96f, rowSize.y * .03f);
		rSkipRow = new Rect (0, 0, rowSize.x, rowSize.y);                                        
		skipRowText = "Unlock biomes to\ndiscover new Pickaxes";
		allUnlockedText = "Congratulations!\n\nYou have all the\n\nStore-Purchasable Pickaxes!\n\n\nOpen Large Chests for the" +
			"\n\nbest chance at getting any"+"\n\nremaining Pickaxes!";

		StatsText = new GUIStyle(GUIUtil.baseTextStyle);
		// Scales to 20 at a 640-pixel-wide screen, so a 1280-wide screen gets 40.
		StatsText.fontSize = (int)(Screen.width/640f*20);
		StatsText.normal.textColor = new Color (0.85f, 0.85f, 0.85f);
		StatsText.alignment = TextAnchor.MiddleLeft;

		SkipRowStyle = new GUIStyle(StatsText);
		SkipRowStyle.alignment = TextAnchor.MiddleCenter;

		AllUnlockStyle = new GUIStyle (GUIUtil.baseTextStyle);
		AllUnlockStyle.alignment = TextAnchor.MiddleCenter;
		AllUnlockStyle.fontSize = GUIUtil.FontSizeCalc (AllUnlockStyle, allUnlockedText, new Vector2 (windowRect.width * 0.9f, windowRect.height));

		TitleSize = new Vector2 (rTitleContainer.width, rTitleContainer.height);

		TitleText = new GUIStyle (GUIUtil.baseTextStyle);
		// The size is fitted once from a sample name, and rows copy this style; only the Sandstone
		// pickaxes refit it to their own label.
		TitleText.fontSize = GUIUtil.FontSizeCalc (TitleText, "Obsidian Pickaxe", TitleSize);
		TitleText.alignment = TextAnchor.LowerLeft;

		GUIStyle gS = new GUIStyle (GUIUtil.baseTextStyle);
		gS.alignment = TextAnchor.MiddleCenter;
		// The three cost font sizes are fitted from sample strings of 7, 9 and 10 characters;
		// UpdateCostProgress picks one by the length of its cost text.
		costFontBig = GUIUtil.FontSizeCalc (gS, "999/999", new Vector2 (rCostTextContainer.width * 0.9f, rCostTextContainer.height * 0.9f));
		costFontMed = GUIUtil.FontSizeCalc (gS, "9998/9999", new Vector2 (rCostTextContainer.width * 0.9f, rCostTextContainer.height * 0.9f));
		costFontSmall = GUIUtil.FontSizeCalc (gS, "9999/10000", new Vector2 (rCostTextContainer.width * 0.9f, rCostTextContainer.height * 0.9f));

		BuyBackground = Resources.Load ("Textures/GUI/small_button") as Texture2D;
		dividerTexture = GUIUtil.colorPixel(new Color(0.7f, 0.7f, 0.7f, 0.2f));

		// This runs last because the rows copy TitleText and read TitleSize.
		initPickaxeStoreData ();
	}

	/// <summary>
	/// Hooks updateData to block changes; ActionUnSubscribe removes that same handler.
	/// </summary>
	public override void ActionSubscribe(){
		//record that we want it to refresh any UI bits with it in view
		ResourceManager.BlockLevelManager.BlockChange += updateData;
	}

	public override void ActionUnSubscribe(){
		//record that we want it to refresh any UI bits with it in view
		ResourceManager.BlockLevelManager.BlockChange -= updateData;
	}

	public override void DrawWindow(){
		GUI.depth = 4;
		// numRows is 0 only when every row is skipped, so the loop below draws nothing and this
		// message fills the window.
		if (numRows == 0) {
			GUI.Label (windowRect, allUnlockedText, AllUnlockStyle);
		}
		// These are working copies, so the template rects stay fixed between frames.
		Rect tempRect1 = new Rect(rBtnContainer);
		Rect tempRect2 = new Rect(rImgContainer);
		Rect tempRect3 = new Rect(rTitleContainer);
		Rect tempRect4 = new Rect(rStrContainer);
		Rect tempRect5 = new Rect(rCostContainer);
		Rect tempRect6 = new Rect(rCostTextContainer);
		Rect tempRect6_s = new Rect(rCostTextContainer_s);
		Rect tempRect7 = new Rect(rCostCurrencyContainer);
		Rect tempRect8 = new Rect(rDividerStart);

		if (float.IsNaN(scrollPosition.y)) {
			scrollPosition.y = 0f;
		}

		// Both scrollbars are hidden; rList's height comes from updateViewCalc.
		scrollPosition = GUI.BeginScrollView(rScrollFrame, scrollPosition, rList, GUIStyle.none, GUIStyle.none);
			for (int rowIndex = 0; rowIndex < PickaxeStoreItemList.Count; rowIndex++) {
				PickaxeStoreRow sRow = PickaxeStoreItemList[rowIndex];
				// Skipped rows do not move the rects, so the drawn rows pack together with no
				// gaps.
				if (sRow.skipped)
					continue;

				//bound our rows so we're not trying to draw the **** out of them
				if (tempRect1.yMax >= scrollPosition.y && tempRect1.yMin <= scrollPosition.y + rScrollFrame.height) { 
					// Each divider sits under its own row; when a skip row follows, every drawn
					// row gets one. With 5 rows and 1 seasonal skip, indices 0 to 2 pass the test
					// and index 3 fails it.
					if (PickaxeStoreItemList.Count > 1){
						if (rowIndex < PickaxeStoreItemList.Count - 1 -nonBiomeSkips || skipRowEnabled)
							GUI.DrawTexture(tempRect8, dividerTexture);
					}

					GUI.DrawTexture (tempRect2, sRow.img);
					GUI.Label (tempRect3, sRow.label, sRow.titleStyle);
					GUI.Label (tempRect4, sRow.stats, StatsText);

					GUI.DrawTexture (tempRect5, BuyBackground);
					// The shadow is drawn before the main label so the main label lies on top of
					// it.
					GUI.Label (tempRect6_s, sRow.costText, sRow.costStyle_s);
					GUI.Label (tempRect6, sRow.costText, sRow.costStyle);
					GUI.DrawTexture (tempRect7, sRow.currencyCostTex);

					// An invisible button over the image opens the info popup, but only if the GUI
					// at this depth accepts input.
					if (GUI.Button(tempRect2, GUIContent.none, GUIStyle.none) && mainGUI.IsGUIinteractable(GUI.depth)) {
						//popup info box instead stuff
						ResourceManager.PopupViewController.ShowPopup(new PickaxeInfoPopup(sRow.pick), false);
					}

					if (ResourceManager.breadcrumbGUI.IsSpecialCrumbEnabled(BreadcrumbGUI.SpecialCrumbs.ClayPickaxe) 
						&& sRow.pick == Pickaxe.Clay) {
						// Made and tweened once, then drawn from its animated rect on later
						// frames.
						if (rBreadcrumbContainer == null){
							rBreadcrumbContainer = new LTRect(BreadcrumbGUI.IndicatorRectFromBounds(tempRect7));
							BreadcrumbGUI.StartTween(rBreadcrumbContainer, 0);
						}
						GUI.DrawTexture(rBreadcrumbContainer.rect, BreadcrumbGUI.breadCrumbTexture);
					}

					if (GUI.Button(tempRect5, GUIContent.none, GUIStyle.none) && mainGUI.IsGUIinteractable(GUI.depth)) {                        
						if (GameData.purchasePickaxeWithBlock(sRow.pick, sRow.iCost)){
							// A successful purchase rebuilds every row and recomputes the row
							// count.
							initPickaxeStoreData();
						}else{
							errorCount ++;
							// Every fifth failed tap shows a popup for the currency block, and the
							// counter starts again.
							if (errorCount >= 5){
								errorCount = 0;
								ResourceManager.PopupViewController.ShowPopup (new FlybyPopup(sRow.iCost.currencyBlock, 2.5f), false);
							}
						}
					}
				}

				// The rects advance only for rows that are not skipped, after those rows are
				// drawn.
				tempRect1.y += rowSize.y;
				tempRect2.y += rowSize.y;
				tempRect3.y += rowSize.y;
				tempRect4.y += rowSize.y;

				tempRect5.y += rowSize.y;
				tempRect6.y += rowSize.y;
				tempRect6_s.y += rowSize.y;
				tempRect7.y += rowSize.y;

				tempRect8.y += rowSize.y;
			}

			if (skipRowEnabled){
				rSkipRow.y = tempRect1.y;

				// If no row was drawn, the rect is still at the template position, so the message
				// moves 30% down the window and uses the large centred style.
				if (rSkipRow.y == rBtnContainer.y) {
					rSkipRow.y += windowRect.height * 0.3f;
					GUI.Label (rSkipRow, skipRowText, AllUnlockStyle);
				}else{
					GUI.Label (rSkipRow, skipRowText, SkipRowStyle);
				}			
			}


		GUI.EndScrollView();

		if (scrollThumbEnabled){
			DrawScrollThumb();
		}

		if (savedScroll) {
			RestoreSavedScrollPosition();                
		}
	}

	/// <summary>
	/// Shows a preview popup for the row's pickaxe and image, anchored at the given point.
	/// </summary>
	void ShowPreviewPopup(PickaxeStoreRow pRow, Vector2 origin){     
		PickaxePreviewPopup popInfo = new PickaxePreviewPopup (pRow.pick, pRow.img, origin);
		ResourceManager.PopupViewController.ShowPopup (popInfo, false);
	}

	void initPickaxeStoreData(){
		PickaxeStoreItemList = new List<PickaxeStoreRow> ();
		// Walks the first pickaxeLevels.Length entries of the render order; each row then decides
		// on its own whether to hide itself.
		for (int i = 0; i < GameData.pickaxeLevels.Length; i++) {
			Pickaxe pick = PickaxeController.PickaxeRenderOrder[i];
			if (PickaxeController.IsLocked (pick) && PickaxeController.IsPurchasable(pick))
				PickaxeStoreItemList.Add (new PickaxeStoreRow (pick));
		}

		updateViewCalc ();
	}

	//this being called as a result of a given opened UI being changed
	public override void updateData(){
		foreach (PickaxeStoreRow sRow in PickaxeStoreItemList) {
			sRow.UpdateItem ();
			// When the breadcrumb is showing and the player holds less of Clay's currency block
			// than its cost, the Clay crumb and the tutorial crumb are cleared and the rect is
			// released.
			if (sRow.pick == Pickaxe.Clay && rBreadcrumbContainer != null
				&& GameData.activeBlockInventory [(int)sRow.iCost.currencyBlock] < sRow.iCost.cost){
				//they've unlocked enough of the required block, kill the tutorial
				ResourceManager.breadcrumbGUI.ClearSpecialCrumb (BreadcrumbGUI.SpecialCrumbs.ClayPickaxe);
				ResourceManager.TutorialController.SetCrumb (Struts.TutorialType.PickaxeUnlock, false);
				rBreadcrumbContainer = null;
			}
		}

		//this stuff is only necessary for a biome unlock, not a level gain
		updateViewCalc ();
	}

	private void updateViewCalc(){
		//compute how many rows need to be skipped due to them having been unlocked
		int locked = 0;
		// "locked" counts every skipped row; nonBiomeSkips counts only those that are seasonal,
		// out of season and still not unlocked.
		nonBiomeSkips = 0;
		foreach (PickaxeStoreRow sRow in PickaxeStoreItemList)
			if (sRow.skipped){
				locked ++;
				if (PickaxeController.isSeasonal(sRow.pick) && GameData.ACTIVE_SEASON != PickaxeController.GetSeason(sRow.pick)
					&& !PickaxeController.IsUnlocked(sRow.pick)){
					//skipping the row NOT because biome is unlocked
					nonBiomeSkips ++;
				}
			}
		// For example, 6 rows with 3 skipped, 1 of them seasonal, gives a skip row and numRows = 6
		// - 3 + 1 = 4.
		skipRowEnabled = locked - nonBiomeSkips > 0;

		numRows = PickaxeStoreItemList.Count - locked + (skipRowEnabled ? 1:0);

		// If the skip row would be the only row left and the Ocean biome is unlocked, the
		// congratulations message is shown instead.
		if (skipRowEnabled && numRows == 1 && GameData.biomesUnlocked[(int)Struts.Biomes.Ocean]){
			numRows = 0;
			skipRowEnabled = false;
		}

		//calculate the required pixel offsets as per rows, never changes unless UI is changed
		float scrollHeight = numRows * rowSize.y;

		//find the high range allowable for scrolling, draw rectangle accordingly, never changes unless UI is changed
		scrollMax = scrollHeight - listSize.y;
		// The list height adds 5% of a row as padding; scrollMax goes negative when the content is
		// shorter than the frame.
		rList = new Rect (0, 0, rowSize.x, scrollHeight + rowSize.y*.05f);

		// The scroll thumb is shown only when the content is taller than the visible frame.
		scrollThumbEnabled = rList.height > listSize.y ? true : false;

	}

	/// <summary>
	/// Holds one pickaxe's display strings, textures, cost and styles, and its hidden flag.
	/// </summary>
	private class PickaxeStoreRow{
		public Pickaxe pick;
		public string label, stats, costText, costLabelSuffix;
		public Texture2D img, currencyCostTex;
		public Inventory.ItemCost iCost;
		public bool skipped, firstLoad, isSeasonalSkip;
		public GUIStyle titleStyle, costStyle, costStyle_s;
		public int costDigits;

		public PickaxeStoreRow (Pickaxe pickaxe){
			pick = pickaxe;
			firstLoad = true;
			UpdateItem ();
		}

		public void UpdateItem(){
			skipped = false;
			// Runic-priced rows are never hidden because of missing currency or locked biomes.
			bool runicPurchase = PickaxeController.GetPurchaseBlock (pick) == BlockIndex.Runic;
			bool hasPurchaseBlock = GameData.activeBlockInventory [(int)PickaxeController.GetPurchaseBlock (pick)] > 0;

			int biomeValue = (int) PickaxeController.GetBiomeAffinity (pick);
			// The pickaxe's own biome or the biome before it counts as unlocked; affinity 3 checks
			// biomes 3 and 2, while affinity 0 checks 0 twice.
			int subtracted = Math.Max (0, biomeValue - 1);
			bool biomeUnlocked = GameData.biomesUnlocked [biomeValue] || GameData.biomesUnlocked [subtracted];
			isSeasonalSkip = PickaxeController.isSeasonal(pick) && GameData.ACTIVE_SEASON != PickaxeController.GetSeason(pick)
				&& GameData.activeBlockInventory[(int)PickaxeController.GetPurchaseBlock (pick)] < 1;

			// Returning early leaves the display fields as they were, so hidden rows keep their
			// old text.
			if ((!runicPurchase && !hasPurchaseBlock && !biomeUnlocked) || (isSeasonalSkip || PickaxeController.IsUnlocked(pick))) {
				skipped = true;
				return;
			}

			// The name, image, cost and title style are built on the first update in which the row
			// is visible; after that, only the stats of vanity pickaxes are refreshed.
			if (firstLoad) {
				firstLoad = false;
				label = PickaxeController.GetName (pick);
				stats = PickaxeController.GetStatsString (pick, false);
				img = ResourceManager.GetPickaxeInventoryTexture (pick, false);
				iCost = new Inventory.ItemCost (PickaxeController.GetPurchaseBlock (pick), PickaxeController.GetBlockCost (pick));
				currencyCostTex = ResourceManager.GetBlockInventoryTexture (iCost.currencyBlock);

				titleStyle = new GUIStyle (TitleText);
				if (pick == Pickaxe.Sandstone || pick == Pickaxe.RedSandstone)
					titleStyle.fontSize = GUIUtil.FontSizeCalc (titleStyle, label, TitleSize);
			} else {
				if (PickaxeController.isVanity(pick))
					stats = PickaxeController.GetStatsString (pick, false);	
			}
			UpdateCostProgress ();
		}

		void UpdateCostProgress(){
			// iCost is still null if the row has never been visible, so there is nothing to format
			// yet.
			if (iCost == null)
				return;

			if (costStyle == null) {
				costStyle = new GUIStyle (GUIUtil.baseTextStyle);
				costStyle.alignment = TextAnchor.MiddleCenter;
				costStyle.normal.textColor = ResourceManager.darkred;
				costStyle_s = new GUIStyle (costStyle);
				costStyle_s.normal.textColor = new Color (0, 0, 0, 0.35f);
			}

			if (String.IsNullOrEmpty (costLabelSuffix)) {
				// Costs above 9999 are shortened with SuffixifyFloat; the result is cached after
				// the first call.
				costLabelSuffix = iCost.cost > 9999 ? GUIUtil.SuffixifyFloat (iCost.cost) : iCost.cost + "";
			}

			int bInv = GameData.activeBlockInventory [(int)iCost.currencyBlock];
			if (iCost.currencyBlock == BlockIndex.Runic)
				bInv = RunicDust.RunicDustUIinteger;

			// An affordable cost shows alone in white; otherwise it shows as held/cost in dark
			// red, so 40 held toward 150 reads "40/150".
			if (bInv >= iCost.cost) {
				costText = costLabelSuffix;
				costStyle.normal.textColor = Color.white;
			} else {
				costText = bInv + "/" +  costLabelSuffix;
				costStyle.normal.textColor = ResourceManager.darkred;
			}

			// The font is chosen again only when the text length changes: more than 8 characters
			// uses small, exactly 8 uses medium, and 7 or fewer uses big.
			if (costText.Length != costDigits) {
				costDigits = costText.Length;
				if (costDigits > 8) {
					costStyle.fontSize = PickaxeStoreScrollView.costFontSmall;
					costStyle_s.fontSize = PickaxeStoreScrollView.costFontSmall;
				} else if (costDigits > 7) {
					costStyle.fontSize = PickaxeStoreScrollView.costFontMed;
					costStyle_s.fontSize = PickaxeStoreScrollView.costFontMed;
				} else {
					costStyle.fontSize = PickaxeStoreScrollView.costFontBig;
					costStyle_s.fontSize = PickaxeStoreScrollView.costFontBig;
				}
			}
		}
	}
}

/*
 * Builds and draws a scrolling store list where each row offers one item to buy: the next level of
 * a piece of equipment, a biome item, a special item, a seasonal treasure, a powerup priced in
 * Runic, or a randomly rolled companion. The constructor lays out one template row and computes
 * shared fonts. initGearStoreData then builds a GearStoreRow per candidate item, and each row
 * works out its own label, cost and whether it is hidden. DrawWindow stacks only the shown rows on
 * every GUI pass and handles taps. A purchase rebuilds the list, while BlockChange events refresh
 * rows in place through updateData once ActionSubscribe has run.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GearStoreScrollView : GUITouchScrollView 
{
	// position vars
	Rect rScrollFrame,rList,rBtnContainer,rImgContainer,rTitleContainer,rStrContainer;
	Rect rCostContainer, rCostTextContainer, rCostTextContainer_s , rCostCurrencyContainer;

	Rect rDividerStart, rSkipRow;
	GUIStyle StatsText, SkipRowStyle, AllUnlockStyle;
	/// <summary>
	/// Static because the nested GearStoreRow reads them without a reference to the view. Each
	/// construction of a view overwrites them.
	/// </summary>
	static GUIStyle TitleText;
	static Vector2 TitleSize;
	/// <summary>
	/// Cost font sizes for long, medium and short cost strings. UpdateCostProgress picks one from
	/// the length of a row's cost text.
	/// </summary>
	static int costFontSmall, costFontMed, costFontBig;
	Texture2D BuyBackground, dividerTexture;

	string skipRowText;

	// store power-ups are sold for runic
	static readonly Dictionary<Struts.StorePowerups, Inventory.ItemCost> powerupCosts = new Dictionary<Struts.StorePowerups, Inventory.ItemCost>()
	{
		{Struts.StorePowerups.InstantFire, new Inventory.ItemCost(BlockIndex.Runic, 20)},
		{Struts.StorePowerups.InstantCreep, new Inventory.ItemCost(BlockIndex.Runic, 10)},
	};
	/// <summary>
	/// Only these treasures get a store row. Each one is still hidden unless the active season
	/// lists it and it has not been bought.
	/// </summary>
	static readonly Struts.SeasonalTreasure[] storeTreasures = new Struts.SeasonalTreasure[] { Struts.SeasonalTreasure.PumpkinPie, Struts.SeasonalTreasure.SnowGolem };

	// list of Store UI elements we need    
	private List<GearStoreRow> GearStoreItemList;
	/// <summary>
	/// True when at least one hidden row is waiting on a biome unlock. It adds the "Unlock biomes"
	/// text row below the list and keeps a divider under the last item.
	/// </summary>
	private bool skipRowEnabled;
	/// <summary>
	/// Counts failed buy taps across all rows. Every fifth failure shows a popup and sets it back
	/// to zero; a successful purchase leaves it as it is.
	/// </summary>
	private int errorCount;

	public GearStoreScrollView (Rect wRect, int rowHeight): base(wRect, rowHeight)                       
	{
		// rScrollFrame is the visible viewport in screen space. Row content scrolls inside it over
		// the taller rList.
		rScrollFrame = new Rect (windowRect.x + listMargin.x, windowRect.y + listMargin.y, listSize.x, listSize.y);
		listSize.y = rScrollFrame.height;

		// The cost column is the right quarter of the row. rBtnContainer spans the left three
		// quarters and is used in DrawWindow only to test whether a row is in view.
		rBtnContainer = new Rect (0, 0, rowSize.x - rowSize.x * .25f, rowSize.y);
		rImgContainer = new Rect (.1f * rowSize.y, .2f * rowSize.y, .7f * rowSize.y, .7f * rowSize.y);
		// Title width is what remains after the image with its margin on both sides, a 3% gap and
		// the cost column. Example: a 600x100 row gives an image at x 10 and 70 wide, so the width
		// is 600 - (70 + 20 + 18 + 150) = 342.
		float titleWidth = rowSize.x - (rImgContainer.width + rImgContainer.x*2 + rowSize.x*.03f + rowSize.x * .25f);

		rTitleContainer = new Rect (rImgContainer.xMax + .04f * rowSize.x, 0, titleWidth, rowSize.y * .6f);
		rStrContainer = new Rect (rImgContainer.xMax + rowSize.x * 0.06f, rTitleContainer.yMax, rowSize.x * .9f - (rImgContainer.width + rImgContainer.x*2) - rowSize.x * .25f, rowSize.y * .4f);
		rCostContainer = new Rect (rowSize.x - rowSize.x * 0.25f, .1f * rowSize.y, rowSize.x * 0.25f, 0.8f * rowSize.y);
		rCostTextContainer = new Rect (rCostContainer.x, rCostContainer.y, rCostContainer.width, rCostContainer.height * 0.45f);
		// Shadow copy of the cost text box, nudged right and down by 0.25% of the screen width.
		// The translucent shadow text is drawn here before the main text.
		rCostTextContainer_s = new Rect (rCostTextContainer.x + Screen.width * 0.0025f, rCostTextContainer.y + Screen.width * 0.0025f, rCostTextContainer.width, rCostTextContainer.height);
		// The currency icon is a square 55% of the cost box height, centred across the cost column
		// below the cost text.
		rCostCurrencyContainer = new Rect (rCostContainer.x + (rCostContainer.width - rCostContainer.height * .55f)/2, rCostTextContainer.yMax * .85f, rCostContainer.height * 0.55f, rCostContainer.height * 0.55f);

		// A thin line along the bottom edge of the first row. Like the other templates, its copy
		// moves down with each shown row.
		rDividerStart = new Rect (rowSize.x * .02f, rowSize.y, rowSize.x * .96f, rowSize.y * .03f);
		rSkipRow = new Rect (0, 0, rowSize.x, rowSize.y);                                        
		skipRowText = "Unlock biomes to\ndiscover new Gear";

		StatsText = new GUIStyle(GUIUtil.baseTextStyle);
		StatsText.fontSize = (int)(Screen.width/640f*20);
		StatsText.normal.textColor = new Color (0.85f, 0.85f, 0.85f);
		StatsText.alignment = TextAnchor.MiddleLeft;

		SkipRowStyle = new GUIStyle(StatsText);
		SkipRowStyle.alignment = TextAnchor.MiddleCenter;

		AllUnlockStyle = new GUIStyle (GUIUtil.baseTextStyle);
		AllUnlockStyle.alignment = TextAnchor.MiddleCenter;
		AllUnlockStyle.fontSize = GUIUtil.FontSizeCalc (AllUnlockStyle, skipRowText, new Vector2 (windowRect.width * 0.9f, windowRect.height * 0.2f));

		TitleSize = new Vector2 (rTitleContainer.width, rTitleContainer.height);

		TitleText = new GUIStyle (GUIUtil.baseTextStyle);
		// The base title font fits a reference label into the title box. SetItem only ever shrinks
		// it for longer labels, so no title is drawn larger than this.
		TitleText.fontSize = GUIUtil.FontSizeCalc (TitleText, "Obsidian Pickaxe", TitleSize);
		TitleText.alignment = TextAnchor.LowerLeft;

		GUIStyle gS = new GUIStyle (GUIUtil.baseTextStyle);
		gS.alignment = TextAnchor.MiddleCenter;
		// Three sizes fitted to sample strings of 7, 9 and 10 characters. Longer "held/cost"
		// strings therefore get a smaller font.
		costFontBig = GUIUtil.FontSizeCalc (gS, "999/999", new Vector2 (rCostTextContainer.width * 0.9f, rCostTextContainer.height * 0.9f));
		costFontMed = GUIUtil.FontSizeCalc (gS, "9998/9999", new Vector2 (rCostTextContainer.width * 0.9f, rCostTextContainer.height * 0.9f));
		costFontSmall = GUIUtil.FontSizeCalc (gS, "9999/10000", new Vector2 (rCostTextContainer.width * 0.9f, rCostTextContainer.height * 0.9f));

		BuyBackground = Resources.Load ("Textures/GUI/small_button") as Texture2D;
		dividerTexture = GUIUtil.colorPixel(new Color(0.7f, 0.7f, 0.7f, 0.2f));

		// Rows must be built after the static styles and fonts above are set, because each
		// GearStoreRow sizes its title and cost styles from them.
		initGearStoreData ();
	}

	/// <summary>
	/// While subscribed, every BlockChange refreshes labels, costs and hidden state through
	/// updateData. ActionUnSubscribe removes the handler; otherwise the event keeps a reference to
	/// this view.
	/// </summary>
	public override void ActionSubscribe(){
		//record that we want it to refresh any UI bits with it in view
		ResourceManager.BlockLevelManager.BlockChange += updateData;
	}

	public override void ActionUnSubscribe(){
		ResourceManager.BlockLevelManager.BlockChange -= updateData;
	}

	public override void DrawWindow(){
		// Clicks below act only when mainGUI.IsGUIinteractable accepts this same depth.
		GUI.depth = 4;
		// Working copies of the templates. They are moved down once per shown row during this
		// pass, so every pass starts again from the first row.
		Rect tempRect1 = new Rect(rBtnContainer);
		Rect tempRect2 = new Rect(rImgContainer);
		Rect tempRect3 = new Rect(rTitleContainer);
		Rect tempRect4 = new Rect(rStrContainer);
		Rect tempRect5 = new Rect(rCostContainer);
		Rect tempRect6 = new Rect(rCostTextContainer);
		Rect tempRect6_s = new Rect(rCostTextContainer_s);
		Rect tempRect7 = new Rect(rCostCurrencyContainer);
		Rect tempRect8 = new Rect(rDividerStart);

		// With NaN, every comparison in the visibility test below is false and no row would be
		// drawn, so the offset is reset to the top.
		if (float.IsNaN(scrollPosition.y)) {
			scrollPosition.y = 0f;
		}

		// Number of shown rows so far, including the current one.
		int drawn = 0;
		scrollPosition = GUI.BeginScrollView(rScrollFrame, scrollPosition, rList, GUIStyle.none, GUIStyle.none);
			for (int rowIndex = 0; rowIndex < GearStoreItemList.Count; rowIndex++) {
				GearStoreRow sRow = GearStoreItemList[rowIndex];
				// Hidden rows take no space. The rectangles are not advanced, so the next shown
				// row fills this slot.
				if (sRow.skipped)
					continue;
				drawn ++;

				//bound our rows so we're not trying to draw all of them
				if (tempRect1.yMax >= scrollPosition.y && tempRect1.yMin <= scrollPosition.y + rScrollFrame.height) { 
					// A divider goes under every shown row except the last one, unless the skip
					// text follows it. Example: with numRows 9, the ninth row gets no divider.
					if (drawn < numRows || skipRowEnabled)
						GUI.DrawTexture(tempRect8, dividerTexture);

					if (sRow.img != null)
						GUI.DrawTexture (tempRect2, sRow.img);
					GUI.Label (tempRect3, sRow.label, sRow.titleStyle);
					GUI.Label (tempRect4, sRow.stats, StatsText);

					GUI.DrawTexture (tempRect5, BuyBackground);
					// The shadow style is drawn first at the offset box, so the main cost text on
					// the next line sits on top of it.
					GUI.Label (tempRect6_s, sRow.costText, sRow.costStyle_s);
					GUI.Label (tempRect6, sRow.costText, sRow.costStyle);
					if (sRow.currencyCostTex != null)
						GUI.DrawTexture (tempRect7, sRow.currencyCostTex);

					// Only the Boots and Carrot rows carry a crumb. Their tweened indicator is
					// created on the first draw while the crumb is enabled, and updateData
					// discards it when the item becomes unaffordable.
					if (sRow.crumb != null && ResourceManager.breadcrumbGUI.IsSpecialCrumbEnabled(sRow.crumb.Value)) {
						if (sRow.rBreadcrumbContainer == null){
							sRow.rBreadcrumbContainer = new LTRect(BreadcrumbGUI.IndicatorRectFromBounds(tempRect7));
							BreadcrumbGUI.StartTween(sRow.rBreadcrumbContainer, 0);
						}
						GUI.DrawTexture(sRow.rBreadcrumbContainer.rect, BreadcrumbGUI.breadCrumbTexture);
					}

					// The image also works as an invisible button that opens an info popup for the
					// item. Powerup rows have no such popup.
					if (GUI.Button(tempRect2, GUIContent.none, GUIStyle.none) && mainGUI.IsGUIinteractable(GUI.depth) && sRow.iType != Struts.ItemType.StorePowerup) {
						//popup info box for the item as owned
						ResourceManager.PopupViewController.ShowPopup(new GearInfoPopup(new GearInventoryScrollView.GearItem(sRow.iType, sRow.index)), false);
					}

					// The cost box is the buy button. A successful purchase rebuilds every row
					// from scratch, which also drops any breadcrumb tweens already created.
					if (GUI.Button(tempRect5, GUIContent.none, GUIStyle.none) && mainGUI.IsGUIinteractable(GUI.depth)) {                        
						if (sRow.AttemptPurchase()){
							initGearStoreData();
						}else{
							// On the fifth failed tap the counter is reset and a FlybyPopup for
							// this row's currency block is shown.
							errorCount ++;
							if (errorCount >= 5){
								errorCount = 0;
								ResourceManager.PopupViewController.ShowPopup (new FlybyPopup(sRow.iCost.currencyBlock, 2.5f), false);
							}
						}
					}
				}

				// Advance every working rectangle by one row height, only for rows that are shown.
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

			// The skip text takes the slot right after the last shown row. updateViewCalc reserves
			// one extra row height for it.
			if (skipRowEnabled){
				rSkipRow.y = tempRect1.y;
				GUI.Label (rSkipRow, skipRowText, SkipRowStyle);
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
	/// Rebuilds the list in a fixed order: one row per equipment slot, then the biome items of
	/// every biome index (not only unlocked ones, since unavailable ones hide themselves), every
	/// special item, the store treasures, the Runic powerups and a single companion row. Each row
	/// computes its state in its constructor, and the scroll size is then recalculated.
	/// </summary>
	void initGearStoreData(){
		GearStoreItemList = new List<GearStoreRow> ();
		for (int i = 0; i < GameData.ppsEquipmentLevels.Length; i++)
			GearStoreItemList.Add (new GearStoreRow (Struts.ItemType.Equipment, i));

		for (int i = 0; i < GameData.biomesUnlocked.Length; i++)
			foreach (int t in PPSBiomeItems.GetIntIndexesForBiome((Struts.Biomes)i))
				GearStoreItemList.Add (new GearStoreRow (Struts.ItemType.BiomeSpecific, t));

		foreach (Struts.SpecialItem s in Enum.GetValues(typeof(Struts.SpecialItem)))
			GearStoreItemList.Add (new GearStoreRow (Struts.ItemType.Special, (int)s));

		foreach (Struts.SeasonalTreasure t in storeTreasures)
			GearStoreItemList.Add (new GearStoreRow (Struts.ItemType.SeasonalTreasure, (int)t));

		foreach (Struts.StorePowerups p in powerupCosts.Keys)
			GearStoreItemList.Add (new GearStoreRow (Struts.ItemType.StorePowerup, (int)p));

		// The companion row starts with index -1. Its first UpdateItem replaces the index with the
		// rolled companion.
		GearStoreItemList.Add (new GearStoreRow (Struts.ItemType.Companion, -1));

		updateViewCalc ();
	}

	//this being called as a result of a given opened UI being changed
	public override void updateData(){
		// Each row recomputes its hidden state and cost text against the current inventory.
		foreach (GearStoreRow sRow in GearStoreItemList) {
			sRow.UpdateItem ();
			// A breadcrumb that is showing is dropped once the player holds less of the currency
			// block than the cost. The crumb and the matching tutorial flag (PPS for Boots, Carrot
			// otherwise) are cleared, and the tween is discarded so DrawWindow creates a fresh one
			// if the crumb comes back.
			if (sRow.rBreadcrumbContainer != null && !sRow.skipped
				&& GameData.activeBlockInventory [(int)sRow.iCost.currencyBlock] < sRow.iCost.cost){
				//they no longer have enough of the required block, kill the tutorial
				ResourceManager.breadcrumbGUI.ClearSpecialCrumb (sRow.crumb.Value);
				ResourceManager.TutorialController.SetCrumb (sRow.crumb == BreadcrumbGUI.SpecialCrumbs.Boots ? Struts.TutorialType.PPS : Struts.TutorialType.Carrot, false);
				sRow.rBreadcrumbContainer = null;
			}
		}

		// Hidden states may have changed, so the row count and scroll height are recalculated.
		updateViewCalc ();
	}

	/// <summary>
	/// Derives the shown row count, the skip text flag, the scroll range and the thumb's visibility
	/// from the rows' hidden flags.
	/// </summary>
	private void updateViewCalc(){
		//compute how many rows are skipped, and whether any wait on a biome unlock
		int skipped = 0;
		skipRowEnabled = false;
		foreach (GearStoreRow sRow in GearStoreItemList)
			if (sRow.skipped){
				skipped ++;
				// Any hidden row waiting on a biome unlock turns the skip text on.
				skipRowEnabled |= sRow.biomeSkip;
			}

		numRows = GearStoreItemList.Count - skipped;

		//calculate the required pixel offsets as per rows, never changes unless UI is changed
		float scrollHeight = (numRows + (skipRowEnabled ? 1:0)) * rowSize.y;

		//find the high range allowable for scrolling, draw rectangle accordingly
		scrollMax = scrollHeight - listSize.y;
		// The content height adds 5% of a row below the last row. Example: 12 rows, 3 hidden (one
		// waiting on a biome), row height 100 gives numRows 9, a scrollHeight of 1000 and rList
		// 1005 tall; with an 800 viewport, scrollMax is 200 and the thumb is shown.
		rList = new Rect (0, 0, rowSize.x, scrollHeight + rowSize.y*.05f);

		scrollThumbEnabled = rList.height > listSize.y ? true : false;
	}

	/// <summary>
	/// One store entry. index is the value, in the enum matching iType, of the equipment, biome
	/// item, special item, treasure, powerup or companion. level holds the state the display was
	/// last built for; it starts at -1 so the first update builds the display.
	/// </summary>
	private class GearStoreRow{
		public Struts.ItemType iType;
		public int index, level = -1;
		public string label, stats, costText, costLabelSuffix;
		public Texture2D img, currencyCostTex;
		public Inventory.ItemCost iCost;
		public bool skipped, biomeSkip;
		public GUIStyle titleStyle, costStyle, costStyle_s;
		/// <summary>
		/// Length of costText when the font was last picked. SetItem resets it to 0 to force a new
		/// pick.
		/// </summary>
		public int costDigits;
		/// <summary>
		/// Set only for the Boots equipment row and the Carrot biome item row.
		/// </summary>
		public BreadcrumbGUI.SpecialCrumbs? crumb;
		public LTRect rBreadcrumbContainer;

		public GearStoreRow (Struts.ItemType type, int itemIndex){
			iType = type;
			index = itemIndex;
			if (type == Struts.ItemType.Equipment && index == (int)Struts.PPSEquipment.Boots)
				crumb = BreadcrumbGUI.SpecialCrumbs.Boots;
			else if (type == Struts.ItemType.BiomeSpecific && index == (int)Struts.BiomeItem.CarrotOnStick)
				crumb = BreadcrumbGUI.SpecialCrumbs.Carrot;
			// Fills label, cost and hidden state straight away, so the row is ready before its
			// first draw.
			UpdateItem ();
		}

		/// <summary>
		/// Passes the purchase to the module for the row type and returns whether it went through.
		/// Equipment, powerup and companion rows pass the cost shown on the row; the other types
		/// work out their own price. A successful biome item purchase also runs the achievement
		/// check.
		/// </summary>
		public bool AttemptPurchase(){
			switch (iType) {
				case Struts.ItemType.Equipment:
					return GameData.upgradePPSItem ((Struts.PPSEquipment)index, iCost);
				case Struts.ItemType.BiomeSpecific:
					if (!PPSBiomeItems.AttemptPurchase ((Struts.BiomeItem)index))
						return false;
					Achievements.BiomeItemCheck ();
					return true;
				case Struts.ItemType.Special:
					return SpecialItems.AttemptPurchase ((Struts.SpecialItem)index);
				case Struts.ItemType.SeasonalTreasure:
					return SeasonalItems.AttemptTreasurePurchase ((Struts.SeasonalTreasure)index);
				case Struts.ItemType.StorePowerup:
					return GameData.attemptStorePowerupPurchase ((Struts.StorePowerups)index, iCost);
				case Struts.ItemType.Companion:
					return GameData.purchaseRandPPSItem ((Struts.PPSCompanion)index, iCost);
			}
			return false;
		}

		/// <summary>
		/// Recomputes whether the row is hidden. Only when the tracked state differs from level
		/// does it also rebuild title, sub-label, image and cost. Hidden rows return early, which
		/// skips the cost text refresh at the end.
		/// </summary>
		public void UpdateItem(){
			skipped = biomeSkip = false;
			int curLevel = 0;
			switch (iType) {
				case Struts.ItemType.Equipment:
					Struts.PPSEquipment equip = (Struts.PPSEquipment)index;
					curLevel = GameData.ppsEquipmentLevels [index];
					// Fully upgraded equipment is hidden without biomeSkip, so it does not turn on
					// the unlock text.
					if (curLevel >= PPSGear.FinalLevelForItem (equip)) {
						skipped = true;
						return;
					}
					if (curLevel != level) {
						int tier, tail;
						PPSGear.GetTierAndTailForLevel (equip, curLevel + 1, out tier, out tail);
						// The sub-label describes the step to level curLevel + 1. When that step
						// ends a tier it reads "Unlocks the next tier"; otherwise it shows the PPS
						// gain. Example: rates of 50 now and 65 next give "+15 PPS".
						SetItem (PPSGear.GetStoreNameForLevel (equip, curLevel + 1),
							tail == PPSGear.maxPPSTierLevel ? "Unlocks the next tier" : "+" + (PPSGear.GetPPSrateForItem (equip, curLevel + 1) - PPSGear.GetPPSrateForItem (equip, curLevel)) + " PPS",
							PPSGear.GetPPSTexture (equip, tail), PPSGear.GetCostForPPS (equip, curLevel + 1));
						level = curLevel;
					}
					// A level with no store name hides the row.
					if (String.IsNullOrEmpty (label)) {
						skipped = true;
						return;
					}
					BlockIndex b = iCost.currencyBlock;
					// A level priced in a block from a biome above the highest one reached, with
					// none of that block held, is hidden with biomeSkip, which shows the unlock
					// text. Levels priced in Runic are never hidden this way.
					if (b != BlockIndex.Runic && Inventory.BiomeIndexForBlock (b) > GameData.TopBiomeIndex () && GameData.activeBlockInventory [(int)b] < 1) {
						skipped = biomeSkip = true;
						return;
					}
					break;
				case Struts.ItemType.BiomeSpecific:
					Struts.BiomeItem bItem = (Struts.BiomeItem)index;
					if (!PPSBiomeItems.IsAvailable (bItem)) {
						skipped = true;
						// An unavailable biome item turns on the unlock text only while its level
						// is still 0; one already owned is just hidden.
						biomeSkip = GameData.biomeItems [index] == 0;
						return;
					}
					curLevel = GameData.biomeItems [index];
					if (curLevel != level) {
						// A level above 0 adds the next level to the title: level 2 shows " Level
						// 3". The carrot gets a fixed sub-label; other items show their PPS rate
						// at level 1.
						SetItem (Struts.GetEnumDescription (bItem) + (curLevel > 0 ? " Level " + (curLevel + 1) : string.Empty),
							bItem == Struts.BiomeItem.CarrotOnStick ? "Collect picks while idle" : "+" + PPSBiomeItems.GetPPSrateForItem (bItem, 1) + " PPS",
							Resources.Load (PPSGear.biomeTexPath + bItem.ToString ()) as Texture2D, PPSBiomeItems.GetCost (bItem));
					}
					break;
				case Struts.ItemType.Special:
					Struts.SpecialItem sItem = (Struts.SpecialItem)index;
					if (!SpecialItems.IsAvailable (sItem)) {
						skipped = true;
						return;
					}
					curLevel = SpecialItems.ItemLevel (sItem);
					if (curLevel != level) {
						// Name, sub-label and image are taken for the next level, curLevel + 1.
						SetItem (SpecialItems.GetName (sItem, curLevel + 1), SpecialItems.GetSubLabel (sItem, curLevel + 1),
							SpecialItems.GetImage (sItem, curLevel + 1), SpecialItems.GetCost (sItem));
					}
					break;
				case Struts.ItemType.SeasonalTreasure:
					Struts.SeasonalTreasure sTreasure = (Struts.SeasonalTreasure)index;
					// Only the Harvest and Winter seasons have treasure lists. With any other
					// season, a treasure missing from the active list, or one already bought, the
					// row is hidden.
					List<Struts.SeasonalTreasure> inSeason = GameData.ACTIVE_SEASON == Struts.SpecialEvent.Harvest ? Struts.SeasonHarvest_Treasures
						: GameData.ACTIVE_SEASON == Struts.SpecialEvent.Winter ? Struts.SeasonWinter_Treasures : null;
					if (inSeason == null || !inSeason.Contains (sTreasure) || GameData.seasonalTreasures [index]) {
						skipped = true;
						return;
					}
					// curLevel stays 0 for treasures, so level becomes 0 after the first update
					// and this SetItem runs once per row.
					if (level != 0) {
						SetItem (Struts.GetEnumDescription (sTreasure), "+" + (Struts.getSeasonalTreasureStrength (sTreasure) * 100) + "% PPS",
							Resources.Load (PPSGear.seasonTexPath + sTreasure.ToString ()) as Texture2D, SeasonalItems.GetTreasureCost (sTreasure));
					}
					break;
				case Struts.ItemType.StorePowerup:
					Struts.StorePowerups powerup = (Struts.StorePowerups)index;
					if (!GameData.StorePowerup_available (powerup)) {
						skipped = true;
						return;
					}
					// As with treasures, this SetItem runs only on the row's first update.
					if (level != 0) {
						SetItem (Struts.GetEnumDescription (powerup),
							powerup == Struts.StorePowerups.InstantFire ? "Go On Fire right now!" : "Summon a Creep right now!",
							Resources.Load (PPSGear.treasureTexPath + powerup.ToString ()) as Texture2D, powerupCosts [powerup]);
					}
					break;
				case Struts.ItemType.Companion:
					// A companion offer is rolled when none is pending, which a cost below 1
					// indicates.
					if (GameData.randPPSitemCost < 1)
						GameData.generateRandomPPSForPurchase ();
					// Packs the offered companion, its currency block and that companion's level
					// into one number, so a change to any of them rebuilds the row. Example:
					// companion 2, block 7 and level 3 give 200703.
					curLevel = GameData.randPPSitem * 100000 + GameData.randBlockPPSitemIndex * 100 + GameData.ppsCompanionLevels [GameData.randPPSitem];
					if (curLevel != level) {
						// The row's index takes the rolled companion so that AttemptPurchase buys
						// that one.
						index = GameData.randPPSitem;
						Struts.PPSCompanion companion = (Struts.PPSCompanion)index;
						SetItem (Struts.GetEnumDescription (companion), "+" + Struts.getPPSCompanionStrength (companion) + " PPS",
							Resources.Load (PPSGear.companTexPath + companion.ToString ()) as Texture2D,
							new Inventory.ItemCost ((BlockIndex)GameData.randBlockPPSitemIndex, GameData.randPPSitemCost));
					}
					break;
			}
			level = curLevel;
			UpdateCostProgress ();
		}

		/// <summary>
		/// Clearing costLabelSuffix and costDigits makes the next UpdateCostProgress rebuild the
		/// cost string and its font size for the new cost.
		/// </summary>
		void SetItem(string title, string sub, Texture2D image, Inventory.ItemCost cost){
			label = title;
			stats = sub;
			img = image;
			iCost = cost;
			currencyCostTex = ResourceManager.GetBlockInventoryTexture (iCost.currencyBlock);
			costLabelSuffix = null;
			costDigits = 0;

			// Each row gets its own title style, shrunk to fit a longer label but never larger
			// than the shared title size. An empty label keeps the shared size.
			titleStyle = new GUIStyle (TitleText);
			if (!String.IsNullOrEmpty (label))
				titleStyle.fontSize = Math.Min (TitleText.fontSize, GUIUtil.FontSizeCalc (titleStyle, label, TitleSize));
		}

		/// <summary>
		/// With no cost set, the row gets no cost text or cost styles.
		/// </summary>
		void UpdateCostProgress(){
			if (iCost == null)
				return;

			// Styles are created once per row; later updates only change their colour and font
			// size.
			if (costStyle == null) {
				costStyle = new GUIStyle (GUIUtil.baseTextStyle);
				costStyle.alignment = TextAnchor.MiddleCenter;
				costStyle.normal.textColor = ResourceManager.darkred;
				costStyle_s = new GUIStyle (costStyle);
				costStyle_s.normal.textColor = new Color (0, 0, 0, 0.35f);
			}

			if (String.IsNullOrEmpty (costLabelSuffix)) {
				// Costs above 9999 are abbreviated by SuffixifyFloat, and smaller ones are shown
				// in full. The string is kept until SetItem clears it.
				costLabelSuffix = iCost.cost > 9999 ? GUIUtil.SuffixifyFloat (iCost.cost) : iCost.cost + "";
			}

			int bInv = GameData.activeBlockInventory [(int)iCost.currencyBlock];
			// The Runic balance comes from RunicDust instead of the block inventory.
			if (iCost.currencyBlock == BlockIndex.Runic)
				bInv = RunicDust.RunicDustUIinteger;

			// An affordable cost shows only the price, in white. Otherwise it shows "held/price"
			// in dark red, so 40 held of 120 gives "40/120".
			if (bInv >= iCost.cost) {
				costText = costLabelSuffix;
				costStyle.normal.textColor = Color.white;
			} else {
				costText = bInv + "/" +  costLabelSuffix;
				costStyle.normal.textColor = ResourceManager.darkred;
			}

			// The font is picked again only when the text length changes: 9 or more characters get
			// the small size, exactly 8 the medium size, and 7 or fewer the big size. The shadow
			// always gets the same size.
			if (costText.Length != costDigits) {
				costDigits = costText.Length;
				if (costDigits > 8) {
					costStyle.fontSize = GearStoreScrollView.costFontSmall;
					costStyle_s.fontSize = GearStoreScrollView.costFontSmall;
				} else if (costDigits > 7) {
					costStyle.fontSize = GearStoreScrollView.costFontMed;
					costStyle_s.fontSize = GearStoreScrollView.costFontMed;
				} else {
					costStyle.fontSize = GearStoreScrollView.costFontBig;
					costStyle_s.fontSize = GearStoreScrollView.costFontBig;
				}
			}
		}
	}
}

/*
 * Shows the active pickaxe at the top: title, stats, level, a preview and, when an upgrade is
 * available, the required block with a progress bar and cost. Below that is a scrollable grid of
 * round buttons for choosing the active pickaxe. The nested PickRow caches each pickaxe's display
 * state from PickaxeController, and pickRows is indexed by Pickaxe value. updateData refreshes
 * every row on a pickaxe change, while updateBlockBreak refreshes only the active row on a block
 * change. When the active pickaxe has enough blocks, an animated arrow appears and tapping the
 * preview upgrades it; otherwise the tap opens an info popup.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PickaxeInventoryView : GUITouchScrollView {

	private Rect rTitleContainer;
	private Rect rStatsContainer;
	private Rect rUpBlockImg;
	private Rect rUpProgBar;
	private Rect rUpCount;
	private Rect rPickaxeImage;
	private Rect rLvlContainer;
	private Rect rDividerStart;
	private Rect rTitleMax;
	private Rect rStatsMax;
	private Rect rScrollFrame;

	private Rect rCircContainer;
	private Rect rCircImgContainer;
	private Rect rCircLockContainer;
	private float rCircX_padding;
	private float rCircImg_buffer;
	private float rCircLock_buffer;

	private Color blackOverlay;

	private GUIStyle TitleTextStyle;
	private GUIStyle StatsTextStyle;
	private GUIStyle LvlTextStyle;
	private GUIStyle BlockTitleStyle;
	private GUIStyle BlockCostStyle;
	private GUIStyle BlockCostStyleUnavail;

	private Texture2D c_btn_texture;
	private Texture2D c_btn__sel_texture;
	private Texture2D lockTexture;
	private Texture2D dividerTex;
	private Texture2D progBarTex;
	private int itemsPerRow;

	private int errorCount=0;

	private bool isTabletSize;
	private float buttonSize;

	private LTRect rUpArrowContainer;
	private Texture2D rUpArrowTexture;
	private float rUpArrowYloc;
	private LTDescr rUpAnimation;

	/// <summary>
	/// Holds the display state for one pickaxe so DrawWindow does not query the controller for
	/// every button each frame.
	/// </summary>
	private class PickRow {
		public Pickaxe pick;
		public bool unlocked;
		public bool upgradeAvailable;
		public bool enoughCurrencyForUpgrade;
		public bool isMaxLevel;
		public int level;
		public int blockCost;
		public string label;
		public string stats;
		public string levelTxt;
		public string pickInfo;
		public string blockName;
		public Texture2D img; 	// pickaxe Img
		public Texture2D blockImg;
		public BlockIndex upgradeBlock;
		public Rect upgradeProgBar;
		public float upgradeProgBarFullWidth;
		
		/// <summary>
		/// The upgrade block, image, cost and name are set only when the pickaxe can be upgraded;
		/// otherwise they stay null or zero. enoughCurrencyForUpgrade stays false until Update runs
		/// UpdateProgBar.
		/// </summary>
		public PickRow( Pickaxe pickaxe, Rect ProgBarSize) {
			pick = pickaxe;
			unlocked = PickaxeController.IsUnlocked(pick);
			level = PickaxeController.GetLevel(pick);
			upgradeAvailable = PickaxeController.IsUpgradableNow(pick);
			img = ResourceManager.GetPickaxeInventoryTexture(pick, false);
			// At level 1 the level label is empty.
			levelTxt = level==1? string.Empty:"Level "+level;
			label = Struts.GetEnumDescription(pick) + " Pickaxe";
			stats = PickaxeController.GetStatsString(pick,false);
			pickInfo = PickaxeController.GetDescription(pick);
			isMaxLevel = PickaxeController.IsMaxLevel(pick);
			if (PickaxeController.CanBeUpgraded(pick) ) {
				upgradeBlock = PickaxeController.GetPurchaseBlock (pick);
				blockImg = ResourceManager.GetBlockInventoryTexture (upgradeBlock);
				blockCost = PickaxeController.GetBlockCost(pick);
				blockName = Inventory.getShortName(Inventory.GetInventoryIndexForBlock(upgradeBlock));
			}

			// This keeps a private copy of the bar rect with full width remembered and the visible
			// width starting at zero.
			upgradeProgBar = new Rect(ProgBarSize);
			upgradeProgBarFullWidth = upgradeProgBar.width;
			upgradeProgBar.width = 0;

		}
		//Pickaxe: picLevels, per update
		public void Update() {
			// check if pickaxe is unlocked or not
			unlocked = PickaxeController.IsUnlocked(pick);
			// check if pickaxe is upgradable
			upgradeAvailable = PickaxeController.IsUpgradableNow(pick);

			// update level and text if pickaxe is upgraded
			if (level != PickaxeController.GetLevel(pick)) {
				// The level-dependent fields are refreshed only when the level has changed since
				// the last call. For vanity pickaxes, the stats are refreshed on every call.
				level = PickaxeController.GetLevel(pick);
				levelTxt = level==1? string.Empty:"Level "+level;

				// update stats
				stats = PickaxeController.GetStatsString(pick,false);

				// update image
				img =ResourceManager.GetPickaxeInventoryTexture(pick, true);

				// update if Pickaxe is at max level and can or cannot be upgraded
				isMaxLevel = PickaxeController.IsMaxLevel(pick);

				// update block cost
				blockCost = PickaxeController.GetBlockCost(pick);
			}
			else if (PickaxeController.isVanity(pick)) {
				// update stats
				stats = PickaxeController.GetStatsString (pick, false);
			}
			// update progress aquired to upgrade
			UpdateProgBar();
		}

		/// <summary>
		/// Sets the bar width to the fraction of the cost held, capped at full width. For a cost of
		/// 200, holding 50 gives a quarter-width bar and false, and 250 gives a full bar and true.
		/// On the early return, the width keeps its last value.
		/// </summary>
		public void UpdateProgBar(){
			// 1st check if the need Block/Pop Artifact is obtained
			// else check if total cost is not 0
			if (!PickaxeController.IsUpgradableNow (pick) || blockCost<1 || !upgradeAvailable) {
				enoughCurrencyForUpgrade=false;
				return;
			}
			// 2nd check if runic or other block
			float amount = (float)GameData.activeBlockInventory [(int)upgradeBlock];
			// Runic cost is compared against the dust count instead of the block inventory.
			if (upgradeBlock == BlockIndex.Runic)
				amount = RunicDust.RunicDustUIinteger;

			// percentage to next level
			float amountPrec = amount/(float)blockCost;

			// calculate progBar width amount
			float width;

			if (amountPrec >= 1) {
				width = upgradeProgBarFullWidth;
				enoughCurrencyForUpgrade = true;
			}
			else {
				width = upgradeProgBarFullWidth * amountPrec;
				enoughCurrencyForUpgrade = false;		
			}

			upgradeProgBar.width = width;
		}
	}

	private List<PickRow> pickRows;
	private Pickaxe lastClick;

	// used if upgrade in grass powers it
	private Texture2D curPickaxeUpBlock;
	

	public PickaxeInventoryView( Rect wRect, int rowHeight ) : base (wRect,  rowHeight) {
		// Pickaxe
		float pickaxeSize = windowRect.height*.35f;
		// The header height is 35% of window height and the preview image is about half of that.
		float pickaxeImgSize = pickaxeSize*.52f;

		float hBuf = rowSize.x*.02f;
		float vBuf = pickaxeSize*.04f;

		// Title, stats and the upgrade row (block image, bar, count) stack on the left, the
		// preview sits at the right with its level label beneath, and the divider runs below.
		rTitleContainer = new Rect( windowRect.x+listMargin.x+hBuf, windowRect.y+vBuf, rowSize.x-pickaxeImgSize-hBuf*4, pickaxeSize*.20f);
		rStatsContainer = new Rect (rTitleContainer.x, rTitleContainer.yMax+vBuf, rTitleContainer.width+(hBuf*2), rTitleContainer.height);
		rUpBlockImg = new Rect( rTitleContainer.x, rStatsContainer.yMax+vBuf, rTitleContainer.height, rTitleContainer.height);
		rUpProgBar = new Rect( rUpBlockImg.xMax+hBuf, rUpBlockImg.y+vBuf, rStatsContainer.width-rUpBlockImg.height*2.5f-(hBuf*2), rUpBlockImg.height-(2*vBuf));
		rUpCount = new Rect( rUpProgBar.xMax+hBuf, rUpBlockImg.y, rUpBlockImg.height*1.5f, rUpBlockImg.height);

		rPickaxeImage = new Rect( rowSize.x+rTitleContainer.x-pickaxeImgSize-hBuf*2, rTitleContainer.y+vBuf, pickaxeImgSize, pickaxeImgSize);
		rLvlContainer = new Rect( rPickaxeImage.x+hBuf/2f,rPickaxeImage.yMax-pickaxeSize*.03f,pickaxeImgSize-hBuf,pickaxeSize*.15f);
		rDividerStart = new Rect( windowRect.x+listMargin.x, rLvlContainer.yMax+vBuf, rowSize.x, pickaxeSize*.015f);

		// upgrade arrow container
		rUpArrowYloc = rPickaxeImage.y+pickaxeImgSize/3f;
		rUpArrowContainer = new LTRect(rPickaxeImage.x+pickaxeImgSize/4, rUpArrowYloc, pickaxeImgSize/2, pickaxeImgSize/2, 0f);

		// These taller title and stats rects are used when no upgrade row is drawn.
		rTitleMax = new Rect( rTitleContainer.x,rTitleContainer.y+vBuf/2f,rTitleContainer.width, rTitleContainer.height*1.5f);
		rStatsMax = new Rect( rStatsContainer.x, rTitleMax.yMax+vBuf,rStatsContainer.width,rTitleMax.height);

		isTabletSize = (float)Screen.height / (float)Screen.width <= 1.55f;
		// A height/width ratio of 1.55 or less puts 4 buttons in a row, and taller screens get 3.
		itemsPerRow = isTabletSize?4:3;

		// The grid fills the space from below the divider to the window bottom, and listSize.y is
		// overwritten so scroll limits use this height.
		rScrollFrame = new Rect( windowRect.x+listMargin.x, rDividerStart.yMax+vBuf, listSize.x, windowRect.height-(rDividerStart.yMax-windowRect.y)-vBuf*2);
		listSize.y = rScrollFrame.height;

		if (isTabletSize) {
			// seems designed for tablets
			rowSize.y = (int)(listSize.x*.23f);
			buttonSize = listSize.x * 0.19f;
		}
		else {
			// iphone 3.5 scaling
			rowSize.y = (int)(listSize.x * .3f);
			buttonSize = listSize.x * 0.26f;
		}


		// Circle button container sizes, 
		rCircContainer = new Rect(listSize.x*.05f,listSize.x*0.04f,buttonSize,buttonSize);
		// This spreads itemsPerRow+1 equal gaps across the width. A 600 width with 4 buttons of
		// 114 gives (600-456)/5 = 28.8.
		rCircX_padding = (listSize.x - (itemsPerRow*buttonSize))/(itemsPerRow+1);

		rCircImg_buffer = buttonSize*.19f;
		rCircImgContainer = new Rect(rCircContainer.x+rCircImg_buffer,rCircContainer.y+rCircImg_buffer,buttonSize*.62f,buttonSize*.62f);

		rCircLock_buffer = buttonSize *.3f;
		rCircLockContainer = new Rect(rCircContainer.x+rCircLock_buffer, rCircContainer.y+rCircLock_buffer, buttonSize*.4f,buttonSize*.4f);

		// Circle Containers
		blackOverlay = new Color(0,0,0,.7f);

		// Pickaxe Text
		TitleTextStyle = new GUIStyle (GUIUtil.baseTextStyle);
		// Each font size is computed from a sample string and the size of the rect it must fill.
		TitleTextStyle.fontSize = GUIUtil.FontSizeCalc (TitleTextStyle, "Obsidian Pickaxe", new Vector2(rTitleContainer.width, rTitleContainer.height));
		TitleTextStyle.alignment = TextAnchor.MiddleLeft;

		StatsTextStyle = new GUIStyle (GUIUtil.baseTextStyle);
		StatsTextStyle.richText = true;
		StatsTextStyle.fontSize = GUIUtil.FontSizeCalc (StatsTextStyle, "Strength: 555    Crit: 55%", new Vector2(rStatsContainer.width, rStatsContainer.height));

		LvlTextStyle = new GUIStyle (GUIUtil.baseTextStyle);
		LvlTextStyle.alignment = TextAnchor.MiddleCenter;
		LvlTextStyle.fontSize = GUIUtil.FontSizeCalc (LvlTextStyle, "Level 10", new Vector2(rLvlContainer.width, rLvlContainer.height));


		BlockTitleStyle = new GUIStyle (LvlTextStyle);
		BlockTitleStyle.fontSize = GUIUtil.FontSizeCalc (BlockTitleStyle, "Glowstone Dust", new Vector2(rUpProgBar.width, rUpProgBar.height));

		BlockCostStyle = new GUIStyle (LvlTextStyle);
		BlockCostStyle.fontSize = GUIUtil.FontSizeCalc (BlockCostStyle, "9999", new Vector2(rUpCount.width, rUpCount.height));

		BlockCostStyleUnavail = new GUIStyle (BlockCostStyle);
		BlockCostStyleUnavail.normal.textColor = ResourceManager.darkred;

		dividerTex = GUIUtil.colorPixel(new Color(.7f,.7f,.7f,.4f));
		progBarTex = GUIUtil.colorPixel(new Color(0,.996f,0,.7f));

		// pickaxe images
		c_btn_texture = Resources.Load ("Textures/GUI/c_btn") as Texture2D;
		c_btn__sel_texture = Resources.Load ("Textures/GUI/c_btn_sel") as Texture2D;
		lockTexture = Resources.Load ("Textures/GUI/lock") as Texture2D;

		rUpArrowTexture = Resources.Load("Textures/GUI/upgradeArrow") as Texture2D;

		initPickRows ();

	}

	public override void ActionSubscribe() {
		PickaxeGO_Controller.PickaxeChange += updateData;
		ResourceManager.BlockLevelManager.BlockChange += updateBlockBreak;
	}
	public override void ActionUnSubscribe() {
		PickaxeGO_Controller.PickaxeChange -= updateData;
		ResourceManager.BlockLevelManager.BlockChange -= updateBlockBreak;

		// reset arrow alpha
		rUpArrowContainer.alpha = 0;
		if (rUpAnimation!=null) {
			LeanTween.cancel(rUpArrowContainer, rUpAnimation.uniqueId);
			rUpAnimation=null;
		}

		errorCount=0;
	}



	public override void DrawWindow () {
		// This depth is passed to IsGUIinteractable for every tap check below.
		GUI.depth = 4;
		PickRow activePick = pickRows [(int)PickaxeController.activePickaxe];
		// Without an available upgrade, the block row is omitted and the larger title and stats
		// rects are used.
		if (activePick.upgradeAvailable == false) {
			// bigger title and stats, no block
			GUI.Label (rTitleMax, activePick.label, TitleTextStyle);
			GUI.Label (rStatsMax, activePick.stats, StatsTextStyle);
		
		} else {
			// draw normal title and stats
			GUI.Label (rTitleContainer, activePick.label, TitleTextStyle);
			GUI.Label (rStatsContainer, activePick.stats, StatsTextStyle);

			// draw texture for upgrade block
			GUI.DrawTexture (rUpBlockImg, activePick.blockImg);

			// draw cost to upgrade of block
			GUI.Label (rUpCount, activePick.blockCost.ToString(), BlockCostStyle);

			// draw upgrade block progbar
			GUI.DrawTexture (activePick.upgradeProgBar, progBarTex);
			GUI.Box (rUpProgBar, GUIContent.none, ResourceManager.whiteBorder80);

			// draw name of block,relevant
			GUI.Label (rUpProgBar, activePick.blockName, BlockTitleStyle);
		}


		// Level Title
		GUI.Label (rLvlContainer, activePick.levelTxt, LvlTextStyle);

		// draw divider
		GUI.DrawTexture (rDividerStart, dividerTex);

		// draw pickaxe preview
		GUI.DrawTexture (rPickaxeImage, activePick.img);


		// The short-circuit means the preview button here exists only without enough currency; the
		// upgrade tap is handled further down.
		if (!activePick.enoughCurrencyForUpgrade && GUI.Button (rPickaxeImage, GUIContent.none, GUIStyle.none)) {
			// if player lacks currency for upgrade
			ResourceManager.PopupViewController.ShowPopup (new PickaxeInfoPopup (activePick.pick), false);
		}

		// Ceiling division: 10 pickaxes at 4 per row gives 13/4 = 3 rows.
		numRows = (pickRows.Count+itemsPerRow-1)/itemsPerRow;
		int j=1;

		scrollMax = numRows*rowSize.y - listSize.y;
		// The content height has an extra tenth of a row at the bottom.
		Rect rRows = new Rect (0,0,rowSize.x,numRows*rowSize.y+rowSize.y*.1f);

		Rect rPicks = new Rect(rCircContainer);
		Rect rPicksImg = new Rect( rCircImgContainer);
		Rect rPickLock = new Rect(rCircLockContainer);


		if (rRows.height > listSize.y) scrollThumbEnabled = true;
		else scrollThumbEnabled = false;
		if (float.IsNaN(scrollPosition.y)) scrollPosition.y = 0f;
		scrollPosition = GUI.BeginScrollView (rScrollFrame, scrollPosition, rRows, GUIStyle.none, GUIStyle.none);

		for (int i=0; i<pickRows.Count; i++) {
			// Buttons outside the visible band are skipped, but their position still advances.
			if (rPicks.yMax >= scrollPosition.y && rPicks.yMin <= scrollPosition.y + rScrollFrame.height) {
				// The grid slot i maps through PickaxeRenderOrder, so grid order can differ from
				// pickRows order.
				PickRow pr = pickRows[(int)PickaxeController.PickaxeRenderOrder[i]];

				// draw button below
				if (pr.pick == lastClick){
					GUI.DrawTexture( rPicks, c_btn__sel_texture);
				}
				else
					GUI.DrawTexture( rPicks, c_btn_texture);

				// pickaxe image
				GUI.DrawTexture( rPicksImg, pr.img);

				// if pickaxe is locked
				if ( pr.unlocked == false){
					// Block image
					Color tempColor = GUI.color;
					GUI.color = blackOverlay;
					GUI.DrawTexture( rPicks, c_btn_texture);
					GUI.DrawTexture( rPicksImg, pr.img);
					GUI.color = tempColor;

					// lock image
					GUI.DrawTexture(rPickLock, lockTexture);

				}
				if (GUI.Button (rPicks, GUIContent.none, GUIStyle.none)) {
					// if pickaxe is selected
					if (pr.pick == PickaxeController.activePickaxe || pr.pick == lastClick){
						// change back to default menu
						ResourceManager.mainGUI.returnToDefaultGUI();
					}
					else if (mainGUI.IsGUIinteractable(GUI.depth)) {
						if (GameData.isOnFire) {
							// player is on fire
							ResourceManager.PopupViewController.ShowPopup(new SimplePopup("On Fire!","You're still on fire!",true),false);
							ResourceManager.mainGUI.returnToDefaultGUI();
						}
						else if (pr.unlocked) {
							lastClick = pr.pick;
							pr.Update(); 	// update pickaxe selected info
							PickaxeGO_Controller.setActivePickaxe(pr.pick, true, false);
						} else {
							PickaxeLockedPopup pConfirm = new PickaxeLockedPopup(pr.pick, pr.img);
							ResourceManager.PopupViewController.ShowPopup(pConfirm,false);
						}
					}
				}
			}

			// reorder rectangles
			j++;

			// Each button advances one width plus padding; after itemsPerRow buttons, x returns to
			// the first column and y moves down one row.
			rPicks.x = rPicks.xMax + rCircX_padding;
			rPicksImg.x = rPicks.x + rCircImg_buffer;
			rPickLock.x = rPicks.x + rCircLock_buffer;

			if (j>itemsPerRow) {
				j = 1;
				rPicks.x = rCircContainer.x;
				rPicksImg.x = rPicks.x + rCircImg_buffer;
				rPickLock.x = rPicks.x + rCircLock_buffer;

				rPicks.y += rowSize.y;
				rPicksImg.y += rowSize.y;
				rPickLock.y += rowSize.y;
			}
		}

		GUI.EndScrollView ();

		if (scrollThumbEnabled) {
			// The thumb is placed against rScrollFrame, with 2.5% of the free travel kept as a
			// margin at each end. With a 500 frame and 100 thumb: 400 travel, 10 top margin, so
			// half scroll puts it at frame.y+10+190.
			float scrollThumbBuffer = rScrollFrame.height - scrollThumb.height;
			float scrollThumbTopBuffer = scrollThumbBuffer * .025f;
			scrollThumbPos = rScrollFrame.y + scrollThumbTopBuffer + (System.Math.Min(1,scrollPosition.y/scrollMax) * (scrollThumbBuffer - scrollThumbTopBuffer*2) );
			scrollThumb.y = scrollThumbPos;
			GUI.DrawTexture( scrollThumb, scrollThumbTexture);
		}


		if (savedScroll)
			RestoreSavedScrollPosition ();

		if (activePick.enoughCurrencyForUpgrade){

			GUI.DrawTexture(rUpArrowContainer.rect,rUpArrowTexture);
			if (GUI.Button (rPickaxeImage, GUIContent.none, GUIStyle.none) && mainGUI.IsGUIinteractable(GUI.depth)) {
				// if (player has enough currency for upgrade)
				if (PickaxeController.GetPurchaseBlock(activePick.pick)==BlockIndex.Runic) {
					ResourceManager.PopupViewController.ShowPopup (new SpendRunicPopup (activePick.label + " " + activePick.levelTxt, activePick.blockCost, delegate {
						GameData.upgradePickaxeWithBlock (activePick.pick);
						return;
					}), false);

				} else {
				
					// Each failed upgrade counts up; on the fifth, the count resets and a
					// FlybyPopup for the upgrade block is shown.
					if (!GameData.upgradePickaxeWithBlock (activePick.pick))
						errorCount++;
					if (errorCount>=5) {
						errorCount = 0;
						ResourceManager.PopupViewController.ShowPopup(new FlybyPopup(activePick.upgradeBlock, 2.5f),false);
					}
				}
			}

			// animate move if invisible
			if (rUpArrowContainer.alpha == 0) {
				rUpArrowContainer.alpha = 0.01f;
				LeanTween.alpha(rUpArrowContainer, 1, 1f);
				rUpArrowContainer.y = rUpArrowYloc;
				Vector2 dragtoDir = new Vector2 (rUpArrowContainer.x, rUpArrowContainer.rect.y - rUpArrowContainer.rect.height / 4f);
				rUpAnimation = LeanTween.move (rUpArrowContainer, dragtoDir, .5f).setEase (LeanTweenType.easeInSine).setLoopPingPong ();
			}


		}
	}

	void initPickRows() {
		pickRows = new List<PickRow> ();
		// Casting i to Pickaxe makes list index equal to Pickaxe value, which DrawWindow relies
		// on. Each row copies rUpProgBar, so this must run after that rect is built.
		for (int i = 0; i < GameData.pickaxeLevels.Length; i++) {
			PickRow pr = new PickRow ((Pickaxe)i, rUpProgBar);
			pickRows.Add (pr);
		}

		lastClick = PickaxeController.activePickaxe;
	}

	public override void updateData() {

		foreach (PickRow pr in pickRows) {
			pr.Update();
		}

		// This keeps the grid highlight on the active pickaxe.
		lastClick = PickaxeController.activePickaxe;
	}
	public void updateBlockBreak() {
		// only update up block progBar
		PickRow pr = pickRows[(int)PickaxeController.activePickaxe];
		pr.Update();


	}

}

/*
 * Draws a scrollable list of the blocks the player holds, with an image, a name and a formatted
 * count on each row, plus a Runic entry drawn outside the scroll area. updateData rebuilds three
 * parallel arrays (block, title, quantity) from the inventory and refreshes the Runic count
 * string, and DrawWindow reads those arrays on every GUI pass. ActionSubscribe ties updateData to
 * block changes. DrawWindow reads RowsEnabled.Length, so updateData has to run once before the
 * first draw.
 */
using UnityEngine;
using System.Collections.Generic;

public class InventoryScrollView : GUITouchScrollView {

	private Rect rImgContainer;
	private Rect rTitleContainer;
	private Rect rQuantityContainer;
	private Rect rEmptyRect;

	private GUIStyle TitleText;
	private GUIStyle QuantityText;
	private GUIStyle emptyStyle;

	private string emptyText;

	private BlockIndex[] RowsEnabled;
	private string[] RowTitles;
	private string[] RowQuantities;

	// runic
	private Rect rRunicImg;
	private Rect rRunicTitle;
	private Rect rRunicQuantity;
	private Rect rRunicBox;
	private string runicTitleString;
	private string runicQuantityString;
	private Texture2D runicImg;
		
	public InventoryScrollView( Rect wRect, int rowHeight ) : base (wRect,  rowHeight) {

		// Rows are three quarters of the height set by the base constructor, and every row rect
		// below is sized from this reduced value.
		rowSize.y*=.75f;

		// These three rects are relative to one row inside the scroll view. The image is a square
		// 80% of row height inset 10% from the top, the title starts after a gap equal to the
		// image's left inset, and the quantity overlaps the image's bottom-right corner.
		rImgContainer = new Rect(.02f*rowSize.x, .1f*rowSize.y, .8f*rowSize.y,.8f*rowSize.y);
		rTitleContainer = new Rect( rImgContainer.xMax+rImgContainer.xMin, 0,rowSize.x-(.06f*rowSize.x+rImgContainer.width),rowSize.y*.9f);
		rQuantityContainer = new Rect(rImgContainer.xMax-rImgContainer.width*.3f, rImgContainer.yMax-(rImgContainer.height*.1f), rImgContainer.width*.3f, rImgContainer.height*.2f);

		TitleText = new GUIStyle( GUIUtil.baseTextStyle );
		TitleText.fontSize = (int)(Screen.width/640f*28);
		TitleText.clipping = TextClipping.Overflow;

		QuantityText = new GUIStyle(TitleText);
		// Screens with height/width at or below 1.55 use 20/640 of screen width and taller ones
		// use 22/640, so a 640-wide screen gets 20 or 22.
		QuantityText.fontSize = (float)Screen.height / (float)Screen.width <= 1.55f?(int)(Screen.width/640f*20):(int)(Screen.width/640f*22);

		// The empty message is in window coordinates because it is drawn without a scroll view.
		rEmptyRect = new Rect( windowRect.x+listMargin.x, windowRect.y+listMargin.y+listSize.y*.4f, listSize.x, listSize.y*.8f);

		emptyStyle = new GUIStyle ( TitleText );
		emptyStyle.fontSize = (int)(Screen.width/640f * 30);
		emptyStyle.alignment = TextAnchor.UpperCenter;

		emptyText = "You do not have any blocks!\n\nSwing your pickaxe to break\n\nsome blocks.";

		// runic
		rRunicImg = new Rect(rowSize.x*.65f, .1f*rowSize.y, .8f*rowSize.y,.8f*rowSize.y);
		rRunicTitle = new Rect( rRunicImg.xMax+.02f*rowSize.x, 0,rowSize.x*.98f-rRunicImg.xMax,rowSize.y*.9f);
		rRunicQuantity = new Rect(rRunicImg.xMax-rRunicImg.width*.3f, rRunicImg.yMax-(rRunicImg.height*.15f), rRunicImg.width*.3f, rRunicImg.height*.2f);

		rRunicImg.x+=windowRect.x+listMargin.x;
		rRunicImg.y+=windowRect.y+listMargin.y;

		rRunicTitle.x+=windowRect.x+listMargin.x;
		rRunicTitle.y+=windowRect.y+listMargin.y;

		rRunicQuantity.x+=windowRect.x+listMargin.x;
		rRunicQuantity.y+=windowRect.y+listMargin.y;

		// One invisible button over image and title acts as the tap target.
		rRunicBox = new Rect(rRunicImg.x, rRunicTitle.y, rRunicImg.width+rRunicTitle.width, rRunicTitle.height);

		runicImg = ResourceManager.GetBlockInventoryTexture(BlockIndex.Runic);
		runicTitleString = "Runic";
		runicQuantityString = string.Format("{0:n0}", RunicDust.RunicDustUIinteger);
	}

	public override void ActionSubscribe() {
		ResourceManager.BlockLevelManager.BlockChange += updateData;
	}
	public override void ActionUnSubscribe() {
		ResourceManager.BlockLevelManager.BlockChange -= updateData;
	}


	public override void DrawWindow () {

		numRows = RowsEnabled.Length;

		// With no rows, only the message shows, plus the Runic entry when dust is above zero,
		// without its tap button and without a scroll view.
		if (numRows == 0) {
			GUI.Label (rEmptyRect, emptyText, emptyStyle);

			// runic
			if (RunicDust.RunicDustUIinteger > 0) {
				GUI.DrawTexture (rRunicImg, runicImg);
				GUI.Label (rRunicTitle, runicTitleString, TitleText);
				GUI.Label (rRunicQuantity, runicQuantityString, QuantityText);
			}
			return;
		}
		// This goes negative when all rows fit in the list.
		scrollMax = numRows*rowSize.y - listSize.y;
		Rect rList = new Rect(windowRect.x+listMargin.x,windowRect.y+listMargin.y,listSize.x,listSize.y);
		Rect rRows = new Rect (0,0,rowSize.x,numRows*rowSize.y);
		Rect rRow = new Rect(0,0,rowSize.x,rowSize.y);

		// Working copies are moved down one row per iteration so the container rects stay at row
		// zero for the next frame.
		Rect rImgTemp = new Rect(rImgContainer);
		Rect rTitleTemp = new Rect(rTitleContainer);
		Rect rQuantityTemp = new Rect(rQuantityContainer);

		if (rRows.height > listSize.y) scrollThumbEnabled = true;
		else scrollThumbEnabled = false;
		if (float.IsNaN(scrollPosition.y)) scrollPosition.y = 0f;
		scrollPosition = GUI.BeginScrollView (rList, scrollPosition, rRows, GUIStyle.none, GUIStyle.none);

		for (int i=0; i<numRows; i++) {
			// Rows outside the visible band only advance the rects. With a 60 row height, scroll
			// 130 and list height 300, row 2 (120 to 180) is drawn and row 0 (0 to 60) is skipped.
			if (rRow.yMax >= scrollPosition.y && rRow.yMin <= scrollPosition.y + rList.height) {
				GUI.DrawTexture(rImgTemp,ResourceManager.GetBlockInventoryTexture(RowsEnabled[i]));
				GUI.Label(rTitleTemp, RowTitles[i], TitleText);
				GUI.Label(rQuantityTemp , RowQuantities[i],QuantityText);
			}

			rRow.y+=rowSize.y;
			rImgTemp.y+=rowSize.y;
			rTitleTemp.y+=rowSize.y;
			rQuantityTemp.y+=rowSize.y;
		}

		GUI.EndScrollView ();

		//runic
		GUI.DrawTexture (rRunicImg, runicImg);
		GUI.Label (rRunicTitle, runicTitleString, TitleText);
		GUI.Label (rRunicQuantity, runicQuantityString, QuantityText);
		if (GUI.Button (rRunicBox, GUIContent.none, GUIStyle.none)){
			ResourceManager.PopupViewController.ShowPopup (new RunicInfoPopup (), true);
		}

		if (scrollThumbEnabled)
			DrawScrollThumb ();



		if (savedScroll)
			RestoreSavedScrollPosition ();
	}

	public override void updateData() {

		// The lists are filled together so index i names the same block in all three arrays.
		List<BlockIndex> RowsEnabledList = new List<BlockIndex>(); ;
		List<string> RowTitlesList = new List<string>();
		List<string> RowQuantitiesList = new List<string>();


		for (int i=0; i<Inventory.static_BlockIDs.Length; i++) {

			BlockIndex index = (BlockIndex)Inventory.static_BlockIDs[i];

			// Runic never becomes a row and only refreshes its own count string.
			if (index == BlockIndex.Runic)
				runicQuantityString = string.Format ("{0:n0}", RunicDust.RunicDustUIinteger);
			else if (GameData.activeBlockInventory [(int)index] > 0) {
				RowsEnabledList.Add (index);
				// The name is looked up by position i in static_BlockIDs, not by block index.
				RowTitlesList.Add (Inventory.getName (i));
				RowQuantitiesList.Add (string.Format ("{0:n0}", GameData.activeBlockInventory [(int)index]));
			}
		}

		RowsEnabled = RowsEnabledList.ToArray();
		RowTitles = RowTitlesList.ToArray();
		RowQuantities = RowQuantitiesList.ToArray();


	}
}

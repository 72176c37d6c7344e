/*
 * Shows the FAQ text in the same kind of touch-scrolled view as the About screen. The text is
 * loaded from a Resources text asset, and fixed lines become invisible tap targets that open
 * links. The constructor derives the row height from the font, places five link rows and computes
 * the row count and scroll range, and DrawWindow draws the text, the link buttons and the scroll
 * thumb.
 */
using UnityEngine;

public class FAQTextScrollView : GUITouchScrollView
{
	private struct ClickRow 
	{
		public Rect location;
		public string link;
		
		public ClickRow (Rect loc, string url) 
		{
			this.location = loc;
			this.link = url;
		}
	}

	const string contentLocation = "Text/FAQ";
	
	private GUIStyle TextStyleSm;

	private string content;

	ClickRow[] ClickRows;

	public FAQTextScrollView(Rect wRect, int rowHeight) : base(wRect, rowHeight)
	{
		// Create text styles
		TextStyleSm = new GUIStyle(GUIUtil.baseTextStyle);
		TextStyleSm.fontSize = (int)((Screen.width/640.0f) * 19.0f);
		TextStyleSm.alignment = TextAnchor.UpperLeft;
		TextStyleSm.clipping = TextClipping.Clip;
		TextStyleSm.richText = true;

		// Row height equals the font size, which overrides rowHeight, so each text line counts as
		// one row. The link rects below use this value.
		rowSize.y = TextStyleSm.fontSize;

		content = (Resources.Load(contentLocation) as TextAsset).text;

		ClickRows = new ClickRow[5];
		
		// These link rows sit far down the FAQ, from row 162 to row 182, at N * rowSize.y. If the
		// FAQ text gains or loses lines above them, these indices must change to match.
		ClickRows[0] = new ClickRow(new Rect(0,rowSize.y * 162,windowRect.width * 0.7f,rowSize.y), "http://bug.game.example");
		ClickRows[1] = new ClickRow(new Rect(0,rowSize.y * 169,windowRect.width * 0.7f,rowSize.y), "http://feedback.game.example");
		
		ClickRows[2] = new ClickRow(new Rect(0,rowSize.y * 176,windowRect.width * 0.9f,rowSize.y), "https://facebook.com/examplegame");
		ClickRows[3] = new ClickRow(new Rect(0,rowSize.y * 179,windowRect.width * 0.7f,rowSize.y), "https://twitter.com/examplegame");
		ClickRows[4] = new ClickRow(new Rect(0,rowSize.y * 182,windowRect.width * 0.7f,rowSize.y), "https://www.instagram.com/examplegame");
		
		string[] allLines = content.Split('\n');
		// The line count drives the content height and scrollMax. A text shorter than the visible
		// area gives a negative scrollMax and no thumb.
		numRows = allLines.Length;
		
		scrollMax = (numRows * rowSize.y) - listSize.y;
		
	}
	
	public override void DrawWindow() 
	{
		GUI.depth = 4;

		Rect scrollViewPos = new Rect(windowRect.x + listMargin.x, windowRect.y + listMargin.y, listSize.x, listSize.y);
		
		Rect scrollViewFrame = new Rect(0f, 0f, rowSize.x, numRows * rowSize.y);
		
		// The scroll thumb is drawn only when the content overflows the visible list height.
		if(scrollViewFrame.height > listSize.y)
			scrollThumbEnabled = true;
		else
			scrollThumbEnabled = false;
		
		// Guard against a NaN scroll position
		if (float.IsNaN(scrollPosition.y)) { scrollPosition.y = 0f; }
		
		// Begin Scroll View
		scrollPosition = GUI.BeginScrollView (scrollViewPos, scrollPosition, scrollViewFrame,GUIStyle.none, GUIStyle.none);
		

		GUI.Label(scrollViewFrame, content, TextStyleSm);

		for (int i = 0; i < ClickRows.Length; i++) 
		{
			// Each link button responds only when depth 4 is interactable.
			if(mainGUI.IsGUIinteractable(GUI.depth))
				if (GUI.Button(ClickRows[i].location, GUIContent.none, GUIStyle.none))
				{
					Application.OpenURL(ClickRows[i].link);
				}
		}
		
		// End Scroll View
		
		GUI.EndScrollView();
		
		if (scrollThumbEnabled)
		{
			DrawScrollThumb();
		}
		
		// A queued scroll position is applied after drawing, so it shows from the next frame
		// onward.
		if (savedScroll)
		{
			RestoreSavedScrollPosition();
		}
	
	}
}

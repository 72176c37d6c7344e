/*
 * Provides the base for a vertical list drawn with Unity's immediate-mode scroll view. It hides
 * the built-in scrollbars and draws its own thumb texture instead. The constructor derives the
 * margins, row width and visible list size from windowRect. Subclasses override DrawWindow and set
 * numRows and scrollMax. A deferred scroll jump is queued with setScrollToPosition and applied by
 * RestoreSavedScrollPosition at the end of a draw. The touch helpers convert bottom-left touch
 * coordinates into list hits and row indices.
 */
using UnityEngine;

public class GUITouchScrollView 
{	
	public float scrollVelocity;
	public float timeTouchPhaseEnded;
	
	public float scrollMax;
	
	public Vector2 scrollPosition;
	public Rect windowRect;
		
	public int numRows;
	public Vector2 rowSize;
	public Vector2 listMargin;
	public Vector2 listSize;
	
	public bool scrollThumbEnabled;
	public Rect scrollThumb;
	public float scrollThumbPos;
	public Texture2D scrollThumbTexture;
		
	public bool savedScroll;
	public float savedScrollPos;
	public bool localGUIenabled = true;
	
	
		
	public GUITouchScrollView(Rect wRect, int rowHeight) 
	{
		windowRect = wRect;
		
		listMargin = new Vector2(Screen.width * 0.025f, Screen.width * 0.025f);
		rowSize.x = this.windowRect.width - listMargin.x * 2;
		rowSize.y = rowHeight;
		listSize = new Vector2(this.windowRect.width - listMargin.x * 2, this.windowRect.height - listMargin.y * 2);
				
		savedScroll = false;
		savedScrollPos = 0f;
		
		scrollThumbEnabled = false;
		// The thumb sits at 97% of the window width. It is 1.5% of the width wide and 5% of the
		// height tall, and DrawScrollThumb sets its y each frame.
		scrollThumb = new Rect(windowRect.x + windowRect.width * 0.97f, 0f, windowRect.width * 0.015f, windowRect.height * 0.05f);
		scrollThumbTexture = Resources.Load("Textures/GUI/scrollCrumb") as Texture2D;
	
		
	}
		
	public virtual void updateData()
	{
		
	}

	public virtual void ActionSubscribe() { }

	public virtual void ActionUnSubscribe() { }
	
	public virtual void DrawWindow() 
	{
		// This default draws 20 placeholder rows.
		numRows = 20;
		scrollMax = (numRows * rowSize.y) - listSize.y;
		
		Rect scrollViewPos = new Rect(windowRect.x + listMargin.x, windowRect.y + listMargin.y, listSize.x, listSize.y);
		
		Rect scrollViewFrame = new Rect(0f, 0f, rowSize.x, numRows * rowSize.y);
		
		if(scrollViewFrame.height > listSize.y)
			scrollThumbEnabled = true;
		else
			scrollThumbEnabled = false;
		
		// Guard against a NaN scroll position
		if (float.IsNaN(scrollPosition.y)) { scrollPosition.y = 0f; }
		
		// Begin Scroll View
		scrollPosition = GUI.BeginScrollView (scrollViewPos, scrollPosition, scrollViewFrame,GUIStyle.none, GUIStyle.none);
		
		
		Rect buttonRect = new Rect(0f, 0f, rowSize.x, rowSize.y);
		for (int i = 0; i < numRows; i++) 
		{
			// Only rows that overlap the visible range from scrollPosition.y to scrollPosition.y
			// plus the view height are drawn.
			if (buttonRect.yMax >= scrollPosition.y && buttonRect.yMin <= scrollPosition.y + scrollViewPos.height)
			{
				string text = "Row Number " + i;
				
				
				if (GUI.Button(buttonRect, text, GUIStyle.none)) 
				{
										
				}
			}
			
			
			buttonRect.y = buttonRect.y + rowSize.y;
		}
		
		// End Scroll View
		
		GUI.EndScrollView();
		
		if (scrollThumbEnabled)
		{
			DrawScrollThumb();
		}
		
		if (savedScroll)
		{
			RestoreSavedScrollPosition();
		}
	
	}
	
	public void DrawScrollThumb()
	{
		float ScrollBarOffset = (windowRect.height - scrollThumb.height);
		
		float thumbYpadding = ScrollBarOffset * 0.025f;
		
		// Maps scroll progress to the thumb's travel, clamped at 1. For a 400-high window, the
		// thumb is 20 high, the offset is 380, the padding is 9.5 and the travel is 361, so
		// halfway through the scroll puts the thumb at windowRect.y + 190.
		this.scrollThumbPos = windowRect.y + thumbYpadding + (System.Math.Min(1f, this.scrollPosition.y/this.scrollMax) * (ScrollBarOffset - thumbYpadding * 2));
		this.scrollThumb.y = this.scrollThumbPos;
			
		GUI.DrawTexture(this.scrollThumb, this.scrollThumbTexture);
	}
	
	public void RestoreSavedScrollPosition()
	{
		// The saved position is applied only when it is greater than 0 and no more than scrollMax.
		// The flag is cleared either way, so an out-of-range request is dropped.
		if (savedScrollPos <= scrollMax && savedScrollPos > 0) 
		{
		  scrollPosition.y = savedScrollPos;
		}
		savedScroll = false;
	}
	
	/// <summary>
	/// Only queues the position. It takes effect when a DrawWindow reaches
	/// RestoreSavedScrollPosition.
	/// </summary>
	public void setScrollToPosition(float newPos)
	{
		savedScrollPos = newPos;
		savedScroll = true;
	}
	
	public bool IsTouchInsideList(Vector2 touchPos)
	{
		// Touch y is measured from the bottom, while GUI rects are measured from the top, so y is
		// flipped before the hit test.
		Vector2 adjustedPos = new Vector2(touchPos.x,Screen.height - touchPos.y);
		Rect listRect = new Rect(this.listMargin.x + windowRect.x,this.listMargin.y + windowRect.y,this.listSize.x,this.listSize.y);
		return listRect.Contains(adjustedPos);
	}
	
	public int TouchToRowIndex(Vector2 touchPos)
	{
		int index;
		float relativeToList = Screen.height - touchPos.y; //account for lower-left coord origin of iOS
		relativeToList += this.scrollPosition.y;
		relativeToList -= this.windowRect.y;
		relativeToList -= this.listMargin.y;
		// For example, on a screen 1136 high, a touch at y 836 is 300 from the top. Adding a
		// scroll of 50 gives 350, then subtracting a window y of 100 and a margin of 16 gives 234,
		// so 40-pixel rows give index 5. The result is capped at numRows.
		index = (int)(relativeToList/this.rowSize.y);
		index = System.Math.Min(index,this.numRows);
		
		return index;
		
	}
	
}

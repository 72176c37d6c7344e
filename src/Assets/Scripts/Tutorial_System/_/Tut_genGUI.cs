/*
 * Draws a general tutorial overlay with Unity's immediate-mode GUI: a dimmed backdrop, a swing
 * instruction with a shake image, and labels pointing at four buttons whose rects the caller
 * passes in. The constructor works out every rect and style from the screen size and those button
 * rects. It also starts a tween that brings an invisible click area on screen after two seconds.
 * DoWindow runs on each GUI pass and calls the main GUI's tutorial callback when
 * GameData.truePicks changes from its value at construction or when the click area is pressed.
 */
using UnityEngine;

public class Tut_genGUI {

	private LTRect screenRectClick;
	private Rect	 settingsButtonLoc;
	private Rect	 baseTextLoc1;
	private Rect	 baseTextLoc2;
	private Rect	 baseTextLoc3;
	private Rect	 baseTextLoc1_ind;
	private Rect	 baseTextLoc2_ind;
	private Rect	 baseTextLoc3_ind;
	private Rect 	 bkngRect;
	private Rect	 settingsTextRect;
	private Rect	 instructionsRect;
	private Rect	 shakeImgRect;
	private Rect	 dismissRect;

	private string[] textStrings;
	private double truePickHolder;

	private Texture2D shakeTexture;

	GUIStyle tutStyleBig;
	GUIStyle tutStyleAlignRight;
	GUIStyle tutStyleAlignCenter;
	GUIStyle tutStyleAlignCentersmall;
	
	public Tut_genGUI(Rect windowRect,Rect[] buttonLocations){

		// Starts just past the left edge so the dismiss area can't be clicked until the tween at
		// the end of the constructor moves it to the origin.
		screenRectClick =  new LTRect(-Screen.width-1,0, windowRect.width, windowRect.height);
		// buttonLocations needs at least four entries: index 0 is the settings button and 1 to 3
		// are the labelled buttons.
		settingsButtonLoc = buttonLocations[0];

		// These are 1x1 anchors centred on each button; overflow clipping lets the text spill
		// around them. Names sit 6% of screen height above the button and the "v" markers sit 4%
		// above it.
		baseTextLoc1 = new Rect(buttonLocations[1].x + buttonLocations[1].width/2.0f, buttonLocations[1].y - Screen.height * .06f,1,1);
		baseTextLoc2 = new Rect(buttonLocations[2].x + buttonLocations[2].width/2.0f, buttonLocations[2].y - Screen.height * .06f,1,1);
		baseTextLoc3 = new Rect(buttonLocations[3].x + buttonLocations[3].width/2.0f, buttonLocations[3].y - Screen.height * .06f,1,1);

		baseTextLoc1_ind = new Rect(buttonLocations[1].x + buttonLocations[1].width/2.0f, buttonLocations[1].y - Screen.height * .04f,1,1);
		baseTextLoc2_ind = new Rect(buttonLocations[2].x + buttonLocations[2].width/2.0f, buttonLocations[2].y - Screen.height * .04f,1,1);
		baseTextLoc3_ind = new Rect(buttonLocations[3].x + buttonLocations[3].width/2.0f, buttonLocations[3].y - Screen.height * .04f,1,1);

		bkngRect = new Rect(0,0,Screen.width+2,Screen.height);
		settingsTextRect = new Rect(settingsButtonLoc.x+settingsButtonLoc.width*0.65f,settingsButtonLoc.y + Screen.height*.07f,1,1);
		instructionsRect = new Rect(0,Screen.height*0.3f,Screen.width,1);
		dismissRect = new Rect(0,Screen.height*0.74f,Screen.width,1);

		float imgHeight = (Screen.height * 0.3f);
		// Keeps a 1.27:1 image ratio. On a 1000 px tall screen the image is 381x300, centred
		// horizontally.
		float imgWidth = (imgHeight * 1.27f);

		float shakeImgX = ((Screen.width- imgWidth) / 2.0f);
		float shakeImgY = Screen.height * 0.37f;

		shakeImgRect = new Rect(shakeImgX, shakeImgY,imgWidth,imgHeight);

		textStrings = new string[7];
		textStrings[0] = "Settings/Stats ^";
		textStrings[1] = "SWING or TAP\n\nyour Pickaxe to play!";
		textStrings[2] = "<TOUCH TO DISMISS>";
		textStrings[3] = "Inventory";
		textStrings[4] = "Store";
		textStrings[5] = "Biomes";
		textStrings[6] = "v";

		// Saved so that any change seen in DoWindow counts as the player having played.
		truePickHolder = GameData.truePicks;

		shakeTexture = (Texture2D)Resources.Load("Textures/GUI/shake");

		tutStyleBig = new GUIStyle(GUIUtil.baseTextStyle);
		// Font sizes scale from a 640 px reference width. At 1280 px wide they are 72, 52 and 44.
		tutStyleBig.fontSize = (int)((Screen.width / 640.0f )* 36);
		tutStyleBig.alignment = TextAnchor.MiddleCenter;
		tutStyleBig.clipping = TextClipping.Overflow;

		tutStyleAlignRight = new GUIStyle(tutStyleBig);
		tutStyleAlignRight.fontSize = (int)((Screen.width / 640.0f )* 26);
		tutStyleAlignRight.alignment = TextAnchor.UpperRight;

		tutStyleAlignCenter = new GUIStyle(tutStyleAlignRight);
		tutStyleAlignCenter.alignment = TextAnchor.MiddleCenter;



		tutStyleAlignCentersmall = new GUIStyle(tutStyleAlignCenter);
		tutStyleAlignCentersmall.fontSize = (int)((Screen.width / 640.0f )* 22);

		// Waits 2 seconds, then moves over 0.1 seconds.
		LeanTween.move(screenRectClick,new Vector2(0,0),0.1f).setDelay(2.0f);
	}

	public void DoWindow(int windowID){
		if (GameData.truePicks != truePickHolder){
			screenClick();
		}
		GUI.DrawTexture(bkngRect,ResourceManager.black60Pixel);
		GUI.Label(settingsTextRect,textStrings[0],tutStyleAlignRight);
		GUI.Label(instructionsRect,textStrings[1],tutStyleBig);
		GUI.Label(dismissRect,textStrings[2],tutStyleAlignCentersmall);
		GUI.DrawTexture(shakeImgRect,shakeTexture);
		GUI.Label(baseTextLoc1,textStrings[3],tutStyleAlignCenter);
		GUI.Label(baseTextLoc2,textStrings[4],tutStyleAlignCenter);
		GUI.Label(baseTextLoc3,textStrings[5],tutStyleAlignCenter);

		GUI.Label(baseTextLoc1_ind,textStrings[6],tutStyleAlignCenter);
		GUI.Label(baseTextLoc2_ind,textStrings[6],tutStyleAlignCenter);
		GUI.Label(baseTextLoc3_ind,textStrings[6],tutStyleAlignCenter);
		
		// Drawn after the labels and covering the whole window once moved, so a touch anywhere
		// triggers it.
		if (GUI.Button(screenRectClick.rect,GUIContent.none,GUIStyle.none)){
			screenClick();
		}

	}

	private void screenClick(){
		ResourceManager.mainGUI.tutorialCallback(Struts.TutorialType.General); 
	}
}

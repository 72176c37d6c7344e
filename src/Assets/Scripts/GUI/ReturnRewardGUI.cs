using UnityEngine;

/*
* 	Class: ReturnRewardGUI
* 		- provides player with a bonus for coming back and checking up on the game. Still haven't figured out 
* 		a reliable to have the player return to the game after 10 minutes or so without needing them to click on
* 		some type of UI "Come back!" type of icon.
* 		
* 		Our current alternative is to provide them with some picks as a bonus according to how much PPS they had before the game closed
*/
public class ReturnRewardGUI : MonoBehaviour {

	//the base reward of picks
	private double rewardPicks = 0;

	//button tween rect
	private bool clickableButton = false;
	private Vector2 destination;
	private LTRect buttonRect;
	private LTRect buttonRectSpin;
	private LTDescr spinTween;
	private Texture2D btn_texture;
	private Texture2D btn_highlight;

	//spinner text attributes
	private bool spinnerOn = false;
	private LTRect spinnerRect;
	private LTDescr spinnerTween;
	private double spinnerValue = 0;
	private double spinnerIncrement = 0;
	private string spinnerText = "";
	private GUIStyle spinnerStyle;

	private void Start()
	{
		// The button is 20% of screen width and square, so on a 1000 px wide screen it is 200 px.
		float btnSize = Screen.width * 0.2f;
        destination = new Vector2(Screen.width * 0.02f, Screen.height * 0.16f);
		// Starts 1.25 button widths left of the screen and bounces in to destination after a 1.5 s
		// delay; at 200 px that is x = -250.
		buttonRect = new LTRect (-(btnSize * 1.25f), destination.y, btnSize, btnSize);
		// The fifth argument is alpha 0, so the spinning highlight stays hidden until
		// TweenInComplete fades it in.
		buttonRectSpin = new LTRect (destination.x, destination.y, btnSize, btnSize, 0.0f);
		btn_texture = Resources.Load ("Textures/GUI/c_btn_picks") as Texture2D;
		btn_highlight = Resources.Load ("Textures/GUI/c_btn_picks_spin") as Texture2D;

		//set up spinner 
		spinnerRect = new LTRect (Screen.width * 0.2f, Screen.height * 0.2f, Screen.width * 0.6f, Screen.height * 0.07f, 0.0f);
		spinnerStyle = new GUIStyle (GUIUtil.baseTextStyle);
		spinnerStyle.alignment = TextAnchor.MiddleCenter;
		spinnerStyle.clipping = TextClipping.Overflow;
		spinnerStyle.normal.textColor = Color.yellow;

		//reset text attributes
		spinnerValue = 0;
		spinnerText = "+0";

		//begin tween
		LeanTween.move (buttonRect, destination, 1f).setEase (LeanTweenType.easeOutBounce).setDelay (1.5f).setOnComplete (TweenInComplete);
	}

	private void Update()
	{
		//increment spinner text up to thie rewardPicks value
		if(spinnerOn == true)
		{
			if(spinnerValue < rewardPicks)
			{
				// Climbs by a fixed step each frame until it reaches rewardPicks; with a zero
				// reward the first check fails and the spinner ends at once.
				spinnerValue += spinnerIncrement;
				spinnerText = "+" + string.Format("{0:n0}", spinnerValue);
			}
			else
			{
				spinnerOn = false;
				EndSpinnerAni();
			}
		}
	}

	void OnDestroy(){
		if (spinTween != null)
			LeanTween.cancel (buttonRectSpin, spinTween.uniqueId);
	}

	void OnApplicationPause( bool pauseStatus ){
		// Pausing destroys the object with its pending Invoke calls, so a pause before DelayedEarn
		// runs grants no picks.
		if (pauseStatus)
			Destroy (gameObject);
	}

	private void OnGUI()
	{
		if(ResourceManager.mainGUI.isDefaultGUI())
        {
			GUI.depth = 3;

			//draw spinner 
			if(spinnerRect.alpha > 0)
			{
				GUI.Label (spinnerRect.rect, spinnerText, spinnerStyle);
			}

			GUI.DrawTexture (buttonRect.rect, btn_texture);
			if(buttonRectSpin.alpha > 0)
				GUI.DrawTexture (buttonRectSpin.rect, btn_highlight);

			if(clickableButton == true)
			{
				// Clicks count only after the bounce-in completes, and the flag is cleared first
				// so the spinner starts once.
				if(GUI.Button(buttonRect.rect, GUIContent.none, GUIStyle.none))
				{
					//mobile sfx
                    clickableButton = false;
                    ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.TabSmallClick);
                    BeginSpinnerAni();
                }
			}
		}
	}


	public void setReward(double reward)
	{
		rewardPicks = reward;
		// The odometer takes about 80 frames whatever the reward: 4000 picks climbs 50 per frame.
		// Must be set before the button is clicked.
		spinnerIncrement = rewardPicks / 80;
	}

	//-------------------
	//Animation Methods
	//-------------------
	private void TweenInComplete()
	{	
        clickableButton = true;
		LeanTween.alpha (buttonRectSpin, 1f, 0.5f);
		// Repeats forever; only OnDestroy cancels it.
		spinTween = LeanTween.rotate (buttonRectSpin, -360, 1.0f).setRepeat (-1);

		//play starting sfx
        ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.IdlePPSIconIntro, 0.25f);
	}

	private void BeginSpinnerAni()
	{
		LeanTween.alpha (buttonRect, 0f, 0.5f);
		LeanTween.alpha (buttonRectSpin, 0f, 0.5f);

		//update font-size to fit our reward range
		string size = "+" + string.Format("{0:n0}", rewardPicks);
		// The font is sized for the final value so the climbing text never outgrows spinnerRect.
		spinnerStyle.fontSize = GUIUtil.FontSizeCalc(spinnerStyle, size, new Vector2(spinnerRect.width, spinnerRect.height));

		//begin spinner odometer
		spinnerOn = true;
		LeanTween.alpha (spinnerRect, 1f, 0.5f);
        ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.IdllPPSSpinUp, 0);
        spinnerTween = LeanTween.move (spinnerRect, new Vector2 (spinnerRect.x, Screen.height * 0.08f), 4f);
	}

	private void EndSpinnerAni()
	{
        if (spinnerTween != null)
        {
			// Stops the 4 s rise so it does not fight the settle move below.
			LeanTween.cancel (spinnerTween.id);
		}

        //play sfx
        ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.IdlePPSMerge, 0.4f);

        //tween into place, and down the screen
        LeanTween.move (spinnerRect, new Vector2 (spinnerRect.x, Screen.height * 0.01f), 0.5f).setEase(LeanTweenType.easeOutCubic).setDelay(0.5f);

		//text boom
		LeanTween.value(gameObject, spinnerStyle.fontSize, spinnerStyle.fontSize * 1.2f, 0.5f).setDelay(0.5f).setOnUpdate((float tween) => 
		{ 
			spinnerStyle.fontSize = (int)tween;
		});
		//tween out 
		LeanTween.alpha (spinnerRect, 0f, 0.5f).setEase (LeanTweenType.easeOutCubic).setDelay(1.0f);

		// Picks are earned as the fade-out starts; Cleanup runs at 4 s, after the last tween ends
		// at 1.5 s.
		Invoke ("DelayedEarn", 1.0f);
		Invoke ("Cleanup", 4.0f);
	}

	private void DelayedEarn()
	{	
		//pulse out ppsText
		ResourceManager.mainGUI.flashPicksText();

		//earn picks
		GameData.earnIdlePicks(rewardPicks);
	}

	private void Cleanup()
	{	
		//destroy the game object
		Destroy (gameObject);
	}
}

/*
 * Draws the chest store panel: a small chest bought with picks, a large chest bought with runic, a
 * free-picks video ad button and an info button. The constructor lays out every rect as a fraction
 * of windowRect, loads textures and builds styles. updateData refreshes the cost text, the
 * daily-reward flag and the pulsing sale badge. DrawWindow draws images, then shadowed labels,
 * then invisible buttons that route to the purchase actions. The small chest parts are LTRects so
 * buttonShake can tween them together, and localGUIenabled blocks a new shake until the current
 * one has finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChestStoreView {

	public Rect windowRect;

	/// <summary>
	/// The small chest rects are LTRect, not Rect, because LeanTween moves them during the
	/// insufficient-funds shake.
	/// </summary>
	private LTRect smallChestBuyRect;
	private LTRect smallChestTitleRect;
	private LTRect smallChestTitleRect_shadow;
	private LTRect smallChestCostRect;
	private LTRect smallChestCostRect_shadow;

	private Rect bigChestBuyRect;
	private Rect bigChestRunicRect;
	private Rect bigChestTitleRect;
	private Rect bigChestTitleRect_shadow;
	private Rect bigChestCostRect;
	private Rect bigChestCostRect_shadow;
	private Rect videoAdRect;
	private Rect videoAdRect_shadow;

	private LTRect rBreadcrumbContainer;

	private Rect InfoRect;
	private Rect InfoImgRect;

	private Texture2D AdButtonImg;
	private Texture2D AdButtonImgReward;
	private Texture2D smallChestImg;
	private Texture2D bigChestImg;
	private Texture2D infoImg;
	private Texture2D RunicImg;
	private Texture2D SaleImg;

	/********* STRINGS ***********/
	private string videoAdText;
	private string sChestTitle;
	private string bChestTitle;
	private string bChestCost;
	private string sChestCost;

	/********* TEXT TYPES ***********/
	private GUIStyle buttonText;
	private GUIStyle buttonTextBlack;
	private GUIStyle titleText;
	private GUIStyle titleTextBlack;

	private GUIStyle smChestText;
	private GUIStyle smChestTextShadow;
	private GUIStyle runicCostText;
	private GUIStyle runicTextShadow;

	/// <summary>
	/// Holds the five small chest rects, so one shake moves the button, title, cost and their
	/// shadows together.
	/// </summary>
	private LTRect[] sChestRects;

	/// <summary>
	/// Set to false during a shake and back to true 0.2s later by shakeComplete. It only suppresses
	/// the sound and the shake, not the purchase check.
	/// </summary>
	private bool localGUIenabled = true;
	public static bool dailyRewardAvailable = false;

	private LTRect saleRect;
	private List<LTDescr> saleAnimation;

	private int errorCount;


	public ChestStoreView(Rect wRect) 
	{
		windowRect = wRect;

		// constructing buy rects

		smallChestBuyRect = new LTRect(windowRect.x + windowRect.width * 0.04f, windowRect.y + windowRect.width * 0.04f, windowRect.width * 0.44f,windowRect.height * 0.65f);
		smallChestTitleRect = new LTRect(smallChestBuyRect.rect.x, smallChestBuyRect.rect.y + windowRect.height * 0.07f, smallChestBuyRect.rect.width, windowRect.height * 0.2f);
		// Each shadow copy is offset down and right by 0.5% of the screen width and drawn in black
		// beneath the coloured label.
		smallChestTitleRect_shadow = new LTRect(smallChestTitleRect.rect.x + Screen.width * 0.005f, smallChestTitleRect.rect.y + Screen.width * 0.005f, smallChestTitleRect.rect.width, smallChestTitleRect.rect.height);
		smallChestCostRect = new LTRect(smallChestBuyRect.rect.x, smallChestBuyRect.rect.y + windowRect.height * 0.43f, smallChestBuyRect.rect.width, windowRect.height * 0.2f);
		smallChestCostRect_shadow = new LTRect(smallChestCostRect.rect.x + Screen.width * 0.005f, smallChestCostRect.rect.y + Screen.width * 0.005f, smallChestCostRect.rect.width, smallChestCostRect.rect.height);

		sChestRects = new LTRect[5];
		sChestRects[0] = smallChestBuyRect;
		sChestRects[1] = smallChestTitleRect;
		sChestRects[2] = smallChestTitleRect_shadow;
		sChestRects[3] = smallChestCostRect;
		sChestRects[4] = smallChestCostRect_shadow;
	

		bigChestBuyRect = new Rect(windowRect.x + windowRect.width * 0.52f, windowRect.y + windowRect.width * 0.04f, windowRect.width * 0.44f,windowRect.height * 0.65f);
		bigChestTitleRect = new Rect(bigChestBuyRect.x, bigChestBuyRect.y + windowRect.height * 0.07f, bigChestBuyRect.width, windowRect.height * 0.2f);
		bigChestTitleRect_shadow = new Rect(bigChestTitleRect.x + Screen.width * 0.005f, bigChestTitleRect.y + Screen.width * 0.005f, bigChestTitleRect.width, bigChestTitleRect.height);

		// The cost rect's height and the square runic icon both use 20% of the large chest width.
		// The icon sits to the left of the cost text and is nudged up by 5% of its own size.
		float ccw = bigChestBuyRect.width * 0.2f;
		bigChestCostRect = new Rect(bigChestBuyRect.x + bigChestBuyRect.width * 0.425f, bigChestBuyRect.y + windowRect.height * 0.48f, bigChestBuyRect.width * 0.375f, ccw);
		bigChestCostRect_shadow = new Rect(bigChestCostRect.x + Screen.width * 0.005f, bigChestCostRect.y + Screen.width * 0.005f, bigChestCostRect.width, bigChestCostRect.height);
		bigChestRunicRect = new Rect(bigChestBuyRect.x + bigChestBuyRect.width * 0.2f, bigChestCostRect.y - ccw * 0.05f, ccw, ccw);

		videoAdRect = new Rect(windowRect.x + windowRect.width * 0.15f, smallChestBuyRect.rect.yMax + windowRect.width * 0.09f, windowRect.width * 0.7f, windowRect.height * 0.15f);


		/* SALE */
		float saleWidth = bigChestBuyRect.width * 0.25f;
		// The sale badge overlaps the top-right corner of the large chest, with three quarters of
		// it inside and a quarter above. It starts at alpha 0 and stays hidden until updateData
		// fades it in.
		saleRect = new LTRect(bigChestBuyRect.xMax - saleWidth * 0.75f, bigChestBuyRect.y - saleWidth * 0.25f, saleWidth, saleWidth, 0f);

		/* INFO */
		float InfoWidth = bigChestBuyRect.width * 0.2f;
		// The info tap area is a square below the large chest's right edge, and its icon is drawn
		// at 70% inside it.
		InfoRect = new Rect(bigChestBuyRect.xMax - InfoWidth, bigChestBuyRect.yMax + InfoWidth * 0.1f, InfoWidth, InfoWidth);
		InfoImgRect = new Rect(InfoRect.x + InfoWidth * 0.04f, InfoRect.y + InfoWidth * 0.02f, InfoWidth * 0.7f, InfoWidth * 0.7f);

		videoAdRect_shadow = new Rect(videoAdRect.x + Screen.width * 0.005f , videoAdRect.y + Screen.width * 0.005f, videoAdRect.width, videoAdRect.height);

		// Populate text variables


		videoAdText = "FREE PICKS";
		sChestTitle = "Small Chest";
		bChestTitle = "Large Chest";

		bChestCost = "100";

		// The small chest cost is shown on two lines, as the amount and then the word picks.
		// updateData rebuilds this string when the cost changes.
		sChestCost = GameData.currentSMChestCostText + "\n" + "picks";

		// Populate textures

		AdButtonImg = Resources.Load("Textures/GUI/empty_button") as Texture2D;
		AdButtonImgReward = Resources.Load("Textures/GUI/bannerButton") as Texture2D;
		smallChestImg = Resources.Load("Textures/GUI/smallchest_button") as Texture2D;
		bigChestImg = Resources.Load("Textures/GUI/largechest_button") as Texture2D;
		infoImg = Resources.Load("Textures/GUI/info") as Texture2D;
		RunicImg = Resources.Load("Textures/Inventory/runic") as Texture2D;
		SaleImg = Resources.Load("Textures/GUI/sale") as Texture2D;

		// Create styles

		buttonText = new GUIStyle(GUIUtil.baseTextStyle);
		buttonText.fontSize = (int)((Screen.width/640.0f) * 32.0f);
		buttonText.alignment = TextAnchor.MiddleCenter;
		buttonText.clipping = TextClipping.Overflow;

		buttonTextBlack = new GUIStyle(buttonText);
		buttonTextBlack.normal.textColor = Color.black;

		titleText = new GUIStyle(buttonText);
		titleText.fontSize = (int)((Screen.width/640.0f) * 28.0f);
		titleText.alignment = TextAnchor.UpperCenter;


		titleTextBlack = new GUIStyle(titleText);
		titleTextBlack.normal.textColor = Color.black;


		smChestText = new GUIStyle(buttonText);

		smChestText.fontSize = (int)((Screen.width/640.0f) * 36.0f);

		smChestTextShadow = new GUIStyle(smChestText);
		smChestTextShadow.normal.textColor = Color.black;

		runicCostText = new GUIStyle(smChestText);
		runicCostText.alignment = TextAnchor.MiddleLeft;

		runicTextShadow = new GUIStyle(runicCostText);
		runicTextShadow.normal.textColor = Color.black;

	}

	/// <summary>
	/// Refreshes anything that may have changed since the view was built. It is the only place that
	/// starts or restarts the sale animation.
	/// </summary>
	public void updateData()
	{
		sChestCost = GameData.currentSMChestCostText + "\n" + "picks";

		/***** DAILY REWARD ***************/

		if (UnbiasedTime.Instance.UtcNow().DayOfYear != GameData.lastAdDayOfTheYear)
		{
			dailyRewardAvailable = true;

		}

		/***** SALE ***************/
		if (GameData.runicSaleEnabled)
		{
			// The sale price shown here matches the 50 passed to SpendRunicPopup in buyBigChest.
			bChestCost = "50";

			// On a repeat call, the running pulse tweens are cancelled before new ones are added,
			// so the tweens do not stack.
			if (saleAnimation != null)
			{
				foreach(LTDescr animation in saleAnimation) {
					LeanTween.cancel(saleRect, animation.uniqueId);
				}
				saleAnimation.Clear();
			}
			else {
				saleAnimation = new List<LTDescr>();
				// On the first call the badge still has its full layout size, so that size is
				// saved as the target for the pulse.
				finalXY = new Vector2(saleRect.x, saleRect.y);
				finalScale = new Vector2(saleRect.width, saleRect.height);
			}

			float scaleRatio = 0.78f;
			// The badge restarts at 78% size, centred on its full-size spot. For a 40-pixel badge
			// the offset is 40*0.22/2 = 4.4 and the size is 31.2. Ping-pong move and scale tweens
			// then grow it back to full size over 0.8s and repeat, which makes it pulse.
			float offsetX = finalScale.x * (1f-scaleRatio) / 2f;
			float offsetY = finalScale.y * (1f-scaleRatio) / 2f;
			saleRect = new LTRect(finalXY.x + offsetX, finalXY.y + offsetY, finalScale.x * scaleRatio, finalScale.y * scaleRatio, 0);
			saleAnimation.Add(LeanTween.move(saleRect, finalXY, 0.8f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong());
			saleAnimation.Add(LeanTween.scale(saleRect, finalScale, 0.8f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong());
			// The badge fades from alpha 0 to 1 over 2s. DrawWindow skips it while alpha is still
			// 0.
			LeanTween.alpha(saleRect, 1f, 2f);
		}
		else {
			bChestCost = "100";
		}
	}

	/// <summary>
	/// These hold the badge's full-size position and size, captured the first time the sale is set
	/// up.
	/// </summary>
	private Vector2 finalXY;
	private Vector2 finalScale;



	public void DrawWindow() {
		// Textures are drawn before labels so the text appears on top. Each black shadow label is
		// drawn just before its coloured twin.
		GUI.depth = 4;

		// video ad button
		GUI.DrawTexture(videoAdRect, dailyRewardAvailable ? AdButtonImgReward : AdButtonImg);
		// small chest
		GUI.DrawTexture(smallChestBuyRect.rect, smallChestImg);
		// big chest
		GUI.DrawTexture(bigChestBuyRect, bigChestImg);
		GUI.DrawTexture(bigChestRunicRect, RunicImg);
		// info button
		GUI.DrawTexture(InfoImgRect, infoImg);

		// video ad button
		GUI.Label(videoAdRect_shadow, videoAdText, buttonTextBlack);
		GUI.Label(videoAdRect, videoAdText, buttonText);
		// small chest
		GUI.Label(smallChestTitleRect_shadow.rect, sChestTitle, titleTextBlack);
		GUI.Label(smallChestTitleRect.rect, sChestTitle, titleText);
		GUI.Label(smallChestCostRect_shadow.rect, sChestCost, smChestTextShadow);
		GUI.Label(smallChestCostRect.rect, sChestCost, smChestText);
		// big chest
		GUI.Label(bigChestTitleRect_shadow, bChestTitle, titleTextBlack);
		GUI.Label(bigChestTitleRect, bChestTitle, titleText);
		GUI.Label(bigChestCostRect_shadow, bChestCost, runicTextShadow);
		GUI.Label(bigChestCostRect, bChestCost, runicCostText);
		
		if (GameData.runicSaleEnabled && saleRect.alpha > 0f)
		{
			GUI.DrawTexture(saleRect.rect, SaleImg);
		}


		if (ResourceManager.breadcrumbGUI.IsSpecialCrumbEnabled(BreadcrumbGUI.SpecialCrumbs.Chest))
		{
			// The breadcrumb rect is built and its tween started only once, on the first frame the
			// Chest crumb is enabled. It is anchored at a 1x1 point near the middle of the small
			// chest.
			if (rBreadcrumbContainer == null)
			{
				rBreadcrumbContainer = new LTRect(BreadcrumbGUI.IndicatorRectFromBounds(new Rect(smallChestBuyRect.rect.x + smallChestBuyRect.rect.width * 0.5f,smallChestBuyRect.rect.y + smallChestBuyRect.rect.height * 0.35f, 1f, 1f)));
				
				BreadcrumbGUI.StartTween(rBreadcrumbContainer, 0.5f);	
			}
						
			GUI.DrawTexture(rBreadcrumbContainer.rect, BreadcrumbGUI.breadCrumbTexture);
		}


		// All four buttons are invisible and laid over the images already drawn. They respond only
		// when this depth is interactable.
		if(mainGUI.IsGUIinteractable(GUI.depth))
		{
			// Small Chest Button Click

			if (GUI.Button(smallChestBuyRect.rect, GUIContent.none, GUIStyle.none))
			{
				buySmallChest();
			}

			// Big Chest Button Click

			if (GUI.Button(bigChestBuyRect, GUIContent.none, GUIStyle.none))
			{
				buyBigChest();
			}

			// Ad Button Click

			if (GUI.Button(videoAdRect, GUIContent.none, GUIStyle.none))
			{
				showAd();
			}


			// Info Button Click

			if (GUI.Button(InfoRect, GUIContent.none, GUIStyle.none))
			{
				infoButton();
			}
		}

	}

	/***** ACTIONS *****/

	private void buySmallChest() 
	{
		// With enough picks and no on-fire state, the purchase is handed to GameData's chest state
		// machine. Being on fire blocks it with a popup.
		if (GameData.currentPicks >= GameData.currentSMChestCost)
		{
			if (GameData.isOnFire)
			{
				ResourceManager.PopupViewController.ShowPopup(new SimplePopup("On Fire!","You're still on fire!",true),false);
			}
			else {
				GameData.Chest_stateMachine(Struts.Chest_state.smallChestBuyClicked);
			}
			
		}
		else {
			// Every tenth failed attempt shows a popup explaining the shortage, and the counter
			// then resets to zero.
			errorCount++;
			if (errorCount >= 10)
			{
				errorCount = 0;
				ResourceManager.PopupViewController.ShowPopup(new FlybyPopup("Oh noes!","You do not have enough\npicks for this!\n\nTry buying a Large Chest!",2.5f),false);
			}
			
			
			// The sound and the shake are skipped while a shake is still running, so rapid taps do
			// not overlap tweens.
			if (localGUIenabled)
			{
				ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.InsufficientFunds, 0f);
				buttonShake(sChestRects);
			}

		}
	}

	private void buyBigChest()
	{
		if (GameData.isOnFire)
		{
			ResourceManager.PopupViewController.ShowPopup(new SimplePopup("On Fire!","You're still on fire!",true),false);
		}
		else if (GameData.IsChestPending)
		{
			// When a chest is pending, this registers the large chest with GameData and skips the
			// runic popup.
			GameData.publicRegisterBigChest();
		}
		else {
			// Asks the player to confirm a runic spend of 50 or 100. If LargeChestPurchase returns
			// false, the callback reports the shortage and switches to the runic menu.
			ResourceManager.PopupViewController.ShowPopup(new SpendRunicPopup(bChestTitle, GameData.runicSaleEnabled ? 50 : 100, () => {
				if (!GameData.LargeChestPurchase())
				{
					ResourceManager.PopupViewController.ShowPopup(new FlybyPopup("Oh noes!","Need more Runic!",1f),false);
					ResourceManager.mainGUI.switchToRunicMenu();
				}
			}),false);
		}


	}

	private void infoButton()
	{
		ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Large Chest","Extra room for treasures and\nguarantees more rare blocks.\n\nGreatly increased chance to\ncarry epic treasures like gear\nand even pickaxes!",false),false);
	}



	private void showAd()
	{
		// Resets PickaxeHeat progress before the video ad is shown.
		PickaxeHeat.resetProgress(true);
		AdsController.ShowVideoAd();
	}

	/***** FUNCTIONS *****/

	private void buttonShake(LTRect[] tRects)
	{
		localGUIenabled = false;

		float x;

		foreach(LTRect r in tRects)
		{
			x = r.rect.x;

			// Each rect moves left by 5% of its width in 0.05s, then to 5% right over 0.1s, then
			// back to x at 0.15s. The whole shake takes 0.2s, which matches the wait passed to
			// shakeComplete.
			LeanTween.move(r, new Vector2(x - r.rect.width * 0.05f, r.rect.y), 0.05f);
			LeanTween.move(r, new Vector2(x + r.rect.width * 0.05f, r.rect.y), 0.1f).setDelay(0.05f);
			LeanTween.move(r, new Vector2(x, r.rect.y), 0.05f).setDelay(0.15f);
		}

		// This class is not a MonoBehaviour, so it runs the coroutine through gameLogic's proxy.
		ResourceManager.gameLogic.StartCoroutineProxy(shakeComplete(0.2f));
	}

	private IEnumerator shakeComplete(float timeToWait)
	{
		yield return new WaitForSeconds(timeToWait);

		localGUIenabled = true;
		
	} 
}

/*
 * Provides an on-screen developer test menu drawn with immediate-mode GUI, plus the actions its
 * buttons trigger on game data, abilities, pickaxes, chests, biomes and popups. Start lays out a
 * fixed grid of 19 button rectangles once, and every OnGUI pass calls whichever menu method
 * ActiveUIMenu currently points to. Each menu method redraws its buttons through TutButton, and
 * submenu buttons swap the delegate through SwitchMenu. The hidebuttons flag is shared by the
 * menu, the screenshot coroutines and several actions, and it decides whether anything is drawn.
 * In a public beta build the menu is replaced entirely by a single bug-report icon.
 */
using UnityEngine;
using System.Collections;
using Facebook.MiniJSON;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using Facebook.Unity.Canvas;

public class GUITest : MonoBehaviour {

#region Class Variabes

	//For Toggling betatesting stuffs
	[SerializeField]
	private bool IS_PUBLIC_BETA_BUILD;

	public HUDFPS fpsScript;
	private Rect FPSlocation;
	private GUIStyle FPStextStyle;

	/// <summary>
	/// While true, OnGUI skips the menu, hint text and FPS label; a three-finger touch or an editor
	/// right click clears it again.
	/// </summary>
	private bool hidebuttons = false;

	/// <summary>
	/// Keeps the cycleBreak loop running; BlockBreakCycleWrapper flips it.
	/// </summary>
	private bool blockBreakCycle = false;
	/// <summary>
	/// Slots 0 to 17 form three columns of six, and slot 18 is a centred button used for Hide or
	/// Back.
	/// </summary>
	private Rect[] buttonLocations;
	/// <summary>
	/// Styles are created lazily per slot and thrown away on every menu switch.
	/// </summary>
	private GUIStyle[] buttonStyles;

	private Rect bugLocRect;
	private Texture2D bugTexture;

	private Rect tutRect;
	private GUIStyle tutText;
	private string tutorialString;

	AndroidJavaObject currentActivity;

	/// <summary>
	/// Called on every OnGUI pass, so the menu it points to is rebuilt on each GUI event.
	/// </summary>
	private System.Action ActiveUIMenu;

#endregion

	void testFunc () {
		ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Small Chest Scaling", "As you progress and unlock\nnew biomes the small chest\nwill become <color=orange>stronger</color> and\ndrop different blocks.\n\nThe cost of the small chest\nwill <color=orange>increase</color> as you gain PPS."), false);
	}
	/// <summary>
	/// The first yield lets one GUI pass run with the buttons hidden, so the capture leaves them
	/// out; the second yield waits one more frame before they are drawn again. The file time gives
	/// every shot its own name.
	/// </summary>
	IEnumerator takeScreenshot () {
		hidebuttons = true;
		yield return 0;
        Application.CaptureScreenshot("Screenshot" + System.DateTime.UtcNow.ToFileTimeUtc() + ".png");
		yield return 0;
		hidebuttons = false;
    }

	void Start () {
		ActiveUIMenu = this.DebugMenu;

		bugLocRect = new Rect(Screen.width*.08f, Screen.height*.07f, Screen.width*.13f, Screen.width*.13f);
		bugTexture = (Texture2D) Resources.Load ("Textures/GUI/bug");

		tutRect = new Rect(Screen.width * .5f, Screen.height * .85f, 1, 1);
		tutText = new GUIStyle(GUIUtil.baseTextStyle);
		// The font scales with screen width against a 640-pixel base, e.g. 1280 wide gives 40.
		tutText.fontSize = (int)((Screen.width / 640f) * 20);
		tutText.alignment = TextAnchor.MiddleCenter;
		tutText.clipping = TextClipping.Overflow;
		
		tutorialString = Application.isEditor ? "Right Click to bring back Test Menu" : "Tap with three fingers to bring back Test Menu";

		FPSlocation = new Rect (Screen.width * .9f, Screen.height * .15f, Screen.width * .1f, Screen.width  * .05f);
		FPStextStyle = new GUIStyle ();
		FPStextStyle.alignment = TextAnchor.MiddleRight;
		FPStextStyle.fontSize = (int)((Screen.width / 640f) * 24);

		float width = Screen.width * .24f;
		float height = Screen.height * .07f;
		float yGap = Screen.height * .02f;
		float xGap = Screen.width * .02f;
		// Rows start at 17% of screen height and each step down by 9% (7% button plus 2% gap), so
		// row six spans 62% to 69%.
		float y = Screen.height * .17f;

		buttonLocations = new Rect[19];
		buttonStyles = new GUIStyle[19];

		for (int i = 0; i < 3; i++) {
			for(int j = 0; j < 6; j++) {
				buttonLocations[i * 6 + j] = new Rect (xGap, y, width, height);
				y += height + yGap;
			}
			y = Screen.height * .17f;
			// The next column moves right by one button width plus the gap.
			xGap += width + yGap;
		}

		// The centred slot sits at 80% of the height minus one button and one gap, i.e. 71% to
		// 78%, just below the column grid.
		buttonLocations [18] = new Rect (Screen.width / 2f - width / 2f, Screen.height * .8f - height - yGap, width, height);
	}

	void OnGUI () {
		// Depth 3 decides how this GUI layers against other OnGUI scripts.
		GUI.depth = 3;

		if(IS_PUBLIC_BETA_BUILD) {
			GUI.DrawTexture(bugLocRect, bugTexture);
			// The invisible button lies over the drawn icon, so tapping the icon opens the
			// external feedback form.
			if(GUI.Button(bugLocRect, GUIContent.none, GUIStyle.none))
				Application.OpenURL("https://docs.google.com/forms/d/1Yq8CIyvbf-mzdeKz8pbAIwf452XVq9IC63COJU4FWQg/viewform");
		} else {
			if(Input.touchCount == 3 || (Application.isEditor && Input.GetMouseButtonDown(1))) {
				hidebuttons = false;
			}

			// The menu is drawn only while the main GUI is in its default state and the menu is
			// not hidden.
			if(ResourceManager.mainGUI.isDefaultGUI()) {
				if(!hidebuttons) {
					ActiveUIMenu();

					GUI.Label(tutRect, tutorialString, tutText);

					FPStextStyle.normal.textColor = fpsScript.currentFPSColor;
					GUI.Label (FPSlocation, fpsScript.currentFPS, FPStextStyle);
				}
			}
		}
	}
		
	/// <summary>
	/// The button is drawn with no text and the label is drawn over it in a custom white centred
	/// style. The style's font size is fitted once to 90% of the slot width for the first text
	/// seen, and it stays at that size until SwitchMenu clears the styles, even if a later label
	/// differs, such as the changing prestige level.
	/// </summary>
	void TutButton(int index, string text, System.Action callback) {
		if(buttonStyles[index] == null) {
			buttonStyles[index] = new GUIStyle();
			buttonStyles[index].alignment = TextAnchor.MiddleCenter;
			buttonStyles[index].normal.textColor = Color.white;
			buttonStyles[index].fontSize = GUIUtil.FontSizeCalc(buttonStyles[index], text, new Vector2(buttonLocations[index].width * .9f, buttonLocations[index].height));
		}
		
		if(GUI.Button(buttonLocations[index], string.Empty))
			callback();
		
		if(buttonStyles[index] != null) {
			GUI.Label (buttonLocations[index], text, buttonStyles[index]);
		}
	}

	/// <summary>
	/// Clearing the styles makes the new menu's labels get fonts sized for their own text. The
	/// delegate change takes effect on the next OnGUI pass.
	/// </summary>
	void SwitchMenu(System.Action newMenu) {
		buttonStyles = new GUIStyle[19];
		ActiveUIMenu = newMenu;
	}

	void DebugMenu() {
		TutButton(0, "RandData", RandData);
		TutButton(1, "Ability Menu", () => { SwitchMenu(AbilityDebugMenu); });
		TutButton(2, "Picks Menu", () => { SwitchMenu(PicksDebugMenu); });
		TutButton(3, "Pickaxe Menu", () => { SwitchMenu(PickaxeDebugMenu); });
		TutButton(4, "Popup Menu", () => { SwitchMenu(PopupDebugMenu); });
		TutButton(5, "Tutorial Menu", () => { SwitchMenu(TutorialDebugMenu); });
		TutButton(6, "ResetGame", ResetData);
		TutButton(7, "Chest Menu", () => { SwitchMenu(ChestDebugMenu); });
		TutButton(8, "BreakCycle", BlockBreakCycleWrapper);
		TutButton(9, "WWW Test", () => { StartCoroutine(wwwInputGET()); });
		TutButton(10, "TestFunc", testFunc);
		TutButton(11, "Biome Menu", () => { SwitchMenu(BiomeMenu); });
		TutButton(12, "Prestige Menu", () => { SwitchMenu(PrestigeDebugMenu); });
		TutButton(13, "Mob Menu", () => { SwitchMenu(MobDebugMenu); });
		TutButton(14, "Screenshot", () => { StartCoroutine(takeScreenshot()); });
		TutButton(18, "Hide Test", () => { hidebuttons = true; });
	}
	
	void TutorialDebugMenu () {
		TutButton(0, "Enable Tutorials", () => { tutorialToggle(true); });
		TutButton(1, "Disable Tutorials", () => { tutorialToggle(false); });
		TutButton(2, "Breadcrumb", breadcrumb);
		TutButton(18, "Back", () => { SwitchMenu(DebugMenu); });
	}
	
	void AbilityDebugMenu () {
		TutButton(0, "Unlock Potion", () => { PlayerController.Potion.UnlockAbility(); });
		TutButton(1, "Upgrade Potion", () => { PlayerController.Potion.UpgradeAbility(); });
		TutButton(2, "Unlock Enchant", () => { PlayerController.EnchantSpell.UnlockAbility(); });
		TutButton(3, "Upgrade Enchant", () => { PlayerController.EnchantSpell.UpgradeAbility(); });
		TutButton(4, "Unlock TNT", () => { PlayerController.TNT.UnlockAbility(); });
		TutButton(5, "Upgrade TNT", () => { PlayerController.TNT.UpgradeAbility(); });
		TutButton(6, "Unlock Drill", () => { PlayerController.Drill.UnlockAbility(); });
		TutButton(7, "Upgrade Drill", () => { PlayerController.Drill.UpgradeAbility(); });
		TutButton(8, "Reset Abilities", ResetAbilities);
		TutButton(9, "Reset Cooldowns", ResetCoolDowns);
		TutButton(18, "Back", () => { SwitchMenu(DebugMenu); });
	}

	void PrestigeDebugMenu () {
		// The label reads the current prestige level on every draw, so it changes after each
		// prestige.
		TutButton(0, "PLevel:" + PrestigeController.Level, () => { PrestigeController.ExecutePrestige(); });
		TutButton(18, "Back", () => { SwitchMenu(DebugMenu); });
	}
	
	void MobDebugMenu () {
		// Each mob button also hides the menu so the summoned mob can be seen.
		TutButton(0, "Biome Summon", () => {ResourceManager.MobController.ShowAnyMob(); hidebuttons = true;});
		TutButton(1, "Creep", () => {ResourceManager.MobController.ShowMob(new CreepMob(), false); hidebuttons = true;});
		TutButton(2, "Tumbleweed", () => {ResourceManager.MobController.ShowMob(new FlybyMob(FlybyMob.FlybyType.TumbleWeed), false); hidebuttons = true;});
		TutButton(3, "Starfish", () => {ResourceManager.MobController.ShowMob(new FlybyMob(FlybyMob.FlybyType.Starfish), false); hidebuttons = true;});
		TutButton(4, "Guardian", () => {ResourceManager.MobController.ShowMob(new FlybyMob(FlybyMob.FlybyType.Guardian), false); hidebuttons = true;});
		TutButton(5, "Asteroid", () => {ResourceManager.MobController.ShowMob(new FlybyMob(FlybyMob.FlybyType.Asteroid), false); hidebuttons = true;});
		TutButton(18, "Back", () => { SwitchMenu(DebugMenu); });
	}
	
	void BiomeMenu () {
		// Iterates every enum value; UnlockBiome skips Plain itself.
		TutButton(0, "Unlock All Biomes", () => { foreach(Struts.Biomes b in System.Enum.GetValues(typeof(Struts.Biomes))) UnlockBiome(b); });
		TutButton(1, "Desert", () => { UnlockBiome(Struts.Biomes.Desert);});
		TutButton(2, "Tundra", () => { UnlockBiome(Struts.Biomes.Snow);});
		TutButton(3, "Cave", () => { UnlockBiome(Struts.Biomes.Cave);});
		TutButton(4, "Nether", () => { UnlockBiome(Struts.Biomes.Nether);});
		TutButton(5, "Mesa", () => { UnlockBiome(Struts.Biomes.Mesa);});
		TutButton(6, "Jungle", () => { UnlockBiome(Struts.Biomes.Jungle);});
		TutButton(7, "Ocean", () => { UnlockBiome(Struts.Biomes.Ocean);});
		TutButton(8, "Moon", () => { UnlockBiome(Struts.Biomes.Moon);});
		TutButton(18, "Back", () => { SwitchMenu(DebugMenu); });
	}

	void ChestDebugMenu () {
		TutButton(0, "Small Chest", () => { GameData.Chest_stateMachine(Struts.Chest_state.smallChestGifted); });
		TutButton(1, "Large Chest", GameData.AwardLargeChest);
		TutButton(2, "100 Small Chests", () => {StartCoroutine(SmallChest100()); });
		TutButton(3, "SM Chest Test", () => {ChestTest(Struts.ChestSize.small); });
		TutButton(4, "LG Chest Test", () => {ChestTest(Struts.ChestSize.big);});
		TutButton(18, "Back", () => { SwitchMenu(DebugMenu); });
	}

	void PicksDebugMenu () {
		// Random.Range with floats returns a random amount between the two bounds.
		TutButton(0, "10K+", () => { GameData.earnPicks(UnityEngine.Random.Range(10000f, 100000f)); });
		TutButton(1, "1M+", () => { GameData.earnPicks(UnityEngine.Random.Range(1000000f, 100000000f)); });
		TutButton(2, "+50%", () => { GameData.earnPicks(GameData.currentPicks / 2); });
		TutButton(3, "-50%", () => { GameData.spendPicks(GameData.currentPicks / 2); });
		// Spending the whole current balance brings picks to zero.
		TutButton(4, "Zero", () => { GameData.spendPicks(GameData.currentPicks); });
		TutButton(5, "TruePick", GameData.truePick);
		TutButton(6, "IdlePicks", IdlePicksTest);
		TutButton(7, "AllGear", UnlockAllGear);
		TutButton(8, "1dayPPS", EarnPPSOneDay);
		TutButton(18, "Back", () => { SwitchMenu(DebugMenu); });
	}

	void PickaxeDebugMenu() {
		TutButton(0, "Unlock All", PickaxeUnlocks);
		TutButton(1, "Reset All", ResetPickaxes);
		TutButton(2, "Random Unlock", RandomPickaxeUnlock);
		TutButton(3, "Random Lvl+", RandomPickaxeLevelup);
		TutButton(4, "Unlock Bdub", BdubUnlock);
		TutButton(18, "Back", () => { SwitchMenu(DebugMenu); });
	}

	void PopupDebugMenu() {
		TutButton(0, "Rate Test", RateTest);
		TutButton(1, "All Popups", AllPopups);
		TutButton(2, "Delayed Popup", () => {StartCoroutine(delayedPopup());});
		TutButton(3, "Test Popup", testPopup);
		TutButton(18, "Back", () => { SwitchMenu(DebugMenu); });
	}
#region Debug Menu 
	/// <summary>
	/// Plain is skipped. Every other biome is flagged unlocked by its enum value as an array index,
	/// and the four early biomes also unlock their matching ability; the rest only get the flag.
	/// </summary>
	void UnlockBiome(Struts.Biomes b) {
		if(b == Struts.Biomes.Plain) 
			return;
		
		GameData.biomesUnlocked[(int)b] = true;
		switch(b) {
			case Struts.Biomes.Desert:
				PlayerController.Potion.UnlockAbility();
				break;
			case Struts.Biomes.Snow:
				PlayerController.EnchantSpell.UnlockAbility();
				break;
			case Struts.Biomes.Cave:
				PlayerController.TNT.UnlockAbility();
				break;
			case Struts.Biomes.Nether:
				PlayerController.Drill.UnlockAbility();
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// The caller is expected to set hidebuttons first; the menu comes back two seconds after the
	/// capture.
	/// </summary>
	IEnumerator delayScreenCap(int seconds) {
		yield return new WaitForSeconds(seconds);
		Application.CaptureScreenshot("Screenshot_" + System.DateTime.UtcNow.ToFileTimeUtc() + ".png");
		yield return new WaitForSeconds(2.0f);
		hidebuttons = false;
	}

	void FBResultTestFunc () {
		string jsonResponse = "{\"data\":[{\"permission\":\"publish_actions\",\"status\":\"granted\"},{\"permission\":\"public_profile\",\"status\":\"granted\"},{\"permission\":\"installed\",\"status\":\"granted\"}]}";

		var dict = Json.Deserialize(jsonResponse) as Dictionary<string, object>;

		object obj;
		if(dict.TryGetValue("data", out obj)) {
			var permissions = obj as List<object>;
			foreach (Dictionary<string, object> individualPermission in permissions) {
				object permission;
				object status;
				if(individualPermission.TryGetValue("permission", out permission) && (string)permission == "publish_actions") {
					if(individualPermission.TryGetValue("status", out status) && (string)status == "granted") {
					}
				}
			}
		}
	}

	/// <summary>
	/// Runs the chest state machine through gift, open and close with 4, 9 and 4 second waits, so
	/// one cycle takes 17 seconds and all 100 take about 28 minutes.
	/// </summary>
	IEnumerator SmallChest100() {
		int tally = 0;
		while(tally < 100) {
			GameData.Chest_stateMachine(Struts.Chest_state.smallChestGifted);
			yield return new WaitForSeconds(4.0f);
			GameData.Chest_stateMachine(Struts.Chest_state.OpenChest);
			yield return new WaitForSeconds(9.0f);
			GameData.Chest_stateMachine(Struts.Chest_state.ChestClose);
			yield return new WaitForSeconds(4.0f);
			tally++;
		}
	}

	void ChestTest(Struts.ChestSize sz) { ChestDrops CD = new ChestDrops(sz); }

	IEnumerator wwwInputGET() { 
		yield return null;
	}

	/// <summary>
	/// Levels are zeroed first so that UpdateUnlocks refreshes the ability buttons from the reset
	/// state. The mask array is replaced with a fresh all-false array sized to the ability list.
	/// </summary>
	void ResetAbilities() {
		PlayerController.Potion.SetLevel(0);
		PlayerController.EnchantSpell.SetLevel(0);
		PlayerController.TNT.SetLevel(0);
		PlayerController.Drill.SetLevel(0);
		ResourceManager.AbilityGUIController.UpdateUnlocks();  
		ResourceManager.AbilityGUIController.buttonMaskEnabled = new bool[PlayerController.AbilityArray.Length];
	}

	void ResetCoolDowns() {
		PlayerController.Potion.ResetCoolDown();
		PlayerController.EnchantSpell.ResetCoolDown();
		PlayerController.TNT.ResetCoolDown();
		PlayerController.Drill.ResetCoolDown();
	}

	void tutorialToggle(bool state) {
		// Starts at 1, so tutorialStates[0] is left unchanged.
		for(int i = 1; i < GameData.tutorialStates.Length; i++)
			GameData.tutorialStates[i] = state;

		// The achievement reply flag is set to the opposite of the tutorial state, and achievement
		// auth is always cleared.
		GameData.AchievementPopUpReply = !state;
		GameData.UserAchievementAuth = false;
		ResourceManager.TutorialController.ResetAllCrumbs();
	}

	void breadcrumb() {
		ResourceManager.breadcrumbGUI.CreateCrumb( ResourceManager.mainGUI.baseButton1_imgLoc );
		ResourceManager.breadcrumbGUI.CreateCrumb( ResourceManager.mainGUI.baseButton2_imgLoc );
		ResourceManager.breadcrumbGUI.CreateCrumb( ResourceManager.mainGUI.baseButton3_imgLoc );
	}

	void RandData() { 
		// Tutorials are turned off after the random test data is loaded.
		GameData.testingData();
		tutorialToggle(false);
	}

	void ResetData() {
		// Deletes every file matching pc*.xml in the persistent data folder before resetting the
		// in-memory data and GUI.
		System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(Application.persistentDataPath);
		System.IO.FileInfo[] rgFiles = di.GetFiles( "pc*.xml" );
		if (rgFiles.Length >= 1) {
			foreach( System.IO.FileInfo fi in rgFiles) {
				System.IO.File.Delete( fi.FullName ); 
			}
		}
		GameData.resetData(); 
		ResourceManager.mainGUI.resetScrollViews();
		ResetAbilities();
	}

	void BlockBreakCycleWrapper() { 
		blockBreakCycle = blockBreakCycle ? false : true;
		// Stopping by name works only for coroutines started by name, which is why the start call
		// below also uses the string. Stopping first keeps two loops from running at once.
		StopCoroutine( "cycleBreak" );
		if(blockBreakCycle) StartCoroutine( "cycleBreak" ); 
	}
	
	/// <summary>
	/// Hits the current block about ten times a second until blockBreakCycle is cleared.
	/// </summary>
	IEnumerator cycleBreak() { 
		while(blockBreakCycle) { 
			ResourceManager.BlockLevelManager.blockLevelHit(-1, false);
			yield return new WaitForSeconds(0.10f);
		}
	}

	void BdubUnlock() { SpecialItems.AwardItem(Struts.SpecialItem.BlockDoubler); }

	void EarnPPSOneDay () {
		// Adds one day of income: picksPS times 86,400 seconds, e.g. 5 picks per second gives
		// 432,000.
		double ppsToAdd = GameData.picksPS * 60 * 60 * 24; 
		GameData.earnPicks(ppsToAdd);
	}

	void UnlockAllGear() {
		for(int i = 0; i < GameData.ppsEquipmentLevels.Length; i++) 
			GameData.ppsEquipmentLevels[i] = PPSGear.FinalLevelForItem((Struts.PPSEquipment)i);
		// Recomputes picks per second so the raised gear levels take effect.
		GameData.updatePPS ();
	}

	void IdlePicksTest() { 
		// Four hours of income at 80%: picksPS times 14,400 times 0.8, e.g. 10 per second gives
		// 115,200.
		double val = (GameData.picksPS * 60 * 60 * 4) * .8;
		// The reward display lives on its own new GameObject.
		GameObject newPopUpGO = new GameObject("rewardGUI");

		ReturnRewardGUI rewardGUI = newPopUpGO.AddComponent<ReturnRewardGUI>();
		rewardGUI.setReward(val);
	}

	void earthquake() { ResourceManager.camAnimation.TNTQuake(0.1f, 0.05f); }

	void RateTest() { 
		// Clears the rating prompt state and marks the desert biome unlocked.
		GameData.RateStatus = Struts.RatePopUp.NotNow; 
		GameData.ratePopUpDayOfYear = 0;
		GameData.rateDisabled = false;
		GameData.biomesUnlocked[(int)Struts.Biomes.Desert] = true;
	}

	void AllPopups() {
		// Hides the menu, then queues every popup type in a row.
		hidebuttons = true;

		ResourceManager.PopupViewController.ShowPopup(new AchievePopup(), false);
		ResourceManager.PopupViewController.ShowPopup(new AMPPopup(), false);
		ResourceManager.PopupViewController.ShowPopup(new BiomePopup(Struts.Biomes.Cave), false);
		ResourceManager.PopupViewController.ShowPopup(new CloudEnablePopup(), false);
 		ResourceManager.PopupViewController.ShowPopup(new CloudOpPopup(false, null), false);
		ResourceManager.PopupViewController.ShowPopup(new LoadRecovPopup(), false);
		ResourceManager.PopupViewController.ShowPopup(new NotifPermPopup(), false);
		ResourceManager.PopupViewController.ShowPopup(new PickaxeInfoPopup(Pickaxe.Diamond), false);
		ResourceManager.PopupViewController.ShowPopup(new PickaxeLockedPopup(Pickaxe.Diamond, PickaxeController.GetImage(Pickaxe.Diamond)), false);
		ResourceManager.PopupViewController.ShowPopup(new PrestigePopup(), false);
		ResourceManager.PopupViewController.ShowPopup(new PurchaseRetryPopup(Struts.IAP.RunicLarge), false);
		ResourceManager.PopupViewController.ShowPopup(new RatePopup(), false);
		ResourceManager.PopupViewController.ShowPopup(new RedeemCodePopup(), false);
		ResourceManager.PopupViewController.ShowPopup(new VersionPopup(), false);
		ResourceManager.PopupViewController.ShowPopup(new SharePopup(), false);
		ResourceManager.PopupViewController.ShowPopup(new FBPostPopup(), false);
		ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Error", "Error loading achievements\n\nCheck:\nApplication Permissions", true), false);
		ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Enable iCloud", "Open to the Settings App\nto enable iCloud Drive\nfor PickCrafter cloud save."), false);
		ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Cloud Upload Error", "Serialization failure\nPlease try again", true), false);
		ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Cloud Error", "Unable to load:\n\nCurrent progress is\nbetter than\ncloud progress", true), false);
		ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Time Traveler!", "Unfortunately your save\ndata did not travel back\nin time with you."), false);
		ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Thank you!", "Sorry, We are unable to \nlink you at this time.\n\nPlease try again later\nfrom the settings menu.", true), false);
		ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Ad Error", "Ads are not available\non this platform!", true), false);
	}

	IEnumerator delayedPopup() {
		yield return new WaitForSeconds(2.0f);
		ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Time Traveler", "Cannot Recover\nTime travel is rough.", true), false);
	}

	void testPopup () {
		ResourceManager.PopupViewController.ShowPopup(new NotifPermPopup(), false);
	}

	void PickaxeUnlocks() { 
		// Both arrays are indexed by the pickaxeLevels length; each pickaxe is unlocked and raised
		// to at least level 1, and higher levels are kept.
		for(int i = 0; i < GameData.pickaxeLevels.Length; i++) {
			GameData.pickaxesUnlocked [i] = true;
			if(GameData.pickaxeLevels[i] < 1) {
				GameData.pickaxeLevels [i] = 1;
			}
		}
	}

	void ResetPickaxes() { 
		// The active pickaxe is set first; the loop then starts at 1, so entry 0 stays unlocked
		// with its level.
		PickaxeGO_Controller.setActivePickaxe(Pickaxe.Wood, false, false);
		for(int i = 1; i < GameData.pickaxeLevels.Length; i++) {
			GameData.pickaxesUnlocked[i] = false;
			GameData.pickaxeLevels[i] = 0;
		}
	}

	void RandomPickaxeLevelup() {
		List<Pickaxe> upgradable = new List<Pickaxe>();
		for(int i = 0; i < GameData.pickaxeLevels.Length; i++) { 
			if(PickaxeController.IsUnlocked((Pickaxe)i) && PickaxeController.IsUpgradableNow((Pickaxe)i)) {
				upgradable.Add((Pickaxe)i);
			}
		}
		// Does nothing when no pickaxe qualifies. The integer Random.Range excludes its upper
		// bound, so the index always lies in the list.
		if(upgradable.Count > 0) {
			int randomIndex = UnityEngine.Random.Range(0, upgradable.Count);
			Pickaxe selectedPick = upgradable.ElementAt(randomIndex);
			PickaxeController.UpgradePickaxe(selectedPick, true);
		}
	}

	void RandomPickaxeUnlock () {
		List<Pickaxe> dropable = PickaxeController.GetDropables();
		// Returns early when the list is null or empty, so Random.Range is never given an empty
		// range.
		if(dropable == null || dropable.Count == 0)
			return;

		int toUnlock = UnityEngine.Random.Range(0, dropable.Count);
		Pickaxe unlock = dropable[toUnlock];

		PickaxeController.UnlockPickaxe(unlock);
	}

	void getAchievement() {
		Achievements.PickaxeUnlock (Pickaxe.Diamond);
	}

	void buyFire() { PickaxeHeat.IAPSetFire (10); }

	void MethodProfiling () {
		System.Diagnostics.Stopwatch SW = new System.Diagnostics.Stopwatch();
		
		SW.Start();
		for(int i = 0; i < 10000; i++) {}
		SW.Stop();
		
		SW.Reset();
		
		SW.Start();
		for(int i = 0; i < 10000; i++) { }
		SW.Stop();
	}
#endregion
}

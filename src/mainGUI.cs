/*
 * Draws the game's immediate-mode screen on every OnGUI pass and routes taps, swipes and the
 * Escape key between a default play view and the inventory, store, biome, social, statistics,
 * settings, About and FAQ menus. Awake lays out the rectangles as fractions of the screen, builds
 * the styles and selects the default view. Start builds the main menu views, and switchToGUI
 * builds any that are still missing later. The currentGUIMethod delegate holds the view to draw,
 * and after Awake only switchToGUI changes it, saving the scroll offset and last tab of the view
 * being left. A static flag array, set through ToggleGUIState, lets other code block button
 * presses through IsGUIinteractable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Fentetix;
using UnityEngine;


/// <summary>
/// As a MonoBehaviour it relies on Unity calling Awake, Start, Update, OnGUI and OnDestroy. OnGUI
/// can run several times per frame, once per GUI event, so the drawing and button checks below
/// repeat within a single frame.
/// </summary>
public class mainGUI : MonoBehaviour
{
    private delegate void GUIMethod();
    /// <summary>
    /// Every view method has this shape. Comparisons such as currentGUIMethod == StoreGUI_1 convert
    /// the method group to a delegate, and delegate equality matches on target and method, so each
    /// comparison tests which view is showing.
    /// </summary>
    private GUIMethod currentGUIMethod;

    /// <summary>
    /// Each member indexes one slot of GUIStateMap, and the array is sized from the member count,
    /// so adding a member grows the map with no other change.
    /// </summary>
    public enum GUIState
    {
        PickaxeAndChest, CloudOperation, OldTutorials, PopupViews, Ads
    }

    public enum GUIdepths
    {
        alertView, popupView, tutorials, hud, baseLayer, mobLayer, underLayer
    }

    /// <summary>
    /// The numeric values matter: ShowCrumbToMenu turns InventoryGUI_1..InventoryGUI_4 (1..4) and
    /// StoreGUI_1..StoreGUI_4 (5..8) into tab container indices 3..6 by adding or subtracting 2, so
    /// reordering members moves those crumbs.
    /// </summary>
    public enum GUIview
    {
        defaultGUI, InventoryGUI_1, InventoryGUI_2, InventoryGUI_3, InventoryGUI_4, StoreGUI_1, StoreGUI_2,
		StoreGUI_3, StoreGUI_4, BiomeGUI, SocialGUI, StatisticsGUI, SettingsGUI, AboutGUI,
		FAQGUI
    }

    /// <summary>
    /// The values are offsets into Menu_title_buttons: inventory icons sit at 0-3, store icons at
    /// 4-7 and the three settings-group icons at 8-10, which matches the load order in
    /// createGUIStyles.
    /// </summary>
    private enum GUIMultiMenu
    {
        Inventory = 0, Store = 4, Settings = 8
    }

    public bool displayChestClickPrompt;
    public Rect baseButton1_imgLoc, baseButton2_imgLoc, baseButton3_imgLoc;
	public float scrollInertiaDuration = 1f;

    private const string PicksAppend = " picks";

    //private variables
    private bool escKeyProcessing, escKeyProcessingTwo;

    /// <summary>
    /// One flag per GUIState, where true means that state blocks interaction. The array is created
    /// in initalizeVars during Awake, so ToggleGUIState needs an instance to have woken first.
    /// </summary>
    private static bool[] GUIStateMap;
    /// <summary>
    /// Cached answer to whether no flag is set, so IsGUIinteractable can return without scanning
    /// the array. It starts true, and ToggleGUIState keeps it in step with the map.
    /// </summary>
    private static bool GUIStateMapShortcut = true;

    private Rect fullWindowRect, topDismissRect, baseButton1Loc, baseButton2Loc, baseButton3Loc,
    settingsButtonImgLoc, settingsButtonLoc, LowerThirdLocation, UpperThirdLocation, MiddleThirdLocation,
    PicksTextRect, PPSTextRect, MenuBkgrndLocation, MenuViewRect, TextViewRect, Menu_Title, Menu_Title_Biome,
    RunicBox, RunicQuantityImg;

    /// <summary>
    /// Seven tab rectangles: 0-2 are the social, statistics and settings tabs, and 3-6 are the four
    /// tabs shared by the inventory and store menus. Menu_Title_texRects and
    /// Menu_Title_buttonIndicatorLocs use the same indices.
    /// </summary>
    private Rect[]  Menu_Title_texRects, Menu_Title_buttonContainers;
    private Vector2[] Menu_Title_buttonIndicatorLocs;
    /// <summary>
    /// The triangle marker under the selected tab. It is an LTRect so LeanTween can slide it
    /// between the positions in Menu_Title_buttonIndicatorLocs.
    /// </summary>
    private LTRect Menu_Title_buttonIndictorCurrent;
    private Rect Menu_Title_dividor;
    public Rect MenuPrestigeBtn;

    /// <summary>
    /// Three small bars under the bottom buttons, indexed 0 for inventory, 1 for store and 2 for
    /// biome, matching the index passed to drawMenuGUIBase.
    /// </summary>
    private Rect[] IndicatorLocations;

    private Texture2D dividerTexture, triInd, settingsButtonTexture, runicIcon,
    baseButton1Texture, baseButton2Texture, baseButton3Texture;
    private Texture2D[] Menu_title_buttons;

	private GUIStyle LowerThirdBlackStyle, PicksTextStyle, PPSTextStyle, PPSTextStyleMult,
	PPSTextStylePulse, MenuTitleTextStyle, RunicStyle, TchestText;

    /// <summary>
    /// Character or digit counts of the text each font was last fitted to. Fonts are refitted only
    /// when a count changes, and the counts start at 0 so the first real value triggers a fit.
    /// </summary>
    private int PicksTextDigits, PPSTextDigits, PPSTextDigitsMult, ScrollRowHeight;
    private bool ppsTextPulse;
    public bool ppsMultiplierEnabled;

    private GUIview lastInventoryGUI, lastStoreGUI, lastSettingsGUI;
    /// <summary>
    /// The last tab and scroll offset of each menu. switchToGUI writes them when a view is left,
    /// and the bottom buttons in baseGUI read them when that menu is reopened.
    /// </summary>
    private float lastInvScrollPos, lastStoScrollPos, lastBiomeScrollPos, lastSettings3ScrollPos;

    //variables for Scrollview specific functions
    private GUITouchScrollView currentScrollView, InvScrollView, PickScrollView, GearScrollView,
    BuyGearScrollView, BuyPickScrollView, BiomeGUIView, StatisticsView;
    private AbilityMenuGUIView AbilityView;
    private ChestStoreView ChestStoreView;
    private RunicStoreView RunicStoreView;
    private SocialMenu SocialMenuView;
    private SettingsScrollView SettingsView;
    private AboutTextScrollView AboutGUIView;
    private FAQTextScrollView FaqGUIView;

    //private tut variables
    private Tut_genGUI genTutView;

    //variables for Touch attributes
    private Rect MenuSwipeRect;
    /// <summary>
    /// Set when a touch begins inside MenuSwipeRect and cleared once the finger drifts more than
    /// vertSwipeZone vertically. The thresholds in the next line are set in runScreenCalculations.
    /// </summary>
    private bool couldBeSwipe;
    private float vertSwipeZone, swipeMinDistance, maxSwipeTime, swipeStartTime;
    private Vector2 swipeStartPos;

    //tutorial information coming in from Settings
    public bool tutsEnabledFromSettings;

    //runic Stuff
    private int runicDigits;

    //chestReward View
    private ChestRewardView chestGUIView;
    private Rect ChestViewRect;
    private LTRect clickInstructionRect;

    /// <summary>
    /// The order matters: createGUIStyles reads RunicBox, which runScreenCalculations sets, and the
    /// views built in Start take MenuViewRect and ScrollRowHeight from the same layout pass.
    /// </summary>
    void Awake() 
    {
        runScreenCalculations();
        createGUIStyles();
        initalizeVars();
    }

    private void Start()
    {
        // RunicUpdate refits the runic count's font and moves its icon whenever the runic amount
        // changes. OnDestroy removes this handler.
        RunicDust.RunicUpdated += RunicUpdate;
        // These views are built up front, and switchToGUI rebuilds any that resetScrollViews has
        // set to null. The social, statistics, settings, About and FAQ views are built only on
        // first use.
        InvScrollView = new InventoryScrollView(MenuViewRect, ScrollRowHeight);
        PickScrollView = new PickaxeInventoryView(MenuViewRect, ScrollRowHeight);
        GearScrollView = new GearInventoryScrollView(MenuViewRect, ScrollRowHeight);
        AbilityView = new AbilityMenuGUIView(MenuViewRect);

        BuyGearScrollView = new GearStoreScrollView(MenuViewRect, ScrollRowHeight);
        BuyPickScrollView = new PickaxeStoreScrollView(MenuViewRect, ScrollRowHeight);
        ChestStoreView = new ChestStoreView(MenuViewRect);
        RunicStoreView = new RunicStoreView(MenuViewRect);

        BiomeGUIView = new BiomeGUIView(MenuViewRect, ScrollRowHeight);
    }

    private void OnDestroy()
    {
        // Removes the handler added in Start, so the event no longer calls into this destroyed
        // component.
        RunicDust.RunicUpdated -= RunicUpdate;
    }

    /// <summary>
    /// Touch scrolling runs whenever a scroll view is active. Swipe tab changes run on every menu
    /// except the default view and biome selection, which have no tabs to swipe between.
    /// </summary>
    void Update()
    {
        // Data Model related GUI specific update
        if (currentScrollView != null) 
	    {
            handleTouchScroll();
	    }
        // Handle swipes to change menus
	    if (currentGUIMethod != defaultGUI && currentGUIMethod != BiomeGUI) 
	    {
            handleTouchSwipe();
	    }
    }

    /// <summary>
    /// Each GUI event draws in a fixed order: the bars, counters and bottom buttons, then the chest
    /// prompt and Escape handling, then the current view. currentGUIMethod must never be null, and
    /// initalizeVars ensures that from Awake on.
    /// </summary>
    void OnGUI()
    {
        GUI.depth = 4; 

        baseGUI();
        conditionalGUI();
        currentGUIMethod();
    }
    
    public void returnToDefaultGUI() {
        switchToGUI(GUIview.defaultGUI);
    }

    public void switchToAboutGUI() {
        switchToGUI(GUIview.AboutGUI);      
    }

    public void switchToFAQGUI()
    {
        switchToGUI(GUIview.FAQGUI);
    }

	public void switchToChestMenu() {
        switchToGUI(GUIview.StoreGUI_3);         
	}

    /// <summary>
    /// Unlike switchToGUI, which falls back to buy gear or shows a popup when offline, this entry
    /// point does nothing at all without a connection.
    /// </summary>
    public void switchToRunicMenu() {
		// Naughty checking of network status before opening the runic store
		// At the moment it locks players out if they start playing without internet and connect after
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			return;
		}
        switchToGUI(GUIview.StoreGUI_4);        
    }

	public bool isDefaultGUI() {
        return (currentGUIMethod == defaultGUI);                
	}

	/// <summary>
	/// GUI specific check for if the game is considered "interactable" for the player
	/// With the goal of "biome conversion is unsurprising/interactable" I moved the store check back to using GUI
	/// May need to move to using separate state if picking back too closely to the store interaction
	/// </summary>
	/// <param name="GUIdepth">Current depth of the GUI</param>
	/// <returns>State of the GUI allowing GUI interactions</returns>
	public static bool IsGUIinteractable(int? GUIdepth = null) {
        // Shortcut to allow button interactions on TutorialGUI_3 iOS workaround
        if (GUIStateMapShortcut) { return true; }
        // Clean check to see if GUI is interactable otherwise
        if (GetGUIState(GUIState.PickaxeAndChest) || GetGUIState(GUIState.CloudOperation)) { return false; }
		// This line is reached only when the shortcut is false. The scan returns false if any flag
		// in the map is set, including OldTutorials, PopupViews and Ads, not just the two checked
		// above.
		if (!IsGUIStateClean()) { return false; }

		return true;
	}

	/// <summary>
	/// Toggle GUI Interaction State
	/// NOTE: If more GUI States get added we'll need a check in the else to see if we deactivate all, or just continue working as normal
	/// </summary>
	/// <param name="gState">State to change</param>
	/// <param name="active">true for interaction-blocking</param>
	public static void ToggleGUIState(GUIState gState, bool active) {
		// Setting a flag can only make the state dirty, so the shortcut is cleared at once.
		// Clearing a flag needs a full scan because other flags may still be set. Example: with
		// OldTutorials and PopupViews both on, turning OldTutorials off scans, finds PopupViews
		// and leaves the shortcut false.
		GUIStateMap [(int)gState] = active;
		if (active) { 
			GUIStateMapShortcut = false;
		} else { // Go through each part to see if we are back to a clean state
			GUIStateMapShortcut = IsGUIStateClean();
		}
	}

	/// <summary>
	/// Get GUI Interaction State
	/// </summary>
	/// <param name="gState">State to check against</param>
	/// <returns></returns>
	private static bool GetGUIState(GUIState gState) {
		// Indexes by the enum's integer value, so GUIState members must stay numbered from 0
		// without gaps to fit the array.
		return GUIStateMap [(int)gState];
	}

	/// <summary>
	/// A linear scan that returns true only when no state is blocking. An all-false map, as created
	/// in initalizeVars, counts as clean.
	/// </summary>
	private static bool IsGUIStateClean() {
		for (int i = 0; i < GUIStateMap.Length; i++) {
			if (GUIStateMap [i]) {
				return false;
			}
		}
		return true;
	}

	#region TOUCH SPECIFIC FUNCTIONS
    /// <summary>
    /// While one finger is down, moves currentScrollView by the finger's vertical delta. Otherwise,
    /// it keeps the list moving with a velocity that eases to zero over scrollInertiaDuration. It
    /// writes scrollPosition, scrollVelocity and timeTouchPhaseEnded on the view directly. Began
    /// and Moved count only inside the list, while the Ended step applies wherever the finger
    /// lifts.
    /// </summary>
    void handleTouchScroll()
	{
		if (Input.touchCount == 1) {//mouse scroll conversion. has to be outside of IsTouchInsideList() function to work
			Touch myTouch = Input.touches [0];
			bool isInList = currentScrollView.IsTouchInsideList (myTouch.position);
			if (myTouch.phase == TouchPhase.Began && isInList) {
				// A new touch inside the list stops any inertia still running from an earlier
				// flick.
				currentScrollView.scrollVelocity = 0f;

			} else if (myTouch.phase == TouchPhase.Moved && isInList) {
				// The sum is checked for NaN before it is stored, so a bad delta, for example from
				// a zero deltaTime elsewhere, leaves the position unchanged.
				float temp = currentScrollView.scrollPosition.y + myTouch.deltaPosition.y;
				if (!float.IsNaN (temp))
					currentScrollView.scrollPosition.y = temp;

				// On Android the velocity is sampled on every move, so a release whose last delta
				// is under 10 pixels still coasts at the last sampled speed. On other platforms
				// velocity is set only on release. Example: a 12-pixel move in 0.016 s gives 750
				// per second.
				if (Application.platform == RuntimePlatform.Android) {
					currentScrollView.scrollVelocity = myTouch.deltaPosition.y / myTouch.deltaTime;
					currentScrollView.timeTouchPhaseEnded = Time.time;
				}

			} else if (myTouch.phase == TouchPhase.Ended && myTouch.phase != TouchPhase.Canceled) {
				float temp = currentScrollView.scrollPosition.y + myTouch.deltaPosition.y;
				if (!float.IsNaN (temp))
					currentScrollView.scrollPosition.y = temp;

				// Only a final movement of at least 10 pixels sets a new inertia velocity, and
				// smaller lifts keep the velocity already stored. Example: 20 pixels over 0.02 s
				// gives 1000 per second.
				if (Math.Abs (myTouch.deltaPosition.y) >= 10f)
					currentScrollView.scrollVelocity = myTouch.deltaPosition.y / myTouch.deltaTime;

				// This timestamp is where the decay below measures t from.
				currentScrollView.timeTouchPhaseEnded = Time.time;

			}
		} else {
			if (currentScrollView.scrollVelocity != 0f) {
				// Example: velocity 600, scrollInertiaDuration 1 and 0.25 s since release give t
				// 0.25 and a frame velocity of 450. At a 0.016 s frame, that moves the list 7.2
				// units. Mathf.Lerp clamps t at 1, so from then on the frame velocity is 0.
				float t = (Time.time - currentScrollView.timeTouchPhaseEnded) / scrollInertiaDuration;
				float frameVelocity = Mathf.Lerp (currentScrollView.scrollVelocity, 0, t);
				float temp = currentScrollView.scrollPosition.y + frameVelocity * Time.deltaTime;
				if (!float.IsNaN (temp))
					currentScrollView.scrollPosition.y = temp;

				// Reaching either end of the range, 0 or scrollMax, stops inertia at once. The
				// position itself is not clamped here.
				if (currentScrollView.scrollPosition.y <= 0f || currentScrollView.scrollPosition.y >= currentScrollView.scrollMax) {
					currentScrollView.scrollVelocity = 0f;

				}
				// Clears the stored velocity after twice the inertia duration so this branch stops
				// running. The movement had already reached zero when t reached 1.
				if (t >= 2f)
					currentScrollView.scrollVelocity = 0f;
			}
		}
	}

    /// <summary>
    /// Recognises a quick horizontal flick over the menu using the first touch only. The finger
    /// must stay within vertSwipeZone vertically, lift within maxSwipeTime and travel more than
    /// swipeMinDistance horizontally. Example on 1080 by 1920: vertical drift up to 288 pixels,
    /// horizontal travel over 108 pixels, in under 0.5 s.
    /// </summary>
    void handleTouchSwipe()
    {
        if (Input.touchCount > 0)
        {
            Touch myTouch = Input.touches[0];
            // Phases outside MenuSwipeRect are ignored, so a touch that began outside leaves the
            // previous swipe state as it was.
            if (MenuSwipeRect.Contains(myTouch.position))
            {
                switch (myTouch.phase)
                {
                    case TouchPhase.Began:
                        couldBeSwipe = true;
                        swipeStartPos = myTouch.position;
                        swipeStartTime = Time.time;
                        break;
                    case TouchPhase.Moved:
                        if (Math.Abs(myTouch.position.y - swipeStartPos.y) > vertSwipeZone)
                            couldBeSwipe = false;
                        break;
                    case TouchPhase.Ended:
                        if (couldBeSwipe)
                        {
                            float timeDif = Time.time - swipeStartTime;
                            float HorzPosDif = Math.Abs(myTouch.position.x - swipeStartPos.x);
                            if (timeDif < maxSwipeTime && HorzPosDif > swipeMinDistance)
                            {
                                // A finger moving right (positive x) calls swipeChangeGUI(false)
                                // and goes to the previous tab. A finger moving left calls
                                // swipeChangeGUI(true) and advances to the next tab.
                                float deltaDir = Math.Sign(myTouch.position.x - swipeStartPos.x);
                                if (deltaDir > 0)
                                    swipeChangeGUI(false);
                                else if (deltaDir < 0)
                                    swipeChangeGUI(true);
                            }
                        }
                        break;
                }
            }
        }
    }

    #endregion

    /// <summary>
    /// Shows a breadcrumb that points the player toward a view. It sits on the bottom button when
    /// that menu is closed and on the tab when the menu is open on another tab. Nothing is shown
    /// when the view is already on screen.
    /// </summary>
    public void ShowCrumbToMenu(mainGUI.GUIview viewToCrumb)
    {
        if (viewToCrumb == mainGUI.GUIview.StoreGUI_1 ||
            viewToCrumb == mainGUI.GUIview.StoreGUI_2 ||
            viewToCrumb == mainGUI.GUIview.StoreGUI_3 ||
            viewToCrumb == mainGUI.GUIview.StoreGUI_4)
        {
            if (!IsStoreOpen())
            {
                // Tapping this crumb opens the store directly on the requested tab and plays the
                // tab sound, as the bottom button does.
                ResourceManager.breadcrumbGUI.CreateCrumbWithCallback(baseButton2Loc, delegate()
                {
                    switchToGUI(viewToCrumb);
                    ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.TabClick);
                });
            }
            else if (!IsCurrentView(viewToCrumb))
            {
                // Maps the view to its tab container. Example: StoreGUI_3 has value 7, which gives
                // index 5, the buy chests tab. The condition drops the crumb once the store is
                // closed.
                int buttonIndex = (int) viewToCrumb - 2;
                ResourceManager.breadcrumbGUI.CreateCrumbWithCallbackAndCondition(Menu_Title_buttonContainers[buttonIndex], () => IsStoreOpen(), delegate()
                {
                    switchToGUI(viewToCrumb);
                });
            }
        }

        if (viewToCrumb == mainGUI.GUIview.InventoryGUI_1 ||
            viewToCrumb == mainGUI.GUIview.InventoryGUI_2 ||
            viewToCrumb == mainGUI.GUIview.InventoryGUI_3 ||
            viewToCrumb == mainGUI.GUIview.InventoryGUI_4)
        {
            if (!IsInventoryOpen())
            {
                ResourceManager.breadcrumbGUI.CreateCrumbWithCallback(baseButton1Loc, delegate()
                {
                    switchToGUI(viewToCrumb);
                    ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.TabClick);
                });
            }
            else if (!IsCurrentView(viewToCrumb))
            {
                // InventoryGUI_1 through InventoryGUI_4 have values 1 to 4, so adding 2 lands on
                // tabs 3 to 6. Example: InventoryGUI_2 gives index 4, the pickaxes tab.
                int buttonIndex = (int) viewToCrumb + 2;
                ResourceManager.breadcrumbGUI.CreateCrumbWithCallbackAndCondition(Menu_Title_buttonContainers[buttonIndex], () => IsInventoryOpen(), delegate()
                {
                    switchToGUI(viewToCrumb);
                });
            }
        }

        if (viewToCrumb == mainGUI.GUIview.BiomeGUI)
        {
            if (!IsCurrentView(mainGUI.GUIview.BiomeGUI))
            {
                // Only the biome case plays the tutorial sound, at the moment the crumb is created
                // rather than when it is tapped.
                ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.Tutorial);
                ResourceManager.breadcrumbGUI.CreateCrumbWithCallback(baseButton3Loc, delegate()
                {
                    switchToGUI(viewToCrumb);
                    ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.TabClick);
                });
            }
        }
    }

    #region DISPLAY METHODS

    /// <summary>
    /// Draws the always-visible frame: the top and bottom bars, the pick counters, the three bottom
    /// buttons, the settings sign and an invisible dismiss strip. Images and hit rectangles are
    /// separate, so textures are drawn on every pass but buttons are processed only while
    /// IsGUIinteractable allows.
    /// </summary>
    private void baseGUI() 
    {		
        GUI.depth = 4; // The layer above the touch BG bound button

		GUI.Box (LowerThirdLocation, GUIContent.none, LowerThirdBlackStyle);
		GUI.Box (UpperThirdLocation, GUIContent.none, LowerThirdBlackStyle);

        handleGUITexts();

        GUI.DrawTexture(baseButton1_imgLoc, baseButton1Texture);
        GUI.DrawTexture(baseButton2_imgLoc, baseButton2Texture);
        GUI.DrawTexture(baseButton3_imgLoc, baseButton3Texture);

        GUI.DrawTexture(settingsButtonImgLoc, settingsButtonTexture);

        if (IsGUIinteractable (GUI.depth))
        {
            // Each bottom button toggles. If any inventory tab is showing, it closes to the
            // default view; otherwise it reopens the tab last left and restores its scroll offset.
            if (GUI.Button(baseButton1Loc, GUIContent.none, GUIStyle.none))
            {
                if (currentGUIMethod == InventoryGUI_1 || currentGUIMethod == InventoryGUI_2 || currentGUIMethod == InventoryGUI_3 || currentGUIMethod == InventoryGUI_4)
                {
                    switchToGUI(GUIview.defaultGUI);
                }
                else
                {
                    switchToGUI(lastInventoryGUI);

                    if (currentScrollView != null)
                        currentScrollView.setScrollToPosition(lastInvScrollPos);
                }
                ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.TabClick);
            }

            if (GUI.Button(baseButton2Loc, GUIContent.none, GUIStyle.none))
            {
                if (currentGUIMethod == StoreGUI_1 || currentGUIMethod == StoreGUI_2 || currentGUIMethod == StoreGUI_3 || currentGUIMethod == StoreGUI_4)
                {
                    switchToGUI(GUIview.defaultGUI);
                }
                else
                {
                    switchToGUI(lastStoreGUI);

                    // Only the two scroll-list store tabs have a saved offset. The chest and runic
                    // tabs draw their own views rather than currentScrollView.
                    if (lastStoreGUI == GUIview.StoreGUI_1 || lastStoreGUI == GUIview.StoreGUI_2)
                        currentScrollView.setScrollToPosition(lastStoScrollPos);
                }
                ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.TabClick);
            }

            if (GUI.Button(baseButton3Loc, GUIContent.none, GUIStyle.none))
            {
                // While a biome change is in progress, this button can only close the menu, never
                // open biome selection.
                if (currentGUIMethod != BiomeGUI && !GameData.biomeChangeInProgress)
                {
                    switchToGUI(GUIview.BiomeGUI);
                    currentScrollView.setScrollToPosition(lastBiomeScrollPos);
                }
                else
                {
                    switchToGUI(GUIview.defaultGUI);
                }
                ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.TabClick);
            }

            if (GUI.Button(settingsButtonLoc, GUIContent.none, GUIStyle.none))
            {
                // The settings sign covers the social, statistics and settings tabs. About and FAQ
                // are not in this check, so from them the sign opens the last settings tab instead
                // of closing.
                if (currentGUIMethod == SocialGUI || currentGUIMethod == StatisticsGUI || currentGUIMethod == SettingsGUI)
                {
                    switchToGUI(GUIview.defaultGUI);
                }
                else
                {
                    switchToGUI(lastSettingsGUI);

                    if (lastSettingsGUI == GUIview.StatisticsGUI)
                        currentScrollView.setScrollToPosition(lastSettings3ScrollPos);
                }
                ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.TabClick);
            }

            // The dismiss strip is a button only while a menu is open. The short-circuit keeps it
            // from being created on the default view.
            if (!isDefaultGUI() && GUI.Button(topDismissRect, GUIContent.none, GUIStyle.none))
                returnToDefaultGUI();
        }
    }

    /// <summary>
    /// Clears both Escape guards half a second after the key is released. Until then, a repeated
    /// Escape cannot chain a second action, such as closing a popup and then leaving the menu.
    /// </summary>
    private IEnumerator resetEscapeKeys()
    {
        yield return new WaitForSeconds(0.5f);
        if (escKeyProcessing)
        {
            escKeyProcessing = false;
        }
        if (escKeyProcessingTwo)
        {
            escKeyProcessingTwo = false;
        }
    }

    /// <summary>
    /// Escape, which Unity also reports for the Android back key, is handled in priority order. It
    /// closes an open popup first, else leaves the current menu, else on the default view calls
    /// Android.SimulateHomeButtonPress.
    /// </summary>
    private void conditionalGUI()
    {
        ChestGUI();
        
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (ResourceManager.PopupViewController.PopupActive() && !escKeyProcessing)
            {
                // The guard is set before clearing because GetKeyDown stays true for every GUI
                // event in the frame. Without it, a later event in the same frame would also close
                // the menu.
                escKeyProcessing = true;
                ResourceManager.PopupViewController.ClearCurrentPopup();
            }
            else if (!escKeyProcessing && !isDefaultGUI())
            {
                // This guard blocks the third branch, so the press that just returned to the
                // default view cannot trigger the home action in a later GUI event of the same
                // frame.
                escKeyProcessingTwo = true;
                returnToDefaultGUI();
            }
            else if (!escKeyProcessingTwo && isDefaultGUI() && !escKeyProcessing)
            {
                Android.SimulateHomeButtonPress();
            }
        }
        
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (escKeyProcessing || escKeyProcessingTwo)
            {
                // The reset is delayed through a coroutine, so the flags stay set for 0.5 s after
                // release.
                StartCoroutine(resetEscapeKeys());
            }
        }
    }

    /// <summary>
    /// The play view. Clearing currentScrollView stops touch scrolling in Update. The general
    /// tutorial is drawn unless GameData.isOnFire is set, and a tap anywhere in the middle band
    /// calls GameData.touchPick.
    /// </summary>
    void defaultGUI() {
        currentScrollView = null;

		if (!GameData.isOnFire)
			TutorialGUI();

        GUI.depth = 6;
        // GUI.Button is evaluated before the interactability check, so the button consumes the tap
        // even when the GUI is blocked, and touchPick is then skipped.
        if (GUI.Button(MiddleThirdLocation, GUIContent.none, GUIStyle.none) && IsGUIinteractable(GUI.depth))
        {
            GameData.touchPick();
        }
    }

    /// <summary>
    /// All four inventory tabs share one layout. Each draws the menu frame with bar 0 and the tab
    /// icons with this one highlighted. It then adds buttons for the other three tabs on containers
    /// 3-6, followed by the tab's own content.
    /// </summary>
    void InventoryGUI_1()
    {
        drawMenuGUIBase("Inventory", 0);
        drawMenuButtonTextures(0, GUIMultiMenu.Inventory);

        if (GUI.Button(Menu_Title_buttonContainers[4], GUIContent.none, GUIStyle.none) && IsGUIinteractable(GUI.depth))
            switchToGUI(GUIview.InventoryGUI_2);
        if (GUI.Button(Menu_Title_buttonContainers[5], GUIContent.none, GUIStyle.none) && IsGUIinteractable(GUI.depth))
            switchToGUI(GUIview.InventoryGUI_3);
        if (GUI.Button(Menu_Title_buttonContainers[6], GUIContent.none, GUIStyle.none) && IsGUIinteractable(GUI.depth))
            switchToGUI(GUIview.InventoryGUI_4);

        // Relies on switchToGUI having set currentScrollView to InvScrollView when this tab was
        // opened.
        currentScrollView.DrawWindow();
    }

    void InventoryGUI_2()
    {
        drawMenuGUIBase("Pickaxes", 0);
        drawMenuButtonTextures(1, GUIMultiMenu.Inventory);

        if (GUI.Button(Menu_Title_buttonContainers[3], GUIContent.none, GUIStyle.none) && IsGUIinteractable(GUI.depth))
            switchToGUI(GUIview.InventoryGUI_1);
        if (GUI.Button(Menu_Title_buttonContainers[5], GUIContent.none, GUIStyle.none) && IsGUIinteractable(GUI.depth))
            switchToGUI(GUIview.InventoryGUI_3);
        if (GUI.Button(Menu_Title_buttonContainers[6], GUIContent.none, GUIStyle.none) && IsGUIinteractable(GUI.depth))
            switchToGUI(GUIview.InventoryGUI_4);

        currentScrollView.DrawWindow();
    }

    void InventoryGUI_3()
    {
        drawMenuGUIBase("Gear", 0);
        drawMenuButtonTextures(2, GUIMultiMenu.Inventory);

        if (GUI.Button(Menu_Title_buttonContainers[3], GUIContent.none, GUIStyle.none) && IsGUIinteractable(GUI.depth))
            switchToGUI(GUIview.InventoryGUI_1);
        if (GUI.Button(Menu_Title_buttonContainers[4], GUIContent.none, GUIStyle.none) && IsGUIinteractable(GUI.depth))
            switchToGUI(GUIview.InventoryGUI_2);
        if (GUI.Button(Menu_Title_buttonContainers[6], GUIContent.none, GUIStyle.none) && IsGUIinteractable(GUI.depth))
            switchToGUI(GUIview.InventoryGUI_4);

        currentScrollView.DrawWindow();
    }

    void InventoryGUI_4()
    {
        drawMenuGUIBase("Abilities", 0);
        drawMenuButtonTextures(3, GUIMultiMenu.Inventory);

        if (GUI.Button(Menu_Title_buttonContainers[3], GUIContent.none, GUIStyle.none) && IsGUIinteractable(GUI.depth))
            switchToGUI(GUIview.InventoryGUI_1);
        if (GUI.Button(Menu_Title_buttonContainers[4], GUIContent.none, GUIStyle.none) && IsGUIinteractable(GUI.depth))
            switchToGUI(GUIview.InventoryGUI_2);
        if (GUI.Button(Menu_Title_buttonContainers[5], GUIContent.none, GUIStyle.none) && IsGUIinteractable(GUI.depth))
            switchToGUI(GUIview.InventoryGUI_3);

        // The abilities tab draws AbilityView directly, not through currentScrollView.
        AbilityView.DrawWindow();
    }

    /// <summary>
    /// Follows the same pattern as the inventory tabs, with bottom bar 1 and store icons 4-7 on the
    /// same containers 3-6.
    /// </summary>
    void StoreGUI_1()
    {
        drawMenuGUIBase("Buy Gear", 1);
        drawMenuButtonTextures(0, GUIMultiMenu.Store);

        if (GUI.Button(Menu_Title_buttonContainers[4], GUIContent.none, GUIStyle.none) && IsGUIinteractable(GUI.depth))
            switchToGUI(GUIview.StoreGUI_2);
        if (GUI.Button(Menu_Title_buttonContainers[5], GUIContent.none, GUIStyle.none) && IsGUIinteractable(GUI.depth))
            switchToGUI(GUIview.StoreGUI_3);
        if (GUI.Button(Menu_Title_buttonContainers[6], GUIContent.none, GUIStyle.none) && IsGUIinteractable(GUI.depth))
            switchToGUI(GUIview.StoreGUI_4);

        currentScrollView.DrawWindow();
    }

    void StoreGUI_2()
    {
        drawMenuGUIBase("Buy Pickaxes", 1);
        drawMenuButtonTextures(1, GUIMultiMenu.Store);

        if (GUI.Button(Menu_Title_buttonContainers[3], GUIContent.none, GUIStyle.none) && IsGUIinteractable(GUI.depth))
            switchToGUI(GUIview.StoreGUI_1);
        if (GUI.Button(Menu_Title_buttonContainers[5], GUIContent.none, GUIStyle.none) && IsGUIinteractable(GUI.depth))
            switchToGUI(GUIview.StoreGUI_3);
        if (GUI.Button(Menu_Title_buttonContainers[6], GUIContent.none, GUIStyle.none) && IsGUIinteractable(GUI.depth))
            switchToGUI(GUIview.StoreGUI_4);

        currentScrollView.DrawWindow();
    }

    void StoreGUI_3()
    {
        drawMenuGUIBase("Buy Chests", 1);
        drawMenuButtonTextures(2, GUIMultiMenu.Store);

        if (GUI.Button(Menu_Title_buttonContainers[3], GUIContent.none, GUIStyle.none) && IsGUIinteractable(GUI.depth))
            switchToGUI(GUIview.StoreGUI_1);
        if (GUI.Button(Menu_Title_buttonContainers[4], GUIContent.none, GUIStyle.none) && IsGUIinteractable(GUI.depth))
            switchToGUI(GUIview.StoreGUI_2);
        if (GUI.Button(Menu_Title_buttonContainers[6], GUIContent.none, GUIStyle.none) && IsGUIinteractable(GUI.depth))
            switchToGUI(GUIview.StoreGUI_4);        

        ChestStoreView.DrawWindow();
    }

    void StoreGUI_4()
    {
        drawMenuGUIBase("Buy Runic", 1);
        drawMenuButtonTextures(3, GUIMultiMenu.Store);

        if (GUI.Button(Menu_Title_buttonContainers[3], GUIContent.none, GUIStyle.none) && IsGUIinteractable(GUI.depth))
            switchToGUI(GUIview.StoreGUI_1);
        if (GUI.Button(Menu_Title_buttonContainers[4], GUIContent.none, GUIStyle.none) && IsGUIinteractable(GUI.depth))
            switchToGUI(GUIview.StoreGUI_2);
        if (GUI.Button(Menu_Title_buttonContainers[5], GUIContent.none, GUIStyle.none) && IsGUIinteractable(GUI.depth))
            switchToGUI(GUIview.StoreGUI_3);

        RunicStoreView.DrawWindow();
    }

    /// <summary>
    /// Biome selection has no tab row, so it makes no drawMenuButtonTextures call. Bar 2 marks the
    /// third bottom button.
    /// </summary>
    void BiomeGUI()
    {
        drawMenuGUIBase("Biome Selection", 2);

        currentScrollView.DrawWindow();
    }

    /// <summary>
    /// The three settings-group tabs use containers 0-2 and pass 99, so no bottom bar is drawn.
    /// </summary>
    void SocialGUI()
    {
        drawMenuGUIBase("Social", 99);
        drawMenuButtonTextures(0, GUIMultiMenu.Settings);

        if (GUI.Button(Menu_Title_buttonContainers[1], GUIContent.none, GUIStyle.none) && IsGUIinteractable(GUI.depth))
            switchToGUI(GUIview.StatisticsGUI);
        if (GUI.Button(Menu_Title_buttonContainers[2], GUIContent.none, GUIStyle.none) && IsGUIinteractable(GUI.depth))
            switchToGUI(GUIview.SettingsGUI);

        SocialMenuView.DrawWindow();
    }

    void StatisticsGUI()
    {
        drawMenuGUIBase("Statistics", 99);
        drawMenuButtonTextures(1, GUIMultiMenu.Settings);

        if (GUI.Button(Menu_Title_buttonContainers[0], GUIContent.none, GUIStyle.none) && IsGUIinteractable(GUI.depth))
            switchToGUI(GUIview.SocialGUI);
        if (GUI.Button(Menu_Title_buttonContainers[2], GUIContent.none, GUIStyle.none) && IsGUIinteractable(GUI.depth))
            switchToGUI(GUIview.SettingsGUI);

        currentScrollView.DrawWindow();
    }

    void SettingsGUI()
    {
        drawMenuGUIBase("Settings", 99);
        drawMenuButtonTextures(2, GUIMultiMenu.Settings);

        if (GUI.Button(Menu_Title_buttonContainers[0], GUIContent.none, GUIStyle.none) && IsGUIinteractable(GUI.depth))
            switchToGUI(GUIview.SocialGUI);
        if (GUI.Button(Menu_Title_buttonContainers[1], GUIContent.none, GUIStyle.none) && IsGUIinteractable(GUI.depth))
            switchToGUI(GUIview.StatisticsGUI);
        // The settings tab's own container is also a button here. Tapping it while Settings is
        // open calls SettingsView.AmpOverrideClick, without the interactability check the other
        // tabs use.
        if (GUI.Button(Menu_Title_buttonContainers[2], GUIContent.none, GUIStyle.none) && SettingsView != null)
            SettingsView.AmpOverrideClick();

        currentScrollView.DrawWindow();
    }

    /// <summary>
    /// About and FAQ have no tabs and draw into TextViewRect, which starts right under the title.
    /// </summary>
    void AboutGUI()
    {
        drawMenuGUIBase("About", 99);

        AboutGUIView.DrawWindow();
    }

    void FAQGUI()
    {
        drawMenuGUIBase("FAQ", 99);

        FaqGUIView.DrawWindow();
    }

    void ChestGUI()
    {
        if (displayChestClickPrompt)
        {
            GUI.Label(clickInstructionRect.rect, "Touch the Chest to Open", TchestText);
            // The prompt fades in once per showing. Alpha 0 starts a 0.5 s tween, and the rising
            // alpha stops further tweens from starting on later passes.
            if (clickInstructionRect.alpha == 0f)
            { LeanTween.alpha(clickInstructionRect, 1f, 0.5f).setEase(LeanTweenType.easeOutCirc); }
            // Any touch or left-button release anywhere dismisses the prompt and moves the chest
            // state machine to OpenChest. Resetting alpha to 0 lets the next prompt fade in again.
            if (Input.touchCount > 0 || Input.GetMouseButtonUp(0))
            {
                displayChestClickPrompt = false;
                GameData.Chest_stateMachine(Struts.Chest_state.OpenChest);
                clickInstructionRect.alpha = 0f;
            }
        }

        // A reward view set through setChest draws on every pass until setChest(null) removes it.
        if (chestGUIView != null)
        {
            chestGUIView.DrawWindow();
        }
    }
    
    /// <summary>
    /// Draws the general tutorial window while it is enabled after a successful load, marking
    /// OldTutorials as blocking on each pass. tutorialCallback clears that flag when the tutorial
    /// finishes.
    /// </summary>
    private void TutorialGUI()
    {
        GUI.depth = 2;
        
        if (GameData.loadSucceeded && GameData.IsTutorialEnabled(Struts.TutorialType.General))
        {
            ToggleGUIState(GUIState.OldTutorials, true);
            
            if (genTutView == null)
            {
                // The rectangles the tutorial window is given as touchable: the settings hit area
                // and the three bottom-button images.
                Rect[] touchableButtons = { settingsButtonLoc, baseButton1_imgLoc, baseButton2_imgLoc, baseButton3_imgLoc };
                genTutView = new Tut_genGUI(fullWindowRect, touchableButtons);
            }
            
            // Window id 0. GUI.Window needs ids that are unique among the windows drawn in the
            // same pass.
            GUI.Window(0, fullWindowRect, genTutView.DoWindow, GUIContent.none, GUIStyle.none);
        }
        
        else if (chestGUIView != null)
        {
            return;
        }
    }

    /// <summary>
    /// Called when a tutorial finishes. For the general tutorial, it disables the tutorial in
    /// GameData and drops genTutView so a later enable builds a fresh one. Every type is logged,
    /// and OldTutorials stops blocking.
    /// </summary>
    public void tutorialCallback(Struts.TutorialType tutType)
    {
        switch (tutType)
        {
            case Struts.TutorialType.General:
                GameData.DisableTutorial(Struts.TutorialType.General);
                genTutView = null;
                break;
        }

        AppEventsLogger.LogTutorial(tutType, false);
        ToggleGUIState(GUIState.OldTutorials, false);
    }
    
    /// <summary>
    /// Draws the common menu frame: the dark backdrop, the title, and the runic count with its
    /// icon. A tap on the count opens the runic store, and an optional bar appears under a bottom
    /// button. IndicatorIndex 99 means no bar; 0, 1 and 2 pick IndicatorLocations for inventory,
    /// store and biome.
    /// </summary>
    private void drawMenuGUIBase(string menuTitle, int IndicatorIndex = 99)
    {
        GUI.depth = 4;
        GUI.DrawTexture(MenuBkgrndLocation, ResourceManager.black80Pixel);

        // Biome selection uses the taller Menu_Title_Biome rectangle, inside which MenuPrestigeBtn
        // is laid out.
        if (currentGUIMethod == BiomeGUI)
        {
            GUI.Label(Menu_Title_Biome, menuTitle, MenuTitleTextStyle);
        }
        else
        {
            GUI.Label(Menu_Title, menuTitle, MenuTitleTextStyle);
        }

        GUI.DrawTexture(RunicQuantityImg, runicIcon);
        GUI.Label(RunicBox, RunicDust.RunicDustUI, RunicStyle);
        // Goes through switchToGUI, so offline it shows the network popup while the store is open
        // and otherwise opens buy gear.
        if (IsGUIinteractable(GUI.depth) && GUI.Button(RunicBox, GUIContent.none, GUIStyle.none))
        {
            switchToGUI(GUIview.StoreGUI_4);
        }

        if (IndicatorIndex != 99)
            GUI.DrawTexture(IndicatorLocations[IndicatorIndex], ResourceManager.black80Pixel);
    }

    /// <summary>
    /// Draws one icon per tab and tints the selected one yellow. Four-tab menus use texture rects
    /// 3-6, and the settings group uses 0-2. Example: Store with selectedButton 2 draws
    /// Menu_title_buttons[4..7] into rects 3..6 and highlights rect 5, drawn with buttons[6], the
    /// chest icon.
    /// </summary>
    private void drawMenuButtonTextures(int selectedButton, GUIMultiMenu curMenu)
    {
        int buttonIndex = (int) curMenu;
        int buttonCount = 4;
        int rectIndex = 3;
        if (curMenu == GUIMultiMenu.Settings)
        {
            buttonCount = 3;
            rectIndex = 0;
        }

        for (int i = 0; i < buttonCount; i++)
        {
            if (i == selectedButton)
            {
                // The triangle is drawn at the animated indicator position, not at rect i, so it
                // can slide between tabs.
                GUI.DrawTexture(Menu_Title_buttonIndictorCurrent.rect, triInd);
                // GUI.color is global state, and restoring it keeps later draws in this pass
                // untinted.
                Color oldColor = GUI.color;
                GUI.color = Color.yellow;
                GUI.DrawTexture(Menu_Title_texRects[i + rectIndex], Menu_title_buttons[i + buttonIndex]);
                GUI.color = oldColor;
            }
            else
            {
                GUI.DrawTexture(Menu_Title_texRects[i + rectIndex], Menu_title_buttons[i + buttonIndex]);
            }
        }
        GUI.DrawTexture(Menu_Title_dividor, dividerTexture);
    }

    /// <summary>
    /// Refits only when the runic text's length changes and RunicStyle exists. The font fits 90% by
    /// 45% of RunicBox, and the icon sits left of the right-aligned text with a gap of 6% of the
    /// box width. Example: xMax 900, width 160, text 60 wide and icon 40 wide give an icon x of 900
    /// - 60 - 9.6 - 40 = 790.4.
    /// </summary>
    private void RunicUpdate()
    {
        if (runicDigits != RunicDust.RunicDustUI.Length && RunicStyle != null)
        {
            runicDigits = RunicDust.RunicDustUI.Length;
            RunicStyle.fontSize = GUIUtil.FontSizeCalc(RunicStyle, RunicDust.RunicDustUI, new Vector2(RunicBox.width * 0.9f, RunicBox.height * 0.45f));
            float textWidth = RunicStyle.CalcSize(new GUIContent(RunicDust.RunicDustUI)).x;
            RunicQuantityImg.x = RunicBox.xMax - textWidth - RunicBox.width * 0.06f - RunicQuantityImg.width;
        }
    }
    
    #endregion

    #region MENU UTITILES

    /// <summary>
    /// isRight true advances to the next tab and false goes back. The first and last tab of each
    /// group ignore the direction that would leave the group. Any open popup is cleared first, even
    /// when no view changes.
    /// </summary>
    private void swipeChangeGUI(bool isRight)
    {
        
        if (ResourceManager.PopupViewController.PopupActive())
        {
            ResourceManager.PopupViewController.ClearCurrentPopup();
        }
        if (!isDefaultGUI())
        {
            if (currentGUIMethod == InventoryGUI_1)
            {
                if (isRight) switchToGUI(GUIview.InventoryGUI_2);
            }
            else if (currentGUIMethod == InventoryGUI_2)
            {
                if (isRight) switchToGUI(GUIview.InventoryGUI_3);
                else switchToGUI(GUIview.InventoryGUI_1);
            }
            else if (currentGUIMethod == InventoryGUI_3)
            {
                if (isRight) switchToGUI(GUIview.InventoryGUI_4);
                else switchToGUI(GUIview.InventoryGUI_2);
            }
            else if (currentGUIMethod == InventoryGUI_4)
            {
                if (!isRight) switchToGUI(GUIview.InventoryGUI_3);
            }
            else if (currentGUIMethod == StoreGUI_1)
            {
                if (isRight) switchToGUI(GUIview.StoreGUI_2);
            }
            else if (currentGUIMethod == StoreGUI_2)
            {
                if (isRight) switchToGUI(GUIview.StoreGUI_3);
                else switchToGUI(GUIview.StoreGUI_1);
            }
            else if (currentGUIMethod == StoreGUI_3)
            {
                if (isRight) switchToGUI(GUIview.StoreGUI_4);
                else switchToGUI(GUIview.StoreGUI_2);
            }
            else if (currentGUIMethod == StoreGUI_4)
            {
                if (!isRight) switchToGUI(GUIview.StoreGUI_3);
            }
            else if (currentGUIMethod == SocialGUI)
            {
                if (isRight) switchToGUI(GUIview.StatisticsGUI);
            }
            else if (currentGUIMethod == StatisticsGUI)
            {
                if (isRight) switchToGUI(GUIview.SettingsGUI);
                else switchToGUI(GUIview.SocialGUI);
            }
            else if (currentGUIMethod == SettingsGUI)
            {
                if (!isRight) switchToGUI(GUIview.StatisticsGUI);
            }
            else if (currentGUIMethod == AboutGUI)
            {
                // About and FAQ return to the social tab on a swipe in either direction.
                switchToGUI(GUIview.SocialGUI);
            }
            else if (currentGUIMethod == FAQGUI)
            {
                switchToGUI(GUIview.SocialGUI);
            }
        }
    }

    /// <summary>
    /// Runs in three steps: redirect an offline runic-store request, save the state of the view
    /// being left, then build, refresh and subscribe the new view and make it current.
    /// </summary>
    private void switchToGUI(GUIview GUIfunc)
    {
        // Check if we can open the RunicStore
        if (GUIfunc == GUIview.StoreGUI_4 && Application.internetReachability == NetworkReachability.NotReachable)
        {
            // Offline with the store already open, the player stays on the current tab and sees a
            // popup; with the store closed, the request becomes buy gear. Example: tapping the
            // runic count from the inventory while offline opens buy gear, while doing so from buy
            // pickaxes shows the popup.
            if (IsStoreOpen())
            {
                ResourceManager.PopupViewController.ShowPopup(
                    new SimplePopup("Network Error",
                        "Cannot open Runic Store\n" + "without an internet connection.\n\n" +
                        "Please try again when\n" + "network connection is restored.",
                        true), true);
                return;
            }
            // Fall back to buy gear if we switched instead of overlaying the store
            GUIfunc = GUIview.StoreGUI_1;
        }

        // The small click plays only when leaving a menu view; leaving the default view is silent
        // here.
        if (currentGUIMethod != defaultGUI)
        {
            ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.TabSmallClick);
            
        }

        // Saves the state of the view being left: it stops its action subscriptions, records its
        // scroll offset and remembers it as its group's last tab. This reads currentScrollView, so
        // it must run before the cases below replace it.
        if (currentGUIMethod == InventoryGUI_1)
        {
            InvScrollView.ActionUnSubscribe();
            lastInvScrollPos = currentScrollView.scrollPosition.y;
            lastInventoryGUI = GUIview.InventoryGUI_1;
        }
        else if (currentGUIMethod == InventoryGUI_2)
        {
            PickScrollView.ActionUnSubscribe();

            lastInvScrollPos = currentScrollView.scrollPosition.y;
            lastInventoryGUI = GUIview.InventoryGUI_2;
        }
        else if (currentGUIMethod == InventoryGUI_3)
        {
            lastInvScrollPos = currentScrollView.scrollPosition.y;
            lastInventoryGUI = GUIview.InventoryGUI_3;
        }
        else if (currentGUIMethod == InventoryGUI_4)
        {
            AbilityView.ActionUnSubscribe();
            lastInventoryGUI = GUIview.InventoryGUI_4;
        }
        else if (currentGUIMethod == StoreGUI_1)
        {
            BuyGearScrollView.ActionUnSubscribe();
            lastStoScrollPos = currentScrollView.scrollPosition.y;
            lastStoreGUI = GUIview.StoreGUI_1;
        }
        else if (currentGUIMethod == StoreGUI_2)
        {
            BuyPickScrollView.ActionUnSubscribe();
            lastStoScrollPos = currentScrollView.scrollPosition.y;
            lastStoreGUI = GUIview.StoreGUI_2;
        }
        else if (currentGUIMethod == StoreGUI_3)
        {
            lastStoreGUI = GUIview.StoreGUI_3;
        }
        else if (currentGUIMethod == StoreGUI_4)
        {
            RunicStoreView.ActionUnSubscribe();
            lastStoreGUI = GUIview.StoreGUI_4;
        }
        else if (currentGUIMethod == BiomeGUI)
        {
            BiomeGUIView.ActionUnSubscribe();
            lastBiomeScrollPos = currentScrollView.scrollPosition.y;
        }
        else if (currentGUIMethod == SocialGUI)
        {
            lastSettingsGUI = GUIview.SocialGUI;
        }
        else if (currentGUIMethod == StatisticsGUI)
        {
            lastSettings3ScrollPos = currentScrollView.scrollPosition.y;
            lastSettingsGUI = GUIview.StatisticsGUI;
        }
        else if (currentGUIMethod == SettingsGUI)
        {
            lastSettingsGUI = GUIview.SettingsGUI;
        }

        // Each case builds the view if resetScrollViews left it null and refreshes its data. Where
        // the view has subscriptions, it subscribes them. animateMenuIndicator is called before
        // currentGUIMethod is reassigned, so it still sees the view being left.
        switch (GUIfunc)
        {
            case GUIview.defaultGUI:
                currentGUIMethod = defaultGUI;
                break;
            case GUIview.InventoryGUI_1:
                if (InvScrollView == null) { InvScrollView = new InventoryScrollView(MenuViewRect, ScrollRowHeight); }
                InvScrollView.updateData();
                InvScrollView.ActionSubscribe();
                currentScrollView = InvScrollView;
                // The indicator tweens only when coming from a sibling inventory tab. From any
                // other view it jumps straight to container 3.
                animateMenuIndicator(currentGUIMethod, Menu_Title_buttonIndicatorLocs[3], new List<GUIMethod> {InventoryGUI_2, InventoryGUI_3, InventoryGUI_4});
                currentGUIMethod = InventoryGUI_1;
                break;
            case GUIview.InventoryGUI_2:
                if (PickScrollView == null) { PickScrollView = new PickaxeInventoryView(MenuViewRect, ScrollRowHeight); }
                PickScrollView.updateData();
                PickScrollView.ActionSubscribe();
                currentScrollView = PickScrollView;
                animateMenuIndicator(currentGUIMethod, Menu_Title_buttonIndicatorLocs[4], new List<GUIMethod> {InventoryGUI_1, InventoryGUI_3, InventoryGUI_4});
                currentGUIMethod = InventoryGUI_2;
                break;
            case GUIview.InventoryGUI_3:
                if (GearScrollView == null) { GearScrollView = new GearInventoryScrollView(MenuViewRect, ScrollRowHeight); }
                GearScrollView.updateData();

                currentScrollView = GearScrollView;
                animateMenuIndicator(currentGUIMethod, Menu_Title_buttonIndicatorLocs[5], new List<GUIMethod> {InventoryGUI_1, InventoryGUI_2, InventoryGUI_4});
                currentGUIMethod = InventoryGUI_3;
                break;
            case GUIview.InventoryGUI_4:
                if (AbilityView == null) { AbilityView = new AbilityMenuGUIView(MenuViewRect); }
                AbilityView.updateData();
                AbilityView.ActionSubscribe();
                animateMenuIndicator(currentGUIMethod, Menu_Title_buttonIndicatorLocs[6], new List<GUIMethod> {InventoryGUI_1, InventoryGUI_2, InventoryGUI_3});
                currentGUIMethod = InventoryGUI_4;
                break;
            case GUIview.StoreGUI_1:
                if (BuyGearScrollView == null) { BuyGearScrollView = new GearStoreScrollView(MenuViewRect, ScrollRowHeight); }
                BuyGearScrollView.updateData();
                BuyGearScrollView.ActionSubscribe();
                currentScrollView = BuyGearScrollView;
                animateMenuIndicator(currentGUIMethod, Menu_Title_buttonIndicatorLocs[3], new List<GUIMethod> {StoreGUI_2, StoreGUI_3, StoreGUI_4});
                currentGUIMethod = StoreGUI_1;
                break;
            case GUIview.StoreGUI_2:
                if (BuyPickScrollView == null) { BuyPickScrollView = new PickaxeStoreScrollView(MenuViewRect, ScrollRowHeight); }
                BuyPickScrollView.updateData();
                BuyPickScrollView.ActionSubscribe();
                currentScrollView = BuyPickScrollView;
                animateMenuIndicator(currentGUIMethod, Menu_Title_buttonIndicatorLocs[4], new List<GUIMethod> {StoreGUI_1, StoreGUI_3, StoreGUI_4});
                currentGUIMethod = StoreGUI_2;
                break;
            case GUIview.StoreGUI_3:
                if (ChestStoreView == null) { ChestStoreView = new ChestStoreView(MenuViewRect); }
                ChestStoreView.updateData();
                animateMenuIndicator(currentGUIMethod, Menu_Title_buttonIndicatorLocs[5], new List<GUIMethod> {StoreGUI_1, StoreGUI_2, StoreGUI_4});
                currentGUIMethod = StoreGUI_3;
                break;
            case GUIview.StoreGUI_4:
                if (RunicStoreView == null) { RunicStoreView = new RunicStoreView(MenuViewRect); }
                RunicStoreView.updateData();
                RunicStoreView.ActionSubscribe();
                animateMenuIndicator(currentGUIMethod, Menu_Title_buttonIndicatorLocs[6], new List<GUIMethod> {StoreGUI_1, StoreGUI_2, StoreGUI_3});
                currentGUIMethod = StoreGUI_4;
                break;
            case GUIview.BiomeGUI:
                if (BiomeGUIView == null) { BiomeGUIView = new BiomeGUIView(MenuViewRect, ScrollRowHeight); }
                BiomeGUIView.updateData();                
                currentScrollView = BiomeGUIView;

                currentGUIMethod = BiomeGUI;
                break;
            case GUIview.SocialGUI:
                if (SocialMenuView == null) { SocialMenuView = new SocialMenu(MenuViewRect); }
                SocialMenuView.updateData();
                animateMenuIndicator(currentGUIMethod, Menu_Title_buttonIndicatorLocs[0], new List<GUIMethod> {StatisticsGUI, SettingsGUI});
                currentGUIMethod = SocialGUI;
                // The settings-group cases also start a 0.3 s move to the same spot after
                // animateMenuIndicator.
                LeanTween.move(Menu_Title_buttonIndictorCurrent, Menu_Title_buttonIndicatorLocs[0], 0.3f);
                break;
            case GUIview.StatisticsGUI:
                if (StatisticsView == null) { StatisticsView = new StatisticsScrollView(MenuViewRect, (int) (ScrollRowHeight * 0.5f)); }
                StatisticsView.updateData();
                animateMenuIndicator(currentGUIMethod, Menu_Title_buttonIndicatorLocs[1], new List<GUIMethod> {SocialGUI, SettingsGUI});
                currentScrollView = StatisticsView;
                currentGUIMethod = StatisticsGUI;
                LeanTween.move(Menu_Title_buttonIndictorCurrent, Menu_Title_buttonIndicatorLocs[1], 0.3f);
                // Opening statistics is reported to AppEventsLogger on every switch, including
                // swipes and tab taps.
                AppEventsLogger.LogStatsOpen();
                break;
            case GUIview.SettingsGUI:
                if (SettingsView == null) { SettingsView = new SettingsScrollView(MenuViewRect, ScrollRowHeight); }
                animateMenuIndicator(currentGUIMethod, Menu_Title_buttonIndicatorLocs[2], new List<GUIMethod> {SocialGUI, StatisticsGUI});
                LeanTween.move(Menu_Title_buttonIndictorCurrent, Menu_Title_buttonIndicatorLocs[2], 0.3f);
                currentScrollView = SettingsView;
                currentGUIMethod = SettingsGUI;
                // Here updateData runs after the view becomes current, unlike the other cases.
                SettingsView.updateData();
                break;
            case GUIview.AboutGUI:
                // About and FAQ use TextViewRect and receive no updateData or subscription call
                // here.
                if (AboutGUIView == null) { AboutGUIView = new AboutTextScrollView(TextViewRect, ScrollRowHeight); }
                currentScrollView = AboutGUIView;
                currentGUIMethod = AboutGUI;
                break;
            case GUIview.FAQGUI:
                if (FaqGUIView == null) { FaqGUIView = new FAQTextScrollView(TextViewRect, ScrollRowHeight); }
                currentScrollView = FaqGUIView;
                currentGUIMethod = FAQGUI;
                break;
        }
    }

    /// <summary>
    /// Slides the triangle over 0.2 s when fromView is in animateList, a sibling tab of the same
    /// menu, and otherwise snaps it there, keeping its size. Example: StoreGUI_2 to StoreGUI_3
    /// slides, while defaultGUI to StoreGUI_3 snaps to Menu_Title_buttonIndicatorLocs[5].
    /// </summary>
    private void animateMenuIndicator(GUIMethod fromView, Vector2 newViewLoc, List<GUIMethod> animateList)
    {
        if (animateList.Contains(fromView))
        { LeanTween.move(Menu_Title_buttonIndictorCurrent, newViewLoc, 0.2f); }
        else
        { Menu_Title_buttonIndictorCurrent.rect = new Rect(newViewLoc.x, newViewLoc.y, Menu_Title_buttonIndictorCurrent.rect.width, Menu_Title_buttonIndictorCurrent.rect.height); }
    }

    #endregion

    #region GUI PROCEDURALS

    void handleGUITexts()
    {
        // The "{0:n0}" format groups thousands by the current culture, so 1234567 becomes
        // 1,234,567 where commas are used. Results longer than 19 characters are replaced by
        // GUIUtil.SuffixifyBig.
        string quantityMessage = string.Format("{0:n0}", GameData.currentPicks);
        if (quantityMessage.Length > 19) { quantityMessage = GUIUtil.SuffixifyBig(GameData.currentPicks); }

        quantityMessage += PicksAppend;
        // The font is refitted only when the digit count changes, not on every pass, and the fit
        // measures the full message including " picks".
        int digits = GUIUtil.NumOfDigits(GameData.currentPicks);
		if (digits != PicksTextDigits) {
			PicksTextDigits = digits;
			PicksTextStyle.fontSize = GUIUtil.FontSizeCalc (PicksTextStyle, quantityMessage, 
				new Vector2(PicksTextRect.width, PicksTextRect.height));
		}
        GUI.Label(PicksTextRect, quantityMessage, PicksTextStyle);

        // Precedence: the yellow multiplier text wins, then the 0.2 s pulse style, then the plain
        // white style.
        if (ppsMultiplierEnabled) { GUI.Label(PPSTextRect, GameData.picksPStext5x, PPSTextStyleMult); }
        else if (ppsTextPulse) { GUI.Label(PPSTextRect, GameData.picksPStext, PPSTextStylePulse); }
        else { GUI.Label(PPSTextRect, GameData.picksPStext, PPSTextStyle); }
    }

    /// <summary>
    /// Refits both PPS fonts when either text's length changes. The normal text fits 80% of the
    /// width and 60% of the height of PPSTextRect; the multiplier text fits 80% of the width and
    /// 85% of the height.
    /// </summary>
    public void UpdatePPSTextFonts() {
        if (PPSTextDigits != GameData.picksPStext.Length || PPSTextDigitsMult != GameData.picksPStext5x.Length) {
            // Length doesn't account for G->M when over 1 Billion, leading us to skip a font size update
            PPSTextDigits = GameData.picksPStext.Length;
            PPSTextDigitsMult = GameData.picksPStext5x.Length;

            PPSTextStyle.fontSize = GUIUtil.FontSizeCalc(PPSTextStyle, GameData.picksPStext, 
                new Vector2(PPSTextRect.width * 0.8f, PPSTextRect.height * 0.6f));
            // Overrides the +3 from createGUIStyles, so after the first refit the pulse is 2
            // points above the normal size.
            PPSTextStylePulse.fontSize = PPSTextStyle.fontSize + 2;

            PPSTextStyleMult.fontSize = GUIUtil.FontSizeCalc(PPSTextStyleMult, GameData.picksPStext5x,
                new Vector2(PPSTextRect.width * 0.8f, PPSTextRect.height * 0.85f));
        }
    }

    public void flashPicksText()
    {
        PicksTextStyle.normal.textColor = Color.yellow;
        // Invoke finds the reset by its name string, so renaming resetPicksTextFlash stops the
        // reset without a compile error. Each call schedules its own reset.
        Invoke("resetPicksTextFlash", 0.2f);
    }

    public void resetPicksTextFlash()
    {
        PicksTextStyle.normal.textColor = Color.white;
    }

    public void pulsePPSText()
    {
        ppsTextPulse = true;
        // As with the picks flash, the reset is found by name after 0.2 s.
        Invoke("resetPPSTextPulse", 0.2f);
    }

    private void resetPPSTextPulse()
    {
        ppsTextPulse = false;
    }

    #endregion

    #region set up methods

    /// <summary>
    /// Null removes the reward view. Any other chest gets a new ChestRewardView in ChestViewRect,
    /// which replaces the previous one.
    /// </summary>
    public void setChest(ChestDrops newChest)
    {
        if (newChest == null)
        {
            chestGUIView = null;
        }
        else
        {
            chestGUIView = new ChestRewardView(ChestViewRect, newChest);
        }
    }

    /// <summary>
    /// Lays out the rectangles as fractions of Screen.width and Screen.height in GUI coordinates,
    /// with the origin at top left. It runs only from Awake, so the layout stays fixed for the
    /// component's lifetime.
    /// </summary>
    private void runScreenCalculations()
    {
        fullWindowRect = new Rect(0, 0, Screen.width, Screen.height);
		// On 1080 by 1920, each button is 216 by 192 at y 1704, with x at 72, 432 and about 792.
		baseButton1Loc = new Rect(Screen.width / 3f * 0.2f, Screen.height * .8875f, Screen.width / 3f * .6f, Screen.height * .100f);
		baseButton2Loc = new Rect(Screen.width * 0.4f, Screen.height * .8875f, Screen.width / 3f * .6f, Screen.height * .100f);
		baseButton3Loc = new Rect(Screen.width * (1f-0.2667f), Screen.height * .8875f, Screen.width / 3f * .6f, Screen.height * .100f);

		// The icon squares use the smaller side of button 1 and are centred in each button. All
		// three take button 1's y because the buttons share a row. Example: 216 by 192 gives
		// 192-pixel squares offset 12 pixels to the right.
		float minEqual = Math.Min(baseButton1Loc.width, baseButton1Loc.height);
		baseButton1_imgLoc = new Rect(baseButton1Loc.x + (baseButton1Loc.width - minEqual) / 2f, baseButton1Loc.y + (baseButton1Loc.height - minEqual) / 2f, minEqual, minEqual);
		baseButton2_imgLoc = new Rect(baseButton2Loc.x + (baseButton2Loc.width - minEqual) / 2f, baseButton1Loc.y + (baseButton1Loc.height - minEqual) / 2f, minEqual, minEqual);
		baseButton3_imgLoc = new Rect(baseButton3Loc.x + (baseButton3Loc.width - minEqual) / 2f, baseButton1Loc.y + (baseButton1Loc.height - minEqual) / 2f, minEqual, minEqual);

		// Horizontal bands: the top 15%, a middle band from 15% to 87.5%, and a bottom band from
		// 87.5% down. The middle band is the default view's tap area.
		LowerThirdLocation = new Rect(0f, Screen.height * (7.0f/8.0f), Screen.width, Screen.height / 7f);
		UpperThirdLocation = new Rect(0f, 0f, Screen.width, Screen.height * (0.15f));
		MiddleThirdLocation = new Rect(0f, Screen.height * 0.15f, Screen.width, 0.725f * Screen.height);

		topDismissRect = new Rect(Screen.width * 0.19f, 0f, Screen.width * .68f, Screen.height * .15f);

		// The settings hit square is 11% of the width and its image 10%, both bottom-aligned with
		// the top band.
		settingsButtonLoc = new Rect(Screen.width * 0.88f, UpperThirdLocation.height - (Screen.width * 0.11f), Screen.width * 0.11f, Screen.width * 0.11f);
		settingsButtonImgLoc = new Rect(Screen.width * 0.88f, UpperThirdLocation.height - (Screen.width * 0.10f), Screen.width * 0.1f, Screen.width * 0.1f);

		PicksTextRect = new Rect(Screen.width * 0.05f, Screen.height * 0.01f, Screen.width * 0.9f, Screen.height * 0.07f);
		// The PPS text sits just under the picks text and ends 5% of the width before the settings
		// button.
		PPSTextRect = new Rect(Screen.width * 0.06f, PicksTextRect.yMax + Screen.height*0.005f, settingsButtonLoc.x - Screen.width*0.05f, Screen.height*0.055f);

		// The menu panel has 5% side margins and runs from 18% of the height for 7/8 minus 20%,
		// that is 67.5% of the height. On 1080 by 1920 that is x 54, y 345.6, 972 by 1296.
		MenuBkgrndLocation = new Rect(Screen.width * 0.05f, Screen.height * 0.18f, Screen.width * 0.9f, (7f/8f * Screen.height) - (Screen.height * 0.2f));

        Menu_Title = new Rect(MenuBkgrndLocation.x, MenuBkgrndLocation.y + Screen.height*0.01f, MenuBkgrndLocation.width, Screen.height * 0.04f);
        Menu_Title_Biome = new Rect(Menu_Title.x, Menu_Title.y, Menu_Title.width, Screen.height * 0.1f);
		// The runic count box is 16% of the panel width, ending 3% from the panel's right edge,
		// and 7% of the panel height tall. The icon square is 80% of the box height and is moved
		// later by RunicUpdate.
		RunicBox = new Rect(MenuBkgrndLocation.xMax - MenuBkgrndLocation.width * 0.19f, MenuBkgrndLocation.y, MenuBkgrndLocation.width * 0.16f, MenuBkgrndLocation.height * 0.07f);
		RunicQuantityImg = new Rect(RunicBox.x - RunicBox.height * 0.8f, RunicBox.y + RunicBox.height*0.04f, RunicBox.height * 0.8f, RunicBox.height * 0.8f);
		
        // The prestige button square is 60% of the biome title height, inset from the title's
        // top-left corner.
        float prestigeBtnSize = Menu_Title_Biome.height * 0.6f;
        MenuPrestigeBtn = new Rect(Menu_Title_Biome.x + (prestigeBtnSize * 0.25f), Menu_Title_Biome.y + (prestigeBtnSize * 0.22f), prestigeBtnSize, prestigeBtnSize);

        Menu_Title_buttonContainers = new Rect[7];
		// The three settings tabs are each 25% of the panel width with four equal gaps. For width
		// 972: tabs of 243 and gaps of (972 - 729) / 4 = 60.75.
		float settingsTabWidth = MenuBkgrndLocation.width * 0.25f;
		float indent = (MenuBkgrndLocation.width - 3.0f * settingsTabWidth) / 4.0f;
		Menu_Title_buttonContainers[0] = new Rect(MenuBkgrndLocation.x + indent, Menu_Title.y + (Screen.height * 0.005f), settingsTabWidth, Menu_Title.height + Screen.height * 0.05f);	// Social button container
		Menu_Title_buttonContainers[1] = new Rect(Menu_Title_buttonContainers[0].xMax + indent, Menu_Title_buttonContainers[0].y, Menu_Title_buttonContainers[0].width, Menu_Title_buttonContainers[0].height);	// Statistics button container
		Menu_Title_buttonContainers[2] = new Rect(Menu_Title_buttonContainers[1].xMax + indent, Menu_Title_buttonContainers[0].y, Menu_Title_buttonContainers[0].width, Menu_Title_buttonContainers[0].height);	// Settings button container

		float storeTabWidth = MenuBkgrndLocation.width * 0.18f;
		// The four inventory and store tabs are each 18% wide with five equal gaps. For width 972:
		// tabs of 174.96 and gaps of (972 - 699.84) / 5 = 54.43.
		float indent2 = (MenuBkgrndLocation.width - 4.0f * storeTabWidth) / 5.0f;
		Menu_Title_buttonContainers[3] = new Rect(MenuBkgrndLocation.x + indent2, Menu_Title.y + (Screen.height * 0.005f), storeTabWidth, Menu_Title.height + Screen.height * 0.05f);	// Buy Gear container
		Menu_Title_buttonContainers[4] = new Rect(Menu_Title_buttonContainers[3].xMax + indent2, Menu_Title_buttonContainers[0].y, Menu_Title_buttonContainers[3].width, Menu_Title_buttonContainers[0].height);	// Buy Pickaxe container
		Menu_Title_buttonContainers[5] = new Rect(Menu_Title_buttonContainers[4].xMax + indent2, Menu_Title_buttonContainers[0].y, Menu_Title_buttonContainers[3].width, Menu_Title_buttonContainers[0].height);	// Buy Chest container
		// The fourth tab starts below RunicBox and ends where the others end, so its hit area and
		// the runic count button, which overlap horizontally, do not overlap vertically.
		Menu_Title_buttonContainers[6] = new Rect(Menu_Title_buttonContainers[5].xMax + indent2, RunicBox.yMax, Menu_Title_buttonContainers[3].width, Menu_Title_buttonContainers[5].yMax - RunicBox.yMax);

		Menu_Title_texRects = new Rect[7];
		// Tab icons are squares 3.2% of the screen height, centred in tabs 0 and 3. The other tabs
		// reuse the same offset from their left edge, which works because tabs within a group
		// share a width.
		Menu_Title_texRects [0] = new Rect(Menu_Title_buttonContainers [0].x + (Menu_Title_buttonContainers [0].width / 2f) - (Screen.height * 0.032f / 2f), Menu_Title.yMax + Screen.height * 0.009f, Screen.height * 0.032f, Screen.height * 0.032f);
		Menu_Title_texRects [1] = new Rect (Menu_Title_buttonContainers [1].x + (Menu_Title_texRects[0].x - Menu_Title_buttonContainers[0].x), Menu_Title_texRects[0].y, 
			Menu_Title_texRects [0].width, Menu_Title_texRects [0].height);
		Menu_Title_texRects [2] = new Rect (Menu_Title_buttonContainers [2].x + (Menu_Title_texRects[0].x - Menu_Title_buttonContainers[0].x), Menu_Title_texRects[0].y, 
			Menu_Title_texRects [0].width, Menu_Title_texRects [0].height);

		Menu_Title_texRects [3] = new Rect(Menu_Title_buttonContainers [3].x + (Menu_Title_buttonContainers [3].width / 2f) - (Screen.height * 0.032f / 2f), Menu_Title_texRects[0].y, 
			Menu_Title_texRects [0].width, Menu_Title_texRects [0].height);
		Menu_Title_texRects [4] = new Rect (Menu_Title_buttonContainers [4].x + (Menu_Title_texRects[3].x - Menu_Title_buttonContainers[3].x), Menu_Title_texRects[0].y, 
			Menu_Title_texRects [0].width, Menu_Title_texRects [0].height);
		Menu_Title_texRects [5] = new Rect (Menu_Title_buttonContainers [5].x + (Menu_Title_texRects[3].x - Menu_Title_buttonContainers[3].x), Menu_Title_texRects[0].y, 
			Menu_Title_texRects [0].width, Menu_Title_texRects [0].height);
		Menu_Title_texRects [6] = new Rect (Menu_Title_buttonContainers [6].x + (Menu_Title_texRects[3].x - Menu_Title_buttonContainers[3].x), Menu_Title_texRects[0].y, 
			Menu_Title_texRects [0].width, Menu_Title_texRects [0].height);

        // The divider spans 96% of the panel just below the icons, and the list area starts at its
        // bottom edge.
        Menu_Title_dividor = new Rect(MenuBkgrndLocation.x + (0.02f * MenuBkgrndLocation.width), Menu_Title_texRects[0].yMax + Screen.height*0.004f, 
										MenuBkgrndLocation.width * 0.96f, Menu_Title.height * 0.08f);

        Menu_Title_buttonIndicatorLocs = new Vector2[7];
        // The triangle positions are centred in each tab, with the bottom resting on the divider's
        // bottom edge. The triangle is 40% of an icon's width.
        Menu_Title_buttonIndicatorLocs[0] = new Vector2(Menu_Title_buttonContainers[0].x + (Menu_Title_buttonContainers[0].width / 2f) - ((Menu_Title_texRects[0].width * 0.4f) / 2f), 
												Menu_Title_dividor.yMax - (Menu_Title_texRects[0].width * .4f));
        Menu_Title_buttonIndicatorLocs[1] = new Vector2(Menu_Title_buttonContainers[1].x + (Menu_Title_buttonIndicatorLocs[0].x - Menu_Title_buttonContainers[0].x), Menu_Title_buttonIndicatorLocs[0].y);
        Menu_Title_buttonIndicatorLocs[2] = new Vector2(Menu_Title_buttonContainers[2].x + (Menu_Title_buttonIndicatorLocs[0].x - Menu_Title_buttonContainers[0].x), Menu_Title_buttonIndicatorLocs[0].y);
        Menu_Title_buttonIndicatorLocs[3] = new Vector2(Menu_Title_buttonContainers[3].x + (Menu_Title_buttonContainers[3].width / 2f) - ((Menu_Title_texRects[0].width * 0.4f) / 2f), 
												Menu_Title_dividor.yMax - (Menu_Title_texRects[0].width * .4f));
        Menu_Title_buttonIndicatorLocs[4] = new Vector2(Menu_Title_buttonContainers[4].x + (Menu_Title_buttonIndicatorLocs[3].x - Menu_Title_buttonContainers[3].x), Menu_Title_buttonIndicatorLocs[0].y);
		Menu_Title_buttonIndicatorLocs[5] = new Vector2(Menu_Title_buttonContainers[5].x + (Menu_Title_buttonIndicatorLocs[3].x - Menu_Title_buttonContainers[3].x), Menu_Title_buttonIndicatorLocs[0].y);
		Menu_Title_buttonIndicatorLocs[6] = new Vector2(Menu_Title_buttonContainers[6].x + (Menu_Title_buttonIndicatorLocs[3].x - Menu_Title_buttonContainers[3].x), Menu_Title_buttonIndicatorLocs[0].y);

        // Starts at the social tab position. switchToGUI places it before any tabbed menu is
        // drawn.
        Menu_Title_buttonIndictorCurrent = new LTRect(Menu_Title_buttonIndicatorLocs[0].x, Menu_Title_buttonIndicatorLocs[0].y, 
														Menu_Title_texRects[0].width * 0.4f, Menu_Title_texRects[0].width * 0.4f);

        // Tabbed lists start under the divider, while About and FAQ, which have no tabs, start
        // under the title.
        MenuViewRect = new Rect(MenuBkgrndLocation.x, Menu_Title_dividor.yMax, MenuBkgrndLocation.width, MenuBkgrndLocation.yMax - Menu_Title_dividor.yMax);
        TextViewRect = new Rect(MenuBkgrndLocation.x, Menu_Title.yMax, MenuBkgrndLocation.width, MenuBkgrndLocation.yMax - Menu_Title.yMax);

        // The swipe area spans the full width over the panel's vertical range.
        MenuSwipeRect = new Rect(0, MenuBkgrndLocation.y, Screen.width, MenuBkgrndLocation.height);

		IndicatorLocations = new Rect[3];
		// Each bar is 30% of a bottom button wide and 20% high, centred under the button at the
		// panel bottom.
		IndicatorLocations [0] = new Rect(baseButton1Loc.center.x-(baseButton1Loc.width*0.3f)/2f, MenuBkgrndLocation.y+MenuBkgrndLocation.height, baseButton1Loc.width*0.3f, baseButton1Loc.height*0.2f);
		IndicatorLocations [1] = new Rect(baseButton2Loc.center.x-(baseButton2Loc.width*0.3f)/2f, MenuBkgrndLocation.y+MenuBkgrndLocation.height, baseButton2Loc.width*0.3f, baseButton2Loc.height*0.2f);
		IndicatorLocations [2] = new Rect(baseButton3Loc.center.x-(baseButton3Loc.width*0.3f)/2f, MenuBkgrndLocation.y+MenuBkgrndLocation.height, baseButton3Loc.width*0.3f, baseButton3Loc.height*0.2f);

		// List rows are 10% of the height, for example 192 pixels on a 1920 screen; statistics
		// uses half that.
		ScrollRowHeight = (int)(Screen.height * .1f);
        // The chest prompt starts at alpha 0, so ChestGUI's first showing fades it in.
        clickInstructionRect = new LTRect(Screen.width*0.2f, Screen.height*0.2f, Screen.width * 0.6f, Screen.height * 0.1f, 0f);
        // The chest reward view is 90% of the list width, centred, starts at the panel top and is
        // 0.09 times 6.2, or 55.8%, of the screen height tall.
        ChestViewRect = new Rect(MenuViewRect.x + (MenuViewRect.width * 0.05f), MenuBkgrndLocation.y, MenuViewRect.width*0.9f, (Screen.height * 0.09f * 6.2f));

        vertSwipeZone = Screen.height * 0.15f;
        swipeMinDistance = Screen.width * 0.1f;
        maxSwipeTime = 0.5f;
        swipeStartPos = Vector2.zero;
    }

    private void createGUIStyles() 
    {
        LowerThirdBlackStyle = new GUIStyle();
        // A 1x1 texture stretched as the box background gives both bars a 40% black fill. Apply
        // uploads the pixel change.
        Texture2D tempWhiteTexture = new Texture2D(1, 1);
        Color semiBlack = new Color(0, 0, 0, 0.4f);
        tempWhiteTexture.SetPixel(0, 0, semiBlack);
        tempWhiteTexture.Apply();
        LowerThirdBlackStyle.normal.background = tempWhiteTexture;

        // The styles are chained copies: picks, then the yellow multiplier copied from picks, then
        // the white PPS style at 60% of its font size, then a yellow pulse 3 points larger. A
        // change to an earlier style before the copies carries into every later one.
        PicksTextStyle = new GUIStyle(GUIUtil.baseTextStyle);
        PicksTextStyle.alignment = TextAnchor.MiddleCenter;
        PicksTextStyle.clipping = TextClipping.Overflow;

        PPSTextStyleMult = new GUIStyle(PicksTextStyle);
        PPSTextStyleMult.normal.textColor = Color.yellow;

        PPSTextStyle = new GUIStyle(PPSTextStyleMult);
        PPSTextStyle.normal.textColor = Color.white;
        PPSTextStyle.fontSize = (int)(PPSTextStyle.fontSize * 0.6f);

        PPSTextStylePulse = new GUIStyle(PPSTextStyle);
        PPSTextStylePulse.normal.textColor = Color.yellow;
		PPSTextStylePulse.fontSize += 3;

        MenuTitleTextStyle = new GUIStyle(GUIUtil.baseTextStyle);
        // The title font scales with the screen width from 38 at 640 pixels, so at 1080 it is 64.
        MenuTitleTextStyle.fontSize = (int)((Screen.width / 640f) * 38);
        MenuTitleTextStyle.alignment = TextAnchor.MiddleCenter;
        MenuTitleTextStyle.clipping = TextClipping.Overflow;

		RunicStyle = new GUIStyle(GUIUtil.baseTextStyle);
		RunicStyle.alignment = TextAnchor.MiddleRight;
		// Fits the current runic text into 90% by 45% of RunicBox, which runScreenCalculations
		// must already have set.
		RunicStyle.fontSize = GUIUtil.FontSizeCalc(RunicStyle, RunicDust.RunicDustUI, new Vector2(RunicBox.width * 0.9f, RunicBox.height * 0.45f));

        TchestText = new GUIStyle(MenuTitleTextStyle);
        TchestText.fontSize = (int)((Screen.width / 640f) * 32);
        TchestText.alignment = TextAnchor.MiddleCenter;

        dividerTexture = new Texture2D(1, 1);
        dividerTexture.SetPixel(0, 0, new Color(0.7f,0.7f,0.7f,0.4f));
        dividerTexture.Apply();

        // The load order fixes the indices GUIMultiMenu relies on: 0-3 inventory, 4-7 store and
        // 8-10 settings group.
        Menu_title_buttons = new Texture2D[11];
        Menu_title_buttons[0] = (Texture2D)Resources.Load("Textures/GUI/box");
        Menu_title_buttons[1] = (Texture2D)Resources.Load("Textures/GUI/axe");
        Menu_title_buttons[2] = (Texture2D)Resources.Load("Textures/GUI/gear");
        Menu_title_buttons[3] = (Texture2D)Resources.Load("Textures/GUI/bolt");
        Menu_title_buttons[4] = (Texture2D)Resources.Load("Textures/GUI/gear_buy");
        Menu_title_buttons[5] = (Texture2D)Resources.Load("Textures/GUI/axe_buy");
        Menu_title_buttons[6] = (Texture2D)Resources.Load("Textures/GUI/chest_buy");                
                
        Menu_title_buttons[7] = (Texture2D)Resources.Load("Textures/GUI/runicstore");
        Menu_title_buttons[8] = (Texture2D)Resources.Load("Textures/GUI/social");
        Menu_title_buttons[9] = (Texture2D)Resources.Load("Textures/GUI/stats");
        Menu_title_buttons[10] = (Texture2D)Resources.Load("Textures/GUI/cog");

        baseButton1Texture = (Texture2D)Resources.Load("Textures/GUI/chest");
        baseButton2Texture = (Texture2D)Resources.Load("Textures/GUI/craftblock");
        baseButton3Texture = (Texture2D)Resources.Load("Textures/GUI/compass3d");
        settingsButtonTexture = (Texture2D)Resources.Load("Textures/GUI/sign");

        triInd = (Texture2D)Resources.Load("Textures/GUI/triangleInd");        

		runicIcon = ResourceManager.GetBlockInventoryTexture(BlockIndex.Runic);
		// runicDigits starts at 0, so any runic text with characters makes this first call refit
		// the font and position the icon.
		RunicUpdate ();
    }

    private void initalizeVars()
    {
        // Defaults are the default view, the first tab of each menu as the one to reopen, and zero
        // scroll offsets.
        currentGUIMethod = defaultGUI;
        PicksTextDigits = PPSTextDigits = PPSTextDigitsMult = 0;

        currentScrollView = null;
        lastInventoryGUI = GUIview.InventoryGUI_1;
        lastStoreGUI = GUIview.StoreGUI_1;
        lastSettingsGUI = GUIview.SocialGUI;
        lastInvScrollPos = 0f;
        lastStoScrollPos = 0f;

        // Initialize GUI Interaction conditions
        GUIStateMap = new bool[Enum.GetNames(typeof(GUIState)).Length];
    }

    /// <summary>
    /// Drops every view so switchToGUI rebuilds each with fresh data on next use. currentGUIMethod
    /// is left unchanged.
    /// </summary>
    public void resetScrollViews() {
        currentScrollView = null;

        InvScrollView = null;
        PickScrollView = null;
        GearScrollView = null;
        BuyGearScrollView = null;
        BuyPickScrollView = null;
        BiomeGUIView = null;
        StatisticsView = null;
        AbilityView = null;
        ChestStoreView = null;
        RunicStoreView = null;
        SocialMenuView = null;
        SettingsView = null;
        AboutGUIView = null;
        FaqGUIView = null;
    }
    #endregion

    #region HELPER METHODS

    /// <summary>
    /// Compares the delegate with each store tab. Biome, About and FAQ count as neither store nor
    /// inventory.
    /// </summary>
    public bool IsStoreOpen()
    {
		return (currentGUIMethod == StoreGUI_1 || currentGUIMethod == StoreGUI_2 || currentGUIMethod == StoreGUI_3 || currentGUIMethod == StoreGUI_4);
    }

    public bool IsInventoryOpen()
    {
		return (currentGUIMethod == InventoryGUI_1 || currentGUIMethod == InventoryGUI_2 || currentGUIMethod == InventoryGUI_3 || currentGUIMethod == InventoryGUI_4);
    }

    /// <summary>
    /// Maps the current delegate back to its GUIview and returns false if it matches none of the
    /// listed methods.
    /// </summary>
    public bool IsCurrentView(mainGUI.GUIview viewToCheck)
    {
		if (currentGUIMethod == defaultGUI) { 
			return (viewToCheck == GUIview.defaultGUI); 
		} else if (currentGUIMethod == InventoryGUI_1) {
			return (viewToCheck == GUIview.InventoryGUI_1); 
		} else if (currentGUIMethod == InventoryGUI_2) {
			return (viewToCheck == GUIview.InventoryGUI_2); 
		} else if (currentGUIMethod == InventoryGUI_3) {
			return (viewToCheck == GUIview.InventoryGUI_3);
		} else if (currentGUIMethod == InventoryGUI_4) {
			return (viewToCheck == GUIview.InventoryGUI_4); 
		} else if (currentGUIMethod == StoreGUI_1) {
			return (viewToCheck == GUIview.StoreGUI_1); 
		} else if (currentGUIMethod == StoreGUI_2) {
			return (viewToCheck == GUIview.StoreGUI_2); 
		} else if (currentGUIMethod == StoreGUI_3) {
			return (viewToCheck == GUIview.StoreGUI_3); 
		} else if (currentGUIMethod == StoreGUI_4) {
			return (viewToCheck == GUIview.StoreGUI_4); 
		} else if (currentGUIMethod == BiomeGUI) {
			return (viewToCheck == GUIview.BiomeGUI); 
		} else if (currentGUIMethod == SocialGUI) {
			return (viewToCheck == GUIview.SocialGUI); 
		} else if (currentGUIMethod == StatisticsGUI) {
			return (viewToCheck == GUIview.StatisticsGUI); 
		} else if (currentGUIMethod == SettingsGUI) {
			return (viewToCheck == GUIview.SettingsGUI); 
		} else if (currentGUIMethod == AboutGUI) {
			return (viewToCheck == GUIview.AboutGUI); 
		} else if (currentGUIMethod == FAQGUI) {
			return (viewToCheck == GUIview.FAQGUI); 
		}
        return false;
    }

	#endregion
}

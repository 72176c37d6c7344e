/*
 * Draws a scrollable settings tab with Unity's immediate-mode GUI and reads and writes the shared
 * GameData flags directly. The constructor derives every rectangle from the window size and stores
 * the layout for both states of the cloud-save section. It also precomputes four content heights,
 * one for each combination of cloud section open and AMP button shown. DrawWindow runs on every
 * GUI pass and draws the toggles, the quality selector, the cloud section and the AMP button.
 * ToggleCloudMenu and AmpOverrideClick change the two state flags, then call UpdateViewCalc, which
 * picks one of the four heights and resizes the scroll list.
 */
using UnityEngine;

public class SettingsScrollView : GUITouchScrollView {
	
	/// <summary>
	/// Parallel row arrays: index i of SettingTitles is the label and index i of SettingToggles is
	/// its switch. QualityToggles 0–2 are the L/M/H button areas, and 3–5 are the same areas nudged
	/// down and right for black shadow letters. CloudRects is indexed as in the constructor's
	/// comment.
	/// </summary>
	private Rect[] SettingTitles, SettingToggles, QualityToggles, CloudRects;
	/// <summary>
	/// ButtonRects is the layout while the cloud section is collapsed, and ButtonRects_expand is
	/// the layout while it is open. The _s copies are shifted by a small border offset so a black
	/// label drawn there shows as a drop shadow.
	/// </summary>
	private Rect[] ButtonRects, ButtonRects_s, ButtonRects_expand, ButtonRects_expand_s;
	
	private Rect rScrollFrame, rList;
	
	/// <summary>
	/// Content heights for the four layouts. currentViewHeight holds whichever one UpdateViewCalc
	/// last chose.
	/// </summary>
	private float currentViewHeight, viewHeight, viewHeight_amp, viewHeight_expand, viewHeight_expand_amp;

	private string[] settingsText;
	private GUIStyle settingsTextStyle, qualText, qualText_b, qualText_y, buttonTextStyle, buttonTextStyle_b, cloudDesc, cloudStatusText;
	private Texture2D buttonTex, smallBtnTex, onButtonTex, offButtonTex, cloudUpTex, cloudDownTex;
	
	/// <summary>
	/// True while the cloud section shows its upload and download panel instead of the single Cloud
	/// Save button. This moves the AMP button and changes the content height.
	/// </summary>
	private bool cloudSaveOpened;
	
	/// <summary>
	/// Counts AmpOverrideClick calls since the last updateData reset.
	/// </summary>
	private int ampClicks;
	private bool ampEnabled;
	
	public SettingsScrollView (Rect windowRect, int rowHeight) : base(windowRect, rowHeight) {
		
		//set window params
        SettingTitles = new Rect[6];
        SettingToggles = new Rect[SettingTitles.Length];
		// Row 0 label spans 2.5%–72.5% of the window width, and its switch starts 5% further right
		// and is 15% wide. Both are 10% of the window height tall.
		SettingTitles[0] = new Rect(windowRect.width*0.025f,
									windowRect.height*0.05f,
									windowRect.width*0.7f,
									windowRect.height*0.1f);
		SettingToggles[0] = new Rect(SettingTitles[0].xMax+windowRect.width*0.05f,
									windowRect.height*0.05f,
									windowRect.width*0.15f,
									windowRect.height*0.1f);
		
		// Rows stack with a 2%-of-height gap. For a 1000-unit-tall window, row i starts at 50 +
		// 120·i, so row 5 starts at 650 and ends at 750.
		float padding = windowRect.height*0.02f;
		for (int i = 1; i < SettingTitles.Length; i++) {
			SettingTitles[i] = new Rect(SettingTitles[0].x,
										SettingTitles[i-1].yMax+padding,
										SettingTitles[0].width,
										SettingTitles[0].height);
			SettingToggles[i] = new Rect(SettingTitles[i].xMax+windowRect.width*0.05f,
										SettingToggles[i-1].yMax+padding,
										windowRect.width*0.15f,
										windowRect.height*0.1f);
		}
		
		QualityToggles = new Rect[6];
		// The quality buttons are laid out right to left from the last row's switch position. With
		// width 1000, that switch is at x 775, so [2] sits at 805, [1] at 805−120−15=670, and [0]
		// at 535.
		QualityToggles[2] = new Rect(SettingToggles[SettingTitles.Length-1].x + windowRect.width*0.03f,
									SettingToggles[SettingTitles.Length-1].y,
									windowRect.width*0.12f,
									windowRect.height*0.1f);
		QualityToggles[1] = new Rect(QualityToggles[2].x - QualityToggles[2].width - windowRect.width*0.015f,
									QualityToggles[2].y,
									QualityToggles[2].width,
									QualityToggles[2].height);
		QualityToggles[0] = new Rect(QualityToggles[1].x - QualityToggles[2].width - windowRect.width*0.015f,
									QualityToggles[2].y,
									QualityToggles[2].width,
									QualityToggles[2].height);
		// The shadow offsets scale with Screen.width rather than the window width, matching
		// borderOffset used further down.
		QualityToggles[3] = new Rect(QualityToggles[0].x + Screen.width*0.004f,
									QualityToggles[0].y + Screen.width*0.004f,
									QualityToggles[0].width,
									QualityToggles[0].height);
		QualityToggles[4] = new Rect(QualityToggles[1].x + Screen.width*0.004f,
									QualityToggles[1].y + Screen.width*0.004f,
									QualityToggles[1].width,
									QualityToggles[1].height);
		QualityToggles[5] = new Rect(QualityToggles[2].x + Screen.width*0.004f,
									QualityToggles[2].y + Screen.width*0.004f,
									QualityToggles[2].width,
									QualityToggles[2].height);
		
		Vector2 mediumButtonSize = new Vector2(windowRect.width*0.64f, windowRect.height*0.12f);
		
		CloudRects = new Rect[8]; //title, backup, download, backupBTN, downloadBTN, backupText, downloadText, status
		// The cloud section title takes the row slot directly under the last settings row.
		CloudRects[0] = new Rect(SettingTitles[0].x,
								SettingTitles[SettingTitles.Length-1].yMax+padding,
								SettingTitles[0].width,
								SettingTitles[0].height);
		CloudRects[1] = new Rect(windowRect.width*0.14f,
								CloudRects[0].yMax+padding/4,
								windowRect.width*0.32f,
								windowRect.height*0.17f);
		CloudRects[2] = new Rect(CloudRects[1].xMax+windowRect.width*0.04f,
								CloudRects[1].y,
								CloudRects[1].width,
								CloudRects[1].height);
	
		// Icon box with a 1.74:1 aspect, its height 40% of a medium button's height.
		Vector2 cloudIconSize = new Vector2(mediumButtonSize.y*0.4f*1.74f, mediumButtonSize.y*0.4f);
		// Centred horizontally, but only a quarter of the spare height goes above the icon. This
		// keeps it high in the panel and leaves room for the bottom-anchored caption.
		CloudRects[3] = new Rect(CloudRects[1].x+(CloudRects[1].width-cloudIconSize.x)/2,
								CloudRects[1].y+(CloudRects[1].height-cloudIconSize.y)/4,
								cloudIconSize.x,
								cloudIconSize.y);
		CloudRects[4] = new Rect(CloudRects[2].x+(CloudRects[2].width-cloudIconSize.x)/2,
								CloudRects[2].y+(CloudRects[2].height-cloudIconSize.y)/4,
								cloudIconSize.x,
								cloudIconSize.y);

		CloudRects[5] = new Rect(CloudRects[1]);
		CloudRects[6] = new Rect(CloudRects[2]);
		// Shortening the caption rects lifts the LowerCenter-aligned text off the panel's bottom
		// edge.
		CloudRects[5].height *= 0.85f;
		CloudRects[6].height *= 0.85f;
		// The status line sits one gap below the two panels and spans 90% of the width.
		CloudRects[7] = new Rect(CloudRects[0].x,
								CloudRects[1].yMax+padding,
								windowRect.width*0.9f,
								CloudRects[0].height);
		
		ButtonRects = new Rect[3];
		// The collapsed Cloud Save button starts two gaps below the cloud title slot, so the title
		// text and the button are never drawn together.
		ButtonRects[0] = new Rect(windowRect.width*0.16f,
								  CloudRects[0].y+padding*2f,
								  mediumButtonSize.x,
								  mediumButtonSize.y);
		ButtonRects[1] = new Rect(ButtonRects[0].x,
								  ButtonRects[0].yMax+padding,
								  ButtonRects[0].width,
								  ButtonRects[0].height);
		ButtonRects[2] = new Rect(ButtonRects[0].x,
								  ButtonRects[1].yMax+padding,
								  ButtonRects[0].width,
								  ButtonRects[0].height);
		
		ButtonRects_expand = new Rect[ButtonRects.Length];
		// Empty because the Cloud Save button is not drawn while the section is open.
		ButtonRects_expand[0] = new Rect(0, 0, 0, 0);
		// While the section is open, the AMP button moves below the status line.
		ButtonRects_expand[1] = new Rect(ButtonRects[0].x,
										CloudRects[7].y+padding*3f,
										mediumButtonSize.x,
										mediumButtonSize.y);
		ButtonRects_expand[2] = new Rect(ButtonRects_expand[1].x,
										 ButtonRects_expand[1].yMax+padding,
										 ButtonRects_expand[1].width,
										 ButtonRects_expand[1].height);
		
		float borderOffset = Screen.width*0.004f;
		
		ButtonRects_s = new Rect[ButtonRects.Length];
		ButtonRects_expand_s = new Rect[ButtonRects_expand.Length];
		
		for (int i = 0; i < ButtonRects_s.Length; i++) {
			ButtonRects_s[i] = new Rect(ButtonRects[i].x + borderOffset,
									 ButtonRects[i].y + borderOffset,
									 ButtonRects[i].width,
									 ButtonRects[i].height);
			ButtonRects_expand_s[i] = new Rect(ButtonRects_expand[i].x + borderOffset,
									 ButtonRects_expand[i].y + borderOffset,
									 ButtonRects_expand[i].width,
									 ButtonRects_expand[i].height);
		}
		
		//set view max params
		viewHeight = ButtonRects[0].yMax + padding;
		// Each height ends one gap below the lowest drawn button. The open-without-AMP case ends
		// exactly at the status line's bottom.
		viewHeight_amp = ButtonRects[1].yMax + padding;
		
		viewHeight_expand = CloudRects[7].yMax;
		viewHeight_expand_amp = ButtonRects_expand[1].yMax + padding;
		
		// Set before UpdateViewCalc so the first layout includes the AMP button's height.
		ampEnabled = true;
		
		// Requires all four heights above to be filled in first, because it reads them to size the
		// scroll list.
		UpdateViewCalc();
	
		//set text
        settingsText = new string[13];
		// Indices do not follow row order: row 3 uses entry 12, and entries 5–7 are the quality
		// letters.
		settingsText[0] = "Game Audio:";
        settingsText[1] = "Small Chest Notifications:"; 
        settingsText[2] = "Vibrate on Block Break:";
		settingsText[3] = "Reset Tutorial Screens:";
		settingsText[4] = "Graphics Quality:";
		settingsText[5] = "L";
		settingsText[6] = "M";
		settingsText[7] = "H";
		settingsText[8] = "Cloud Save";
		settingsText[9] = "Upload";
		settingsText[10] = "Download";
		settingsText[11] = "AMP Codes";
		settingsText[12] = "Vibrate on Creep:";
		
        offButtonTex = Resources.Load("Textures/GUI/off_button") as Texture2D;
        onButtonTex = Resources.Load("Textures/GUI/on_button") as Texture2D;
        buttonTex = Resources.Load("Textures/GUI/empty_button") as Texture2D;
		smallBtnTex = Resources.Load("Textures/GUI/small_button") as Texture2D;
		cloudUpTex = Resources.Load("Textures/GUI/cloudUp") as Texture2D;
		cloudDownTex = Resources.Load("Textures/GUI/cloudDown") as Texture2D;

        settingsTextStyle = new GUIStyle();
        settingsTextStyle.font = Resources.Load("Fonts/minecraft", typeof(Font)) as Font;
        // Font size scales with screen width from a 640-pixel base, so a 1280-wide screen gets
        // size 52.
        settingsTextStyle.fontSize = (int)(Screen.width/640f*26);
        settingsTextStyle.normal.textColor = Color.white;
        settingsTextStyle.clipping = TextClipping.Clip;
        settingsTextStyle.alignment = TextAnchor.MiddleLeft;
		
		// The black copy draws the shadow letters, and the yellow copy marks the selected quality
		// level.
		qualText = new GUIStyle(settingsTextStyle);
		qualText.alignment = TextAnchor.MiddleCenter;
		qualText_b = new GUIStyle(qualText);
		qualText_b.normal.textColor = Color.black;
		qualText_y = new GUIStyle(qualText);
		qualText_y.normal.textColor = Color.yellow;
		
		buttonTextStyle = new GUIStyle(settingsTextStyle);
		// Overflow lets button captions spill past their rects instead of being cut.
		buttonTextStyle.clipping = TextClipping.Overflow;
		buttonTextStyle.alignment = TextAnchor.MiddleCenter;
		buttonTextStyle_b = new GUIStyle(buttonTextStyle);
		buttonTextStyle_b.normal.textColor = Color.black;
		
		cloudDesc = new GUIStyle(buttonTextStyle);
		cloudDesc.alignment = TextAnchor.LowerCenter;
		// Smaller text for the panel captions, 22 at the 640-pixel base.
		cloudDesc.fontSize = (int)(Screen.width/640f*22);
		
		cloudStatusText = new GUIStyle(buttonTextStyle);
		cloudStatusText.alignment = TextAnchor.UpperCenter;
		// Smallest text for the status line, 18 at base, hanging from the top of its rect.
		cloudStatusText.fontSize = (int)(Screen.width/640f*18);
    }
	
	/// <summary>
	/// On refresh, the cloud section opens exactly when the cloud save reports itself available,
	/// which recomputes the scroll size. The click counter also starts again from zero.
	/// </summary>
	public override void updateData() {
		ToggleCloudMenu(ResourceManager.cloudSave.CloudAvailable());
		ResourceManager.cloudSave.UpdateStatus();
		ampClicks = 0;
	}
	
	public override void DrawWindow() {
		// This depth is also what IsGUIinteractable checks, so every click in this tab is filtered
		// at depth 4.
		GUI.depth = 4;
		
		//-- Scroll View --
        if (float.IsNaN(scrollPosition.y))
            scrollPosition.y = 0;
		// Scroll position is reset from NaN above before use. Everything up to EndScrollView is
		// positioned inside rList's coordinates, not the window's.
		scrollPosition = GUI.BeginScrollView(rScrollFrame, scrollPosition, rList, GUIStyle.none, GUIStyle.none);
        
		//draw settings and toggles
        GUI.Label(SettingTitles[0], settingsText[0], settingsTextStyle);

        if (GameData.audioEnabled) {
            GUI.DrawTexture(SettingToggles[0], onButtonTex);
            // Each switch is an invisible button over the texture. GUI.Button is evaluated first,
            // and the action only runs if mainGUI currently allows input at this depth.
            if (GUI.Button(SettingToggles[0], GUIContent.none, GUIStyle.none) && mainGUI.IsGUIinteractable(GUI.depth)) {
				ToggleAudio(false);
            }
        }
        else {
            GUI.DrawTexture(SettingToggles[0], offButtonTex);
            if (GUI.Button(SettingToggles[0], GUIContent.none, GUIStyle.none) && mainGUI.IsGUIinteractable(GUI.depth)) {
				ToggleAudio(true);
            }
        }
		
		GUI.Label(SettingTitles[1], settingsText[1], settingsTextStyle);
		if (GameData.chestNotifEnabled) {
			GUI.DrawTexture(SettingToggles[1], onButtonTex);
			if (GUI.Button(SettingToggles[1], GUIContent.none, GUIStyle.none) && mainGUI.IsGUIinteractable(GUI.depth)) {
				ToggleSettingWithClick(ref GameData.chestNotifEnabled, false);
			}
		}
		else {
			GUI.DrawTexture(SettingToggles[1], offButtonTex);
			if (GUI.Button(SettingToggles[1], GUIContent.none, GUIStyle.none) && mainGUI.IsGUIinteractable(GUI.depth)) {
				// Turning chest notifications on for the first time on iPhone shows the permission
				// popup. Everywhere else it just marks permission as requested. The setting is
				// turned on in both cases.
				if (!GameData.pushNotifPermRequested && Application.platform == RuntimePlatform.IPhonePlayer) {
					ResourceManager.PopupViewController.ShowPopup(new NotifPermPopup(), false);
				}
				else {
					GameData.pushNotifPermRequested = true;
				}
				ToggleSettingWithClick(ref GameData.chestNotifEnabled, true);
			}
		}
		
		GUI.Label(SettingTitles[2], settingsText[2], settingsTextStyle);
        if (GameData.vibrateEnabled) {
            GUI.DrawTexture(SettingToggles[2], onButtonTex);
            if (GUI.Button(SettingToggles[2], GUIContent.none, GUIStyle.none) && mainGUI.IsGUIinteractable(GUI.depth)) {
				ToggleSettingWithClick(ref GameData.vibrateEnabled, false);
            }
        }
        else {
            GUI.DrawTexture(SettingToggles[2], offButtonTex);
            if (GUI.Button(SettingToggles[2], GUIContent.none, GUIStyle.none) && mainGUI.IsGUIinteractable(GUI.depth)) {
				ToggleSettingWithClick(ref GameData.vibrateEnabled, true);
            }
        }
		
		// The fourth row shows text entry 12, not entry 3.
		GUI.Label(SettingTitles[3], settingsText[12], settingsTextStyle);
		if (GameData.vibrateCreepEnabled) {
			GUI.DrawTexture(SettingToggles[3], onButtonTex);
			if (GUI.Button(SettingToggles[3], GUIContent.none, GUIStyle.none) && mainGUI.IsGUIinteractable(GUI.depth)) {
				ToggleSettingWithClick(ref GameData.vibrateCreepEnabled, false);
			}
		}
		else {
			GUI.DrawTexture(SettingToggles[3], offButtonTex);
			if (GUI.Button(SettingToggles[3], GUIContent.none, GUIStyle.none) && mainGUI.IsGUIinteractable(GUI.depth)) {
				ToggleSettingWithClick(ref GameData.vibrateCreepEnabled, true);
			}
		}

		// This is an action rather than a switch, so it always shows the off texture.
		GUI.Label(SettingTitles[4], settingsText[3], settingsTextStyle);
		GUI.DrawTexture(SettingToggles[4], offButtonTex);
		if (GUI.Button(SettingToggles[4], GUIContent.none, GUIStyle.none) && mainGUI.IsGUIinteractable(GUI.depth)) {
			ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.TabClick);
			
			// Marking every tutorial state true and returning to the default GUI makes the
			// tutorial screens available again.
			for(int i = 0; i < GameData.tutorialStates.Length; i++) {
				GameData.tutorialStates[i] = true;
			}
			GameData.AchievementPopUpReply = false;
            if (!GameData.chestNotifEnabled) { //only if notifications disabled, requested overwrite to false
                 GameData.pushNotifPermRequested = false;
            }
			
			ResourceManager.mainGUI.tutsEnabledFromSettings = true;
			ResourceManager.mainGUI.returnToDefaultGUI();
		}

		GUI.Label(SettingTitles[5], settingsText[4], settingsTextStyle);
		// Draw order is button backs, then offset black letters, then the coloured letters on top
		// to form the shadow effect.
		GUI.DrawTexture(QualityToggles[0], smallBtnTex);
		GUI.DrawTexture(QualityToggles[1], smallBtnTex);
		GUI.DrawTexture(QualityToggles[2], smallBtnTex);
		GUI.Label(QualityToggles[3], settingsText[5], qualText_b);
		GUI.Label(QualityToggles[4], settingsText[6], qualText_b);
		GUI.Label(QualityToggles[5], settingsText[7], qualText_b);
		// Any level other than 0–2 draws only the shadow letters, so no level appears selected.
		switch (GameData.gfxQualitySetting) {
			case 0:
				GUI.Label(QualityToggles[0], settingsText[5], qualText_y);
				GUI.Label(QualityToggles[1], settingsText[6], qualText);
				GUI.Label(QualityToggles[2], settingsText[7], qualText);
				break;
			case 1:
				GUI.Label(QualityToggles[0], settingsText[5], qualText);
				GUI.Label(QualityToggles[1], settingsText[6], qualText_y);
				GUI.Label(QualityToggles[2], settingsText[7], qualText);
				break;
			case 2:
				GUI.Label(QualityToggles[0], settingsText[5], qualText);
				GUI.Label(QualityToggles[1], settingsText[6], qualText);
				GUI.Label(QualityToggles[2], settingsText[7], qualText_y);
				break;
			default:
				break;
		}
		// The click areas are handled after the labels and match the button backs in
		// QualityToggles 0–2.
		if (GUI.Button(QualityToggles[0], GUIContent.none, GUIStyle.none) && mainGUI.IsGUIinteractable(GUI.depth)) {
			GameData.SetGFXQualityLevel(0);
		}
		if (GUI.Button(QualityToggles[1], GUIContent.none, GUIStyle.none) && mainGUI.IsGUIinteractable(GUI.depth)) {
			GameData.SetGFXQualityLevel(1);
		}
		if (GUI.Button(QualityToggles[2], GUIContent.none, GUIStyle.none) && mainGUI.IsGUIinteractable(GUI.depth)) {
			GameData.SetGFXQualityLevel(2);
		}
		
		// Collapsed state: a click expands the section if the cloud save is available, and
		// otherwise only shows the enable popup.
		if (!cloudSaveOpened) {
			GUI.DrawTexture(ButtonRects[0], buttonTex);
			GUI.Label(ButtonRects_s[0], settingsText[8], buttonTextStyle_b);
			GUI.Label(ButtonRects[0], settingsText[8], buttonTextStyle);
			if (GUI.Button(ButtonRects[0], GUIContent.none, GUIStyle.none) && mainGUI.IsGUIinteractable(GUI.depth)) {
				if (ResourceManager.cloudSave.CloudAvailable()) {
					ToggleCloudMenu(true);
					ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.TabClick);
					ResourceManager.cloudSave.UpdateStatus();
				}
				else {
					ResourceManager.PopupViewController.ShowPopup(new CloudEnablePopup(), false);
				}
			}
		}
		else {
			GUI.Label(CloudRects[0], settingsText[8], settingsTextStyle);
			GUI.DrawTexture(CloudRects[1], smallBtnTex);
			GUI.DrawTexture(CloudRects[2], smallBtnTex);
			GUI.DrawTexture(CloudRects[3], cloudUpTex);
			GUI.DrawTexture(CloudRects[4], cloudDownTex);
			GUI.Label(CloudRects[5], settingsText[9], cloudDesc);
			GUI.Label(CloudRects[6], settingsText[10], cloudDesc);
			
			GUI.Label(CloudRects[7], ResourceManager.cloudSave.statusGUIText, cloudStatusText);
			// A dark overlay marks download as unavailable.
			if (!ResourceManager.cloudSave.downloadEnabled) {
				GUI.DrawTexture(CloudRects[2], ResourceManager.black60Pixel);
			}
			
			if (GUI.Button(CloudRects[1], GUIContent.none, GUIStyle.none) && mainGUI.IsGUIinteractable(GUI.depth)) {
				ResourceManager.cloudSave.UploadPopup();
			}
			// Download also checks downloadEnabled, so the dimmed panel ignores clicks.
			if (GUI.Button(CloudRects[2], GUIContent.none, GUIStyle.none) && mainGUI.IsGUIinteractable(GUI.depth) && ResourceManager.cloudSave.downloadEnabled) {
				ResourceManager.cloudSave.DownloadPopup();
			}
		}
		
		if (ampEnabled) {
			// The AMP button uses the collapsed or expanded rect set depending on whether the
			// cloud section is open.
			GUI.DrawTexture(cloudSaveOpened ? ButtonRects_expand[1] : ButtonRects[1], buttonTex);
			GUI.Label(cloudSaveOpened ? ButtonRects_expand_s[1] : ButtonRects_s[1], settingsText[11], buttonTextStyle_b);
			GUI.Label(cloudSaveOpened ? ButtonRects_expand[1] : ButtonRects[1], settingsText[11], buttonTextStyle);
			if (GUI.Button(cloudSaveOpened ? ButtonRects_expand[1] : ButtonRects[1], GUIContent.none, GUIStyle.none) && mainGUI.IsGUIinteractable(GUI.depth)) {
				ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.TabClick);
				ResourceManager.PopupViewController.ShowPopup(new RedeemCodePopup(), false);
				// The code popup opens first, then the main GUI goes back to its default view.
				ResourceManager.mainGUI.returnToDefaultGUI();
			}
		}
		
		GUI.EndScrollView();
		
        if (scrollThumbEnabled) {  // must be last draw so scrollThumb overlays other GUI items
            DrawScrollThumb();
        }
        if (savedScroll) {
            RestoreSavedScrollPosition(); // must be after EndScrollView
        }
	}
	
	private void ToggleCloudMenu(bool enabled) {
		// The content height depends on this flag, so the scroll view is recomputed immediately.
		cloudSaveOpened = enabled;
		UpdateViewCalc();
	}
	
	public void AmpOverrideClick() {
		ampClicks ++;
		// Only a call that finds ampEnabled false and the counter above 14, the 15th call or
		// later, turns the button on and re-sizes the view.
		if (!ampEnabled && ampClicks > 14) {
			ampEnabled = true;
			UpdateViewCalc();
		}
	}
	
	private void UpdateViewCalc() {
		if (cloudSaveOpened) {
			// Picks one of the four precomputed heights from the two flags.
			currentViewHeight = ampEnabled ? viewHeight_expand_amp : viewHeight_expand;
		}
		else {
			currentViewHeight = ampEnabled ? viewHeight_amp : viewHeight;
		}
		// With a 1000-tall window, viewHeight_amp is 1090, so a list 800 tall gives scrollMax 290.
		// Content shorter than the list makes this negative.
		scrollMax = currentViewHeight - listSize.y;
		
        rScrollFrame = new Rect(windowRect.x + listMargin.x, windowRect.y, listSize.x, listSize.y);
        rList = new Rect(0, 0, rowSize.x, currentViewHeight);
        // The thumb is drawn only when the content is taller than the visible list.
        scrollThumbEnabled = rList.height > listSize.y ? true : false;
	}
	
	/// <summary>
	/// Taking the flag by ref writes straight into the GameData field that was passed, then plays
	/// the click sound.
	/// </summary>
	private void ToggleSettingWithClick(ref bool setting, bool newValue) {
		setting = newValue;
		ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.TabClick);
	}

	private void ToggleAudio(bool setting) {
		// AudioListener.volume is global and is set before the click plays. Turning audio off
		// therefore makes the click silent, while turning it on makes it audible.
		AudioListener.volume = setting ? 1 : 0;
		GameData.audioEnabled = setting;
		ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.TabClick);
	}
}

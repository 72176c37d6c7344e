/*
 * Shows tutorial breadcrumbs. After a 5-second delay, TutorialChecks runs every second and shows
 * at most one hint per pass. Showing a hint takes tutorialLock, and every automatic hint needs the
 * lock free until ReleaseTutorialLock is called. crumbShownArray stops a hint from being shown
 * twice. A tutorial whose goal is already met is disabled in GameData instead of being shown.
 * ShowTutorial shows the pickaxe-upgrade hint at once and queues the ability hint for a later
 * pass.
 */
using UnityEngine;
using System;
using static Struts;

public class TutorialController : MonoBehaviour {
	private const float TUTORIAL_CHECK_INTERVAL = 1f;
	/// <summary>
	/// Holds one flag per TutorialType. Indexing by (int)tut needs the enum values to run from 0
	/// without gaps.
	/// </summary>
	private bool[] crumbShownArray = new bool[Enum.GetNames(typeof(TutorialType)).Length];
	
	private bool tutorialLock = false;
	
	private bool showAbilityTutorial = false;
	
	void Start () {
		// The method is found by name, so renaming TutorialChecks silently stops every check.
		InvokeRepeating("TutorialChecks", 5f, TUTORIAL_CHECK_INTERVAL);
	}
	
	public bool CrumbShownStatus(TutorialType tut) {
		return crumbShownArray[(int)tut];
	}
	
	public void SetCrumb(TutorialType tut, bool toggle = true) {
		if (toggle) {
			// Showing any crumb takes the lock. Clearing a crumb does not release it; only
			// ReleaseTutorialLock or ShowTutorial's pickaxe branch does.
			tutorialLock = true;
		}
		crumbShownArray[(int)tut] = toggle;
	}

	public void ResetAllCrumbs() {
		// Clears the shown flags but leaves tutorialLock as it is.
		for (int i=0; i < crumbShownArray.Length; i++) {
			crumbShownArray[i] = false;
		}
	}
	
	public void ReleaseTutorialLock () {
		tutorialLock = false;
	}
	
	private void TutorialChecks () {
		if (GameData.IsTutorialEnabled(TutorialType.PPS) && !CrumbShownStatus(TutorialType.PPS)) {
			// Owning boots means the hint is no longer needed, so the tutorial is disabled.
			// Otherwise it appears at 10 dirt blocks.
			if (GameData.ppsEquipmentLevels[(int)PPSEquipment.Boots] > 0) {
				GameData.DisableTutorial(TutorialType.PPS);
			}
			else if ((GameData.activeBlockInventory[(int)BlockIndex.Dirt] >= 10) && !tutorialLock) {
				SetCrumb(TutorialType.PPS);
				ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.Tutorial);
				ResourceManager.mainGUI.ShowCrumbToMenu(mainGUI.GUIview.StoreGUI_1);
				ResourceManager.breadcrumbGUI.CreateSpeicalCrumb(BreadcrumbGUI.SpecialCrumbs.Boots);
				AppEventsLogger.LogTutorial(TutorialType.PPS, false);
			}
		}
		
		// The chest hint waits until the PPS tutorial is no longer enabled and the player can
		// afford a small chest.
		if (GameData.IsTutorialEnabled(TutorialType.Chest) && !CrumbShownStatus(TutorialType.Chest) && 
				!GameData.IsTutorialEnabled(TutorialType.PPS) && (GameData.currentPicks >= GameData.currentSMChestCost) && !tutorialLock) {
			SetCrumb(TutorialType.Chest);
			ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.Tutorial);
			ResourceManager.mainGUI.ShowCrumbToMenu(mainGUI.GUIview.StoreGUI_3);
			ResourceManager.breadcrumbGUI.CreateSpeicalCrumb(BreadcrumbGUI.SpecialCrumbs.Chest);
			AppEventsLogger.LogTutorial(TutorialType.Chest, false);
		}
		
		if (GameData.IsTutorialEnabled(TutorialType.Carrot) && !CrumbShownStatus(TutorialType.Carrot) && 
				!GameData.IsTutorialEnabled(TutorialType.PPS)) {
			if (GameData.biomeItems[(int)BiomeItem.CarrotOnStick] > 0) {
				GameData.DisableTutorial(TutorialType.Carrot);
			}
			else if ((GameData.picksPS > 6.0f) && (GameData.activeBlockInventory[(int)BlockIndex.Wood] >= PPSBiomeItems.GetCost(BiomeItem.CarrotOnStick).cost) 
					&& !tutorialLock) {
				SetCrumb(TutorialType.Carrot);
				ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.Tutorial);
				ResourceManager.mainGUI.ShowCrumbToMenu(mainGUI.GUIview.StoreGUI_1);
				ResourceManager.breadcrumbGUI.CreateSpeicalCrumb(BreadcrumbGUI.SpecialCrumbs.Carrot);
				AppEventsLogger.LogTutorial(TutorialType.Carrot, false);
			}
		}
		
		if (GameData.IsTutorialEnabled(TutorialType.PickaxeUnlock) && !CrumbShownStatus(TutorialType.PickaxeUnlock)) {
			if (PickaxeController.IsUnlocked(Pickaxe.Clay)) {
				GameData.DisableTutorial(TutorialType.PickaxeUnlock);
			}
			else if ((GameData.activeBlockInventory[(int)BlockIndex.Clay] >= PickaxeController.GetBlockCost(Pickaxe.Clay)) &&
					!tutorialLock) {
				SetCrumb(TutorialType.PickaxeUnlock);
				ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.Tutorial);
				ResourceManager.mainGUI.ShowCrumbToMenu(mainGUI.GUIview.StoreGUI_2);
				ResourceManager.breadcrumbGUI.CreateSpeicalCrumb(BreadcrumbGUI.SpecialCrumbs.ClayPickaxe);
				AppEventsLogger.LogTutorial(TutorialType.PickaxeUnlock, false);
			}
		}
		
		if (GameData.IsTutorialEnabled(TutorialType.Biome) && !CrumbShownStatus(TutorialType.Biome) && !tutorialLock) {
			// Unlocking the Desert ends this tutorial. Otherwise the hint appears at 1,000 dirt
			// blocks.
			if (GameData.biomesUnlocked[(int)Biomes.Desert]) {
				GameData.DisableTutorial(TutorialType.Biome);
			}
			else if (GameData.activeBlockInventory[(int)BlockIndex.Dirt] >= 1000 && !tutorialLock) {
				SetCrumb(TutorialType.Biome);
				ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.Tutorial);
				ResourceManager.mainGUI.ShowCrumbToMenu(mainGUI.GUIview.BiomeGUI);
				ResourceManager.breadcrumbGUI.CreateSpeicalCrumb(BreadcrumbGUI.SpecialCrumbs.BiomeDesert);
				ResourceManager.breadcrumbGUI.CreateSpeicalCrumb(BreadcrumbGUI.SpecialCrumbs.BiomeUnlock);
				AppEventsLogger.LogTutorial(TutorialType.Biome, false);
			}
		}
		
		// Set by ShowTutorial. If the potion is already above level 1 the tutorial is disabled
		// instead, and the flag is cleared only when the crumb is actually shown.
		if (showAbilityTutorial) {
			if (PlayerController.Potion.Level > 1) {
				GameData.DisableTutorial(TutorialType.AbilityUpgrade);
			}
			else if (!tutorialLock) {
				showAbilityTutorial = false;
				SetCrumb(TutorialType.AbilityUpgrade);
				ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.Tutorial);
				ResourceManager.mainGUI.ShowCrumbToMenu(mainGUI.GUIview.InventoryGUI_4);
				ResourceManager.breadcrumbGUI.CreateSpeicalCrumb(BreadcrumbGUI.SpecialCrumbs.AbilityUpgrade);
				AppEventsLogger.LogTutorial(TutorialType.AbilityUpgrade, false);
			}
		}
	}
	
	public void ShowTutorial (TutorialType tut) {
		// Applies only at prestige level 1 and only once. Unlike the periodic checks it ignores
		// the lock and then releases it, so later hints can still appear.
		if (tut == TutorialType.PickaxeUpgrade && (PrestigeController.Level == 1) && !CrumbShownStatus(TutorialType.PickaxeUpgrade)) {
			SetCrumb(TutorialType.PickaxeUpgrade);
			ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.Tutorial);
			ResourceManager.mainGUI.ShowCrumbToMenu(mainGUI.GUIview.InventoryGUI_2);
			tutorialLock = false;
			AppEventsLogger.LogTutorial(TutorialType.PickaxeUpgrade, false);
		}
		
		if (tut == TutorialType.AbilityUpgrade && !CrumbShownStatus(TutorialType.AbilityUpgrade) && !showAbilityTutorial) {
			// Only queues the hint. TutorialChecks shows it on a later pass once the lock is free.
			showAbilityTutorial = true;
		}
	}
}

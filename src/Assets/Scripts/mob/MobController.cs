/*
 * Holds at most one MobGUI and drives it from OnGUI: each GUI pass either draws the current mob
 * or, once that mob has set mobComplete, runs its cleanup and drops it. ShowAnyMob checks the game
 * state, picks a mob type for the current biome and passes it to the MobController held by
 * ResourceManager. ShowMob cleans up any mob already shown before storing the new one.
 */
using UnityEngine;

public class MobController : MonoBehaviour {

	private MobGUI currentMob;

	private void OnGUI()
	{	
		if(currentMob != null)
        {
			// Completion is checked before drawing, so the pass that finds mobComplete set draws
			// nothing, and later passes stop at the null check.
			if(currentMob.mobComplete)
            {
				currentMob.baseCleanup();
				currentMob = null;
			}
            else
            {
				//depth always set to 5
				currentMob.baseDrawView();
			}
		}
	}

	public bool MobIsActive()
	{
		if(currentMob == null)
			return false;
			
		return true;
	}


	/// <summary>
	/// Replacing always cleans up the old mob first, so its Cleanup runs once before the new mob is
	/// stored.
	/// </summary>
	public void ShowMob (MobGUI mView, bool force = false)
	{	
		//cancel existing creep
		if (currentMob != null)
        {
			currentMob.baseCleanup();
			currentMob = null;
		}
			
		currentMob = mView;
	}

	public void ClearMob()
	{
		if(MobIsActive())
        {
			currentMob.baseCleanup();
			currentMob = null;
		}
	}

	public void ShowAnyMob()
	{	
		//make sure we can view the mob
		if(ResourceManager.mainGUI.isDefaultGUI() && GameData.currentChestSize == 0 &&
		   !GameData.isOnFire && !GameData.IsTutorialEnabled(Struts.TutorialType.General) && !ResourceManager.PopupViewController.PopupActive())
        {
            switch(GameData.currentBiome.biomeLocation)
            {
                //view TumbleWeed in Mesa, and block creeper
                case Struts.Biomes.Mesa:
                // Random.Range with int bounds excludes the maximum, so (0, 2) gives 0 or 1, an
                // even split between the two mobs.
                if (Random.Range (0, 2) == 0){
                    ResourceManager.MobController.ShowMob(new FlybyMob(FlybyMob.FlybyType.TumbleWeed));
                }
                else
                {
                    ResourceManager.MobController.ShowMob(new CreepMob());
                }
                break;

                case Struts.Biomes.Ocean:
                    if (Random.Range(0, 2) == 0)
                    {
                        ResourceManager.MobController.ShowMob(new FlybyMob(FlybyMob.FlybyType.Starfish));
                    }
                    else
                    {
                        ResourceManager.MobController.ShowMob(new FlybyMob(FlybyMob.FlybyType.Guardian));
                    }
                    break;

                case Struts.Biomes.Moon:
                    if (Random.Range(0, 2) == 0)
                    {
                        ResourceManager.MobController.ShowMob(new FlybyMob(FlybyMob.FlybyType.Asteroid));
                    }
                    else
                    {
                        ResourceManager.MobController.ShowMob(new CreepMob());
                    }
                    break;
                
                // Biomes other than Mesa, Ocean and Moon always get a CreepMob.
                default:
                    ResourceManager.MobController.ShowMob (new CreepMob());
                    break;
            }
		}
        else
        {
			//cannot see mob at the moment
		}
	}
}

/*
 * Tracks a shared heat level that rises by one per incrementLevel call or jumps straight to the
 * maximum through onFire or IAPSetFire. Every change runs checkLevelProgress, which passes the
 * level to the current PickaxeScript and, on reaching three, starts the cooldown and returns the
 * counter to zero. While a pickaxe switch is in progress the check is skipped entirely.
 */
using UnityEngine;
 
public static class PickaxeHeat
{
    public const int MAXHEATUPEFFECTLEVEL = 3;
    public const float MAXCOOLDOWN = 600f;

    /// <summary>
    /// Skipped checks during a switch neither forward nor clear this value, so it can pass three
    /// until the next check runs.
    /// </summary>
    static int currentHeatLevel = 0;

    public static void resetProgress(bool isFullReset)
    {
        if(isFullReset)
        {
            GameData.isOnFire = false;
            ResourceManager.mainGUI.ppsMultiplierEnabled = false;
            ResourceManager.camAnimation.EndQuake();
        }
        else
        {
            // Only a partial reset with some heat built up plays the fail sound; a full reset is
            // silent.
            if(currentHeatLevel > 0) {
                ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.LevelFail);               
            }
        }

        currentHeatLevel = 0;
        checkLevelProgress();
    }

    public static void IAPSetFire(float seconds)
    {
        ResourceManager.PickaxeScript.SetFireDuration(seconds);
        currentHeatLevel = MAXHEATUPEFFECTLEVEL;
        checkLevelProgress();
    }

    public static void incrementLevel() {
        currentHeatLevel++;
        checkLevelProgress();
    }

    private static void checkLevelProgress()
    {
		if (!PickaxeGO_Controller.isSwitchingPickaxe)
		{
	        ResourceManager.PickaxeScript.SetLevelEffect(currentHeatLevel);

	        if (currentHeatLevel >= MAXHEATUPEFFECTLEVEL)
	        {
	            resetCoolDown();
	            // Cleared after SetLevelEffect(3) has already started the fire, so the next
	            // heat-up begins from zero.
	            currentHeatLevel = 0;
                Achievements.UnlockSpecial(Achievements.SpecialEvent.OnFireFirst);
	        }
		}
    }
    public static void onFire()
    {
        currentHeatLevel = MAXHEATUPEFFECTLEVEL;
        checkLevelProgress();
    }
    
    public static void resetCoolDown() {
        GameData.cooldownSecondsRemain = getCoolDown();
    }

    private static float getCoolDown()
    {
        // Example: LighterMultiplier 0.25 gives 600 - 150 = 450 seconds; a multiplier of 1 gives
        // zero.
        float cooldown = MAXCOOLDOWN - (MAXCOOLDOWN * GameData.LighterMultiplier);
        return cooldown;
    }

}

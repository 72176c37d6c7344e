using UnityEngine;

public static class PickaxeGO_Controller
{
    
    public static bool isSwitchingPickaxe = false;
    public static event System.Action PickaxeChange;
    public static float AccelFilterValue = 0.1f;
    public static float AccelImpactMin = 1.5f;
    
    /// <summary>
    /// This should only ever run on unlock. 
    /// </summary>
    public static void pickaxeUpgradeSwitch(Pickaxe newPick)
    {
        pickaxeGameObjectSwap(newPick, new Vector3(0, 0, 315)); //We want to always show the entering pickaxe at this rotation.
        ResourceManager.PickaxeScript.UnlockSpinIn();
    }

    /// <summary>
    /// Constructs the pickaxe GameObject and adds it to the Scene. This method is also in charge of setting the gameObject to animate or not-animate.
    /// </summary>
    public static void setActivePickaxe(Pickaxe requestedPick, bool withAnimation, bool firstRun = false)
    {
        // Locked pickaxes are ignored. The current pickaxe is only rebuilt when firstRun is set.
        if (PickaxeController.IsLocked(requestedPick)) return;
        if (requestedPick != PickaxeController.activePickaxe || firstRun)
        {
            if (withAnimation)
            {
                ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.SwitchPick, 0.4f);
                if (ResourceManager.PickaxeScript != null)
                {
                    // The actual swap happens later, through SwitchSpinOutComplete and
                    // animateToPickaxeFromSwitch. With no PickaxeScript, this path changes
                    // nothing.
                    ResourceManager.PickaxeScript.SwitchSpinOut(requestedPick); //This _should_ rotate pickaxe 180, then switch the actual pickaxe, then ask for unfreeze. 
                }
            }
            else
            {
               pickaxeGameObjectSwap(requestedPick, new Vector3(0, 0, 0));
                // The swap leaves stopAccel set, and without an animation nothing else would clear
                // it.
                ResourceManager.PickaxeScript.stopAccel = false;
            }
                      
        }
    }
	
    /// <summary>
    /// Constructs the pickaxe GameObject and adds it to the Scene. This method is in charge of animating the shiny Pickaxe
    /// </summary>
	public static void animateToPickaxeFromSwitch(Pickaxe newPick)
	{
		pickaxeGameObjectSwap(newPick, new Vector3(0,0,180)); //We want to always show the entering pickaxe at this rotation.
		ResourceManager.PickaxeScript.SwitchSpinIn();
	}
	
	private static void pickaxeGameObjectSwap(Pickaxe newPickaxe, Vector3 initalEulerAngles)
	{
		//first just make sure this actually worked first 
		bool didSwitch = PickaxeController.setActivePickaxe(newPickaxe);
        if (!didSwitch)
            return;

        isSwitchingPickaxe = true;
		
		// Find runs before the new instance is renamed "Pickaxe", so only the old object can
		// match.
		if (GameObject.Find("Pickaxe") != null)
		{
			GameObject.Destroy(GameObject.Find("Pickaxe"));
		}
		
		// Example: Pickaxe.Torch loads "Model/Pickaxes/TorchPickaxe".
		GameObject anim = GameObject.Instantiate(Resources.Load("Model/Pickaxes/" + newPickaxe.ToString() + "Pickaxe")) as GameObject;
		ResourceManager.PickaxeScript = anim.GetComponent<PickaxeScript>();
		ResourceManager.PickaxeScript.stopAccel = true;
		
		anim.transform.eulerAngles = initalEulerAngles;
		anim.name = "Pickaxe";
        ResourceManager.PickaxeInScene = anim;
        // PickaxeChange handlers run while isSwitchingPickaxe is still true.
        if(PickaxeChange != null)
            PickaxeChange();
		isSwitchingPickaxe = false;

    }

}

/*
 * Animates the reward chest as it appears, opens and closes, and hands its contents to the main
 * GUI. SpinGrowIn freezes the GUI, hides the pickaxe, and grows the chest from zero scale while
 * spinning it, then enables the click prompt. OpenChest and CloseChest play sounds, the chest
 * particles and animation clips. CloseChest ends by sending DisableChest to GameData's chest state
 * machine.
 */
using UnityEngine;
using System.Collections;
using Ani;

public class ChestAnimation : MonoBehaviour {
    public const int NUM_OF_BLOCKS_IN_CHEST = 5;
    private Vector3 normalScale;
    private Struts.Chest_state nextState;

    void Awake() {
        // Captured before any animation, so the grow-in aims at the scale set in the scene.
        normalScale = new Vector3(transform.localScale.x,transform.localScale.y,transform.localScale.z);
    }
	// Use this for initialization
	void Start () {
	}

    public void SpinGrowIn(Struts.ChestSize chestSize) {
        ResourceManager.PickaxeScript.FreezeGUI();
        ResourceManager.PickaxeScript.HidePickaxe();
        StartCoroutine(SpinGrowInAnimate(chestSize));
    }

    IEnumerator SpinGrowInAnimate(Struts.ChestSize chestSize) {
		if (chestSize == Struts.ChestSize.big){
			transform.position = new Vector3(0.235f,-0.5f,-1.675f);
		}
		else {
        	transform.position = new Vector3(0f,-0.8f,-1.7f);
		}
        transform.localScale = new Vector3(0f,0f,0f);
        Hashtable props = new Hashtable();
        props.Add("localScale", normalScale);
        props.Add("eulerAngles", new Vector3(720,0,0));
        props.Add("easing", AnimationEasingType.Quint);
        props.Add("direction", EasingType.In);
        // The spin is followed by two short x tilts, -4 then 4; each step is awaited and then
        // passed to Mate.Finish before the next begins.
        yield return Mate.By(transform, 2.5f, props);
        Mate.Finish(transform);

        props = new Hashtable();
        props.Add("eulerAngles", new Vector3(-4,0,0));
        yield return Mate.By(transform, 0.07f, props);
        Mate.Finish(transform);

        props = new Hashtable();
        props.Add("eulerAngles", new Vector3(4,0,0));
        yield return Mate.By(transform, 0.04f, props);
        Mate.Finish(transform);
        ResourceManager.mainGUI.displayChestClickPrompt = true;
    }

    public void OpenChest(Struts.ChestSize chestSize) {
        ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.ChestOpen);
        ResourceManager.psChest.adjustEmissionRate(chestSize);
        ResourceManager.psChest.play();
        this.gameObject.GetComponent<Animation>().Play("ChestOpen");
    }

    public void CloseChest() {
        ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.ChestClose);
        ResourceManager.psChest.stop();
        this.gameObject.GetComponent<Animation>().Play("ChestClose");
        // The shrink starts 0.5 seconds in and lasts 0.3 seconds, so it ends before callCleanup's
        // one-second wait disables the chest.
        LeanTween.scale(this.gameObject, new Vector3(0,0,0), .3f)
            .setEase(LeanTweenType.easeOutQuint)
            .setDelay(.5f);
        StartCoroutine(callCleanup());
    }

	public void sendChestToGUI(ChestDrops newChest){
		// Both GUI updates run as coroutines on this object; clearChestGUI sends null after 0.25
		// seconds, sooner than a new chest's 1.5.
		StartCoroutine(GUISendChestWithDelay(newChest, 1.5f));
    }
	public void clearChestGUI(){
		StartCoroutine(GUISendChestWithDelay(null, .25f));
	}

	IEnumerator GUISendChestWithDelay(ChestDrops newChest, float delay){
		yield return new WaitForSeconds(delay);
		ResourceManager.mainGUI.setChest(newChest);
	}

    IEnumerator callCleanup() {
        ResourceManager.PickaxeScript.ShowPickaxe();
        yield return new WaitForSeconds(1);
        GameData.Chest_stateMachine(Struts.Chest_state.DisableChest);
    }
}

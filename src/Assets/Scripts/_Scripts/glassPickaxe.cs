/*
 * Breaks the glass pickaxe once the player's true pick count changes. Start records
 * GameData.truePicks and Update compares it every frame. The first change runs a one-time break
 * effect that locks the glass pickaxe, resets its level, counts the break and switches to the wood
 * pickaxe after 3 seconds.
 */
using UnityEngine;
using System.Collections;

public class glassPickaxe : MonoBehaviour {
    ParticleSystem[] pSystems;
    ParticleSystem glassBreak;
    double? truePickHolder= null;

    void Awake() {
    }

    void Start() {
        // Passing true also searches inactive children, so the glassBreak system is found even
        // when disabled.
        pSystems = this.GetComponentsInChildren<ParticleSystem>(true);
        truePickHolder = GameData.truePicks;
        foreach (ParticleSystem p in pSystems)
        {
            if (p.name == "glassBreak")
            {
                glassBreak = p;
            }
        }
    }

    void Update() {
        if (truePickHolder != null){
            if (GameData.truePicks != (double)truePickHolder){
                // Clearing the snapshot first makes the effect fire only once for this instance.
                truePickHolder = null;
                breakEffect();
            }
        }
    }

    void breakEffect(){
        mainGUI.ToggleGUIState(mainGUI.GUIState.PickaxeAndChest, true);
        glassBreak.Play();
        ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.GlassPickaxeBreak);
        Texture2D brokenTexture = Resources.Load("Model/Pickaxes/Textures/glassBreak_pickaxe_texture") as Texture2D;
        this.GetComponent<Renderer>().material.mainTexture = brokenTexture;
        GameData.pickaxesUnlocked[(int)Pickaxe.Glass] = false;
        GameData.pickaxeLevels[(int)Pickaxe.Glass] = 0;
        GameData.glassPicksBroken++;
        Achievements.UnlockSpecial(Achievements.SpecialEvent.GlassPickBreak, 0);
        StartCoroutine(resetPickaxe());
    }

    IEnumerator resetPickaxe(){
        yield return new WaitForSeconds(3f);
        PickaxeGO_Controller.setActivePickaxe(Pickaxe.Wood, true, false);
    }
}

/*
 * Plays a timed teaser. Update dims the main light and starts a sound, and OnGUI slides a texture
 * up from below the screen, flashes it, and slides it away when it is tapped. Two delegates act as
 * state machines: State steps the light and audio each frame, and GUIState steps the drawing on
 * each OnGUI call. Delays come from WaitThenExecute coroutines and from LeanTween moves of the
 * shared rectPos, which OnGUI draws on every call.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class HerobrineTeaser : MonoBehaviour {
    [SerializeField] private AudioClip SFX_ParticleSystemEntrance;
    [SerializeField] private AudioClip SFX_HerobrineDramatic;
    [SerializeField] private float fadeSpeed;
    [SerializeField] private Texture2D HerobrineBlackTexture;
    [SerializeField] private Texture2D HerobrineRegularTexture;

    private float lowIntensity;
    private LTRect location;
    private Vector2 destination;
    private Action State;
    private Action GUIState;

    private float cWidth;
    private float cHeight;

    private LTRect rectPos;
    private Vector2 restDes;
    private Texture2D ActiveTexture;

    void Start () {
        ResourceManager.MainLight.intensity = 1f;
        State = DimLight;

        // The image is three quarters of the screen wide and twice as tall as it is wide. On a
        // 1000 by 2000 screen it is 750 by 1500, starts at (125, 2250) below the bottom edge, and
        // rests at y 600.
        cWidth = Screen.width * 0.75f;
        cHeight = cWidth * 2f;

        rectPos = new LTRect(Screen.width * 0.125f, Screen.height + Screen.height * 0.125f, cWidth, cHeight);
        restDes = new Vector2(Screen.width * 0.125f, Screen.height * 0.3f);
        ActiveTexture = HerobrineBlackTexture;
    }

    void Update () {
        if (State != null) {
            State();
        }
    }

    void OnGUI() {
        GUI.depth = 6;

        GUI.DrawTexture(rectPos.rect, ActiveTexture);

        if (GUIState != null) {
            GUIState();
        }
    }

    void DimLight () {
        // Eases toward lowIntensity, which is never assigned here and so is 0. Each frame closes
        // the fraction fadeSpeed * deltaTime of the remaining gap, so the 0.2 threshold is reached
        // only if that product is positive.
        ResourceManager.MainLight.intensity = Mathf.Lerp(ResourceManager.MainLight.intensity, lowIntensity, fadeSpeed * Time.deltaTime);

        if (ResourceManager.MainLight.intensity <= 0.2f) {
            State = IntroParticleSystem;
        }
    }

    void IntroParticleSystem () {
        ResourceManager.AudioManager.audioPlay(SFX_ParticleSystemEntrance, 1);
        // Clearing State makes this step run only once, so the sound plays once and only one 15
        // second wait is started.
        State = null;

        StartCoroutine(WaitThenExecute(15f, IntroHerobrine));
    }

    void IntroHerobrine () {
        ResourceManager.AudioManager.audioPlay(SFX_HerobrineDramatic, 0.25f);
        GUIState = AnimateHerobrineIn;
    }

    IEnumerator WaitThenExecute (float waitTime, Action inputAction) {
        yield return new WaitForSeconds(waitTime);
        inputAction();
    }

    void AnimateHerobrineIn () {
        LeanTween.move(rectPos, restDes, 0.06f).setEase(LeanTweenType.easeOutQuad).setDelay(0.15f);
        // Switching GUIState straight away keeps later OnGUI calls from starting the tween and the
        // flashes again.
        GUIState = ButtonHerobrine;

        // The move ends at 0.21 seconds, before the first flash. Each group of four toggles starts
        // and ends on the black texture.
        StartCoroutine(WaitThenExecute(0.35f, FlashHerobrine));
        StartCoroutine(WaitThenExecute(0.4f, FlashHerobrine));
        StartCoroutine(WaitThenExecute(0.45f, FlashHerobrine));
        StartCoroutine(WaitThenExecute(0.5f, FlashHerobrine));

        StartCoroutine(WaitThenExecute(2.35f, FlashHerobrine));
        StartCoroutine(WaitThenExecute(2.4f, FlashHerobrine));
        StartCoroutine(WaitThenExecute(2.45f, FlashHerobrine));
        StartCoroutine(WaitThenExecute(2.5f, FlashHerobrine));
	}

    void FlashHerobrine () {
        ActiveTexture = ActiveTexture == HerobrineRegularTexture ? HerobrineBlackTexture : HerobrineRegularTexture;
    }

    void ButtonHerobrine() {
        // The button has no content and no style, so it is an invisible hit area over the drawn
        // image and follows it while it moves.
        if(GUI.Button(rectPos.rect, GUIContent.none, GUIStyle.none)) {
            Debug.Log("TEST");
            GUIState = AnimateHerobrineOut;
        }
    }

    void AnimateHerobrineOut () {
        LeanTween.move(rectPos, new Vector2(Screen.width * 0.125f, Screen.height + Screen.height * 0.125f), 0.25f).setEase(LeanTweenType.easeOutQuad).setDelay(0.15f);
        GUIState = null;
    }
}

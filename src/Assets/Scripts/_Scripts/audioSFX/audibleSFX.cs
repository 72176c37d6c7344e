using UnityEngine;
using System.Collections;

public class AudibleSFX : MonoBehaviour {
	public AudioClip[] EffectsToPlay;
	public AudioSource AudioSourceToUse;
	public float[] Delays;
	
	// Use this for initialization
	void Start () {
		StartCoroutine(StartDelay());
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	/// <summary>
	/// Waits add up: clip i starts after the sum of Delays[0..i], e.g. {0.5, 1} plays at 0.5s and
	/// 1.5s. Delays needs at least as many entries as EffectsToPlay.
	/// </summary>
	IEnumerator StartDelay(){
		for(int i = 0; i  < EffectsToPlay.Length; i++) {
			yield return new WaitForSeconds(Delays[i]);
			AudioSourceToUse.PlayOneShot(EffectsToPlay[i]);
		}
	}
}

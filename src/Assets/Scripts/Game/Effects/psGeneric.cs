/*
 * Plays and stops the ParticleSystem on this same GameObject, fetching it on each call.
 */
using UnityEngine;

public class psGeneric : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

	public void startSystem()
	{
		this.gameObject.GetComponent<ParticleSystem>().Play();
	}
	public void stopSystem()
	{
		this.gameObject.GetComponent<ParticleSystem>().Stop();
	}
}

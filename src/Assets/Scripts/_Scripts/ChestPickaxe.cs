/*
 * Now and then opens and closes a chest: a timer repeats every 20 seconds after a first 20-second
 * delay.
 */
using UnityEngine;
using System.Collections;

public class ChestPickaxe : MonoBehaviour {
	private Animation chestAnimations;
	private const float CHESTOPENINTERVAL = 20.0f;
	private const float CHESTOPENCHANCE = 0.30f;

	// Use this for initialization
	void Start () 
	{
		chestAnimations = this.gameObject.GetComponent<Animation>();
		InvokeRepeating("AnimateOpenCloseChest", CHESTOPENINTERVAL, CHESTOPENINTERVAL);
	}
	
	// Update is called once per frame
	void Update () 
	{
        
	}

	private void AnimateOpenCloseChest()
	{
        StartCoroutine(BeginAnimation());
	}
	
	private IEnumerator BeginAnimation() {
		double randomValue = ResourceManager.rand.NextDouble();
		// NextDouble yields values from 0 up to but not including 1, so about 30 percent of ticks
		// pass this check.
		if (randomValue <= CHESTOPENCHANCE) 
		{
			chestAnimations.Play("ChestOpen");
			yield return new WaitForSeconds(5.0f);
			chestAnimations.Play("ChestClose");
		}
	}
}

/*
 * Slides this object from a fixed start point to another over one second, subscribes to the block
 * manager's BlockChange event and enchants the block, then after 1.6 seconds shakes the camera and
 * 0.2 seconds later starts a looping sound. The next BlockChange destroys the object.
 */
using UnityEngine;
using System.Collections;

public class EnchantSpellInit : MonoBehaviour {

    public AudioSource AudioSource;

    public AudioClip LoopingEffectShield;

	// Use this for initialization
	void Start () {
        
        this.transform.position = new Vector3(-5, -0.14f, -3.62f);

        LeanTween.move(this.transform.gameObject, new Vector3(0, -1.2f, 0), 1);

        StartCoroutine(StartDelay());        
	}

    IEnumerator StartDelay()
    {
        ResourceManager.BlockLevelManager.BlockChange += DestroyOnBlockBreak;
        ResourceManager.BlockLevelManager.EnchantBlock();
        

        yield return new WaitForSeconds(1.6f);

        ResourceManager.camAnimation.TNTQuake(0.1f, 0.05f);

        yield return new WaitForSeconds(0.2f);
        
        AudioSource.loop = true;
        AudioSource.clip = LoopingEffectShield;
        AudioSource.Play();
    }

    void DestroyOnBlockBreak()
    {
        // Unsubscribing before Destroy stops the manager from calling back into a destroyed
        // object.
        ResourceManager.BlockLevelManager.BlockChange -= DestroyOnBlockBreak;
        Destroy(this.transform.gameObject);
    }
	
	// Update is called once per frame
	void Update () {
	}
}

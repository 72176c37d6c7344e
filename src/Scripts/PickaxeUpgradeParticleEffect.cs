/*
 * Places the upgrade hologram for the Alien or Torch pickaxe, then grows and shrinks its
 * GatherScale through a timed sequence with sounds before removing itself.
 */
using UnityEngine;
using System.Collections;

public class PickaxeUpgradeParticleEffect : MonoBehaviour {

    private HologramControlScript hControlScript;
    private HoloRotator hRotatorScript;

    [SerializeField] private AudioSource audioSource;
    [SerializeField] private AudioClip upgradeInitAudioEffect;
    [SerializeField] private AudioClip fadeOutAudioEffect;
    [SerializeField] private AudioClip upgradeWoosh;

    // Use this for initialization
    void Start () {
        hControlScript = transform.GetComponentInChildren<HologramControlScript>();
        hRotatorScript = transform.GetComponentInChildren<HoloRotator>();

        // Other pickaxes keep the prefab's own placement and rotation speed.
        if (PickaxeController.activePickaxe == Pickaxe.Alien)
        {
            transform.position = new Vector3(0.786f, -1.223f, -1.687f);
            transform.eulerAngles = new Vector3(343f, 159f, 13.53f);

            hRotatorScript.speedY = 500.0f;
        }
        else if(PickaxeController.activePickaxe == Pickaxe.Torch)
        {
            transform.position = new Vector3(1.26f, -1.223f, -1.687f);
            transform.eulerAngles = new Vector3(344.7979f, 157.6927f, 18.24069f);

            hRotatorScript.speedY = 500.0f;

            if (ResourceManager.PickaxeInScene != null)
            {
                // Parenting to the Torch pickaxe makes the effect follow its spin.
                transform.parent = ResourceManager.PickaxeInScene.transform;
            }
            else
            {
                transform.parent = GameObject.Find("Pickaxe").transform;
            }

        }

        StartCoroutine(StartEffectExpand());
	}

    private IEnumerator StartEffectExpand()
    {
        audioSource.PlayOneShot(upgradeInitAudioEffect);
        audioSource.PlayOneShot(fadeOutAudioEffect);

        if (PickaxeController.activePickaxe == Pickaxe.Torch)
        {
            // Each loop adds deltaTime divided by its length and yields once a frame, so it lasts
            // about that many seconds; at 60 fps this 0.05 s grow takes three frames.
            for (float t = 0; t < 1; t += Time.deltaTime / 0.05f)
            {
                hControlScript.GatherScale = Mathf.Lerp(1.0f, 5.0f, t);
                yield return new WaitForEndOfFrame();
            }
        }

        yield return new WaitForSeconds(2.9f);

        for (float t = 0; t < 1; t += Time.deltaTime / 0.05f)
        {
            hControlScript.GatherScale = Mathf.Lerp(1.0f, 0.5f, t);
            yield return new WaitForEndOfFrame();
        }

        audioSource.PlayOneShot(upgradeWoosh);

        for (float t = 0; t < 1; t += Time.deltaTime / 0.2f)
        {
            hControlScript.GatherScale = Mathf.Lerp(0.5f, 6f, t);
            yield return new WaitForEndOfFrame();
        }

        // Slows the spin before the final two-second expansion.
        hRotatorScript.speedY = 25.0f;

        yield return new WaitForSeconds(2.0f);

        for (float t = 0; t < 1; t += Time.deltaTime / 2f)
        {
            hControlScript.GatherScale = Mathf.Lerp(6, 50f, t);
            yield return new WaitForEndOfFrame();
        }

        // The whole sequence runs about 8.7 s before removal, 0.05 s more for the Torch.
        Destroy(gameObject, 1.5f);
    }
}

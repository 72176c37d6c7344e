/*
 * Plays the effect for a runic pack purchase. It sets the particle burst size from the pack
 * bought, plays a falling sound at once, and starts the particles half a second later. Particle
 * collisions then queue a "runic added" sound through the shared audio manager, and isPlaying
 * limits this to at most one pending sound.
 */
using System.Collections;
using UnityEngine;

public class RunicPurchasedParticleSystem : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem runicParticleSystem;

    [SerializeField]
    private AudioSource audioSource;
    [SerializeField]
    private AudioClip runicFallAudio;

    /// <summary>
    /// True while a collision sound is queued. OnParticleCollision sets it and queueAudioEffect
    /// clears it after the sound plays.
    /// </summary>
    private bool isPlaying;

    public void StartRunicFlow(Struts.IAP RunicPackIAP)
    {
        switch (RunicPackIAP)
        {
            case Struts.IAP.RunicSmall:
                runicParticleSystem.emission.SetBursts(new[] { new ParticleSystem.Burst(0, (short)25) });
                break;

            case Struts.IAP.RunicMed:
                runicParticleSystem.emission.SetBursts(new[] { new ParticleSystem.Burst(0, (short)50) });
                break;

            case Struts.IAP.RunicLarge:
                runicParticleSystem.emission.SetBursts(new[] { new ParticleSystem.Burst(0, (short)100) });
                break;

            case Struts.IAP.RunicXLarge:
                runicParticleSystem.emission.SetBursts(new[] { new ParticleSystem.Burst(0, (short)500) });
                break;

            // Any other IAP value leaves whatever bursts the particle system already has.
            default:
                break;
        }
        audioSource.PlayOneShot(runicFallAudio);
        StartCoroutine(DelayStart());
    }

    private IEnumerator DelayStart()
    {
        // The sound starts right away, so the particles appear 0.5 s after it.
        yield return new WaitForSeconds(.5f);
        runicParticleSystem.Play();

    }

    /// <summary>
    /// Unity calls this for each collision, so a 500-particle burst can hit many times. The flag
    /// turns those hits into one sound per 0.1 s window.
    /// </summary>
    private void OnParticleCollision(GameObject obj)
    {
        if (isPlaying == false)
        {
            isPlaying = true;
            StartCoroutine(queueAudioEffect());
        }
    }

    private IEnumerator queueAudioEffect()
    {
        yield return new WaitForSeconds(.1f);
        ResourceManager.AudioManager.PlayRunicAdd();
        isPlaying = false;
    }
}

/*
 * Plays the transition into a new biome. After an optional delay, it tints and plays the attached
 * particle system with a biome sound; for Mesa, Ocean and Moon it spawns a prefab instead. It then
 * resets the block crack and makes the biome active in GameData.
 */
using System.Collections;
using UnityEngine;
public class psBiomeChange : MonoBehaviour {

	[SerializeField]
	private AudioSource audioSource;
	
	[SerializeField]
	private AudioClip plainBiomeAudioEffect;
	
	[SerializeField]
	private AudioClip desertBiomeAudioEffect;
	
	[SerializeField]
	private AudioClip snowBiomeAudioEffect;
	
	[SerializeField]
	private AudioClip caveBiomeAudioEffect;
	
	[SerializeField]
	private AudioClip netherBiomeAudioEffect;
	
	[SerializeField]
	private AudioClip mesaBiomeAudioEffect;
	
	[SerializeField]
	private AudioClip jungleBiomeAudioEffect;
	
	[SerializeField]
	private AudioClip moonBiomeAudioEffect;
	
	private ParticleSystem biomePS;
	
	public void changeBiome(Struts.Biomes rBiome, float delay = 0f) {
		base.StartCoroutine(this.psChangeBiome(rBiome, delay));
	}

	/// <summary>
	/// Runs as a coroutine so the waits do not block the frame. setActiveBiome runs only at the
	/// end, after the delay plus at least 0.5 seconds.
	/// </summary>
	private IEnumerator psChangeBiome(Struts.Biomes rBiome, float delay = 0f) {
		biomePS = gameObject.GetComponent<ParticleSystem>();
		
		yield return new WaitForSeconds(delay);

		// During the Winter event, snowfall stops when moving to any biome other than Snow.
		if (GameData.ACTIVE_SEASON == Struts.SpecialEvent.Winter && rBiome != Struts.Biomes.Snow) {
            ResourceManager.particleSnowFall.Stop();
        }
		
		// changes the particle system color based on the biome its going to
		switch (rBiome) {
		case Struts.Biomes.Desert:
			biomePS.startColor = new Color (0.87f, 0.87f, 0.4f);
			audioSource.PlayOneShot (desertBiomeAudioEffect);
			break;
			
		case Struts.Biomes.Snow:
			biomePS.startColor = new Color (1f, 1f, 1f);
			audioSource.PlayOneShot(snowBiomeAudioEffect);
			break;
			
		case Struts.Biomes.Cave:
			biomePS.startColor = new Color (0.5f, 0.5f, 0.5f, 1f);
			audioSource.PlayOneShot(caveBiomeAudioEffect);
			break;
			
		case Struts.Biomes.Plain:
			biomePS.startColor = new Color (0.08f, 0.5f, 0f);
			audioSource.PlayOneShot(plainBiomeAudioEffect);
			break;
			
		case Struts.Biomes.Nether:
			biomePS.startColor = new Color(0.32f, 0f, 0.32f);
			audioSource.PlayOneShot(netherBiomeAudioEffect);
			break;
		
		case Struts.Biomes.Mesa:
			// Prefab biomes clear biomePS, so the shared Play call below is skipped. Mesa and Moon
			// also wait 0.5 and 1.75 seconds for their effect before the final wait.
			biomePS = null;
			Instantiate(Resources.Load("Prefabs/Biomes/MesaBiomeEffect"));
			yield return new WaitForSeconds(0.5f);
			break;
		
		case Struts.Biomes.Jungle:
			biomePS.startColor = new Color32(125, 255, 0, 255);
			audioSource.PlayOneShot(jungleBiomeAudioEffect);
			break;
			
		case Struts.Biomes.Ocean:
			biomePS = null;
			// The new instance goes into ResourceManager.OceanBiomeEffect, which
			// ParticleSystemManager checks before creating its own.
			ResourceManager.OceanBiomeEffect = Instantiate(Resources.Load("Prefabs/Biomes/OceanBiomeEffect")) as GameObject;
			break;
		
		case Struts.Biomes.Moon:
			biomePS = null;
			Instantiate(Resources.Load("Prefabs/Biomes/MoonBiomeEffect"));
			yield return new WaitForSeconds(1.75f);
			break;
			
		// Biomes not listed get a green tint and the Plain sound.
		default:
			biomePS.startColor = new Color (0f, 0.5f, 0f);
			audioSource.PlayOneShot (plainBiomeAudioEffect);
			break;
		}
		
		if (biomePS != null) {
			biomePS.Play();
		}
		
		yield return new WaitForSeconds(0.5f);
		ResourceManager.BlockLevelManager.resetCrack();
		GameData.setActiveBiome(rBiome, false);
	}
}

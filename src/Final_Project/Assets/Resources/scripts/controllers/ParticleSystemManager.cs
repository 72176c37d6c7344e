/*
 * Reacts to GameData.BiomeChange by loading the ocean effect once and setting
 * GameData.CurrentGravity, and spawns creep particles when asked.
 */
using UnityEngine;

public class ParticleSystemManager : MonoBehaviour {
	[SerializeField]
	GameObject CreepParticleSystem;
	
	void Start() {
	    // Applies the current biome at once so gravity is set from the start; OnDestroy removes
	    // the handler again.
	    GameData.BiomeChange += OnBiomeChange;
	    OnBiomeChange();
	}
	
	void OnDestroy() {
	    GameData.BiomeChange -= OnBiomeChange;
	}
	
	void OnBiomeChange() {
	    Struts.Biomes biome = GameData.currentBiome.biomeLocation;
        switch(biome) {
          case Struts.Biomes.Ocean:
              // Created only when no instance is cached in ResourceManager.
              if (ResourceManager.OceanBiomeEffect == null) {
                  ResourceManager.OceanBiomeEffect = Instantiate(Resources.Load("Prefabs/Biomes/OceanBiomeEffect")) as GameObject;
              }
              break;
          default:
              break;
        }
	    
	    UpdateGravity();
	}
	
	void UpdateGravity() {
        // The Moon check comes first, so a Moon or Alien pickaxe gives zero gravity even in the
        // Ocean biome.
        if (GameData.currentBiome.biomeLocation == Struts.Biomes.Moon || 
                PickaxeController.activePickaxe == Pickaxe.Moon || PickaxeController.activePickaxe == Pickaxe.Alien) {
            GameData.CurrentGravity = 0.0f;
        } else if (GameData.currentBiome.biomeLocation == Struts.Biomes.Ocean ) {
            GameData.CurrentGravity = 2.45f;
        } else {
            GameData.CurrentGravity = GameData.GRAVITY_CONSTANT;
        }
	}
	
	public void OnCreepExplosion()
    {
        // No particles when gfxQualitySetting is 0 or below.
        if (GameData.gfxQualitySetting > 0) {
            Instantiate(CreepParticleSystem);
        }
    }
}

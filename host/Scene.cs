// The game scene: Unity's part of loading it (objects, components, inspector wiring).
using System;
using System.Reflection;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

namespace Host
{
	public static class Scene
	{
		public static void Build(bool debug, bool teaser = false)
		{
			// every object the scripts find by name exists (and is active) before any script touches ResourceManager,
			// whose static constructor finds them once; adding a script runs its Awake
			GameObject coreLogic = new GameObject("CoreLogic");
			GameObject gui = new GameObject("GUI");
			GameObject guiPopup = new GameObject("GUI_popup");
			GameObject guiAbility = new GameObject("GUI_ability");
			GameObject guiCreep = new GameObject("GUI_creep");
			GameObject levelManager = new GameObject("LevelManager");
			GameObject audio = new GameObject("Audio");
			GameObject mainCamera = new GameObject("MainCamera");
			GameObject mainLight = new GameObject("MainLight");
			GameObject quadListActive = new GameObject("QuadListActive");
			GameObject particleSystems = new GameObject("ParticleSystems");
			GameObject psChangeBiome = new GameObject("PS_ChangeBiome");
			GameObject particleSystemChest = new GameObject("ParticleSystemChest");
			GameObject particleStars = new GameObject("Particle_stars");
			GameObject psSnow = new GameObject("ps_Snow");
			new GameObject("FadeQuad");
			new GameObject("Quad_ScreenBlock");
			GameObject blockCrack = new GameObject("BlockCrack");
			GameObject runicSparkle = new GameObject("RunicSparkle");
			GameObject creepExplosion = new GameObject("CreepExplosion");
			creepExplosion.SetActive(false);

			// the block: layers of quads whose materials follow the current block
			string[] quadTags = { "TopLayer", "SecondFromTopLayer", "Untagged" };
			for (int i = 0; i < quadTags.Length; i++)
			{
				GameObject quad = new GameObject("Quad" + i);
				quad.tag = quadTags[i];
				quad.transform.parent = quadListActive.transform;
				quad.AddComponent<MeshRenderer>();
			}
			// one particle system per block that a chest throws out
			for (int i = 0; i < 5; i++)
			{
				GameObject blocks = new GameObject("ChestBlocks" + i);
				blocks.transform.parent = particleSystemChest.transform;
				blocks.AddComponent<ParticleSystem>();
				blocks.AddComponent<ParticleSystemRenderer>();
			}
			AbilityGUIButton[] abilityButtons = new AbilityGUIButton[4];
			GameObject[] abilityButtonObjects = new GameObject[4];
			for (int i = 0; i < abilityButtonObjects.Length; i++)
			{
				abilityButtonObjects[i] = new GameObject("AbilityButton" + i);
				abilityButtonObjects[i].transform.parent = guiAbility.transform;
			}

			// what the inspector wired on the prefabs the game instantiates
			GameObject enchant = (GameObject)Resources.Load("Prefabs/Abilities/EnchantSpell");
			enchant.GetComponent<EnchantSpellInit>().AudioSource = enchant.GetComponent<AudioSource>();
			GameObject runic = (GameObject)Resources.Load("Prefabs/RunicPurchased");
			Wire(runic.GetComponent<RunicPurchasedParticleSystem>(), "runicParticleSystem", runic.GetComponent<ParticleSystem>());
			Wire(runic.GetComponent<RunicPurchasedParticleSystem>(), "audioSource", runic.GetComponent<AudioSource>());
			GameObject upgrade = (GameObject)Resources.Load("Prefabs/PickaxeUpgradeEffect");
			Wire(upgrade.GetComponent<PickaxeUpgradeParticleEffect>(), "audioSource", upgrade.GetComponent<AudioSource>());
			// engine components
			audio.AddComponent<AudioSource>();
			AudioLowPassFilter lowPass = audio.AddComponent<AudioLowPassFilter>();
			lowPass.enabled = false;
			AudioDistortionFilter distortion = audio.AddComponent<AudioDistortionFilter>();
			distortion.enabled = false;
			mainLight.AddComponent<Light>();
			blockCrack.AddComponent<MeshRenderer>();
			psSnow.AddComponent<ParticleSystem>();
			particleStars.AddComponent<ParticleSystem>();
			psChangeBiome.AddComponent<ParticleSystem>();
			AudioSource biomeAudio = psChangeBiome.AddComponent<AudioSource>();
			creepExplosion.AddComponent<ParticleSystem>();
			runicSparkle.AddComponent<ParticleAnimator>();
			runicSparkle.AddComponent<ParticleEmitter>();
			runicSparkle.AddComponent<ParticleRenderer>();
			mainCamera.AddComponent<RainEffect>();
			mainCamera.AddComponent<RainEffect>();
			mainCamera.AddComponent<UnderwaterCameraEffect>().enabled = false;
			mainCamera.AddComponent<GrayScaleEffect>().enabled = false;

			// the game's controllers and data holders
			// their Starts ready the popup queue and the picks HUD before GameLogic's Start loads the save, which may use both
			gui.AddComponent<GUI_pointsHUD>();
			guiPopup.AddComponent<PopupViewController>();
			coreLogic.AddComponent<GameLogic>().PLAYFAB_TITLE_ID = "PickCrafter";
			coreLogic.AddComponent<TutorialController>();
			coreLogic.AddComponent<CloudSave>();
			AudioManager audioManager = audio.AddComponent<AudioManager>();
			Wire(audioManager, "PrimaryAudioLowPassFilter", lowPass);
			Wire(audioManager, "PrimaryAudioDistortFilter", distortion);
			levelManager.AddComponent<BlockLevelManager>();
			quadListActive.AddComponent<ActiveQuadManager>();
			mainCamera.AddComponent<cameraAnimation>();
			Wire(particleSystems.AddComponent<ParticleSystemManager>(), "CreepParticleSystem", creepExplosion);
			Wire(psChangeBiome.AddComponent<psBiomeChange>(), "audioSource", biomeAudio);
			particleSystemChest.AddComponent<psChest>();
			particleStars.AddComponent<psGeneric>();

			// GUI scripts; mainGUI last: its Awake is the first touch of ResourceManager
			gui.AddComponent<onFireIndicatorGUI>();
			gui.AddComponent<GUI_imagePulse>();
			gui.AddComponent<BreadcrumbGUI>();
			gui.AddComponent<InventoryPop>();
			gui.AddComponent<FadeGUI>();
			guiCreep.AddComponent<MobController>();
			AbilityGUIController abilityController = guiAbility.AddComponent<AbilityGUIController>();
			gui.AddComponent<mainGUI>();

			for (int i = 0; i < abilityButtons.Length; i++)
			{
				abilityButtons[i] = abilityButtonObjects[i].AddComponent<AbilityGUIButton>();
				Wire(abilityButtons[i], "AbilityIndex", i);
				Wire(abilityButtons[i], "Controller", abilityController);
			}
			abilityController.AbilityButtons = abilityButtons;
			// its serialised arrays come from the scene empty, not null, until its Start fills them
			abilityController.buttonMaskEnabled = new bool[0];
			abilityController.AniRingEnabled = new bool[0];
			abilityController.ButtonTextures = new Texture2D[0];
			Wire(runicSparkle.AddComponent<psSparkle>(), "ApplyToRunic", true);

			// the Herobrine teaser sits in the scene switched off (nothing in the game switches it on) unless the start asks for it;
			// the inspector gives it its fade speed and blank placeholder textures and sounds
			GameObject herobrine = new GameObject("HerobrineTeaser");
			herobrine.SetActive(teaser);
			HerobrineTeaser herobrineTeaser = herobrine.AddComponent<HerobrineTeaser>();
			Wire(herobrineTeaser, "fadeSpeed", 1f);
			foreach (string texture in new[] { "HerobrineBlackTexture", "HerobrineRegularTexture" }) Wire(herobrineTeaser, texture, new Texture2D(1, 1));
			foreach (string clip in new[] { "SFX_ParticleSystemEntrance", "SFX_HerobrineDramatic" }) Wire(herobrineTeaser, clip, new AudioClip());

			if (debug)
			{
				HUDFPS fps = gui.AddComponent<HUDFPS>();
				gui.AddComponent<GUITest>().fpsScript = fps;
			}
		}

		// what the inspector does for a [SerializeField] private field
		private static void Wire(object component, string field, object value)
		{
			component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(component, value);
		}
	}
}

/*
 * Gathers references to scene components and loads shared assets once, then exposes them as static
 * fields for the rest of the game. The assets are audio clips, gem meshes and materials, GUI pixel
 * textures and a pool of explosion objects. All of this happens in the static constructor, which
 * C# runs before the first access to any member, so the first touch of ResourceManager must come
 * after the named scene objects exist. Field initializers run before that constructor body, which
 * is why the dictionaries and the pool list are ready to be filled there. The remaining methods
 * hand out pooled explosion objects, lazily cache pickaxe and block inventory textures keyed by
 * enum, and play a random critical-hit sound.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityStandardAssets.ImageEffects;

public static class ResourceManager {

	#region++++++++++++++++++++	enums ++++++++++++++++++++
	/// <summary>
	/// Keys into audioClips. The constructor adds an entry for every member, so a lookup by label
	/// always finds a key, though the clip stored there is null if its asset failed to load. Values
	/// are implicit from GenericError = 0, so inserting a member shifts the number of every member
	/// after it.
	/// </summary>
	public enum AudioLabel{
		GenericError = 0,
		CheerfulPopup,
		FlyBy,
		DetailPopup,
		TabClick,
		TabSmallClick,
		GUISnap,
		InsufficientFunds,
		SwitchPick,
		PreUpgradePick,
		UpgradePick,
		ChestOpen,
		ChestClose,
		ChestItem,
		ChestItemSpecial,
		ChestItemPickaxe,
		ChestMenu,
		ChestBigEnter,
		OnFire,
		LevelUp,
		LevelUp2,
		LevelOut,
		LevelFail,
		BiomeUnlock,
		PPSGearBuy,
		IAPBuy,
		GlassPickaxeBreak,
		TorchFire,
		BoneSwitch,
		BoneAward,
		CritHit,
		Tutorial,
		EnchantBlockBreak,
		CheeseFinding,
		IdlePPSIconIntro,
		IdllPPSSpinUp,
		IdlePPSMerge,
		ItemToInventory,
		PrestigeRunicMax,
		RunicSFX,
		CritActivate,
		UpgradeAbility,
		WarningPopup,
		PopupClose,
		BuyClick
	}
	/// <summary>
	/// Keys for gemMeshes and gemMatierals, which do not share a key set. Only Diamond, Coal, Ruby,
	/// Emerald, Lapis, NetherQuartz, Prismarine, MoonRock, Coral, Pearl and AlienOozeDrop have
	/// both. Cube, Ingot, IngotSquare, Powder, Pellets and Petals have only a mesh, and the rest
	/// have only a material. Indexing either dictionary with an absent member throws
	/// KeyNotFoundException. Values count up from Cube = 0.
	/// </summary>
	public enum Gems{
		Cube = 0,
		Ingot,
		IngotSquare,
		Powder,		// powder
		
		Diamond,	// ingots
		Coal,
        Ruby,
		Emerald,
		Gold,
		Iron,
		Lapis,
		NetherQuartz,
		
		NetherBrick,// materials
		Redstone,
		GlowStone,
		Runic,
		Aluminum,
		Topaz,
		Jade,

        // Biome 1 - Water/Ocean
        Prismarine,
        MoonRock,
        Pellets,
        CoffeeBeans,
        Coral,
        Pearl,
        AlienOozeDrop,

		// Biome 2 - Forest
		Petals,
        Orchid,
        Dandelion
	}
	#endregion

	#region++++++++++++++++++++	 variables	 ++++++++++++++++++++
	#region++++++++++++++++++++	game logic 	++++++++++++++++++++
	/// <summary>
	/// These are filled once in the static constructor and never reassigned by this class, so they
	/// keep pointing at the components found on first use.
	/// </summary>
	public static GameLogic gameLogic;
	public static AudioManager AudioManager;
	public static BlockLevelManager BlockLevelManager;
	public static ActiveQuadManager ActiveQuadManager;
	public static mainGUI mainGUI;
	public static PopupViewController PopupViewController;
	public static MobController MobController;
	public static GUI_pointsHUD GUI_pointsHUD;
	public static onFireIndicatorGUI onFireGUIView;
	public static GUI_imagePulse imagePulse;
	public static BreadcrumbGUI breadcrumbGUI;

	// popup mostly hud panels
	public static AbilityGUIController AbilityGUIController;
	public static InventoryPop inventoryPop;

	public static FadeGUI FadeGUI;
	public static TutorialController TutorialController;
	#endregion

    //particle systems
	public static ParticleSystemManager ParticleSystemManager;
	public static psBiomeChange psBiomeChange;
	public static psChest psChest;
	public static psGeneric Particle_stars;
    public static ParticleSystem particleSnowFall;

	public static cameraAnimation camAnimation;
	public static cameraAnimation camAnimationOcean;
	public static Light MainLight;
	/// <summary>
	/// PickaxeScript, PickaxeInScene, camAnimationOcean and OceanBiomeEffect are not set anywhere
	/// in this class and stay null until other code assigns them.
	/// </summary>
	public static PickaxeScript PickaxeScript = null;
	public static GameObject PickaxeInScene = null;
	public static GameObject fadequadObjectRef;
	public static CloudSave cloudSave;
	public static GameObject OceanBiomeEffect;
	
	// underwater effects
	public static UnderwaterCameraEffect UWCameraeffect;
	/// <summary>
	/// Filled with GetComponents, so it holds every RainEffect on MainCamera and is an empty array
	/// rather than null when there are none.
	/// </summary>
	public static RainEffect[] rainEffects;

    // Bomb effect
    public static GameObject Quad_ScreenBlock;
	public static GameObject GemParticleSystem;
	public static GrayScaleEffect GrayScaleScript;

	// textures
	public static Texture2D black30Pixel;
	public static Texture2D black60Pixel;
	public static Texture2D black80Pixel;
    public static Texture2D black85Pixel;
	public static Texture2D black95Pixel;
    public static Texture2D white65Pixel;
    private static Dictionary<BlockIndex, Texture2D> InventoryBlockTextures = new Dictionary<BlockIndex, Texture2D>();
    /// <summary>
    /// PreCachePickaxeTextures swaps in a new dictionary here, discarding every earlier entry.
    /// </summary>
    private static Dictionary<Pickaxe, Texture2D> PickaxeTextures = new Dictionary<Pickaxe, Texture2D>();
	/// <summary>
	/// Its background is the whiteborder80 texture with a 1-pixel border; it is set up at the end
	/// of the static constructor.
	/// </summary>
	public static GUIStyle whiteBorder80;
    public static Color darkred = new Color(0.95f, 0, 0);

	// Audio
	public static Dictionary<AudioLabel,AudioClip> audioClips = new Dictionary<AudioLabel, AudioClip>();
    /// <summary>
    /// Three variants chosen at random by PlayCriticalHit, kept apart from the single CritHit clip
    /// in audioClips.
    /// </summary>
    private static AudioClip[] cirticalHits = new AudioClip[3];

	public static Dictionary<ResourceManager.Gems, Mesh> gemMeshes = new Dictionary<ResourceManager.Gems, Mesh>();
	public static Dictionary<ResourceManager.Gems, Material> gemMatierals = new Dictionary<ResourceManager.Gems, Material>();

    // random static class to compensate for unity random beign bad
    public static System.Random rand;

    /// <summary>
    /// Number of ExplodeCubes instances created up front; nothing in this class creates more later.
    /// </summary>
    private const int MAX_BLOCKEXPLOSION_POOL_SIZE = 28;
    /// <summary>
    /// Holds inactive ExplodeCubes instances. blockExplosionFromPool removes entries and nothing in
    /// this class puts them back, so callers that want reuse must add objects back themselves.
    /// </summary>
    public static List<GameObject> BlockExplosionPool = new List<GameObject>();

	#endregion
	#region++++++++++++++++++++	methods	++++++++++++++++++++
	/// <summary>
	/// Runs once, before the first use of any member. Each Find(...).GetComponent chain throws
	/// NullReferenceException if the named object is absent. An exception here surfaces as
	/// TypeInitializationException and makes every later access to ResourceManager fail, so the
	/// scene must contain every named object.
	/// </summary>
	static ResourceManager(){
		gameLogic = GameObject.Find("CoreLogic").GetComponent<GameLogic>();
		AudioManager = GameObject.Find("Audio").GetComponent<AudioManager>();
		BlockLevelManager = GameObject.Find("LevelManager").GetComponent<BlockLevelManager>();
		ActiveQuadManager = GameObject.Find("QuadListActive").GetComponent<ActiveQuadManager>();
		mainGUI = GameObject.Find("GUI").GetComponent<mainGUI>();

		GUI_pointsHUD = GameObject.Find("GUI").GetComponent<GUI_pointsHUD>();
		onFireGUIView = GameObject.Find("GUI").GetComponent<onFireIndicatorGUI>();
		imagePulse = GameObject.Find("GUI").GetComponent<GUI_imagePulse>();
		breadcrumbGUI = GameObject.Find("GUI").GetComponent<BreadcrumbGUI>();
		inventoryPop =GameObject.Find("GUI").GetComponent<InventoryPop>();
		FadeGUI = GameObject.Find("GUI").GetComponent<FadeGUI>();

		AbilityGUIController = GameObject.Find("GUI_ability").GetComponent<AbilityGUIController>();
		PopupViewController = GameObject.Find("GUI_popup").GetComponent<PopupViewController>();
		MobController = GameObject.Find("GUI_creep").GetComponent<MobController>();
		TutorialController = GameObject.Find("CoreLogic").GetComponent<TutorialController>();
		ParticleSystemManager = GameObject.Find("ParticleSystems").GetComponent<ParticleSystemManager>();
		psBiomeChange = GameObject.Find("PS_ChangeBiome").GetComponent<psBiomeChange>();
		psChest = GameObject.Find("ParticleSystemChest").GetComponent<psChest> ();
		Particle_stars = GameObject.Find ("Particle_stars").GetComponent<psGeneric> ();
		camAnimation = GameObject.Find("MainCamera").GetComponent<cameraAnimation>();
		UWCameraeffect = GameObject.Find("MainCamera").GetComponent<UnderwaterCameraEffect>();
		rainEffects = GameObject.Find("MainCamera").GetComponents<RainEffect>();
		GrayScaleScript = GameObject.Find("MainCamera").GetComponent<GrayScaleEffect>();
		fadequadObjectRef = GameObject.Find("FadeQuad");
		MainLight = GameObject.Find("MainLight").GetComponent<Light>();
		cloudSave = GameObject.Find("CoreLogic").GetComponent<CloudSave>();
		particleSnowFall = GameObject.Find ("ps_Snow").GetComponent<ParticleSystem>();
		Quad_ScreenBlock = GameObject.Find ("Quad_ScreenBlock");

		// Dictionary.Add throws on a duplicate key, so each AudioLabel may be added only once.
		// Resources.Load with the as cast stores null when the asset is missing or is not an
		// AudioClip, and nothing checks for that.
		audioClips.Add(AudioLabel.ChestOpen,Resources.Load("Audio/chest/chestopen")as AudioClip);
		audioClips.Add(AudioLabel.ChestClose,Resources.Load("Audio/chest/chestclosed")as AudioClip);
		audioClips.Add(AudioLabel.ChestBigEnter,Resources.Load("Audio/chest/chestbigenter")as AudioClip);
		audioClips.Add(AudioLabel.ChestItem,Resources.Load("Audio/chest/chestitem")as AudioClip);
		audioClips.Add(AudioLabel.ChestItemSpecial,Resources.Load("Audio/chest/chestitemspecial")as AudioClip);
		audioClips.Add(AudioLabel.ChestItemPickaxe,Resources.Load("Audio/chest/chestitempickaxe")as AudioClip);
		audioClips.Add(AudioLabel.ChestMenu,Resources.Load("Audio/gui/chestmenu")as AudioClip);
		
		audioClips.Add(AudioLabel.SwitchPick,Resources.Load("Audio/Pickaxe/switchpick")as AudioClip);
        // CritHit goes into the dictionary, while the three numbered variants fill cirticalHits
        // for PlayCriticalHit.
        audioClips.Add(AudioLabel.CritHit, Resources.Load("Audio/Blocks/CritHit") as AudioClip);
        cirticalHits[0] = Resources.Load("Audio/Blocks/CritHit1") as AudioClip;
        cirticalHits[1] = Resources.Load("Audio/Blocks/CritHit2") as AudioClip;
        cirticalHits[2] = Resources.Load("Audio/Blocks/CritHit3") as AudioClip;
		audioClips.Add(AudioLabel.TabClick,Resources.Load("Audio/gui/click")as AudioClip);
		audioClips.Add(AudioLabel.TabSmallClick,Resources.Load("Audio/gui/clicksmall")as AudioClip);
		audioClips.Add(AudioLabel.GUISnap,Resources.Load("Audio/gui/snap")as AudioClip);
		audioClips.Add(AudioLabel.InsufficientFunds,Resources.Load("Audio/gui/hurt")as AudioClip);

		audioClips.Add(AudioLabel.GenericError,Resources.Load("Audio/gui/genericerror")as AudioClip);
		audioClips.Add(AudioLabel.PPSGearBuy,Resources.Load("Audio/gui/ppsgear")as AudioClip);
		audioClips.Add(AudioLabel.IAPBuy,Resources.Load("Audio/gui/inapppurchase")as AudioClip);
		audioClips.Add(AudioLabel.CheerfulPopup,Resources.Load("Audio/gui/cheerfulpopup")as AudioClip);
		audioClips.Add(AudioLabel.FlyBy,Resources.Load("Audio/gui/flyby")as AudioClip);
		audioClips.Add(AudioLabel.DetailPopup,Resources.Load("Audio/gui/detailpopup")as AudioClip);
		audioClips.Add(AudioLabel.WarningPopup,Resources.Load("Audio/gui/warningpopup")as AudioClip);
		audioClips.Add(AudioLabel.PopupClose,Resources.Load("Audio/gui/popupclose")as AudioClip);
		audioClips.Add(AudioLabel.BuyClick,Resources.Load("Audio/gui/buyclick")as AudioClip);
		audioClips.Add(AudioLabel.Tutorial,Resources.Load("Audio/gui/TutorialNotification")as AudioClip);
		audioClips.Add(AudioLabel.IdlePPSIconIntro,Resources.Load("Audio/gui/OfflinePicksButtonFadeIn")as AudioClip);
		audioClips.Add(AudioLabel.IdllPPSSpinUp,Resources.Load("Audio/gui/OfflineSpinUp")as AudioClip);
		audioClips.Add(AudioLabel.IdlePPSMerge,Resources.Load("Audio/gui/OfflinePicksMergeEffect")as AudioClip);
		audioClips.Add(AudioLabel.ItemToInventory,Resources.Load("Audio/gui/InventoryStash")as AudioClip);

		audioClips.Add(AudioLabel.PrestigeRunicMax,Resources.Load("Audio/PrestigeAndRunic/RunicMaxAudioEffect")as AudioClip);
		audioClips.Add(AudioLabel.RunicSFX,Resources.Load("Audio/PrestigeAndRunic/RunicPrestigePopup")as AudioClip);
		audioClips.Add(AudioLabel.CritActivate,Resources.Load("Audio/Potion/PotionActiveEffect")as AudioClip);

		audioClips.Add(AudioLabel.UpgradeAbility, Resources.Load("Audio/gui/AbilityUpgrade") as AudioClip);

		audioClips.Add(AudioLabel.BiomeUnlock,Resources.Load("Audio/Biome/biomeunlock")as AudioClip);

		audioClips.Add(AudioLabel.OnFire,Resources.Load("Audio/Pickaxe/onFire")as AudioClip);
		audioClips.Add(AudioLabel.LevelUp,Resources.Load("Audio/Pickaxe/levelup")as AudioClip);
		audioClips.Add(AudioLabel.LevelUp2,Resources.Load("Audio/Pickaxe/levelup2")as AudioClip);
		audioClips.Add(AudioLabel.LevelOut,Resources.Load("Audio/Pickaxe/levelout")as AudioClip);
		audioClips.Add(AudioLabel.LevelFail,Resources.Load("Audio/Pickaxe/fail")as AudioClip);
		audioClips.Add(AudioLabel.TorchFire,Resources.Load("Audio/Pickaxe/torchfire")as AudioClip);
		audioClips.Add(AudioLabel.BoneSwitch,Resources.Load("Audio/Pickaxe/bark1")as AudioClip);
		audioClips.Add(AudioLabel.BoneAward,Resources.Load("Audio/Pickaxe/howl1_short")as AudioClip);

		audioClips.Add(AudioLabel.GlassPickaxeBreak,Resources.Load("Audio/Blocks/glassbreak3")as AudioClip);
		audioClips.Add(AudioLabel.UpgradePick,Resources.Load("Audio/Pickaxe/upgrade")as AudioClip);
		audioClips.Add(AudioLabel.PreUpgradePick,Resources.Load("Audio/Pickaxe/preupgrade")as AudioClip);

		audioClips.Add(AudioLabel.EnchantBlockBreak,Resources.Load("Audio/Spell/EnchantBlockBreakAudioEffect")as AudioClip);

		audioClips.Add(AudioLabel.CheeseFinding,Resources.Load("Audio/Blocks/find_cheese")as AudioClip);

        //Explosion cubes pool
        GameObject parentCubesObject = new GameObject("ExplodeCubes");
        UnityEngine.Object ExplodeCubesPrefab = Resources.Load("Prefabs/ExplodeCubes");
        for (int x=0; x < MAX_BLOCKEXPLOSION_POOL_SIZE; x++)
        {
            GameObject cubeOnject = GameObject.Instantiate(ExplodeCubesPrefab) as GameObject;
            cubeOnject.transform.parent = parentCubesObject.transform;
            cubeOnject.SetActive(false);
            BlockExplosionPool.Add(cubeOnject);
        }

		// The sparkle prefab is instantiated once into the scene and kept, not just loaded as an
		// asset.
		GemParticleSystem = GameObject.Instantiate(Resources.Load("ParticleSystems/Sparkle")) as GameObject;
		// A temporary primitive cube supplies Unity's built-in cube mesh. Its sharedMesh is kept
		// and the GameObject is destroyed at once, so no cube remains in the scene.
		GameObject cubeObject = GameObject.CreatePrimitive(PrimitiveType.Cube);
		gemMeshes.Add(Gems.Cube, cubeObject.GetComponent<MeshFilter>().sharedMesh);
		GameObject.DestroyImmediate(cubeObject);

		// Each mesh comes from the MeshFilter on a loaded model prefab. If a prefab is missing,
		// the as cast yields null and the GetComponent call throws inside the constructor.
		gemMeshes.Add(Gems.Ingot, (Resources.Load("Model/GemsIngots/ingot")as GameObject).GetComponent<MeshFilter>().sharedMesh);
		gemMeshes.Add(Gems.Powder, (Resources.Load("Model/GemsIngots/powder")as GameObject).GetComponent<MeshFilter>().sharedMesh);
		gemMeshes.Add(Gems.Diamond, (Resources.Load("Model/GemsIngots/diamond")as GameObject).GetComponent<MeshFilter>().sharedMesh);
		gemMeshes.Add(Gems.Coal, (Resources.Load("Model/GemsIngots/coal")as GameObject).GetComponent<MeshFilter>().sharedMesh);
		gemMeshes.Add(Gems.Ruby, (Resources.Load("Model/GemsIngots/ruby")as GameObject).GetComponent<MeshFilter>().sharedMesh);
		gemMeshes.Add(Gems.Emerald, (Resources.Load("Model/GemsIngots/emerald")as GameObject).GetComponent<MeshFilter>().sharedMesh);
		
		gemMeshes.Add(Gems.Lapis, (Resources.Load("Model/GemsIngots/lapis")as GameObject).GetComponent<MeshFilter>().sharedMesh);
		gemMeshes.Add(Gems.NetherQuartz, (Resources.Load("Model/GemsIngots/netherquartz")as GameObject).GetComponent<MeshFilter>().sharedMesh);
		gemMeshes.Add(Gems.IngotSquare, (Resources.Load("Model/GemsIngots/ingot_rectangle") as GameObject).GetComponent<MeshFilter>().sharedMesh);
        gemMeshes.Add(Gems.Prismarine, (Resources.Load("Model/GemsIngots/prismarine") as GameObject).GetComponent<MeshFilter>().sharedMesh);

        gemMeshes.Add(Gems.MoonRock, (Resources.Load("Model/GemsIngots/MoonRock") as GameObject).GetComponent<MeshFilter>().sharedMesh);
        gemMeshes.Add(Gems.Pellets, (Resources.Load("Model/GemsIngots/BeanSeed") as GameObject).GetComponent<MeshFilter>().sharedMesh);
        gemMeshes.Add(Gems.Coral, (Resources.Load("Model/GemsIngots/Coral") as GameObject).GetComponent<MeshFilter>().sharedMesh);
        gemMeshes.Add(Gems.Pearl, (Resources.Load("Model/GemsIngots/pearl_sphere") as GameObject).GetComponent<MeshFilter>().sharedMesh);
        gemMeshes.Add(Gems.AlienOozeDrop, (Resources.Load("Model/GemsIngots/alien_ooze") as GameObject).GetComponent<MeshFilter>().sharedMesh);

		gemMeshes.Add(Gems.Petals, (Resources.Load("Model/GemsIngots/Petal1_c_pink") as GameObject).GetComponent<MeshFilter>().sharedMesh);

		// Materials use a different key set from meshes; see the Gems enum for which members have
		// which.
		gemMatierals.Add(Gems.Diamond, Resources.Load("Model/GemsIngots/Materials/diamond")as Material);
		gemMatierals.Add(Gems.Coal, Resources.Load("Model/GemsIngots/Materials/coal")as Material);
		gemMatierals.Add(Gems.Ruby, Resources.Load("Model/GemsIngots/Materials/ruby")as Material);
		gemMatierals.Add(Gems.Emerald, Resources.Load("Model/GemsIngots/Materials/emerald")as Material);
		gemMatierals.Add(Gems.Gold, Resources.Load("Model/GemsIngots/Materials/gold")as Material);
		gemMatierals.Add(Gems.Iron, Resources.Load("Model/GemsIngots/Materials/iron")as Material);
  
		gemMatierals.Add(Gems.Lapis, Resources.Load("Model/GemsIngots/Materials/lapis")as Material);
		gemMatierals.Add(Gems.NetherQuartz, Resources.Load("Model/GemsIngots/Materials/netherquartz")as Material);
		gemMatierals.Add(Gems.NetherBrick, Resources.Load("Model/GemsIngots/Materials/netherbrick")as Material);
		gemMatierals.Add(Gems.Redstone, Resources.Load("Model/GemsIngots/Materials/redstone")as Material);
		gemMatierals.Add(Gems.GlowStone, Resources.Load("Model/GemsIngots/Materials/glowstone")as Material);
		gemMatierals.Add(Gems.Runic, Resources.Load("Model/GemsIngots/Materials/runic")as Material);
		gemMatierals.Add(Gems.Aluminum, Resources.Load("Model/GemsIngots/Materials/aluminum")as Material);
		gemMatierals.Add(Gems.Topaz, Resources.Load("Model/GemsIngots/Materials/topaz")as Material);
        gemMatierals.Add(Gems.Prismarine, Resources.Load("Model/GemsIngots/Materials/prismarine")as Material);
		gemMatierals.Add(Gems.Jade, Resources.Load("Model/GemsIngots/Materials/jade")as Material);

        gemMatierals.Add(Gems.MoonRock, Resources.Load("Model/GemsIngots/Materials/moonrock") as Material);
        gemMatierals.Add(Gems.CoffeeBeans, Resources.Load("Model/GemsIngots/Materials/coffeebean_single") as Material);
        gemMatierals.Add(Gems.Coral, Resources.Load("Model/GemsIngots/Materials/coral") as Material);
        gemMatierals.Add(Gems.Pearl, Resources.Load("Model/GemsIngots/Materials/pearl_sphere") as Material);
        gemMatierals.Add(Gems.AlienOozeDrop, Resources.Load("Model/GemsIngots/Materials/alien_ooze") as Material);
		
		gemMatierals.Add(Gems.Dandelion, Resources.Load("Materials/Biomes/MaterialDandelion") as Material);
		gemMatierals.Add(Gems.Orchid, Resources.Load("Materials/Biomes/MaterialOrchid") as Material);

        // Guid.NewGuid gives a fresh value on each start, so its hash works as a varying seed.
        rand = new System.Random(Guid.NewGuid().GetHashCode());


		// cache	textures
		black30Pixel= GUIUtil.colorPixel(new Color(0,0,0,0.3f));
		black60Pixel= GUIUtil.colorPixel(new Color(0,0,0,0.6f));
		black80Pixel= GUIUtil.colorPixel(new Color(0,0,0,0.8f));
        black85Pixel = GUIUtil.colorPixel(new Color(0, 0, 0, 0.85f));
		black95Pixel= GUIUtil.colorPixel(new Color(0,0,0,0.95f));
        white65Pixel = GUIUtil.colorPixel(new Color(1, 1, 1, 0.65f));
		
		whiteBorder80 = new GUIStyle();
		Texture2D whiteBorder80Texture = Resources.Load("Textures/GUI/whiteborder80")as Texture2D;
		whiteBorder80.normal.background = whiteBorder80Texture;
		// RectOffset(1,1,1,1) marks a 1-pixel edge on each side that GUI drawing keeps unstretched
		// while it scales the middle of the texture.
		whiteBorder80.border = new RectOffset(1,1,1,1);


	}

    /// <summary>
    /// Hands out the object at the front of the pool, still inactive and parented under
    /// ExplodeCubes, so the caller must activate it. Returns null when the pool is empty. For
    /// example, after 28 calls with nothing returned, the 29th call yields null, so callers must
    /// handle null.
    /// </summary>
    public static GameObject blockExplosionFromPool()
    {
        if (BlockExplosionPool.Count > 0)
        {
            // First plus Remove takes the front element out of the list, which shifts the
            // remaining items down.
            GameObject elementInPool = BlockExplosionPool.First();
            BlockExplosionPool.Remove(elementInPool);
            return elementInPool;
        }
        return null;
    }

    /// <summary>
    /// Rebuilds the pickaxe texture cache as a new dictionary, generating an image for each value
    /// of the Pickaxe enum. Anything cached earlier, including images regenerated with fresh, is
    /// dropped.
    /// </summary>
    public static void PreCachePickaxeTextures()
    {
        PickaxeTextures = new Dictionary<Pickaxe, Texture2D>();
        foreach (Pickaxe e in Enum.GetValues(typeof(Pickaxe)))
        {
            PickaxeTextures.Add(e, PickaxeController.GetImage(e, null, true));
        }
    }

    /// <summary>
    /// Returns the cached image for pick, creating it on first request. With fresh set, the indexer
    /// assignment regenerates the image and adds or overwrites the entry, so the ContainsKey check
    /// that follows succeeds and returns the new texture.
    /// </summary>
    public static Texture2D GetPickaxeInventoryTexture(Pickaxe pick, bool fresh = false)
    {
        if (fresh)
            PickaxeTextures[pick] = PickaxeController.GetImage(pick, null, true);

        if (PickaxeTextures.ContainsKey(pick))
            return PickaxeTextures[pick];

        // Reached only on a cache miss, so Add cannot hit a duplicate key.
        PickaxeTextures.Add(pick, PickaxeController.GetImage(pick, null, true));
        return PickaxeTextures[pick];
    }

    /// <summary>
    /// Maps the block to its inventory index, turns that into a resource path and loads the texture
    /// once. A failed load caches null, which is then returned on every later call without
    /// retrying.
    /// </summary>
    public static Texture2D GetBlockInventoryTexture(BlockIndex blockId)
    {
        if (InventoryBlockTextures.ContainsKey(blockId))
            return InventoryBlockTextures[blockId];

        InventoryBlockTextures.Add(blockId, Resources.Load(Inventory.getResPath(Inventory.GetInventoryIndexForBlock(blockId))) as Texture2D);
        return InventoryBlockTextures[blockId];
    }

    public static void PlayCriticalHit()
    {
        // Random.Range with integer arguments excludes the upper bound, so the index is 0, 1 or 2,
        // matching the three-element array. It uses Unity's random, not rand.
        AudioManager.audioPlay(cirticalHits[UnityEngine.Random.Range(0, 3)], 1);
    }

	#endregion

}

/*
 * Runs one clickable mob that flies across the screen. The constructor sets textures, sounds,
 * health, speed and animation style per FlybyType. On its first draw IntroAnimations places it off
 * one screen edge and tweens it to the opposite edge, while DrawView, called every GUI pass,
 * handles clicks, steps spin or sprite frames and draws the mob, its particles and its dropped
 * blocks. MobClick lowers health and plays hit effects; on the last hit it restarts the flight,
 * fades the mob and calls MobReward, which adds blocks to the inventory and animates them.
 * mobComplete is set when the flight tween ends or when a dropped block finishes moving.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/*
*	Class: Flyby Mob
*	    - Generic mob class for our Flyby Mobs. Much like creeping mob, can be clicked / hit and contains various animation features
*
*/
public class FlybyMob : MobGUI {

    //-------------------------------------------	
    //Attributes of Mob
    //-------------------------------------------
    private FlybyType MobType;
    private int health; // how many clicks before explosion
    /// <summary>
    /// Holds GUI.color while the hurt tint is applied, so DrawView can restore it at the end of the
    /// same pass.
    /// </summary>
    private Color tempColor;
    private Texture2D mobHurtImg;
    private Color hurtColor = Color.red; //so it can be changed if preferred
    /// <summary>
    /// hurtColorOn and hurtImgOn are switched on and off by HitAnimation; hurtImgOn only turns on
    /// when a hurt texture was loaded.
    /// </summary>
    private bool hurtColorOn;
    private bool hurtImgOn;
    /// <summary>
    /// Only Guardian sets hurtMoveUp; while tinted, its drawn rect is lifted by 6% of its height.
    /// </summary>
    private bool hurtMoveUp;
    /// <summary>
    /// Becomes true at the end of IntroAnimations and false on death, so clicks before the intro or
    /// after the final hit do nothing.
    /// </summary>
    private bool mobClickable;
    private Texture2D mobImg;
    private Texture2D mobParticleImg;
    private AudioClip introSFX;
    private AudioClip deathSFX;
    private AudioClip[] hitAudio;
    /// <summary>
    /// Delays the start of the flight tween, not the intro sound. Only Asteroid sets it, to 1.5 s;
    /// the other types leave it at 0.
    /// </summary>
    private float introSFXDelay;
    /// <summary>
    /// Passed to LeanTween.move as the flight duration in seconds, so a larger value is a slower
    /// crossing; Guardian at 16 to 20 s is the slowest.
    /// </summary>
    private float speed;

    private LTRect mobRect;
    /// <summary>
    /// Kept so the death tween in MobClick can head for the same point as the cancelled flight.
    /// </summary>
    private Vector2 mobDestination;
    /// <summary>
    /// MobClick cancels this tween by id; it is assigned in IntroAnimations before mobClickable
    /// becomes true.
    /// </summary>
    private LTDescr mobTween;
    private Vector2 mobPartcileSize;
    private Vector2 dropBlockSize;
    private List<LTRect> mobParticles;
    /// <summary>
    /// Each dropped-block rect is paired with its block type so DrawView can fetch the matching
    /// inventory texture.
    /// </summary>
    private List<KeyValuePair<BlockIndex, LTRect>> dropBlockList;

    private bool usingSpriteSheet;
    /// <summary>
    /// The frame counters advance one step per DrawView call, which is per GUI event and not per
    /// rendered frame. With spriteSpeed 120 the counter runs 120 down to -1 and then resets, so
    /// each sprite lasts 122 calls; spin frames follow the same rule with rotationSpeed.
    /// </summary>
    private int spriteSpeed;
    private int currentSpriteIndex;
    private int remainingSpriteFrames;
    private Texture2D[] SpriteImgs;

    private bool usingSpin;
    /// <summary>
    /// Only TumbleWeed sets this; IntroAnimations reverses its spin frames when it enters from the
    /// right.
    /// </summary>
    private bool spinTowardsDestination;
    private int rotationSpeed;
    private int currentRotFrame;
    private int remainingRotFrames;
    private Texture2D[] SpinImgs;

    public enum FlybyType {
        TumbleWeed,
        Starfish,
        Guardian,
        Asteroid
    };

    /// <summary>
    /// Each case loads its own assets and fills the fields its animation style needs: TumbleWeed,
    /// Starfish and Asteroid cycle spin frames, while Guardian draws a base image under a looping
    /// sprite sheet.
    /// </summary>
    public FlybyMob (FlybyType mobType) {
        MobType = mobType; //determines how clicks will be handled, used for referencing

        switch (MobType)
        {
            case FlybyType.TumbleWeed:
                //load textures
                mobParticleImg = Resources.Load ("Textures/Mobs/tumbleweed_particle") as Texture2D;
                introSFX = Resources.Load ("Audio/mobs/tumbleweed/tumbleweed_intro") as AudioClip;
                deathSFX = Resources.Load ("Audio/mobs/tumbleweed/tumbleweed_death") as AudioClip;
                hitAudio = new AudioClip[3];
                hitAudio [0] = Resources.Load ("Audio/mobs/tumbleweed/tumbleweed_hit_1") as AudioClip;
                hitAudio [1] = Resources.Load ("Audio/mobs/tumbleweed/tumbleweed_hit_2") as AudioClip;
                hitAudio [2] = Resources.Load ("Audio/mobs/tumbleweed/tumbleweed_hit_3") as AudioClip;

                //lets add some randomness
                health = 3;
                // Float Random.Range includes both ends, so the crossing takes 7 to 11 s.
                speed = Random.Range (7f, 11f);
                usingSpin = spinTowardsDestination = true;
                // Int Random.Range excludes the maximum, so 10 to 17 calls per spin frame before
                // the reset overhead.
                rotationSpeed = Random.Range (10, 18);
                currentRotFrame = 0;
                remainingRotFrames = rotationSpeed;

                //load spin images
                SpinImgs = new Texture2D[12]; //includes two white frames so it fades nicely
                for (int i = 0; i < SpinImgs.Length; i++) {
                    SpinImgs [i] = Resources.Load ("Textures/Mobs/tumbleweed_ani" + i) as Texture2D;
                }

                //set intitial image
                mobImg = SpinImgs[0];
                 
                //set LTRect
                mobRect = new LTRect (0, 0, Screen.width * 0.3f, Screen.width * 0.3f);

                //particle size based on mob rect
                mobPartcileSize = new Vector2 (mobRect.width * 0.3f, mobRect.width * 0.3f);
                mobParticles = new List<LTRect> (); //to hold our particles

                dropBlockSize = new Vector2 (Screen.width * 0.1f, Screen.width * 0.1f);
                dropBlockList = new List<KeyValuePair<BlockIndex, LTRect>> ();
                break;

            case FlybyType.Starfish:
                //load textures
                mobParticleImg = Resources.Load ("Textures/Mobs/starfish_particle") as Texture2D;
                introSFX = Resources.Load ("Audio/mobs/starfish/starfish_intro") as AudioClip;
                deathSFX = Resources.Load ("Audio/mobs/starfish/starfish_death") as AudioClip;
                hitAudio = new AudioClip[4];
                hitAudio [0] = Resources.Load ("Audio/Blocks/stone1") as AudioClip;
                hitAudio [1] = Resources.Load ("Audio/Blocks/stone2") as AudioClip;
                hitAudio [2] = Resources.Load ("Audio/Blocks/stone3") as AudioClip;
                hitAudio [3] = Resources.Load ("Audio/Blocks/stone4") as AudioClip;

                //lets add some randomness
                health = 1;
                speed = Random.Range (4f, 6f);
                usingSpin = true;
                rotationSpeed = Random.Range (5, 9);
                currentRotFrame = 0;
                remainingRotFrames = rotationSpeed;

                //load spin images
                SpinImgs = new Texture2D[4];
                for (int i = 0; i < SpinImgs.Length; i++) {
                    SpinImgs [i] = Resources.Load ("Textures/Mobs/starfish_ani" + i) as Texture2D;
                }
                // A coin flip reverses the frame order, so about half of starfish spin the other
                // way.
                if (Random.Range (0, 2) == 0)
                    System.Array.Reverse (SpinImgs);

                //set intitial image
                mobImg = SpinImgs[0];

                //set LTRect
                mobRect = new LTRect (0, 0, Screen.width * 0.15f, Screen.width * 0.15f);

                //particle size based on mob rect
                mobPartcileSize = new Vector2 (mobRect.width * 0.3f, mobRect.width * 0.3f);
                mobParticles = new List<LTRect> (); //to hold our particles

                dropBlockSize = new Vector2 (Screen.width * 0.1f, Screen.width * 0.1f);
                dropBlockList = new List<KeyValuePair<BlockIndex, LTRect>> ();
                break;
            
            case FlybyType.Guardian:
                //load textures
                mobImg = Resources.Load ("Textures/Mobs/guardian_base") as Texture2D;
                mobParticleImg = Resources.Load ("Textures/Mobs/guardian_particle") as Texture2D;
                mobHurtImg = Resources.Load ("Textures/Mobs/guardian_hurt") as Texture2D;
                introSFX = Resources.Load ("Audio/mobs/guardian/guardian_intro") as AudioClip;
                deathSFX = Resources.Load ("Audio/mobs/guardian/guardian_death") as AudioClip;
                hitAudio = new AudioClip[3];
                hitAudio [0] = Resources.Load ("Audio/mobs/guardian/guardian_hit1") as AudioClip;
                hitAudio [1] = Resources.Load ("Audio/mobs/guardian/guardian_hit2") as AudioClip;
                hitAudio [2] = Resources.Load ("Audio/mobs/guardian/guardian_hit3") as AudioClip;

                //lets add some randomness
                health = 12;
                hurtMoveUp = true;
                speed = Random.Range (16f, 20f);
                usingSpriteSheet = true;
                // 120 to 199 calls per sprite frame, so the guardian's sprite animation changes
                // far more slowly than the spin of the other types.
                spriteSpeed = Random.Range (120, 200);
                currentSpriteIndex = 0;
                remainingSpriteFrames = spriteSpeed;

                //first layer
                SpriteImgs = new Texture2D[7];
                for (int i = 0; i < SpriteImgs.Length; i++) {
                    SpriteImgs [i] = Resources.Load ("Textures/Mobs/guardian_ani" + i) as Texture2D;
                }


                //set LTRect
                mobRect = new LTRect (0, 0, Screen.width * 0.35f, Screen.width * 0.35f);

                //particle size based on mob rect
                mobPartcileSize = new Vector2 (mobRect.width * 0.15f, mobRect.width * 0.15f);
                mobParticles = new List<LTRect> (); //to hold our particles

                dropBlockSize = new Vector2 (Screen.width * 0.1f, Screen.width * 0.1f);
                dropBlockList = new List<KeyValuePair<BlockIndex, LTRect>> ();
                break;

            case FlybyType.Asteroid:
                //load textures
                mobParticleImg = Resources.Load ("Textures/Mobs/asteroid_particle") as Texture2D;
                introSFX = Resources.Load ("Audio/mobs/asteroid/asteroid_intro") as AudioClip;
                introSFXDelay = 1.5f;
                // Asteroid reuses the creeper explosion clip as its death sound.
                deathSFX = Resources.Load ("Audio/mobs/creeper/explode") as AudioClip;
                hitAudio = new AudioClip[4];
                hitAudio [0] = Resources.Load ("Audio/Blocks/stone1") as AudioClip;
                hitAudio [1] = Resources.Load ("Audio/Blocks/stone2") as AudioClip;
                hitAudio [2] = Resources.Load ("Audio/Blocks/stone3") as AudioClip;
                hitAudio [3] = Resources.Load ("Audio/Blocks/stone4") as AudioClip;

                //lets add some randomness
                health = 2;
                speed = Random.Range (3f, 5f);
                usingSpin = true;
                rotationSpeed = Random.Range (8, 14);
                currentRotFrame = 0;
                remainingRotFrames = rotationSpeed;

                //load spin images
                SpinImgs = new Texture2D[12]; //includes two white frames so it fades nicely
                for (int i = 0; i < SpinImgs.Length; i++) {
                    SpinImgs [i] = Resources.Load ("Textures/Mobs/asteroid_ani" + i) as Texture2D;
                }

                //version of animation in other direction
                if (Random.Range (0, 2) == 0)
                    System.Array.Reverse (SpinImgs);

                //set intitial image
                mobImg = SpinImgs [0];

                //set LTRect
                mobRect = new LTRect (0, 0, Screen.width * 0.15f, Screen.width * 0.15f);

                //particle size based on mob rect
                mobPartcileSize = new Vector2 (mobRect.width * 0.6f, mobRect.width * 0.6f);
                mobParticles = new List<LTRect> (); //to hold our particles

                dropBlockSize = new Vector2 (Screen.width * 0.1f, Screen.width * 0.1f);
                dropBlockList = new List<KeyValuePair<BlockIndex, LTRect>> ();
                break;

            default:
                break;
        }
    }

	public override void DrawView()
	{	

		// GUI.Button with an empty style gives an invisible hit area over mobRect; a press only
		// counts when mobClickable is set and the default GUI is showing.
		if(GUI.Button(mobRect.rect, GUIContent.none, GUIStyle.none))
		{	
			if(mobClickable && ResourceManager.mainGUI.isDefaultGUI())
			{
				MobClick();
			}
		}			
		//spin more
		if (usingSpin)
        {
			// The frame index wraps to 0 past the last image, so the spin loops for the whole
			// flight.
			if (remainingRotFrames < 0)
            {
				currentRotFrame++;
				if(currentRotFrame >= SpinImgs.Length)
                {    
					currentRotFrame = 0;
				}

				mobImg = SpinImgs[currentRotFrame];
				remainingRotFrames = rotationSpeed;
			}
            else
            {
				remainingRotFrames--;
			}
		}
		//start drawing on screen
		if(mobRect.alpha > 0.0f)
		{	
			// A copy is drawn so the hurt lift can shift the image without moving mobRect or the
			// tween that drives it.
			Rect usingRect = mobRect.rect;
            if (hurtColorOn)
            {
                tempColor = GUI.color;
                GUI.color = hurtColor;
            }

            if (hurtColorOn && hurtMoveUp)
            {
                // GUI y grows downward, so subtracting lifts the image: a 300 px tall mob is drawn
                // 18 px higher.
                usingRect = new Rect(mobRect.rect.x, mobRect.rect.y - (mobRect.height * 0.06f), mobRect.width, mobRect.height);
            }

            if (hurtImgOn)
                GUI.DrawTexture(usingRect, mobHurtImg);
			else
				GUI.DrawTexture(usingRect, mobImg);

			// The sprite frame is drawn over the base image in the same rect, so both layers share
			// the tint and the hurt lift.
			if (usingSpriteSheet)
            {
				if (remainingSpriteFrames < 0)
                {
					currentSpriteIndex++;
					if(currentSpriteIndex >= SpriteImgs.Length)
					{
						currentSpriteIndex = 0;
					}
					remainingSpriteFrames = spriteSpeed;
				}
                else
                {
					remainingSpriteFrames--;
				}

				// While the hurt image is showing, the sprite layer is skipped so the hurt texture
				// drawn above stays visible.
				if(!hurtImgOn)
					GUI.DrawTexture(usingRect, SpriteImgs[currentSpriteIndex]);
			}
            else if (hurtImgOn)
            {
				GUI.DrawTexture(usingRect, mobHurtImg);
			}

            // Restoring here keeps the red tint off the particles and the drops drawn below.
            if (hurtColorOn)
                GUI.color = tempColor;
		}

		//draw particles
		if(mobParticles.Count > 0)
		{
			// Faded particles stay in the list, and the alpha check skips drawing them.
			for(int i = 0; i < mobParticles.Count; i++)
			{
				if(mobParticles[i].alpha > 0.0f)
					GUI.DrawTexture(mobParticles[i].rect, mobParticleImg);
			}
		}

		//draw droppingBlocks
		if(dropBlockList.Count > 0)
		{	
			for(int i = 0; i < dropBlockList.Count; i++)	
			{	
				// The key picks the inventory texture and the value gives the animated position
				// and alpha.
				if(dropBlockList[i].Value.alpha > 0.0f)
					GUI.DrawTexture (dropBlockList[i].Value.rect, ResourceManager.GetBlockInventoryTexture(dropBlockList[i].Key));
			}
		}
	}


	//---------------------------
	//mob animation stuff
	//---------------------------
	private void MobClick()
	{	
		//lose a life
		health--;
		// Health is decremented before the test, so Starfish (1) dies on the first click, and
		// Guardian (12) takes 11 hit clicks before the 12th kills it.
		if(health > 0)
        { //just a click
			// The int range excludes the maximum, so any index from 0 to Length-1 can be picked.
			ResourceManager.AudioManager.audioPlay(hitAudio[Random.Range(0, hitAudio.Length)]);

			//play hit mob hit animation 
			ResourceManager.gameLogic.StartCoroutineProxy(HitAnimation());

			//play a mini explosion
			ResourceManager.gameLogic.StartCoroutineProxy(NewParticleAnimation());
		}
        else
        {
			//mob died
			mobClickable = false;
		
			//cancel initial movement
			LeanTween.cancel(mobRect, mobTween.id);
			// The mob keeps drifting from its current position to the same destination, now over
			// twice the base time, while it fades.
			LeanTween.move(mobRect, mobDestination, speed * 2).setEase(LeanTweenType.easeOutQuad);

            if(deathSFX != null)
			    ResourceManager.AudioManager.audioPlay(deathSFX);

			//boom		
			ResourceManager.gameLogic.StartCoroutineProxy(NewParticleAnimation(true));
			// The fade starts 0.05 s after the burst begins and takes 0.6 s, so the burst
			// particles appear before the mob vanishes.
			LeanTween.alpha(mobRect, 0.0f, 0.6f).setDelay(0.05f);

			//reward
			MobReward();
		}

	}

	/// <summary>
	/// Each type raises its kill counter, adds a random 3 to 6 blocks to the inventory at once and
	/// spawns the same number of drop animations. Every case spawns at least three drops, so a
	/// killed mob always reaches mobComplete through RewardBlockDrops.
	/// </summary>
	private void MobReward()
	{
		switch(MobType)
		{
			case FlybyType.TumbleWeed:
				GameData.tumbleweedKilled++;
                int tumbleweedReward = Random.Range(3, 7);
				GameData.activeBlockInventory[(int)BlockIndex.TumbleWeed] += tumbleweedReward;
                RewardBlockDrops(BlockIndex.TumbleWeed, tumbleweedReward);
				break;

			case FlybyType.Starfish:
				GameData.starfishKilled++;
                int starfishReward = Random.Range(3, 7);
                GameData.activeBlockInventory[(int)BlockIndex.StarfishShard] += starfishReward;
                RewardBlockDrops(BlockIndex.StarfishShard, starfishReward);
				break;
            
            case FlybyType.Guardian:
                GameData.guardianKilled++;
                // NextDouble returns a value in [0, 1), so about one guardian kill in five also
                // gives 1 or 2 Pearls, on top of the Prismarine that every kill gives.
                double rand = ResourceManager.rand.NextDouble();
                if (rand <= 0.20)
                {
                    int prismarineReward = Random.Range(1, 3);
                    GameData.activeBlockInventory[(int)BlockIndex.Pearl] += prismarineReward;
                    RewardBlockDrops(BlockIndex.Pearl, prismarineReward);
                }

                int rewardCount = Random.Range(3, 7);
                GameData.activeBlockInventory[(int)BlockIndex.Prismarine] += rewardCount;
                RewardBlockDrops(BlockIndex.Prismarine, rewardCount);
                break;

            case FlybyType.Asteroid:
                GameData.asteroidKilled++;
                int asteroidReward = Random.Range(3, 7);
                GameData.activeBlockInventory[(int)BlockIndex.AsteroidShard] += asteroidReward;
                RewardBlockDrops(BlockIndex.AsteroidShard, asteroidReward);
                break;

            default:
				break;
		}

        // The kill is logged after the switch, whatever the mob type.
        AppEventsLogger.LogMobKill(GameData.currentBiome.biomeLocation, MobType.ToString());
	}

	public override void IntroAnimations ()
	{
		if(GameData.vibrateCreepEnabled)
			Handheld.Vibrate();

        //random y location on screen
        float randY = Random.Range(0, Screen.height * 0.8f);

		//random entrance from off screen
        float randIntroX = Random.Range(0, 2) == 0 ? (-mobRect.width * 2) : (Screen.width + (mobRect.width * 2));

		//get smooth, straight out destination
        float randDestY = Random.Range(Screen.height * 0.2f, Screen.height * 0.7f);
		// A positive start x means the mob entered from the right, so it exits on the left, and
		// the reverse.
		float randDestX = randIntroX > 0.0f ? (-mobRect.width * 2) : (Screen.width + (mobRect.width * 2));

		//apply to mob rect attributes
		mobRect.x = randIntroX;
		mobRect.y = randY;

		mobDestination = new Vector2 (randDestX, randDestY);

        //move mob
        mobTween = LeanTween.move(mobRect, mobDestination, speed).setEase(LeanTweenType.easeOutQuad).setDelay(introSFXDelay).setOnComplete(() => { mobComplete = true; });

        //reverse spin animation if needed
        if(spinTowardsDestination && usingSpin && randIntroX > 0.0f && SpinImgs != null)
        {
                 System.Array.Reverse(SpinImgs);
        }
		// Clicks are enabled as soon as the tween is queued, so an Asteroid can be clicked during
		// its 1.5 s delay while it is still off screen.
		mobClickable = true;

        if (introSFX != null)
            ResourceManager.AudioManager.audioPlay(introSFX);
    }

	//-------------------------------------------	
	//Particle and hit animations
	//-------------------------------------------
	private IEnumerator HitAnimation()
	{	
		// The red tint lasts 0.05 s and the hurt image 0.15 s in all; rapid clicks start
		// overlapping coroutines that switch the same flags.
		hurtColorOn = true;
		if(mobHurtImg != null)
        {
			hurtImgOn = true;
		}

		yield return new WaitForSeconds(0.05f);
		hurtColorOn = false;

            yield return new WaitForSeconds(0.1f);
		    hurtImgOn = false;
	}

	private IEnumerator NewParticleAnimation(bool extra = false)
	{	
		// Int range, so 3 to 7 particles; the death burst multiplies by 1.6 and truncates, turning
		// 3 into 4 and 7 into 11.
		int particleQuantity = Random.Range (3, 8);

		if(extra == true)
			particleQuantity = (int)(particleQuantity * 1.6f);

		for(int i = 0; i < particleQuantity; i++)
		{	
			// Particles start at the mob's top-left corner with alpha 0, so they are invisible
			// until the fade-in tween starts.
			LTRect newParticle = new LTRect (mobRect.x, mobRect.y, mobPartcileSize.x, mobPartcileSize.y, 0.0f);
			float randXBuffer = UnityEngine.Random.Range(0.6f, 1.9f);
            float randYBuffer = UnityEngine.Random.Range(0.6f, 1.9f);
            // Each particle goes 0.6 to 1.9 mob widths in a random direction on each axis; the y
            // offset also uses the width, which matches the height for these square rects.
            float randXOffset = Random.Range(0, 2) == 0 ? (-mobRect.width * randXBuffer) : mobRect.width * randXBuffer;
			float randYOffset = Random.Range(0, 2) == 0 ? (-mobRect.width * randYBuffer) : mobRect.width * randYBuffer;
			Vector2 destination = new Vector2 (newParticle.x + randXOffset, newParticle.y + randYOffset);

			//tween particle
			float tweenGrow = 0.7f;

			// The particle fades to 0.7 over 0.25 s, fades out from 0.3 s to 0.5 s, and is gone
			// before its 0.7 s move ends.
			LeanTween.move(newParticle, destination, tweenGrow).setEase(LeanTweenType.easeOutCirc);
			LeanTween.alpha(newParticle, 0.7f, 0.25f);

            LeanTween.alpha(newParticle, 0.0f, 0.2f).setDelay(0.3f);

			//add it to the list
			mobParticles.Add(newParticle);

			//wait a second 
            yield return new WaitForSeconds(0.05f);
		}
	}

	/// <summary>
	/// Every drop starts at the mob's corner, fades in over 0.4 s and moves 0.4 to 1.1 mob widths
	/// in a random direction over 0.8 s. At the end it passes its icon and final rect to
	/// inventoryPop and hides itself.
	/// </summary>
	private void RewardBlockDrops(BlockIndex block, int quantity)
	{
		for(int i = 0; i < quantity; i++)
		{	
			LTRect newParticle = new LTRect (mobRect.x, mobRect.y, dropBlockSize.x, dropBlockSize.y, 0.0f);
			float randXBuffer = UnityEngine.Random.Range(0.4f, 1.1f);
			float randYBuffer = UnityEngine.Random.Range(0.4f, 1.1f);
			float randXOffset = Random.Range(0, 2) == 0 ? (-mobRect.width * randXBuffer) : mobRect.width * randXBuffer;
			float randYOffset = Random.Range(0, 2) == 0 ? (-mobRect.width * randYBuffer) : mobRect.width * randYBuffer;
			Vector2 destination = new Vector2 (newParticle.x + randXOffset, newParticle.y + randYOffset);

			//tween particle
			LeanTween.alpha(newParticle, 1.0f, 0.4f);
			LeanTween.move(newParticle, destination, 0.8f).setEase(LeanTweenType.easeOutCubic).setOnComplete(() => 
			{
				ResourceManager.inventoryPop.TweenIntoPop(ResourceManager.GetBlockInventoryTexture(block), new Rect(destination.x, destination.y, newParticle.width, newParticle.height), 1.2f);
				newParticle.alpha = 0.0f;
				// The first drop to finish sets mobComplete, and MobController then cleans up the
				// mob on its next GUI pass and stops calling DrawView.
				mobComplete = true;
			});

			//add it to the list
			dropBlockList.Add(new KeyValuePair<BlockIndex, LTRect>(block, newParticle));
		}
	}

	/// <summary>
	/// Nothing to release here; MobController calls this through baseCleanup when the mob is
	/// replaced, cleared or complete.
	/// </summary>
	public override void Cleanup ()
	{
	}
}

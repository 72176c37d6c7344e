/*
 * Runs a creeper encounter drawn with immediate-mode GUI. The constructor picks a biome-dependent
 * number of creeps (cLevels) and explosion hits (cWalls), loads sounds and textures, and builds
 * one Creep per level that slides in from a random screen side. DrawView runs each frame: it
 * handles a tap on the creep at activeLevel, starts that creep's entrance once, and draws it. A
 * timer coroutine pulls a surviving creep back out. LeanTween calls finishCreep when an exit
 * finishes, and finishCreep advances to the next creep, sets mobComplete on an escape, or on the
 * last kill runs the explosion and rewards.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class CreepMob : MobGUI {

	/// <summary>
	/// Per-creep state. location is the tweened LTRect, and start keeps the off-screen spawn point
	/// so a retreat can return there.
	/// </summary>
	private class Creep{
		public int level;
		public LTRect location;
		public Vector2 start;
		public Vector2 destination;
		public float showTime;
		public Texture2D creepTexture;
		public Texture2D creepDmgTexture;
		
		public bool clickable;
		public bool animatedIn;
		public bool animatingOut;

        public bool hurt;

        /// <summary>
        /// Three taps kill a creep, unless the Creep pickaxe sets health to zero on the first tap.
        /// </summary>
        public int health = 3;

		public Creep(int lev, LTRect loc, Vector2 dest, Texture2D texture, Texture2D dmgTexture = null){
			level = lev;
			location = loc;
			start = new Vector2(loc.rect.x, loc.rect.y);
			destination = dest;
			creepTexture = texture;
            creepDmgTexture = dmgTexture;
			
            // Each level stays visible for less time. Level 0 gets 3s, level 1 gets 3 - 0.125*1.5
            // = 2.8125s, and level 4 gets 2.25s. All are tripled for a player's first creeper.
            showTime = 3 - ((float)level/8)*1.5f;
		}
	}

    /// <summary>
    /// cLevels is how many creeps appear in sequence, and cWalls is how many blockLevelHit calls
    /// the explosion makes.
    /// </summary>
    int cLevels;
    int cWalls;

	/// <summary>
	/// Index into creepArray. Only this creep takes taps and runs its entrance.
	/// </summary>
	int activeLevel;
	Creep[] creepArray;

    bool firstCreep;
    LTRect instructionsTextRect;
    GUIStyle instructionsTextStyle;

    Vector2 dropBlockSize;
    List<KeyValuePair<BlockIndex, LTRect>> dropBlockList;

	Texture2D creepImgLeft;
	Texture2D creepImgRight;
    Texture2D creepImgDmgLeft;
    Texture2D creepImgDmgRight;

	AudioClip fuse_long;
	AudioClip swoosh;
	AudioClip death;
	AudioClip explosion;
	AudioClip[] hitaudio;
	AudioClip[] fuse_short;
	
	public CreepMob () {
		// Suffix added to resource paths. Winter sets it before the switch, so the shared sounds
		// load with it, and Jungle or Moon overwrite it later for the textures.
		string season = "";

        if (GameData.ACTIVE_SEASON == Struts.SpecialEvent.Winter)
        {
            season = "_xmas";
        }

		// One default short fuse. Jungle and Moon replace this array with their own clip sets.
		fuse_short = new AudioClip[1];   
		
		fuse_long = Resources.Load("Audio/mobs/creeper/fuse" + season) as AudioClip;
		fuse_short[0] = Resources.Load("Audio/mobs/creeper/fuse_short" + season) as AudioClip;
		death = Resources.Load("Audio/mobs/creeper/death" + season) as AudioClip;
		explosion = Resources.Load("Audio/mobs/creeper/explode" + season) as AudioClip;
		swoosh = Resources.Load("Audio/mobs/creeper/swoosh") as AudioClip;
		
		hitaudio = new AudioClip[4];
		hitaudio[0] = Resources.Load("Audio/mobs/creeper/say1") as AudioClip;
		hitaudio[1] = Resources.Load("Audio/mobs/creeper/say2") as AudioClip;
		hitaudio[2] = Resources.Load("Audio/mobs/creeper/say3") as AudioClip;
		hitaudio[3] = Resources.Load("Audio/mobs/creeper/say4") as AudioClip;
		
		// Jungle is the only case that loads damage textures. Every other biome leaves them null,
		// so drawCreep falls back to a red tint.
		switch(GameData.currentBiome.biomeLocation){
		case Struts.Biomes.Plain:
			cLevels = 2;
			cWalls = 5;
			break;
		case Struts.Biomes.Desert:
			cLevels = 3;
			cWalls = 7;
			break;
		case Struts.Biomes.Snow:
			cLevels = 4;
			cWalls = 9;
			break;
		case Struts.Biomes.Cave:
			cLevels = 5;
			cWalls = 11;
			break;
		case Struts.Biomes.Nether:
			cLevels = 5;
			cWalls = 13;
			break;
		case Struts.Biomes.Mesa:
			cLevels = 5;
			cWalls = 15;
			break;
		case Struts.Biomes.Jungle:
			cLevels = 5;
			cWalls = 15;
			season = "_ocelot";

			fuse_short = new AudioClip[2];
			fuse_short[0] = Resources.Load("Audio/mobs/ocelot/ocelot_fuse_short1") as AudioClip;
			fuse_short[1] = Resources.Load("Audio/mobs/ocelot/ocelot_fuse_short2") as AudioClip;

			hitaudio = new AudioClip[2];
			hitaudio[0] = Resources.Load("Audio/mobs/ocelot/ocelot_say1") as AudioClip;
			hitaudio[1] = Resources.Load("Audio/mobs/ocelot/ocelot_say2") as AudioClip;

			creepImgDmgLeft = (Texture2D)Resources.Load("Textures/Mobs/creep_angle_left_ocelot_hearts");
			creepImgDmgRight = (Texture2D)Resources.Load("Textures/Mobs/creep_angle_right_ocelot_hearts");

			death = Resources.Load("Audio/mobs/ocelot/ocelot_death") as AudioClip;
			explosion = Resources.Load("Audio/Potion/PotionActiveEffect") as AudioClip;
			break;
		case Struts.Biomes.Moon:
			cLevels = 5;
			cWalls = 15;
			season = "_moon";

			fuse_long = Resources.Load("Audio/mobs/creeper/fuse_short" + season) as AudioClip;
			fuse_short = new AudioClip[3];
			fuse_short[0] = Resources.Load("Audio/mobs/creeper/fuse_short1" + season) as AudioClip;
			fuse_short[1] = Resources.Load("Audio/mobs/creeper/fuse_short2" + season) as AudioClip;
			fuse_short[2] = Resources.Load("Audio/mobs/creeper/fuse_short3" + season) as AudioClip;

			hitaudio = new AudioClip[2];
			hitaudio[0] = Resources.Load("Audio/mobs/creeper/say1" + season) as AudioClip;
			hitaudio[1] = Resources.Load("Audio/mobs/creeper/say2" + season) as AudioClip;
			break;
		default:
			cLevels = 3;
			cWalls = 8;
			break;
		}

		// Loaded after the switch so a biome-specific suffix takes effect.
		creepImgLeft = (Texture2D)Resources.Load("Textures/Mobs/creep_angle_left" + season);
		creepImgRight = (Texture2D)Resources.Load("Textures/Mobs/creep_angle_right" + season);

        dropBlockSize = new Vector2(Screen.width * 0.15f, Screen.width * 0.15f);
        dropBlockList = new List<KeyValuePair<BlockIndex, LTRect>>();
        
		creepArray = new Creep[cLevels];
		
		// Height-to-width ratio. At a 640px-wide screen, creep 0 is 192px wide and 410.88px tall,
		// and creep 4 is 115.2px wide.
		float cRatio = 2.14f;
		for(int i = 0; i < cLevels; i++){
			float cWidth = Screen.width*(0.3f)-i*(Screen.width*0.03f);
			float cHeight = cRatio*cWidth;
			float cHeightLoc = UnityEngine.Random.Range(Screen.height*(0.16f), Screen.height*(0.55f));
            
            // Coin flip for the side. The creep starts just past that edge (x = -1.02*width on the
            // left) and slides to sit flush with the edge, 10% lower than where it started.
            double side = ResourceManager.rand.NextDouble();
            if (side < 0.5)
            {
                creepArray[i] = new Creep(i, new LTRect ( 0-cWidth*(1.02f), cHeightLoc, cWidth, cHeight), new Vector2 (0, cHeightLoc*1.1f), creepImgLeft, creepImgDmgLeft);
            }
            else
            {
                creepArray[i] = new Creep(i, new LTRect ( Screen.width*(1.02f), cHeightLoc, cWidth, cHeight), new Vector2 (Screen.width-cWidth, cHeightLoc*1.1f), creepImgRight, creepImgDmgRight);
            }
		}


        // First creeper ever: every creep stays three times longer and a tap hint is prepared.
        if (GameData.creepersExploded < 1)
        {
            firstCreep = true;

            foreach (Creep creep in creepArray)
            {
                creep.showTime *= 3;
            }

            // The last argument creates the hint transparent, and DrawView fades it in.
            instructionsTextRect = new LTRect(Screen.width * 0.2f, Screen.height * 0.2f, Screen.width * 0.6f, Screen.height * 0.1f, 0f);

            instructionsTextStyle = new GUIStyle(GUIUtil.baseTextStyle);
            // Font size scales with width: 42 at 640px, 84 at 1280px.
            instructionsTextStyle.fontSize = (int)((Screen.width / 640f) * 42);
            instructionsTextStyle.alignment = TextAnchor.MiddleCenter;
            instructionsTextStyle.clipping = TextClipping.Overflow;
        }
	}
	
	public override void DrawView(){				
		// The button is checked first so it takes input every frame. A tap counts only while the
		// creep is clickable and the main GUI is in its default state.
		if(GUI.Button(creepArray[activeLevel].location.rect, GUIContent.none, GUIStyle.none) && creepArray[activeLevel].clickable && ResourceManager.mainGUI.isDefaultGUI()){
			creeperClick(creepArray[activeLevel]);
		}

		// Guarded by animatedIn, so the entrance runs once per creep.
		startAnimations(creepArray[activeLevel]);
		drawCreep (creepArray[activeLevel]);

		foreach(Creep c in creepArray){
			if(c.animatingOut){
				drawCreep (c);
			}
		}

        if (firstCreep && ResourceManager.mainGUI.isDefaultGUI())
        {
            // Starts the fade only while alpha is still 0, so the tween is not restarted once it
            // has begun.
            if (instructionsTextRect.alpha == 0)
            {
                LeanTween.alpha(instructionsTextRect, 1f, 0.2f).setEase(LeanTweenType.easeOutCirc);
            }

            GUI.Label(instructionsTextRect.rect, "Quick!\n\nTap the Creep!", instructionsTextStyle);
        }

        // Draw items flying to inventory
        if (dropBlockList.Count > 0)
        {
            for (int i = 0; i < dropBlockList.Count; i++)
            {
                // Particles get alpha 0 when their flight ends, which hides them here.
                if (dropBlockList[i].Value.alpha > 0)
                {
                    GUI.DrawTexture(dropBlockList[i].Value.rect, ResourceManager.GetBlockInventoryTexture(dropBlockList[i].Key));
                }
            }
        }
	}
	
	void drawCreep(Creep C){
		// Hit flash. Uses the damage texture if one was loaded, otherwise tints the normal texture
		// red and then restores GUI.color so later draws are not tinted.
		if(C.hurt){
            if (C.creepDmgTexture != null)
            {
                GUI.DrawTexture(C.location.rect, C.creepDmgTexture);
            }
            else
            {
                Color tmp = GUI.color;
                GUI.color = Color.red;
                GUI.DrawTexture(C.location.rect, C.creepTexture);
                GUI.color = tmp;
            }
		}else{
			GUI.DrawTexture(C.location.rect, C.creepTexture);
		}
	}
	
	void creeperClick(Creep c){
		// Health is decremented first and the pickaxe check then overrides it, so the Creep
		// pickaxe kills in one tap.
		c.health--;		

		if(PickaxeController.activePickaxe == Pickaxe.Creep){
			c.health = 0;
		}	

		if(c.health > 0){
			ResourceManager.AudioManager.audioPlay(hitaudio[UnityEngine.Random.Range(0, hitaudio.Length)],1);
			c.hurt = true;
			creeperShake(c.location);
			ResourceManager.gameLogic.StartCoroutineProxy(delayedResetColor(c));
		}else{
			ResourceManager.AudioManager.audioPlay(death,1);
			// Stops repeated taps during the death fall from starting more tweens.
			if(!c.animatingOut){
				c.animatingOut = true;
				LeanTween.alpha(c.location, 0f, 0.3f);
				// The creep fades over 0.3s while falling 20% of the screen height over 0.4s, then
				// finishCreep receives the creep.
				LeanTween.move(c.location, new Vector2(c.location.x, c.location.y + (Screen.height*(0.2f))), 0.4f).setEase(LeanTweenType.easeInQuad).setOnCompleteParam(c).setOnComplete(finishCreep);
			}
		}
	}

	/// <summary>
	/// A 0.2s shake of 5% of the width each way. For a 192px creep: 9.6px left, then 9.6px right of
	/// the origin, then back.
	/// </summary>
	void creeperShake(LTRect tRect){
		float tLoc = tRect.rect.x;
		LeanTween.move(tRect, new Vector2(tLoc-(tRect.rect.width*0.05f), tRect.rect.y), 0.05f);
		LeanTween.move(tRect, new Vector2(tLoc+(tRect.rect.width*0.05f), tRect.rect.y), 0.1f).setDelay(0.05f);
		LeanTween.move(tRect, new Vector2(tLoc, tRect.rect.y), 0.05f).setDelay(0.15f);
	}

	/// <summary>
	/// Clears the hit flash after 0.1s.
	/// </summary>
	IEnumerator delayedResetColor(Creep C){
		yield return new WaitForSeconds(0.1f);
		C.hurt = false;
	}

	/// <summary>
	/// Marks the creep clickable before its 0.25s-delayed slide begins. Level 0 plays the long fuse
	/// and later levels play a random short one.
	/// </summary>
	void startAnimations(Creep c){		
		if(!c.animatedIn){
            if (GameData.vibrateCreepEnabled)
            {
                Handheld.Vibrate();
            }

			c.animatedIn = true;
			c.clickable = true;

			if(c.level == 0){
				ResourceManager.AudioManager.audioPlay(fuse_long,1);
			}else{
				ResourceManager.AudioManager.audioPlay(fuse_short[UnityEngine.Random.Range(0, fuse_short.Length)],1);
			}

			LeanTween.move(c.location, c.destination, 0.5f).setEase(LeanTweenType.easeOutQuad).setDelay(0.25f);
			// The timer starts now, so showTime includes the 0.25s delay and the 0.5s slide.
			ResourceManager.gameLogic.StartCoroutineProxy(delayedRetract(c));
		}
	}
	
	IEnumerator delayedRetract(Creep c){
		yield return new WaitForSeconds(c.showTime);
		// Skipped if the creep is already dying. Without the health check, a killed creep would
		// retreat instead.
		if(!c.animatingOut && c.health > 0){
			ResourceManager.AudioManager.audioPlay(swoosh,1);
			c.animatingOut = true;
			LeanTween.move(c.location, c.start, 0.5f).setEase(LeanTweenType.easeOutQuad).setOnCompleteParam(c).setOnComplete(finishCreep);
		}	
	}
	
	/// <summary>
	/// Reached from both the death tween and the retreat tween. Health below 1 means the creep was
	/// killed, otherwise it escaped and the encounter fails.
	/// </summary>
	void finishCreep(object obj){
		Creep c = obj as Creep;
		c.clickable = false;
		c.animatingOut = false;

		if(c.health < 1){
			// Explodes on the last creep or with the Creep pickaxe, otherwise moves on to the next
			// creep. With cLevels 2: a kill at activeLevel 0 moves to 1, and a kill at 1 gives 2 >
			// 1, so it explodes.
			if(activeLevel+1 > cLevels-1 || PickaxeController.activePickaxe == Pickaxe.Creep){
				ResourceManager.AudioManager.audioPlay(death,1);
				ResourceManager.AudioManager.audioPlay(explosion,1);

				// The Jungle ocelot skips the explosion and block rewards. It shows a crit effect
				// destroyed after OcelotCritDuration and sets mobComplete at once.
				if(GameData.currentBiome.biomeLocation == Struts.Biomes.Jungle){
					GameObject critParticleEffect = GameObject.Instantiate(Resources.Load("Prefabs/Abilities/CritParticleEffect") as GameObject) as GameObject;
					critParticleEffect.GetComponent<CritParticleEffectScript>().enabled = true;
					GameObject.Destroy(critParticleEffect, GameData.OcelotCritDuration);

					AppEventsLogger.LogMobKill(GameData.currentBiome.biomeLocation, "ocelot");
					mobComplete = true;
				}else{
					ResourceManager.ParticleSystemManager.OnCreepExplosion();

					// The integer Range excludes its maximum, so 1 to 3 gunpowder go straight into
					// inventory, and RewardBlockDrops only animates them.
					int quantity = UnityEngine.Random.Range(1, 4);
					GameData.activeBlockInventory[(int)BlockIndex.GunPowder] += quantity;
					RewardBlockDrops(BlockIndex.GunPowder, quantity, c.location.rect);
					switch(GameData.ACTIVE_SEASON) {
					case Struts.SpecialEvent.Winter:
						// Lucky magic crumbs
						if (!GameData.seasonalTreasures[3] && ResourceManager.rand.NextDouble() <= 0.2) {
							ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.ChestItemPickaxe);
							ResourceManager.imagePulse.showIndicator((Texture2D)Resources.Load(PPSGear.seasonTexPath + "magiccrumbs"));
							GameData.seasonalTreasures[3] = true;
						}
						break;
					}
					ResourceManager.gameLogic.StartCoroutineProxy(blockExplode());
					// The counter rises only on explosions, so the first-creeper hint stops after
					// one success.
					GameData.creepersExploded++;
					Achievements.UnlockSpecial(Achievements.SpecialEvent.Creeper, GameData.creepersExploded);

					AppEventsLogger.LogMobKill(GameData.currentBiome.biomeLocation, "creep");
				}
			}else{
				activeLevel++;
			}
		} else {
			ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.LevelFail);
            mobComplete = true;
		}
	}

    /// <summary>
    /// For each block, a particle starts 10px past the screen edge on the creep's side. It flies
    /// inward 10–20% of the width and up or down 4–12% of the width over 0.8s, then hands off to
    /// inventoryPop, hides itself and sets mobComplete.
    /// </summary>
    private void RewardBlockDrops(BlockIndex block, int quantity, Rect fromLocation)
    {
        for (int i = 0; i < quantity; i++)
        {
            LTRect newParticle = new LTRect(fromLocation.x > Screen.width / 2f ? (Screen.width + 10) : -10, fromLocation.y, dropBlockSize.x, dropBlockSize.y);
            float moveWidth = UnityEngine.Random.Range(0.1f, 0.2f);
            float moveHeight = UnityEngine.Random.Range(0.04f, 0.12f);
            float xDiff = fromLocation.x > Screen.width / 2f ? -Screen.width * moveWidth : Screen.width * moveWidth;
            // The integer Range(0, 2) returns 0 or 1, so up and down are equally likely.
            float yDiff = UnityEngine.Random.Range(0, 2) == 0 ? -Screen.width * moveHeight : Screen.width * moveHeight;
            Vector2 destination = new Vector2(newParticle.x + xDiff, newParticle.y + yDiff);

			LeanTween.move(newParticle, destination, 0.8f).setEase(LeanTweenType.easeOutCubic).setOnComplete(() =>
            {
				ResourceManager.inventoryPop.TweenIntoPop(ResourceManager.GetBlockInventoryTexture(block), new Rect(destination.x, destination.y, newParticle.width, newParticle.height), 1.2f, 0.7f, LeanTweenType.easeInBack);
                newParticle.alpha = 0;
				mobComplete = true;
            });

            dropBlockList.Add(new KeyValuePair<BlockIndex, LTRect>(block, newParticle));
        }
    }

	/// <summary>
	/// Makes cWalls hits 0.1s apart. On Plain that is 5 hits over about half a second.
	/// </summary>
	IEnumerator blockExplode(){
		for(int i = 0; i < cWalls; i++){
			ResourceManager.BlockLevelManager.blockLevelHit(-1, true);
			yield return new WaitForSeconds(0.1f);
		}
	}
}

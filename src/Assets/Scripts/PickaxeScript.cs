/*
 * Drives one pickaxe model in the scene. On Start it sorts its child particle systems by name into
 * heat-level, fire and default groups, resets heat progress and sets gravity from the pickaxe and
 * biome. Each frame it reads accelerometer events, high-pass filters them and either tilts the
 * pickaxe in proportion or, past a threshold, swings it a step and registers a block hit.
 * PickaxeHeat calls SetLevelEffect, which plays level particles or runs the timed FireEffect
 * coroutine that sets and clears GameData.isOnFire. The remaining methods run LeanTween spins for
 * unlocks, upgrades and switches, holding input off through stopAccel until they finish.
 */
using UnityEngine;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;

public class PickaxeScript : MonoBehaviour
{

    private Pickaxe pickaxeInstance;
    private ParticleSystem[] pSystems;
    /// <summary>
    /// Child systems with no recognised name; SetDefaultPS restarts these whenever no heat effect
    /// should show.
    /// </summary>
    private List<ParticleSystem> defaultPSList;
    /// <summary>
    /// Slots 0 and 1 hold the "level1" and "level2" systems and slot 2 the fire system; FireEffect
    /// swaps slot 2 between defaultOnFire and torchFirebubbles.
    /// </summary>
    private ParticleSystem[] heatingUpPS;
    private ParticleSystem levelUpPS;
    private ParticleSystem fade;
    private Renderer[] pickaxeRenders;
    private MeshRenderer pickaxeGraphic;
    private ParticleSystem defaultOnFire;

    [SerializeField]
    private AudioClip torchFireBubbles;
    [SerializeField]
    private ParticleSystem torchFirebubbles;

    private ParticleSystem alienParticleSubemitter;
    private ParticleSystem alienParticleEffect;

    /// <summary>
    /// FullRotate compares this against updateStopwatch's elapsed milliseconds, so at most one full
    /// swing is accepted per 150 ms.
    /// </summary>
    private const int PickSpeedLimit = 150; //how many pickaxe rotations per second are allowed.
    private Renderer currentRenderer;
    /// <summary>
    /// Largest tilt in degrees either side of upright about z; both rotate methods keep
    /// currentRotation.z within -45..45.
    /// </summary>
    private const float swingSpan = 45.0f;
    private Vector3 currentRotation = Vector3.zero;
	private Vector3 lastAccel = Vector3.zero;
	/// <summary>
	/// Started when the script is created and restarted by each accepted full swing.
	/// </summary>
	private Stopwatch updateStopwatch = Stopwatch.StartNew();

    /// <summary>
    /// Set by FreezeGUI and by PickaxeGO_Controller when it creates a new pickaxe; while true, both
    /// rotate methods ignore input.
    /// </summary>
    public bool stopAccel;
    private const double CREEP_PICKAXE_CHANCE = .20; //20% chance for a Creep Pickaxe
    /// <summary>
    /// Normally derived from FuelMultiplier; SetFireDuration can override it, and FireEffect
    /// restores the derived value once a fire ends, so an override lasts one fire.
    /// </summary>
    private float fireDurationSeconds;
    private const float ONFIRE_DURATION = 15f;

	// Use this for initialization
	void Start ()
    {
        pickaxeInstance = PickaxeController.activePickaxe;
        pickaxeGraphic = GetComponentInChildren<MeshRenderer>();
        currentRenderer = this.GetComponent<Renderer>();
        if (currentRenderer == null)
            currentRenderer = this.GetComponentInChildren<Renderer>();

        // Needs pickaxeInstance and pickaxeGraphic, which the lines above assign.
        UpdatePickaxeLevelTexture();

        pickaxeRenders = GetComponentsInChildren<Renderer>(true);

        ResetFireDuration();
        //init arrays
        heatingUpPS = new ParticleSystem[3];
        // Must exist before the loop below fills them.
        defaultPSList = new List<ParticleSystem>();

        //get particles from the pickaxe
        pSystems = GetComponentsInChildren<ParticleSystem>(true);
        foreach(ParticleSystem p in pSystems)
        {
            switch (p.name)
            {
                case "level1": heatingUpPS[0] = p; break;
                case "level2": heatingUpPS[1] = p; break;
                // "onFire" also fills the last heating slot, making it the default fire effect.
                case "onFire": defaultOnFire = p; heatingUpPS[heatingUpPS.Length-1] = p; break;
                case "levelUp": levelUpPS = p; break;
                case "fade": fade = p; break;
                // Left out of every group, so SetDefaultPS never starts it.
                case "glassBreak": break;
                case "onFireBubbles" : torchFirebubbles = p; break;
                case "alienSubEmitter" : alienParticleSubemitter = p; break;
                case "alienOnFire" :
                    alienParticleEffect = p;
                break;
                default: defaultPSList.Add(p); break;
            }
        }

        ResetFireDuration();
        // A full reset ends up calling SetLevelEffect(0), which shows the default particles; it
        // relies on the particle groups filled above.
        PickaxeHeat.resetProgress(true);
        CheckSpecial();

        CheckPickaxeGravity();
    }

    // Update is called once per frame
    void Update()
    {
        HandleAccelData();
    }

    private void CheckPickaxeGravity()
    {
        // Zero gravity for the Alien or Moon pickaxe or in the Moon biome, 2.45 for the Trident,
        // the normal constant otherwise.
        if (PickaxeController.activePickaxe == Pickaxe.Alien ||
            PickaxeController.activePickaxe == Pickaxe.Moon ||
            GameData.currentBiome.biomeLocation == Struts.Biomes.Moon)
        {
            GameData.CurrentGravity = 0f;
        }
        else if (PickaxeController.activePickaxe == Pickaxe.Trident)
        {
            GameData.CurrentGravity = 2.45f;
        }
        else
        {
            GameData.CurrentGravity = GameData.GRAVITY_CONSTANT;
        }
    }

    public void UpdatePickaxeLevelTexture()
    {
        // Reloads the image for the current pickaxe, so UpgradeSpin can call it mid-spin to show
        // the new level.
        Texture2D texture = PickaxeController.GetImage(pickaxeInstance, null, false);
        pickaxeGraphic.material.mainTexture = texture;
    }

    /// <summary>
    /// Zeroes rotation so the pickaxe rests upright while input is blocked.
    /// </summary>
    public void FreezeGUI() {
        mainGUI.ToggleGUIState(mainGUI.GUIState.PickaxeAndChest, true);
        stopAccel = true;
        UpdateRotation(0, 0, 0);
    }

    public void UnFreezeGUI() {
        mainGUI.ToggleGUIState(mainGUI.GUIState.PickaxeAndChest, false);
        stopAccel = false;
    }

    public void HidePickaxe()
    {
        // Clears the fire flag and stops particles but leaves any running FireEffect coroutine
        // going.
        GameData.isOnFire = false;
        currentRenderer.enabled = false;

        foreach(Renderer r in pickaxeRenders)
        {
            r.enabled = false;
        }

        if(pSystems.Length > 0) {
            foreach(ParticleSystem p in pSystems) {
                p.Stop();
            }
        }
    }

    public void ShowPickaxe()
    {       
        currentRenderer.enabled = true;
        foreach(Renderer r in pickaxeRenders) {
            r.enabled = true;
        }

        // Stops heat and fire particles and resumes only the default ones.
        SetDefaultPS();
    }

    private IEnumerator unFreezeAfterDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        UnFreezeGUI();
    }

    /// <summary>
    /// Bone plays a sound, Creep raises the creep chance to 20%, and every other pickaxe resets it.
    /// </summary>
    private void CheckSpecial()
    {   
        switch(pickaxeInstance)
        {
            case Pickaxe.Bone:
            ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.BoneSwitch, .25f);
            break;
            
            case Pickaxe.Creep:
            ResourceManager.gameLogic.UpdateCreepInterval(CREEP_PICKAXE_CHANCE);
            break;

            default:
            ResourceManager.gameLogic.ResetCreepchance();
            break;
        }
    }

    /// <summary>
    /// Maps heat level to an index: level 0 shows default particles unless a fire is running,
    /// levels 1 and 2 play slot 0 or 1, level 3 starts a fire, and anything else does nothing.
    /// Calls reaching a script whose pickaxe is no longer active are ignored.
    /// </summary>
    public void SetLevelEffect(int level)
    {
        int lvlin = level - 1;

        if(this.IsCurrentPickaxe())
        {
            switch (lvlin)
            {
                case -1:
                    if (!GameData.isOnFire)
                        SetDefaultPS();
                break;
                case 0:
                case 1:
                    StartCoroutine(LevelEffect(lvlin));
                break;
                case 2:
                    // The isOnFire guard stops repeated level-3 calls from stacking fires;
                    // FireEffect clears it at the end.
                    if(!GameData.isOnFire) {
                        GameData.isOnFire = true;
						GameData.onFireCount++;
                        StartCoroutine(FireEffect());
                        AppEventsLogger.LogOnFire();
                    }
                break;
                default:
                    break;
            }
        }
    }

    public void SetFireDuration(float seconds)
    {
        fireDurationSeconds = seconds;
    }

    /// <summary>
    /// The level-up burst leads, and the level's own particles follow half a second later.
    /// </summary>
    private IEnumerator LevelEffect(int level)
    {
        levelUpPS.Play();

        //wait
        yield return new WaitForSeconds(.5f);

        ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.LevelUp);
        heatingUpPS[level].Play();
    }

    /// <summary>
    /// Timeline for duration d: at 0 s heat particles stop and the multiplier turns on; 0.4 s shows
    /// the fire GUI; 0.75 s picks the fire system; 1.25 s starts the quake, fire particles and GUI
    /// fades; fire particles stop d seconds after starting, then the flags clear. Example: d = 15
    /// keeps fire particles from 1.25 s to 16.25 s.
    /// </summary>
    private IEnumerator FireEffect() 
    {
        ResourceManager.mainGUI.returnToDefaultGUI();

        if(heatingUpPS != null) {
            foreach(ParticleSystem p in heatingUpPS)
            {
                if(p != null)
                    p.Stop();
            }
        }

        ResourceManager.mainGUI.ppsMultiplierEnabled = true;
        if(fade != null)
            fade.Play();

        ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.LevelUp2);

        yield return new WaitForSeconds(.4f);
        ResourceManager.onFireGUIView.forceShow();

        yield return new WaitForSeconds(.35f);
        try {
	        // The Torch in the Ocean biome uses the bubble system and its own clip in slot 2;
	        // every other case uses the default fire.
	        if(GameData.currentBiome.biomeLocation == Struts.Biomes.Ocean && PickaxeController.activePickaxe == Pickaxe.Torch) {
	                ResourceManager.AudioManager.audioPlay(torchFireBubbles, 1);
	                heatingUpPS[2] = torchFirebubbles;
	        } else {
	                heatingUpPS[2] = defaultOnFire;
	                ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.OnFire);
	        }
            
            /*  the Trident should also play the underwater effect */
            if(GameData.currentBiome.biomeLocation != Struts.Biomes.Ocean && PickaxeController.activePickaxe == Pickaxe.Trident) {
                // Removed 0.25 s short of d from this point, which falls before the fire particles
                // stop.
                GameObject bubbles = (GameObject)Instantiate(Resources.Load("Prefabs/Biomes/OceanBiomeEffect"));

                Destroy(bubbles, fireDurationSeconds - .25f); 
            }
        } catch (System.Exception e) {
            AppEventsLogger.LogError("PickaxeFire-Exception");
        }

        yield return new WaitForSeconds(0.5f);

		try {
			ResourceManager.camAnimation.earthQuake(fireDurationSeconds);
	        if(heatingUpPS.Length > 0) {
	            heatingUpPS[2].Play();
	            if(alienParticleSubemitter != null) {
	                alienParticleSubemitter.Play();
	                alienParticleEffect.Play();
	            }
	        }
	        
	        // The label fades over the whole fire; the outline fades over 0.75 s starting 0.5 s
	        // before the end, then the view is disabled.
	        LeanTween.alpha(ResourceManager.onFireGUIView.onfireLoc, 0f, fireDurationSeconds);
	        LeanTween.alpha(ResourceManager.onFireGUIView.onfireLocOutline, 0f, .75f).setDelay(fireDurationSeconds - 0.5f).setOnComplete(() =>
	        {
	            ResourceManager.onFireGUIView.forceDisable();
	        });
		} catch (System.Exception e) {
			AppEventsLogger.LogError("PickaxeFire-Exception");
		}

        yield return new WaitForSeconds(fireDurationSeconds - .75f);
        if(fade != null)
            fade.Play();

        yield return new WaitForSeconds(.25f);
        ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.LevelOut);

        yield return new WaitForSeconds(.5f);
        try {
            heatingUpPS[2].Stop();
            if(alienParticleSubemitter != null) {
                alienParticleSubemitter.Stop();
                alienParticleEffect.Stop();
            }
        } catch (System.Exception e) {
            AppEventsLogger.LogError("PickaxeFire-Exception");
        }

        // Clearing this lets the next SetLevelEffect(3) start a new fire.
        GameData.isOnFire = false;
        ResourceManager.mainGUI.ppsMultiplierEnabled = false;

        ResetFireDuration();
    }

    private void ResetFireDuration()
    {
        // Example: FuelMultiplier 0.5 gives 15 + 7.5 = 22.5 seconds.
        fireDurationSeconds = ONFIRE_DURATION + (GameData.FuelMultiplier * ONFIRE_DURATION);
    }

    private void SetDefaultPS()
    {
        // Only systems not already in the wanted state are stopped or started.
        foreach(ParticleSystem particle in heatingUpPS) {
            if(particle.isPlaying) particle.Stop();
        }
		
        foreach (ParticleSystem particle in defaultPSList)
        {
            if (!particle.isPlaying) particle.Play();
        }
    }

    private bool IsCurrentPickaxe()
    {
        if (pickaxeInstance == PickaxeController.activePickaxe)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Each queued event this frame is filtered and turned into percent = -x / AccelImpactMin. With
    /// the minimum at 1.5, x = -0.9 gives 0.6 and a 27° tilt, while x = -2.0 exceeds the minimum
    /// and gives a full swing with percent 1.33.
    /// </summary>
    private void HandleAccelData()
    {
        /* We don't want to support Editor Clicking mouse "shake" */
        if (Application.isEditor) return;
        if(Input.accelerationEventCount > 0) {
            AccelerationEvent[] eventData = Input.accelerationEvents;
            
            foreach(AccelerationEvent e in eventData)
            {       
                Vector3 acc = e.acceleration;
                acc = HighPassFilter(acc);

                 float percent = (-1.0f * acc.x) / PickaxeGO_Controller.AccelImpactMin;

                // A NaN, such as 0/0 when AccelImpactMin is zero, ends the method and drops the
                // remaining events for this frame.
                if (double.IsNaN(percent)) {
                    return;
                }

                percent = (float)System.Math.Round(percent, 2);

                if(System.Math.Abs(acc.x) > PickaxeGO_Controller.AccelImpactMin)
                {
                    FullRotate(percent);
                }
                else
                {
                    RotateToPercent(percent);
                }
            }
        }
    }
    

	/// <summary>
	/// lastAccel is a moving average weighted by AccelFilterValue and kept across events; the
	/// result is raw minus that average. Example with weight 0.1: average 1.0 and a raw jump to 3.0
	/// give a new average of 1.2 and an output of 1.8, while a steady reading fades toward zero.
	/// </summary>
	private Vector3 HighPassFilter(Vector3 rawAccel)
	{
		// Low-pass filter to isolate the force of gravity
		lastAccel.x = (rawAccel.x * PickaxeGO_Controller.AccelFilterValue) + (lastAccel.x * (1.0f - PickaxeGO_Controller.AccelFilterValue));
		lastAccel.y = (rawAccel.y * PickaxeGO_Controller.AccelFilterValue) + (lastAccel.y * (1.0f - PickaxeGO_Controller.AccelFilterValue));
		lastAccel.z = (rawAccel.z * PickaxeGO_Controller.AccelFilterValue) + (lastAccel.z * (1.0f - PickaxeGO_Controller.AccelFilterValue));
		// Remove the gravity contribution with the high-pass filter.    
		Vector3 returnVector = Vector3.zero;
		returnVector.x = rawAccel.x - lastAccel.x;
		returnVector.y = rawAccel.y - lastAccel.y;
		returnVector.z = rawAccel.z - lastAccel.z;
		return returnVector;
	}


    public void UpdateRotation(float x, float y, float z) {
        currentRotation.x = x;
        currentRotation.y = y;
        currentRotation.z = z;

        // Only z ever varies here, giving the side-to-side swing.
        transform.eulerAngles = new Vector3(currentRotation.x, currentRotation.y, currentRotation.z);
    }

    /// <summary>
    /// Because FullRotate handles larger readings, percent stays within -1..1 here and the tilt
    /// within ±45°.
    /// </summary>
    public void RotateToPercent(float percent)
    {
        if (stopAccel)
            return;

        //only update if we're outside some sort of threshold
        if(System.Math.Abs((swingSpan * percent) - currentRotation.z) > 3)
        {
            UpdateRotation(0.0f, 0.0f, swingSpan * percent);
        }

    }

    public void FullRotate(float percent)
    {
        if (stopAccel)
            return;
        
		if (updateStopwatch.ElapsedMilliseconds < PickSpeedLimit)
        {
            return;
        }

        // Restarts timing from zero for the next rate check.
        updateStopwatch.Reset();
        updateStopwatch.Start();

        // Each accepted swing counts as one hit and one pick.
        ResourceManager.BlockLevelManager.blockLevelHit(Damage.currentBlockDamage, false);
        GameData.truePick();

        //Move the pickaxes faster
        float skipSpeed = 10;

        // A zero sign is treated as a positive swing.
        int sign = System.Math.Sign(percent);

        if(sign >= 0) {
            // Steps 10° toward the limit and snaps once within 10. Example: 40° goes to 45°, 0°
            // goes to 10°, and at 45° later swings stay there yet still hit.
            if(swingSpan - currentRotation.z <= skipSpeed) {
                UpdateRotation(0, 0, swingSpan);
            } else {
               UpdateRotation(0f, 0f, System.Math.Min(currentRotation.z + skipSpeed, swingSpan));
            }
        } else {
            if(currentRotation.z + swingSpan <= skipSpeed) {
                UpdateRotation(0, 0, -swingSpan);
            } else {
                UpdateRotation(0f, 0f, System.Math.Max(currentRotation.z - skipSpeed, -swingSpan));
            }
        }
    }

    /// <summary>
    /// Tweens start after 1 s and end by 2.5 s; at 3.5 s pickaxeUpgradeSwitch swaps in the new
    /// model at 315° and calls its UnlockSpinIn.
    /// </summary>
    public void UnlockSpinOut(Pickaxe pick)
    {
        FreezeGUI();
        ResourceManager.Particle_stars.startSystem();
        LeanTween.rotateZ(gameObject, 315.0f, 1.2f).setEase(LeanTweenType.easeInCubic).setDelay(1f);
        LeanTween.moveX(gameObject, 0.0f, 1.2f).setEase(LeanTweenType.easeInCubic).setDelay(1f);
        LeanTween.moveY(gameObject, 3.4f, 1.5f).setEase(LeanTweenType.easeInCubic).setDelay(1f);

        StartCoroutine(UnlockSpinOutComplete(pick));
    }

    private IEnumerator UnlockSpinOutComplete(Pickaxe pick)
    {
        yield return new WaitForSeconds(3.5f); //pretty good at 3.5
        PickaxeGO_Controller.pickaxeUpgradeSwitch(pick);
    }

    public void UnlockSpinIn()
    {
        // Remembers the resting spot, starts from a fixed point, spins four turns over 3 s while
        // sinking back over 4 s, then settles x, z and tilt between 3 and 3.6 s.
        Vector3 origPosition = gameObject.transform.position;

        gameObject.transform.position = new Vector3(0.0f, 3.2f, -1.65f);

        LeanTween.rotateAround(gameObject, Vector3.up, 1440, 3f).setEase(LeanTweenType.easeOutQuad);
        LeanTween.moveY(gameObject, origPosition.y, 4f).setEase(LeanTweenType.easeOutQuad);

        //Lerp back to correct Z position
        //lean tween position
        LeanTween.moveX(gameObject, origPosition.x, 0.6f).setEase(LeanTweenType.easeOutQuad).setDelay(3f);
        LeanTween.moveZ(gameObject, origPosition.z, 0.6f).setEase(LeanTweenType.easeOutQuad).setDelay(3f);
        LeanTween.rotateZ(gameObject, 0f, 0.6f).setEase(LeanTweenType.easeOutQuad).setDelay(3f);

        StartCoroutine(UnlockSpinInComplete());
    }

    private IEnumerator UnlockSpinInComplete()
    {
        // Stars stop at 4 s and input returns one second later.
        yield return new WaitForSeconds(4f);
        ResourceManager.Particle_stars.stopSystem();
        StartCoroutine(unFreezeAfterDelay(1f));
    }

    public void UpgradeSpin()
    {
        // Makes PickaxeHeat skip its checks until the last callback clears it.
        PickaxeGO_Controller.isSwitchingPickaxe = true;

        float rotateDuration = 1.5f;
        Vector3 axis = new Vector3(2.55f, -2.6f, 0f);

        float initialZPosition = gameObject.transform.localPosition.z;

        FreezeGUI();
        ResourceManager.mainGUI.returnToDefaultGUI();

        // Each step starts only in the previous tween's completion callback: move forward, spawn
        // effect, wait 2 s, spin, swap texture, spin again, move back, then reset and unfreeze.
        LeanTween.moveZ(gameObject, -1.5f, .15f).setOnComplete(() =>
        {
            Instantiate(Resources.Load("Prefabs/PickaxeUpgradeEffect"));
            LeanTween.rotateAround(gameObject, axis, 1440, rotateDuration / 2f).setDelay(2f).setEase(LeanTweenType.easeInCirc).setOnComplete(() =>
            {
                UpdatePickaxeLevelTexture();
                PickaxeController.SignalPickaxeUpgradeEvent();
                LeanTween.rotateAround(gameObject, axis, 1440, rotateDuration / 2f).setEase(LeanTweenType.easeOutCirc).setOnComplete(() => 
                {
                    LeanTween.moveZ(gameObject, initialZPosition, .25f).setOnComplete(() =>
                    {
                        UpdateRotation(0f, 0f, 0f);
                        UnFreezeGUI();
                        PickaxeGO_Controller.isSwitchingPickaxe = false;
                    });
                });
            });
        });
    }

    public void SwitchSpinOut(Pickaxe pick)
    {
        // Locks the GUI but not stopAccel; the replacement script gets stopAccel set when it is
        // created.
        mainGUI.ToggleGUIState(mainGUI.GUIState.PickaxeAndChest, true);

        if(pSystems.Length > 0)
        {
            foreach (ParticleSystem p in pSystems)
            {
                // New particles die at once, so effects vanish during the spin-out.
                p.startLifetime = 0f;
            }
        }

        LeanTween.rotateZ(gameObject, -180f, 0.5f).setEase(LeanTweenType.easeInCubic);

        //need this because leantween barfs if delay is not executed yet and removed.
        StartCoroutine(SwitchSpinOutComplete(pick));
    }
    IEnumerator SwitchSpinOutComplete(Pickaxe pick)
    {
        yield return new WaitForSeconds(.6f);
		PickaxeGO_Controller.animateToPickaxeFromSwitch(pick); //this is what should bring it back in
    }

    /// <summary>
    /// Runs on the newly created script; the unfreeze lands as the 0.5 s rotation ends.
    /// </summary>
    public void SwitchSpinIn()
    {
        LeanTween.rotateZ(gameObject, 0f, 0.5f).setEase(LeanTweenType.easeOutCubic);
        StartCoroutine(unFreezeAfterDelay(0.5f));
    }
}

/*
 * Holds the shared layout, textures, tints, font styles and per-ability animation state that each
 * AbilityGUIButton reads, all sized for four abilities. Start lays out four buttons across the
 * lower screen using the main GUI's base button height, loads the textures, fits the digit fonts
 * and then calls UpdateUnlocks. Per-index coroutines drive the ring: a LeanTween rotation of
 * ringAniRects plus timed changes to ringQuarterEnabled and buttonMaskEnabled. Starting either
 * animation stops the coroutine previously started for that index. Its own OnGUI draws a mask
 * layer over buttons whose mask flag is set, and reruns UpdateUnlocks when UpdateUIFlag is raised.
 */
using UnityEngine;
using System.Collections;

public class AbilityGUIController : MonoBehaviour
{
    public AbilityGUIButton[] AbilityButtons;

    /// <summary>
    /// Set by UpdateUnlocks when at least one ability is unlocked. It gates drawing both here and
    /// in every button.
    /// </summary>
    public bool ShowUI;
    /// <summary>
    /// Consumed at the next OnGUI pass, which clears it and calls UpdateUnlocks.
    /// </summary>
    public bool UpdateUIFlag;

    #region Locations/Hitboxes
    public Rect[] ButtonLocations;
    public Rect[] ButtonLockLocations;
    public Rect[] ButtonHitboxes;
    #endregion

    #region Textures
    public Texture2D[] ButtonTextures;
    /// <summary>
    /// Drill level whose icon is in ButtonTextures[3]. UpdateUnlocks compares it with Drill.Level
    /// to decide whether to reload that icon.
    /// </summary>
    public int drillTextureLevelLoaded = 0;
    public Texture2D lockTexture;
    public Texture2D fillTexture;
    public Texture2D fillUnderlay;
    public Texture2D buttonMask;
    public Texture2D buttonMaskOverlay;
    #endregion

    #region Animation
    /// <summary>
    /// One handle per ability, so starting a new animation can stop the one already running for
    /// that index.
    /// </summary>
    private IEnumerator[] animationCoroutines;
    public bool[] durationAniQueued;
    public bool[] cooldownAniQueued;
    public bool[] AniRingEnabled;
    /// <summary>
    /// Indexed [ability, quarter]. Each true entry draws one of the four quarter ring textures over
    /// that button.
    /// </summary>
    public bool[,] ringQuarterEnabled;
    public LTRect[] ringAniRects;
    public LTDescr[] ringAnimations;
    public Texture2D[] ringQuarterTextures;
    public bool[] buttonMaskEnabled;
    #endregion

    #region Theme
    public Color lockedTint;
    public Color inUseTint;
    public Color cooldownTint;
    public Color underfillTint;
    public Color lockAlpha;
    public GUIStyle DigitStyle;
    public GUIStyle BigDigitStyle;
    #endregion

    #region GUI Initialization
    private void Start()
    {
        // Three gaps lie between four buttons. The +2 below adds the left and right margins,
        // giving five equal gaps.
        const int numberOfAbilities = 4 - 1; //-1 for spacing calc
        float buttonSize = ResourceManager.mainGUI.baseButton1_imgLoc.height * 0.8f;
        // Example: with Screen.width 1000 and buttonSize 100, the gap is (1000-400)/5 = 120. The
        // buttons start at x 120, 340, 560 and 780, leaving a 120 margin on the right.
        float spacingWidth = (Screen.width - (buttonSize * 4)) / (numberOfAbilities + 2);
        float bottomPadding = Screen.width * 0.02f;
        ButtonLocations = new Rect[4];
        
        // Places the bottom edge of the row at 87.5% of screen height, minus a padding of 2% of
        // screen width.
        ButtonLocations[0] = new Rect(spacingWidth, (Screen.height) * 0.875f - buttonSize - bottomPadding, buttonSize, buttonSize);

        ButtonLocations[1] = new Rect(ButtonLocations[0].xMax + spacingWidth, ButtonLocations[0].y, buttonSize, buttonSize);

        ButtonLocations[2] = new Rect(ButtonLocations[1].xMax + spacingWidth, ButtonLocations[0].y, buttonSize, buttonSize);

        ButtonLocations[3] = new Rect(ButtonLocations[2].xMax + spacingWidth, ButtonLocations[0].y, buttonSize, buttonSize);

        ButtonHitboxes = new Rect[4];
        for (int i = 0; i < ButtonHitboxes.Length; ++i)
        {
            // Grows each side by 10%: a 100px button at x 200 gets a 120px hitbox starting at x
            // 190.
            ButtonHitboxes[i] = new Rect(ButtonLocations[i].x - (ButtonLocations[i].width * 0.1f), ButtonLocations[i].y - (ButtonLocations[i].height * 0.1f), ButtonLocations[i].width * 1.2f, ButtonLocations[i].height * 1.2f);
        }

        ButtonLockLocations = new Rect[4];
        float lockWidth = buttonSize * 0.5f;

        for (int i = 0; i < ButtonLockLocations.Length; ++i)
        {
            // The lock is half the button's size and centred on it: for 100px it is offset 25px on
            // each axis.
            ButtonLockLocations[i] = new Rect(ButtonLocations[i].x + (buttonSize - lockWidth) / 2, ButtonLocations[i].y + (buttonSize - lockWidth) / 2, lockWidth, lockWidth);
        }
#region Textures
        lockTexture = Resources.Load("Textures/GUI/lock") as Texture2D;
        fillTexture = Resources.Load("Textures/GUI/ability-fill") as Texture2D;
        fillUnderlay = Resources.Load("Textures/GUI/ability-under-fill") as Texture2D;
        // Slots 0 to 3 hold the quarter ring pieces. Slot 4 is the full ring that rotates.
        ringQuarterTextures = new Texture2D[5];
        for (int i = 0; i < ringQuarterTextures.Length; ++i)
        {
            ringQuarterTextures[i] = Resources.Load("Textures/GUI/ability-quart" + i.ToString()) as Texture2D;
        }
        
        ButtonTextures = new Texture2D[4]; //load icons
        // Only the first three icons come from this loop. Slot 3 holds the drill icon, which
        // depends on the drill level.
        for (int i = 0; i < 3; ++i)
        {
            ButtonTextures[i] = Resources.Load("Textures/GUI/ability-" + i.ToString()) as Texture2D;
        }
        // Level 0 is raised to 1, so there is always a drill icon to load.
        drillTextureLevelLoaded = Mathf.Max(PlayerController.Drill.Level, 1);
        ButtonTextures[3] = Resources.Load("Textures/GUI/ability-drill" + drillTextureLevelLoaded.ToString()) as Texture2D; //load drill icon
        #endregion
#region Ani Stuff
        animationCoroutines = new IEnumerator[4];
        durationAniQueued = new bool[4];
        cooldownAniQueued = new bool[4];
        ringQuarterEnabled = new bool[4,4];
        AniRingEnabled = new bool[4];
        ringAniRects = new LTRect[4];
        ringAnimations = new LTDescr[4];
        for (int i = 0; i < 4; ++i)
        {
            // Initial ring rects match the buttons. Each animation start replaces them with a
            // fresh copy.
            ringAniRects[i] = new LTRect(ButtonLocations[i]);
        }
        #endregion
        buttonMaskEnabled = new bool[4];
        buttonMaskOverlay = Resources.Load("Textures/GUI/ability-mask-overlay") as Texture2D;
        buttonMask = Resources.Load("Textures/GUI/ability-mask-right") as Texture2D;

        lockedTint = new Color(0, 0, 0, 0.7f);
        inUseTint = new Color(0, 0, 0, 0.4f);
        cooldownTint = new Color(0, 0, 0, 0.6f);
        underfillTint = new Color(0, 0, 0, 0.8f);
        lockAlpha = new Color(1, 1, 1, 0.7f);
        DigitStyle = new GUIStyle(GUIUtil.baseTextStyle);
        DigitStyle.alignment = TextAnchor.MiddleCenter;
        // Fits "55" into 40% of the button width at full height. GUIUtil.FontSizeCalc also records
        // the size for glyph precaching.
        DigitStyle.fontSize = GUIUtil.FontSizeCalc(DigitStyle, "55", new Vector2(buttonSize * 0.4f, buttonSize));
        BigDigitStyle = new GUIStyle(DigitStyle);
        BigDigitStyle.fontSize = GUIUtil.FontSizeCalc(BigDigitStyle, "55:55", new Vector2(buttonSize * 0.65f, buttonSize));
        // Runs last because it indexes buttonMaskEnabled and AniRingEnabled, which are allocated
        // above.
        UpdateUnlocks();
    }

    /// <summary>
    /// Refreshes unlocks, then restarts the animation of any ability that is in use or cooling
    /// down. Duration restarts from the full Duration, while cooldown resumes from the remaining
    /// CoolDown.
    /// </summary>
    public void AppResumeReloadUI()
    {
        UpdateUnlocks();
        for (int i = 0; i < PlayerController.AbilityArray.Length; ++i)
        {
            if (PlayerController.AbilityArray[i].CurrentAbilityState == Ability.AbilityState.InUse)
            {
                StartDurationAnimation(i);
            }
            else if (PlayerController.AbilityArray[i].CurrentAbilityState == Ability.AbilityState.OnCoolDown)
            {
                StartCooldownAnimation(i);
            }

        }
    }

    /// <summary>
    /// Resets the mask, quarters and ring for Ready abilities; the length checks skip this while
    /// those arrays are empty. Sets ShowUI if any ability is unlocked, and reloads the drill icon
    /// when its level has changed.
    /// </summary>
    public void UpdateUnlocks()
    {
        ShowUI = false;
        for (int i = 0; i < PlayerController.AbilityArray.Length; ++i)
        {
            if (PlayerController.AbilityArray[i].CurrentAbilityState == Ability.AbilityState.Ready &&
                buttonMaskEnabled.Length > 0 &&
                AniRingEnabled.Length > 0)
            {
                buttonMaskEnabled[i] = false;
                ToggleRingQuarters(i, false);
                AniRingEnabled[i] = false;
            }

            if (PlayerController.AbilityArray[i].IsUnlocked())
            {
                ShowUI = true;
            }
        }
        // Level 0 never triggers a reload, so the icon loaded in Start stays.
        if (PlayerController.Drill.Level >= 1 && PlayerController.Drill.Level != drillTextureLevelLoaded)
        {
            drillTextureLevelLoaded = PlayerController.Drill.Level;
            // A shorter array is replaced with four empty slots, so only the drill icon is set in
            // that case.
            if (ButtonTextures.Length < 4)
            {
                ButtonTextures = new Texture2D[4];
            }
            ButtonTextures[3] = Resources.Load("Textures/GUI/ability-drill" + drillTextureLevelLoaded.ToString()) as Texture2D;
        }
    }
    #endregion

    #region Animation Calls
    public void ToggleRingQuarters(int index, bool toggle)
    {
        ringQuarterEnabled[index, 0] = ringQuarterEnabled[index, 1] = ringQuarterEnabled[index, 2] = ringQuarterEnabled[index, 3] = toggle;
    }

    /// <summary>
    /// Stops the index's previous coroutine, whether duration or cooldown, before storing and
    /// starting the new one.
    /// </summary>
    public void StartDurationAnimation(int index)
    {
        if (animationCoroutines[index] != null)
        {
            StopCoroutine(animationCoroutines[index]);
        }
        
        animationCoroutines[index] = _startDurationAnimation(index);
        StartCoroutine(animationCoroutines[index]);
    }

    public void StartCooldownAnimation(int index)
    {
        if (animationCoroutines[index] != null)
        {
            StopCoroutine(animationCoroutines[index]);
        }

        animationCoroutines[index] = _startCooldownAnimation(index);
        StartCoroutine(animationCoroutines[index]);
    }

    /// <summary>
    /// Cancels the previous ring tween, then turns the ring once over Duration and hides quarters
    /// 3, 2 and 1 at each quarter boundary. Example: a Duration of 8 gives quarters of 2s. Quarter
    /// 3 goes at 0s, 2 at 2s, 1 at 4s, and quarter 0 plus the mask at 6s. After every wait it stops
    /// if the ability has left InUse.
    /// </summary>
    private IEnumerator _startDurationAnimation(int index)
    {
        if (ringAnimations[index] != null)
        {
            LeanTween.cancel(ringAniRects[index], ringAnimations[index].uniqueId);
        }

        ringAniRects[index] = new LTRect(ButtonLocations[index]); 

        float reamainingDuration = PlayerController.AbilityArray[index].Duration;
        float quarter = reamainingDuration/4;

        ringAnimations[index] = LeanTween.rotate(ringAniRects[index], 360, reamainingDuration);
        AniRingEnabled[index] = true;

        ringQuarterEnabled[index, 3] = false;
        yield return new WaitForSeconds(quarter);
        if(PlayerController.AbilityArray[index].CurrentAbilityState != Ability.AbilityState.InUse) yield break;
        ringQuarterEnabled[index, 2] = false;
        yield return new WaitForSeconds(quarter);
        if (PlayerController.AbilityArray[index].CurrentAbilityState != Ability.AbilityState.InUse) yield break;
        ringQuarterEnabled[index, 1] = false;
        yield return new WaitForSeconds(quarter);
        if (PlayerController.AbilityArray[index].CurrentAbilityState != Ability.AbilityState.InUse) yield break;
        buttonMaskEnabled[index] = true;
        ringQuarterEnabled[index, 0] = false;
    }

    /// <summary>
    /// Resumes the cooldown ring from the remaining CoolDown. Example: BaseCoolDown 20 and CoolDown
    /// 12 give progress 0.4, elapsed 8 and quarter 5. Quarter 0 is on at once and the mask is
    /// cleared. The rect starts rotated by -144 and the tween target becomes -216, run over 12s.
    /// </summary>
    private IEnumerator _startCooldownAnimation(int index)
    {
        float rotateDegrees = -360;

        if (ringAnimations[index] != null)
        {
            LeanTween.cancel(ringAniRects[index], ringAnimations[index].uniqueId);
        }

        ringAniRects[index] = new LTRect(ButtonLocations[index]);
        buttonMaskEnabled[index] = true;

        float fullCooldown = (PlayerController.AbilityArray[index].BaseCoolDown);
        float quarter = fullCooldown/ 4;

        float progress = 1 - (PlayerController.AbilityArray[index].CoolDown / fullCooldown);
        float elapsed = fullCooldown - PlayerController.AbilityArray[index].CoolDown;

        // Progress at or below 3% is treated as a fresh start: the quarters are left as they are
        // and the full -360 tween is used.
        if (progress > 0.03f)
        {
            if (progress > 0.75f)
            {
                ringQuarterEnabled[index, 2] = true;
            }

            if (progress > 0.5f)
            {
                ringQuarterEnabled[index, 1] = true;
            }

            if (progress > 0.25f)
            {
                ringQuarterEnabled[index, 0] = true;
                buttonMaskEnabled[index] = false;
            }

            float degreesToAdd = progress * 360;
            ringAniRects[index].rotation -= degreesToAdd;
            rotateDegrees += degreesToAdd;
        }
        ringAnimations[index] = LeanTween.rotate(ringAniRects[index], rotateDegrees, PlayerController.AbilityArray[index].CoolDown);
        AniRingEnabled[index] = true;

        // Each wait is the time left to the next quarter boundary, clamped to 0..quarter. With the
        // example above the waits are 0, 2, 5 and 5 seconds, which add up to the 12s remaining.
        // Boundaries already passed fire at once.
        yield return new WaitForSeconds(Mathf.Clamp(quarter * 1 - elapsed, 0f, quarter));
        if (PlayerController.AbilityArray[index].CurrentAbilityState != Ability.AbilityState.OnCoolDown) yield break;
        ringQuarterEnabled[index, 0] = true;
        buttonMaskEnabled[index] = false;
        yield return new WaitForSeconds(Mathf.Clamp(quarter * 2 - elapsed, 0f, quarter));
        if (PlayerController.AbilityArray[index].CurrentAbilityState != Ability.AbilityState.OnCoolDown) yield break;
        ringQuarterEnabled[index, 1] = true;
        yield return new WaitForSeconds(Mathf.Clamp(quarter * 3 - elapsed, 0f, quarter));
        if (PlayerController.AbilityArray[index].CurrentAbilityState != Ability.AbilityState.OnCoolDown) yield break;
        ringQuarterEnabled[index, 2] = true;
        yield return new WaitForSeconds(Mathf.Clamp(quarter * 4 - elapsed, 0f, quarter));
        if (PlayerController.AbilityArray[index].CurrentAbilityState != Ability.AbilityState.OnCoolDown) yield break;
        if (PlayerController.AbilityArray[index].CurrentAbilityState != Ability.AbilityState.Ready)
            ringQuarterEnabled[index, 3] = true;
    }
    #endregion

    /// <summary>
    /// Runs at depth 3, above the buttons. For each masked button it draws a dark overlay, then the
    /// mask, then the overlay again tinted for InUse or cooldown.
    /// </summary>
    private void OnGUI()
    {
        if (ShowUI && ResourceManager.mainGUI.isDefaultGUI())
        {

            if (UpdateUIFlag)
            {
                // Cleared before the call, so each raise of the flag produces one update.
                UpdateUIFlag = false;
                UpdateUnlocks();
            }

            GUI.depth = 3;
            Color colorHolder = GUI.color;
            for (int i = 0; i < buttonMaskEnabled.Length; ++i)
            {
                if (buttonMaskEnabled[i])
                {
                    GUI.color = underfillTint;
                    GUI.DrawTexture(ButtonLocations[i], buttonMaskOverlay);
                    GUI.color = colorHolder;
                    GUI.DrawTexture(ButtonLocations[i], buttonMask);
                    GUI.color = PlayerController.AbilityArray[i].CurrentAbilityState == Ability.AbilityState.InUse ? inUseTint : cooldownTint;
                    GUI.DrawTexture(ButtonLocations[i], buttonMaskOverlay);
                    GUI.color = colorHolder;
                }
            }
        }
    }
}

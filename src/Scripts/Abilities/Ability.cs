using System;
using System.Timers;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// State machine: Locked, then Ready once Level is above 0, InUse while Duration counts down,
/// OnCoolDown while CoolDown counts down, then back to Ready. Each Elapsed tick of
/// PlayerController.CoolDownTimer takes one off the active counter.
/// </summary>
public class Ability
{
	public enum AbilityType
	{
		Drill,
		TNT,
		CritChancePotion,
		EnchantSpell
	}
	
	public enum AbilityState
	{
		Locked,
		Ready,       
		OnCoolDown,
        InUse
    }

	private bool mSubscribed;
	private bool updateGUI;

	private StringBuilder sBuilder;

	private int CostBase;
	private int MaxLevel;

	public AbilityState CurrentAbilityState { get; private set; }
	public AbilityType CurrentAbility { get; set; }

	public int Level { get; private set; }
	public int BaseCoolDown { get; private set; }
	public int CoolDown { get; set; }

	public float BaseDuration { get; set; }
	public float Duration { get; set; }

	public int NextLevelRunicCost { get;  private set; }
	public float DamageAbility { get; set; }
	    
	public string AbilityName { get; set; }
    public string AbilityShortName { get; set; }
    public string AbilityDescription { get; set; }
			
	public string DurationText { get; private set; }
	public string CoolDownText { get; private set; }    
	public bool CoolDownTextBig { get; private set; }

	public string CurrentLevelAbilityStat { get; private set; }
	public string NextLevelAbilityStat { get; private set; }
	
	public Ability (int baseCoolDownInSeconds)
	{
		BaseCoolDown = baseCoolDownInSeconds;
		CoolDown = baseCoolDownInSeconds;
		CurrentAbilityState = AbilityState.Locked;
		Level = 0;

		sBuilder = new StringBuilder ();
	}

	#region Events

	/// <summary>
	/// Activates the ability. Does nothing if current state is not ready
	/// or the level is less than 1.
	/// </summary>
	/// <returns><c>true</c>, if the ability was activated and the state set to in use, <c>false</c> otherwise.</returns>
	public virtual bool ActivateAbility ()
	{
		// CoolDown starts at BaseCoolDown in the constructor, so a new ability can't activate
		// until CoolDown is zeroed by ResetCoolDown, SetCoolDown(0) or a finished cooldown.
		bool IsInSpamCoolDown = IsInCoolDown ();

		if (!IsInSpamCoolDown && CurrentAbilityState == AbilityState.Ready && Level > 0) {
			SetInUseState();
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// Starts the cool down timer for this ability.
	/// </summary>
	public void RestoreCoolDown ()
	{
		if (CurrentAbilityState == Ability.AbilityState.Locked) {
			return;
		}

		CurrentAbilityState = AbilityState.OnCoolDown;
		// ActivateCoolDown subscribes only when mSubscribed is false, so callers must clear that
		// flag first.
		CoolDown = BaseCoolDown;     
		ActivateCoolDown();
	}

	/// <summary>
	/// Resets the cool down.
	/// </summary>
	public void ResetCoolDown ()
	{
		CoolDown = 0;       
	}

	/// <summary>
	/// Sets the state into in use.
	/// </summary>
	private void SetInUseState ()
	{
		if (CurrentAbilityState == Ability.AbilityState.Locked) {
			return;
		}

		Duration = BaseDuration;
		// CoolDown is nonzero for the whole use, so IsInCoolDown blocks reactivation while in use.
		CoolDown = BaseCoolDown;

		CurrentAbilityState = AbilityState.InUse;

		// One mSubscribed flag covers both the duration and cooldown handlers, so at most one is
		// attached. Each AddAbilityUser is paired with one SubstractAbilityUser on unsubscribe.
		if (!mSubscribed) {
            PlayerController.CoolDownTimer.Elapsed += new ElapsedEventHandler(UpdateDurationEvent);
			PlayerController.AddAbilityUser();
			mSubscribed = true;
		}
	}

	/// <summary>
	/// Activates the cool down timer.
	/// </summary>
	public virtual void ActivateCoolDown()
	{
		if (CurrentAbilityState == Ability.AbilityState.Locked) {
			return;
		}
		
		if (!mSubscribed) {
			// The state changes only inside this guard. While a handler is attached, the whole
			// call does nothing.
			CurrentAbilityState = AbilityState.OnCoolDown;
            PlayerController.CoolDownTimer.Elapsed += new ElapsedEventHandler(UpdateCoolDownEvent);
			PlayerController.AddAbilityUser();
			mSubscribed = true;


            // Counted each time a cooldown starts, including through SetCoolDown with positive
            // seconds.
            Achievements.EventAbilityUsage();

			if (CurrentAbility == Ability.AbilityType.CritChancePotion && Level == 1 && GameData.IsTutorialEnabled(Struts.TutorialType.AbilityUpgrade)) {
				ResourceManager.TutorialController.ShowTutorial(Struts.TutorialType.AbilityUpgrade);
			}
		}
	}

	/// <summary>
	/// Updates the cool down, triggered by the internal timer
	/// </summary>
	/// <param name="source">Source.</param>
	/// <param name="e">E.</param>
	public virtual void UpdateCoolDownEvent (object source, ElapsedEventArgs e)
	{		
		// Ending at 1 makes a cooldown of N run N ticks. Example: 3 becomes 2, then 1, then ends
		// and sets 0.
		if (CoolDown <= 1) { 
            // Removal by a new delegate works because delegates compare equal by target and
            // method.
            PlayerController.CoolDownTimer.Elapsed -= new ElapsedEventHandler(UpdateCoolDownEvent);
			PlayerController.SubstractAbilityUser();

			// Only a cooldown turns into Ready. Any other state set meanwhile is kept.
			if (CurrentAbilityState == AbilityState.OnCoolDown) {
				CurrentAbilityState = AbilityState.Ready;
			}

			// Raised at most once per upgrade, after the cooldown that follows it ends.
			if (updateGUI) {
				updateGUI = false;
				ResourceManager.AbilityGUIController.UpdateUIFlag = true;
			}

			mSubscribed = false;  
			CoolDown = 0;

		} else {
			CoolDown--;
			UpdateStatusText (CoolDown);
		}
	}

    /// <summary>
    /// Updates the duration.
    /// </summary>
    /// <param name="source">Source.</param>
    /// <param name="e">E.</param>
    private void UpdateDurationEvent(object source, ElapsedEventArgs e)
    {
        // Same N-tick rule as the cooldown. A duration of 10 lasts 10 ticks.
        if (Duration <= 1) { 
            PlayerController.CoolDownTimer.Elapsed -= new ElapsedEventHandler(UpdateDurationEvent);
            PlayerController.SubstractAbilityUser();

            // Texts are reset to the full values ready for the next use.
            UpdateStatusText(BaseCoolDown);
            UpdateDurationText(BaseDuration);

            // Must be cleared before RestoreCoolDown, or ActivateCoolDown skips subscribing and
            // the cooldown never ticks.
            mSubscribed = false;  
            RestoreCoolDown();

        } else
        {
             Duration --;
            UpdateDurationText(Duration);
        }
    }

    /// <summary>
    /// Updates the status text.
    /// </summary>
    /// <param name="cooldown">Status.</param>
    private void UpdateStatusText (int cooldown)
	{        
		CoolDownText = SecondsToMinutesPrettyString(cooldown);
		// True from 60 seconds on, when the text includes minutes.
		CoolDownTextBig = cooldown > 59;
	}

    /// <summary>
    /// Updates the duration text.
    /// </summary>
    /// <param name="duration">Duration.</param>
	private void UpdateDurationText(float duration)
	{
        // The cast truncates, so 9.7 shows as 9.
        DurationText = ((int)duration).ToString();
	}

    public bool HaveCurrencyToUpgradeUI()
    {
        return RunicDust.RunicDustUIinteger >= NextLevelRunicCost;
    }

	#endregion

	#region Pretty printing handling

	/// <summary>
	/// Updates to the next level.
	/// </summary>
	public virtual void UpgradeAbility ()
	{		
		// SetLevel ignores levels above MaxLevel. At max level this still resets the cooldown and
		// flags the UI.
		SetLevel(Level + 1);
		// A zero CoolDown lets the upgraded ability be used at once.
		ResetCoolDown();

		CalculatePricesForNextLevel();
		updateGUI = true;
	}

	public virtual void UpdateAbilityDescriptionLevels(Dictionary<int, string> abilityDescription)
	{		
		if (abilityDescription.ContainsKey(Level + 1)) {
			NextLevelAbilityStat = abilityDescription[Level + 1];
		}
		else {
			NextLevelAbilityStat = "MAX";
		}
		// Level 0 shows the level 1 text, so the dictionary must contain key 1 or this throws
		// KeyNotFoundException.
		CurrentLevelAbilityStat = abilityDescription[Math.Max(1, Level)];
	}

	#endregion

	#region Public API

	/// <summary>
	/// Sets the level. Doesn't update the UI so if wishing to update the UI as well, use UpdateAbility.
	/// </summary>
	/// <param name="level">Level.</param>
	public virtual void SetLevel(int level)
	{
		// MaxLevel is 0 until SetMaxLevel is called. Levels above it are dropped without change.
		// Setting 0 does not relock.
		if (level <= MaxLevel) {
			this.Level = level;
			if (Level > 0) {
				CurrentAbilityState = AbilityState.Ready;
			}

			CalculatePricesForNextLevel();
		}
	}

	/// <summary>
	/// Sets the cool downtime for the ability.
	/// </summary>
	/// <param name="seconds">The cool down time in seconds.</param>
	public void SetCoolDown(int seconds)
	{
		if (seconds > 0) {
			ActivateCoolDown();
		} else {
			seconds = 0;
			// Zero or negative input is stored as 0, with state Ready or Locked by level.
			CurrentAbilityState = Level > 0 ? AbilityState.Ready : AbilityState.Locked;
		}
		
		// Written after ActivateCoolDown, so the given seconds replace whatever CoolDown held.
		CoolDown = seconds;
	}

	/// <summary>
	/// Sets the base cost for the ability.
	/// </summary>
	/// <param name="baseCost">Base cost.</param>
	public void SetBaseCost(int baseCost)
	{
		CostBase = baseCost;    
	}

	/// <summary>
	/// Sets the max level the ability can reach.
	/// </summary>
	/// <param name="maxLevel">Max level.</param>
	public void SetMaxLevel(int maxLevel)
	{
		MaxLevel = maxLevel;
	}

	/// <summary>
	/// Unlocks the ability.
	/// </summary>
	public virtual void UnlockAbility ()
	{
		if (this.Level < 1) {
			SetLevel(1);
			CurrentAbilityState = AbilityState.Ready;
		}

		ResourceManager.AbilityGUIController.UpdateUnlocks();
	}

	/// <summary>
	/// Determines whether this instance is at max level.
	/// </summary>
	/// <returns><c>true</c> if this instance is at max level; otherwise, <c>false</c>.</returns>
	public bool IsMaxLevel()
	{
		return Level == MaxLevel;
	}

	/// <summary>
	/// Determines whether this instance is unlocked.
	/// </summary>
	/// <returns><c>true</c> if this instance is unlocked; otherwise, <c>false</c>.</returns>
	public bool IsUnlocked()
	{
		return CurrentAbilityState != AbilityState.Locked && Level != 0;
	}

	/// <summary>
	/// Determines whether this instance is in cool down.
	/// </summary>
	/// <returns><c>true</c> if this instance is in cool down; otherwise, <c>false</c>.</returns>
	private bool IsInCoolDown()
	{
		if (CoolDown > 0) {
			return true;
		}       
		return false;       
	}
	
	#endregion

	#region Helper methods

	/// <summary>
	/// Sets a string into the format minutes:seconds, if the time is
	/// less than 10 seconds, sets a 0 in front (06 instead of 6)
	/// if the time is less than a minute, doesn't show the minutes
	/// Example: 1:08
	/// </summary>
	/// <returns>The to pretty string.</returns>
	/// <param name="totalSeconds">Total seconds.</param>
	private string SecondsToMinutesPrettyString(int totalSeconds)
	{
		int minutes = totalSeconds / 60;
		int seconds = totalSeconds % 60;
		           
		// The shared builder is cleared for reuse. Examples: 68 gives "1:08", 45 gives "45", 0
		// gives "0".
		sBuilder.Length = 0;

		if (minutes > 0) {
			sBuilder.Append(minutes);
			sBuilder.Append(':');
		}
		if (seconds < 10 && minutes > 0) {
			sBuilder.Append('0');
		}
		sBuilder.Append(seconds);

		return sBuilder.ToString();
	}   

	/// <summary>
	/// Calculates the prices for next level.
	/// </summary>
	private void CalculatePricesForNextLevel()
	{
		// Going from level 1 to 2 is free for CritChancePotion. Otherwise the price is level times
		// base, so level 3 with base 100 costs 300, and level 0 costs 0.
		if (CurrentAbility == Ability.AbilityType.CritChancePotion && Level == 1) {
			NextLevelRunicCost = 0;
		}
		else {
			NextLevelRunicCost = Level * CostBase;
		}
	}
    #endregion
}

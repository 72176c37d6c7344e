using System;
using System.Timers;

/// <summary>
/// Holds the player's abilities and the shared one second timer
/// that drives their durations and cool downs.
/// </summary>
public static class PlayerController
{
	private const int POTION_COOLDOWN = 180;
	private const int ENCHANT_COOLDOWN = 300;
	private const int TNT_COOLDOWN = 420;
	private const int DRILL_COOLDOWN = 600;

	private const int POTION_BASE_COST = 25;
	private const int ENCHANT_BASE_COST = 40;
	private const int TNT_BASE_COST = 50;
	private const int DRILL_BASE_COST = 60;

	private static readonly object userLock = new object();
	private static int abilityUsers;

	public static Timer CoolDownTimer { get; private set; }

	public static Ability Potion { get; private set; }
	public static Ability EnchantSpell { get; private set; }
	public static Ability TNT { get; private set; }
	public static Ability Drill { get; private set; }

	/// <summary>
	/// The abilities in the order the biomes unlock them (Desert, Snow, Cave, Nether).
	/// </summary>
	public static Ability[] AbilityArray { get; private set; }

	static PlayerController()
	{
		CoolDownTimer = new Timer(1000);
		CoolDownTimer.AutoReset = true;

		Potion = new PotionCritAbility(POTION_COOLDOWN);
		Potion.SetBaseCost(POTION_BASE_COST);

		EnchantSpell = new global::EnchantSpell(ENCHANT_COOLDOWN);
		EnchantSpell.SetBaseCost(ENCHANT_BASE_COST);

		TNT = new global::TNT(TNT_COOLDOWN);
		TNT.SetBaseCost(TNT_BASE_COST);

		Drill = new global::Drill(DRILL_COOLDOWN);
		Drill.SetBaseCost(DRILL_BASE_COST);

		AbilityArray = new Ability[] { Potion, EnchantSpell, TNT, Drill };
		foreach (Ability ability in AbilityArray) {
			ability.ResetCoolDown();
		}
	}

	#region Timer users

	/// <summary>
	/// Registers an ability listening to the timer; starts the timer for the first one.
	/// </summary>
	public static void AddAbilityUser()
	{
		lock (userLock) {
			abilityUsers++;
			if (abilityUsers == 1) {
				CoolDownTimer.Start();
			}
		}
	}

	/// <summary>
	/// Removes an ability listening to the timer; stops the timer when none is left.
	/// </summary>
	public static void SubstractAbilityUser()
	{
		lock (userLock) {
			abilityUsers = Math.Max(0, abilityUsers - 1);
			if (abilityUsers == 0) {
				CoolDownTimer.Stop();
			}
		}
	}

	#endregion

	#region Public API

	/// <summary>
	/// Spends the runic for the ability's next level and upgrades it.
	/// </summary>
	/// <returns><c>true</c>, if the ability was upgraded, <c>false</c> otherwise.</returns>
	public static bool attemptAbilityUpgrade(Ability ability)
	{
		if (!ability.IsUnlocked() || ability.IsMaxLevel()) {
			return false;
		}

		int cost = ability.NextLevelRunicCost;
		if (cost > 0 && !RunicDust.SpendRunic(cost, Struts.ItemType.None)) {
			return false;
		}

		ability.UpgradeAbility();
		ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.UpgradeAbility);
		AppEventsLogger.LogAbilityUpgrade(ability.Level, ability.AbilityShortName);
		return true;
	}

	/// <summary>
	/// Takes the time spent away since the last save off the cool downs.
	/// </summary>
	public static void UpdateCoolDownTimers(DateTime lastSaveTime)
	{
		TimeSpan away = UnbiasedTime.Instance.UtcNow() - lastSaveTime;
		int secondsAway = away.TotalSeconds > 0 ? (int)Math.Min(away.TotalSeconds, int.MaxValue) : 0;

		foreach (Ability ability in AbilityArray) {
			if (ability.CoolDown > 0) {
				ability.CoolDown = Math.Max(0, ability.CoolDown - secondsAway);
			}
		}
	}

	#endregion
}

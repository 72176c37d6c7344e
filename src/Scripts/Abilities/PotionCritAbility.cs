using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Crit potion ability. Drinking it raises the chance of
/// critical hits while it lasts.
/// </summary>
public class PotionCritAbility : Ability
{
	private const int POTION_MAX_LEVEL = 5;
	private const float POTION_DURATION = 20f;

	private static readonly float[] CritChanceForLevel = { 0f, 0.20f, 0.25f, 0.30f, 0.40f, 0.50f };

	private Dictionary<int, string> AbilityLevelDescription = new Dictionary<int, string>()
	{
		{ 1, "+20% Crit Chance" },
		{ 2, "+25% Crit Chance" },
		{ 3, "+30% Crit Chance" },
		{ 4, "+40% Crit Chance" },
		{ 5, "+50% Crit Chance" }
	};

	public float CritChance { get; private set; }

	public PotionCritAbility (int baseCoolDownValue) : base(baseCoolDownValue)
	{
		CurrentAbility = AbilityType.CritChancePotion;
		AbilityName = "Crit Potion";
		AbilityShortName = "Potion";
		AbilityDescription = "The Potion raises the chance of critical\nhits for 20 seconds.";
		BaseDuration = POTION_DURATION;
		Duration = POTION_DURATION;
		SetMaxLevel(POTION_MAX_LEVEL);
		UpdatePotionStats();
		base.UpdateAbilityDescriptionLevels(AbilityLevelDescription);
	}

	#region Events

	/// <summary>
	/// Activates the ability: throws the potion and raises the crit chance.
	/// </summary>
	/// <returns><c>true</c>, if the ability was activated, <c>false</c> otherwise.</returns>
	public override bool ActivateAbility ()
	{
		bool activate = base.ActivateAbility ();

		if (activate) {
			GameObject.Instantiate(Resources.Load("Prefabs/Abilities/Potion"));
			ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.CritActivate);
			Damage.UpdateCurrentStats();
		}

		return activate;
	}

	/// <summary>
	/// The potion has run out (or a cool down was restored): drop the crit bonus.
	/// </summary>
	public override void ActivateCoolDown ()
	{
		base.ActivateCoolDown();
		Damage.UpdateCurrentStats();
	}

	#endregion

	#region Public API

	public override void SetLevel (int level)
	{
		base.SetLevel(level);
		UpdatePotionStats();
		base.UpdateAbilityDescriptionLevels(AbilityLevelDescription);
	}

	/// <summary>
	/// Updates the crit chance based on the current level.
	/// </summary>
	public void UpdatePotionStats()
	{
		CritChance = CritChanceForLevel[Mathf.Clamp(Level, 0, POTION_MAX_LEVEL)];
	}

	#endregion
}

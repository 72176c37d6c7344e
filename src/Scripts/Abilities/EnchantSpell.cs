using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Enchant spell ability. Enchants the block in front so that
/// breaking it drops several blocks at once.
/// </summary>
public class EnchantSpell : Ability
{
	private const int ENCHANT_MAX_LEVEL = 5;
	private const float ENCHANT_DURATION = 1f;

	private static readonly int[] EnchantQuantityForLevel = { 1, 2, 3, 4, 5, 6 };

	private Dictionary<int, string> AbilityLevelDescription = new Dictionary<int, string>()
	{
		{ 1, "2x Block Drops" },
		{ 2, "3x Block Drops" },
		{ 3, "4x Block Drops" },
		{ 4, "5x Block Drops" },
		{ 5, "6x Block Drops" }
	};

	/// <summary>
	/// How many blocks the enchanted block drops when broken.
	/// </summary>
	public int CurrentBlockLevelEnchantQuantity { get; private set; }

	public EnchantSpell (int baseCoolDownValue) : base(baseCoolDownValue)
	{
		CurrentAbility = AbilityType.EnchantSpell;
		AbilityName = "Enchant Spell";
		AbilityShortName = "Enchant";
		AbilityDescription = "The Enchant Spell enchants the block in front,\nmultiplying the blocks it drops when broken.";
		BaseDuration = ENCHANT_DURATION;
		Duration = ENCHANT_DURATION;
		SetMaxLevel(ENCHANT_MAX_LEVEL);
		UpdateEnchantStats();
		base.UpdateAbilityDescriptionLevels(AbilityLevelDescription);
	}

	#region Events

	/// <summary>
	/// Activates the ability: casts the spell, which enchants the current block.
	/// </summary>
	/// <returns><c>true</c>, if the ability was activated, <c>false</c> otherwise.</returns>
	public override bool ActivateAbility ()
	{
		bool activate = base.ActivateAbility ();

		if (activate) {
			GameObject.Instantiate(Resources.Load("Prefabs/Abilities/EnchantSpell"));
		}

		return activate;
	}

	#endregion

	#region Public API

	public override void SetLevel (int level)
	{
		base.SetLevel(level);
		UpdateEnchantStats();
		base.UpdateAbilityDescriptionLevels(AbilityLevelDescription);
	}

	/// <summary>
	/// Updates the enchant quantity based on the current level.
	/// </summary>
	public void UpdateEnchantStats()
	{
		CurrentBlockLevelEnchantQuantity = EnchantQuantityForLevel[Mathf.Clamp(Level, 0, ENCHANT_MAX_LEVEL)];
	}

	#endregion
}

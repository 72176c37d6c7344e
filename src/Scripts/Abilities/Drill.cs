using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drill ability. Is the pickaxe upgraded to instantly
/// break the block in front (slightly similar to super mode).
/// </summary>
public class Drill : Ability
{
	/// <summary>
	/// Values match ability levels 1 to 5, so (DrillType)Level picks the drill for a level.
	/// </summary>
	public enum DrillType
	{
		Iron = 1,
		Gold = 2,
		Diamond = 3,
		Emerald = 4,
        Ruby = 5
	}

	private struct DrillDefinition
	{
		public int duration;
		public string descriptor;

		public DrillDefinition(DrillType drillType)
		{
			// Built per construction. A type outside 1 to 5 throws KeyNotFoundException.
			// UpdateDrillStats' level check and the max level of 5 keep Level in range.
			Dictionary<DrillType, DrillDefinition> DrillTypes = new Dictionary<DrillType, DrillDefinition>() {
				{ DrillType.Iron, new DrillDefinition() { duration = 10, descriptor = "Iron Drill" } },
				{ DrillType.Gold, new DrillDefinition() { duration = 15, descriptor = "Gold Drill" } },
				{ DrillType.Diamond, new DrillDefinition() { duration = 25, descriptor = "Diamond Drill" } },
				{ DrillType.Emerald, new DrillDefinition() { duration = 40, descriptor = "Emerald Drill" } },
                { DrillType.Ruby, new DrillDefinition() { duration = 60, descriptor = "Ruby Drill" } }
			};

			duration = DrillTypes[drillType].duration;
			descriptor = DrillTypes[drillType].descriptor;
		}
	}
	
	private const int DRILL_MAX_LEVEL = 5;

	/// <summary>
	/// Keys are levels and texts mirror the durations in DrillDefinition. Keep the two in step.
	/// </summary>
	private Dictionary<int, string> AbilityLevelDescription = new Dictionary<int, string>()
    {
        { 1, "10 seconds" },
        { 2, "15 seconds" },
        { 3, "25 seconds" },
        { 4, "40 seconds" },
        { 5, "60 seconds" }   
    };
	
	public Drill (int baseCoolDownValue) : base(baseCoolDownValue)
	{
		CurrentAbility = AbilityType.Drill;
		AbilityName = "Drill";
        AbilityShortName = "Drill";
        AbilityDescription = "The Drill will dig through blocks dealing\nsustained damage until it runs out.";
		SetMaxLevel(DRILL_MAX_LEVEL);
		// Level is 0 here, so nothing is set and BaseDuration stays 0 until a level is set.
		UpdateDrillStats();
	}
	
	#region Events

	/// <summary>
	/// Activates the ability. Does nothing if current state is not ready
	/// or the level is less than 1.
	/// </summary>
	/// <returns><c>true</c>, if the ability was activated and the state set to in use, <c>false</c> otherwise.</returns>
	public override bool ActivateAbility ()
	{
		bool activate = base.ActivateAbility ();
		
		if (activate) {
			// Damage is captured once per activation from the pickaxe's current maximum.
			DamageAbility = PickaxeController.GetMaxDamage();
			GameObject.Instantiate(Resources.Load("Prefabs/Abilities/Drill"));
			GameData.AbilityDrillUsageCounter++;
		}
		
		return activate;
	}
	
	#endregion
	
	#region Public API

	/// <summary>
	/// Sets the level. Doesn't update the UI so if wishing to update the UI as well, use UpdateAbility.
	/// </summary>
	/// <param name="level">Level.</param>
	public override void SetLevel (int level)
	{
		// Base first, so Level is already updated when the drill stats are read.
		base.SetLevel(level);
		UpdateDrillStats();

        base.UpdateAbilityDescriptionLevels(AbilityLevelDescription);

	}

	/// <summary>
	/// Updates the drill stats based on the current level.
	/// </summary>
	public void UpdateDrillStats()
	{
		if (Level < 1) {
			return;
		}
		
		DrillDefinition drillDefinition = new DrillDefinition ((DrillType)this.Level);
		this.Duration = drillDefinition.duration;
		this.BaseDuration = drillDefinition.duration;
		this.AbilityName = drillDefinition.descriptor;
	}

	/// <summary>
	/// Unlocks the ability and updates the drill stats.
	/// </summary>
	public override void UnlockAbility ()
	{
		base.UnlockAbility();
		UpdateDrillStats();
	}
	
	public override void UpgradeAbility ()
	{
		// base.UpgradeAbility already reaches the SetLevel override. The calls below recompute the
		// same values after the cooldown reset and price update.
		base.UpgradeAbility ();
		UpdateDrillStats();
        base.UpdateAbilityDescriptionLevels(AbilityLevelDescription);
	}
	
	#endregion
	
}

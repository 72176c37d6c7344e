using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// TNT ability. Blasts through the blocks in front,
/// breaking several of them one after another.
/// </summary>
public class TNT : Ability
{
	private const int TNT_MAX_LEVEL = 5;
	private const float TNT_DURATION = 1f;
	private const float BLAST_INTERVAL = 0.1f;

	private static readonly int[] BlocksForLevel = { 0, 3, 4, 5, 7, 10 };

	private Dictionary<int, string> AbilityLevelDescription = new Dictionary<int, string>()
	{
		{ 1, "Blasts 3 blocks" },
		{ 2, "Blasts 4 blocks" },
		{ 3, "Blasts 5 blocks" },
		{ 4, "Blasts 7 blocks" },
		{ 5, "Blasts 10 blocks" }
	};

	public int BlastBlocks { get; private set; }

	public TNT (int baseCoolDownValue) : base(baseCoolDownValue)
	{
		CurrentAbility = AbilityType.TNT;
		AbilityName = "TNT";
		AbilityShortName = "TNT";
		AbilityDescription = "The TNT blasts through the blocks in front,\nbreaking them one after another.";
		BaseDuration = TNT_DURATION;
		Duration = TNT_DURATION;
		SetMaxLevel(TNT_MAX_LEVEL);
		UpdateTNTStats();
		base.UpdateAbilityDescriptionLevels(AbilityLevelDescription);
	}

	#region Events

	/// <summary>
	/// Activates the ability: lights the TNT and blasts the blocks.
	/// </summary>
	/// <returns><c>true</c>, if the ability was activated, <c>false</c> otherwise.</returns>
	public override bool ActivateAbility ()
	{
		bool activate = base.ActivateAbility ();

		if (activate) {
			GameObject tnt = GameObject.Instantiate(Resources.Load("Prefabs/Abilities/TNT")) as GameObject;
			ResourceManager.camAnimation.TNTQuake(BlastBlocks * BLAST_INTERVAL, 0.2f);
			ResourceManager.gameLogic.StartCoroutineProxy(Blast(tnt, BlastBlocks));
		}

		return activate;
	}

	private IEnumerator Blast(GameObject tnt, int blocks)
	{
		for (int i = 0; i < blocks; i++) {
			if (GameData.currentBiome.currentBlock.BlockType == BlockIndex.Bedrock) {
				Achievements.UnlockSpecial(Achievements.SpecialEvent.TNTAbilityOnBedrock);
			}
			ResourceManager.BlockLevelManager.blockLevelHit(-1, true);
			yield return new WaitForSeconds(BLAST_INTERVAL);
		}
		GameObject.Destroy(tnt);
	}

	#endregion

	#region Public API

	public override void SetLevel (int level)
	{
		base.SetLevel(level);
		UpdateTNTStats();
		base.UpdateAbilityDescriptionLevels(AbilityLevelDescription);
	}

	/// <summary>
	/// Updates the number of blocks blasted based on the current level.
	/// </summary>
	public void UpdateTNTStats()
	{
		BlastBlocks = BlocksForLevel[Mathf.Clamp(Level, 0, TNT_MAX_LEVEL)];
	}

	#endregion
}

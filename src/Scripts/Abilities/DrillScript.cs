using UnityEngine;
using System.Collections;

/// <summary>
/// The drill the Drill ability spawns: while the ability is in use it digs
/// into the block in front with the damage the ability was activated with.
/// </summary>
public class DrillScript : MonoBehaviour {

	private const float HIT_INTERVAL = 0.15f; //as fast as a pickaxe may swing

	void Start () {
		StartCoroutine(Dig());
	}

	IEnumerator Dig () {
		while (PlayerController.Drill.CurrentAbilityState == Ability.AbilityState.InUse) {
			ResourceManager.BlockLevelManager.blockLevelHit(PlayerController.Drill.DamageAbility, true);
			yield return new WaitForSeconds(HIT_INTERVAL);
		}
		Destroy(this.transform.gameObject);
	}
}

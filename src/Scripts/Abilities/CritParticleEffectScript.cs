using UnityEngine;

/// <summary>
/// Crit effect of the jungle ocelot: while enabled, the ocelot crit bonus is active.
/// </summary>
public class CritParticleEffectScript : MonoBehaviour
{
	void OnEnable()
	{
		GameData.isOcelotActive = true;
		Damage.UpdateCurrentStats();
	}

	void OnDisable()
	{
		GameData.isOcelotActive = false;
		Damage.UpdateCurrentStats();
	}
}

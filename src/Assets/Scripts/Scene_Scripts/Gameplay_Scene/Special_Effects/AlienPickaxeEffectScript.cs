/*
 * Turns the shared rain effects on when graphics quality is above 0 and off otherwise, re-checking
 * on each GameData.QualityChange. When destroyed, it switches them off and unsubscribes.
 */
using UnityEngine;

public class AlienPickaxeEffectScript : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        GameData.QualityChange += CheckQualitySettings;
        // Applied once at start, because the event only reports later changes.
        CheckQualitySettings();
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnDestroy()
    {
        // Only the first effect is checked, as a sign that the set is on, so rainEffects must not
        // be empty.
        if (ResourceManager.rainEffects[0].enabled)
        {
            for (int i = 0; i < ResourceManager.rainEffects.Length; i++)
            {
                ResourceManager.rainEffects[i].enabled = false;
            }
        }
        // Unsubscribing stops the static event from calling into a destroyed object.
        GameData.QualityChange -= CheckQualitySettings;
    }

    void CheckQualitySettings()
    {
        if (GameData.gfxQualitySetting > 0)
        {
            for (int i = 0; i < ResourceManager.rainEffects.Length; i++)
            {
                ResourceManager.rainEffects[i].enabled = true;
            }
        }
        else
        {
            for (int i = 0; i < ResourceManager.rainEffects.Length; i++)
            {
                ResourceManager.rainEffects[i].enabled = false;
            }
        }
    }
}

/*
 * Computes and caches what one tap on a block is worth and picks which result a tap gets.
 * UpdateCurrentStats rebuilds normal and critical block damage, pick rewards and crit chance from
 * the active pickaxe, prestige level, picks per second and any active potion or ocelot bonus.
 * HitFor then rolls against the cached crit chance and returns the matching pair. The crit damage
 * and crit picks stay at their default zero until UpdateCurrentStats runs once, so it must be
 * called before HitFor is used.
 */
using UnityEngine;

public static class Damage
{
    #region VARS
    public const float BASE_TAP_PERCENT_VALUE = 0.4f;
    #endregion
    #region PUBLIC_METHODS
    public static float currentBlockDamage { get; private set; }
    public static float currentBlockDamageCrit { get; private set; }
    public static int currentPickHit { get; private set; }
    public static int currentPickHitCrit { get; private set; }
    public static double currentCritChance { get; private set; }

    static Damage()
    {
        currentBlockDamage = PickaxeController.baseDamage;
        currentPickHit = 1;
        currentCritChance = 0;
    }

    /// <summary>
    /// Returns true for a critical hit. The potion crit counter only grows while the potion ability
    /// is in use.
    /// </summary>
    public static bool HitFor(out float blockDam, out int picks)
    {
        if (IsCritHit())
        {
            if(PlayerController.Potion.CurrentAbilityState == Ability.AbilityState.InUse)
            {
                GameData.AbilityPotionCritHitCounter++;
            }

            blockDam = currentBlockDamageCrit;
            picks = currentPickHitCrit;
            ResourceManager.PlayCriticalHit();
            return true;
        }
        else
        {
            blockDam = currentBlockDamage;
            picks = currentPickHit;
            return false;
        }
    }
    static bool IsCritHit()
    {
        // NextDouble is in [0, 1), so a crit chance of 1 or more makes every hit critical.
        double rand = ResourceManager.rand.NextDouble();
        return rand <= currentCritChance;
    }

    public static void UpdateCurrentStats()
    {
        currentBlockDamage = PickaxeController.GetDamage(PickaxeController.activePickaxe);
        // Scales passive income into a tap reward. For example, prestige level 0 and picksPS 10
        // give 0.4 * 1 * 10 = 4, and the int cast truncates any fraction.
        currentPickHit = (int)(BASE_TAP_PERCENT_VALUE * (PrestigeController.Level + 1) * (float)GameData.picksPS);
        // A small picksPS such as 2 gives 0.8, which truncates to 0, so this line raises it to the
        // minimum of 1.
        currentPickHit = currentPickHit == 0 ? 1 : currentPickHit;
        currentPickHit *= PickaxeController.GetPickMult(PickaxeController.activePickaxe);

        currentCritChance = PickaxeController.GetCritChance(PickaxeController.activePickaxe);
        currentBlockDamageCrit = currentBlockDamage * PickaxeController.GetCritDamageBonus(PickaxeController.activePickaxe);
        currentPickHitCrit = (int)(currentPickHit * PickaxeController.GetCritPicksBonus(PickaxeController.activePickaxe));
        // A crit always pays at least one pick more than a normal hit. For example, a hit of 1
        // with a 1.5 bonus truncates to 1 and is raised to 2.
        currentPickHitCrit = Mathf.Max(currentPickHitCrit, currentPickHit + 1);

        if (PlayerController.Potion.CurrentAbilityState == Ability.AbilityState.InUse)
        {
            //For now just assume the ability has crit chance
            float pCritChance = ((PotionCritAbility)PlayerController.Potion).CritChance;
            // Bonuses add to the pickaxe crit chance, and the cast requires the potion to be a
            // PotionCritAbility.
            currentCritChance += pCritChance;
        }
        if (GameData.isOcelotActive)
        {
            //For now just assume the ocelot belt has crit chance
            currentCritChance += GameData.OcelotCritPercent;
        }
    }
    #endregion
}

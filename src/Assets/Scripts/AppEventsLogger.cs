/*
 * Sends gameplay, purchase, ad and system events to the Facebook SDK's app-event logging. Each
 * public Log method hands a lambda to ExecuteLogCall, and the lambda calls a matching private
 * builder. ExecuteLogCall skips the call while the SDK is not initialized and discards any
 * exception thrown while building or sending. Most builders fill a string-keyed parameter
 * dictionary, mixing SDK-defined parameter names with custom keys, and then call FB.LogAppEvent
 * with either an SDK-defined event name or one of the private constant names. Purchase builders
 * turn an integer cost in hundredths into a float through PurchaseIntToFloat, and two builders go
 * on to call other public loggers.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;

/// <summary>
/// App events logger.  Will log most major game play changes, where system impact is minimal and value is relevant
/// </summary>
public static class AppEventsLogger
{
    #region Core Game Actions
    /// <summary>
    /// These strings are the custom event names passed as the first argument of FB.LogAppEvent.
    /// They are not SDK-defined names, so editing one changes the event name that gets recorded.
    /// </summary>
    private const string GearUnlock = "gear_unlock";
    private const string PickaxeUnlock = "pickaxe_unlock";
    private const string PickaxeUpgrade = "pickaxe_upgrade";
    private const string RandPPSUnlock = "rand_pps_unlock";
    private const string ChestOpen = "chest_opened";
    private const string CreepBuy = "creep_buy";
    private const string MobKill = "creep_kill";
    private const string OnFire = "on_fire";
    private const string AbilityUpgrade = "ability_upgrade";
    #endregion

    #region Prestige & IAP
    /// <summary>
    /// Names for prestige, purchase-outcome and runic-spend events. ValidPurchase is also sent by
    /// _logPurchase, in addition to the SDK purchase event, whenever the scenario is Verified.
    /// </summary>
    private const string Prestige = "prestige";
    private const string ManualPurchase = "manual_purchase";
    private const string ValidPurchase = "valid_purchase";
    private const string FailedPurchase = "failed_purchase";
    private const string DeprecatedIAP = "deprecated_IAP";
    private const string RunicSpend = "runic_spend";
    #endregion

    #region Ads
    /// <summary>
    /// Ad lifecycle event names. _logAdInitiated also uses AdInit as its ContentID value.
    /// </summary>
    private const string AdInit = "ad_initiated";
    private const string AdComplete = "ad_completed";
    private const string AdFailed = "ad_failed";
    #endregion

    #region System
    /// <summary>
    /// Names for share, cloud save, load, popup and error events. CloudUpload, CloudDownload,
    /// TimeTraveler and LoadRecovery are sent with no parameters.
    /// </summary>
    private const string ShareInit = "share_init";
    private const string CloudUpload = "cloud_upload";
    private const string CloudDownload = "cloud_download";
    private const string TimeTraveler = "time_travler";
    private const string LoadRecovery = "load_recovery";
    private const string HashFailure = "hash_failure";
    private const string AmpRedemption = "amp_code_redeem";
    private const string VersionPopup = "ver_popup_complete";
    private const string NotifPopup = "notification_popup";
    private const string AMPPopup = "amp_codes_popup";
    private const string Error = "error";
    #endregion

    /// <summary>
    /// Activation happens only outside the editor and only once FB reports it is initialized;
    /// otherwise the method does nothing. Nothing in this class initializes FB, so the caller must
    /// do that first.
    /// </summary>
    public static void FacebookAppActivate()
    {
        if (!Application.isEditor && FB.IsInitialized)
        {
            FB.ActivateApp();
        }
    }

	/// <summary>
	/// Every public Log method passes through here. When FB is not initialized, the lambda never
	/// runs, so the parameter dictionary is never built and helpers such as
	/// PickaxeController.GetLevel are never called. Exceptions raised while building parameters or
	/// inside the SDK call are caught and discarded, so a logging call does not throw into game
	/// code.
	/// </summary>
	public static void ExecuteLogCall( System.Action method )
    {
        if (!FB.IsInitialized) return;
        try
        {
            // Runs synchronously on the caller's thread. The builder reads the captured arguments
            // at this moment.
            method.Invoke();
		}
        catch(System.Exception)
        {

        }
    }
    #region busy logging calls
    /// <summary>
    /// Each wrapper below captures its arguments in a closure and defers all work to the private
    /// builder of the same name, through ExecuteLogCall.
    /// </summary>
    public static void LogTutorial(Struts.TutorialType tutType, bool completed = false)
    {
        ExecuteLogCall(() => _logTutorial(tutType, completed));
    }

    public static void LogAchievement(Achievements.AcIds id)
    {
        ExecuteLogCall(() => _logAchievement(id));
    }

    public static void LogBiomeUnlock(Struts.Biomes biome, string currentPPS, Pickaxe bestPick, int inventoryRunicValue)
    {
        ExecuteLogCall(() => _logBiomeUnlock(biome, currentPPS, bestPick, inventoryRunicValue));
    }

    public static void LogOnFire()
    {
        ExecuteLogCall(() => _logOnFire());
    }

    public static void LogAbilityUpgrade(int level, string ability)
    {
        ExecuteLogCall(() => _logAbilityUpgrade(level, ability));
    }

    public static void LogMobKill(Struts.Biomes biome, string mobType)
    {
        ExecuteLogCall(() => _logCreepKill(biome, mobType));
    }

    public static void LogLeaderboardOpen(double score)
    {
        ExecuteLogCall(() => _logLeaderboardOpen(score));
    }

    public static void LogAchievementsOpen()
    {
        ExecuteLogCall(() => _logAchievementsOpen());
    }

    public static void LogStatsOpen()
    {
        ExecuteLogCall(() => _logStatsOpen());
    }

    public static void LogShareInit(SocialEvent.shareType type)
    {
        ExecuteLogCall(() => _logShareInit(type));
    }

    public static void LogPicksSpent(double picks, string content)
    {
        ExecuteLogCall(() => _logPicksSpent(picks, content));
    }

    public static void LogCreepBuy()
    {
        ExecuteLogCall(() => _logCreepBuy());
    }

    public static void LogGearUnlock(Struts.PPSEquipment item, int level)
    {
        ExecuteLogCall(() => _logGearUnlock(item, level));
    }

    public static void LogPickaxeUnlock(Pickaxe pick, string source)
    {
        ExecuteLogCall(() => _logPickaxeUnlock(pick, source));
    }

    public static void LogPickaxeUpgrade(Pickaxe pick, int level, string source)
    {
        ExecuteLogCall(() => _logPickaxeUpgrade(pick,level,source));
    }

    public static void LogRandomPPSUnlock(Struts.PPSCompanion ppsItem, int level, Inventory.ItemCost iCost)
    {
        ExecuteLogCall(() => _logRandomPPSUnlock(ppsItem,level,iCost));
    }

	/// <summary>
	/// quantityAwarded defaults to 1 and becomes the event's valueToSum.
	/// </summary>
	public static void LogAmpCodeRedemption(string itemAwarded, string inputCode, int quantityAwarded = 1) {
		ExecuteLogCall(() => _logAmpCodeRedemption(itemAwarded, inputCode, quantityAwarded));
	}

    public static void LogVersionPopupComplete(bool didUpdate, string version) {
        ExecuteLogCall(() => _logVersionPopupComplete(didUpdate, version));
    }

    public static void LogNotifPopupComplete(bool success) {
        ExecuteLogCall(() => _logNotifPopupComplete(success));
    }

    public static void LogAMPPopupComplete(bool success) {
        ExecuteLogCall(() => _logAMPPopupComplete(success));
    }

    public static void LogChestOpen(ChestDrops drops)
    {
        ExecuteLogCall(() => _logChestOpen(drops));
    }

    public static void LogPrestige(int prestigeLevel, int runicAwarded, string currentPPS, Pickaxe bestPick)
    {
        ExecuteLogCall(() => _logPrestige(prestigeLevel, runicAwarded, currentPPS, bestPick));
    }

    public static void LogPurchaseInitiated(Struts.IAP iap, string info)
    {
        ExecuteLogCall(() => _logPurchaseInitiated(iap, info));
    }

    public static void LogPurchase(Struts.IAP iap, PFRecieptValidation.PurchaseCompletedScenarios scenario)
    {
        ExecuteLogCall(() => _logPurchase(iap,scenario));
    }

    public static void LogValidPurchase(Struts.IAP iap)
    {
        ExecuteLogCall(() => _logValidPurchase(iap));
    }

    /// <summary>
    /// iap is nullable. Passing null gives a failure event with a cost of 0 and no ContentID.
    /// </summary>
    public static void LogPurchaseFailure(string errorCode, Struts.IAP? iap, string extra = null)
    {
        ExecuteLogCall(() => _logPurchaseFailure(errorCode, iap, extra));
    }

    public static void LogDeprecatedIAPUnlock(Struts.deprecatedIAP dIAP)
    {
        ExecuteLogCall(() => _logDeprecatedIAPUnlock(dIAP));
    }

    public static void LogRunicSpent(float runicSpent, string item)
    {
        ExecuteLogCall(() => _logRunicSpent(runicSpent, item));
    }

    public static void LogAdInitiated()
    {
        ExecuteLogCall(() => _logAdInitiated());
    }

    public static void LogAdComplete(string adTag, bool dailyBonus, float award)
    {
        ExecuteLogCall(() => _logAdComplete(adTag, dailyBonus, award));
    }

    public static void LogAdFailure(string adTag, string extra = null, bool skipped = false)
    {
        ExecuteLogCall(() => _logAdFailure(adTag, extra,skipped));
    }

    public static void LogCloudUpload()
    {
        ExecuteLogCall(() => _logCloudUpload());
    }

    public static void LogCloudDownload()
    {
        ExecuteLogCall(() => _logCloudDownload());
    }

    public static void LogTimeTraveler()
    {
        ExecuteLogCall(() => _logTimeTraveler());
    }

    public static void LogLoadRecovery()
    {
        ExecuteLogCall(() => _logLoadRecovery());
    }

    public static void LogHashFailure(string source)
    {
        ExecuteLogCall(() => _logHashFailure(source));
    }

    public static void LogError(string errorCode)
    {
        ExecuteLogCall(() => _logError(errorCode));
    }
    #endregion
    #region logging
    /// <summary>
    /// completed is turned into the char '1' or '0' and stored as a char object, not a string. It
    /// goes under both the SDK Success key and the custom pc_tutorial_step key. For example,
    /// completed=false stores '0' in both.
    /// </summary>
    private static void _logTutorial(Struts.TutorialType tutType, bool completed )
    {
        char success = completed ? '1':'0';
        var eventIndicators = new Dictionary<string, object>();
        eventIndicators[AppEventParameterName.Success] = success;
        eventIndicators[AppEventParameterName.ContentID] = tutType.ToString();
        eventIndicators["pc_tutorial_step"] = success;

        // The event is always CompletedTutorial, even when completed is false. Only the Success
        // and step parameters tell a started tutorial from a finished one.
        FB.LogAppEvent(AppEventName.CompletedTutorial,valueToSum:1,parameters:eventIndicators);       
    }

    private static void _logAchievement(Achievements.AcIds id)
    {
        var eventIndicators = new Dictionary<string, object>();
        eventIndicators[AppEventParameterName.Success] = true;
        eventIndicators[AppEventParameterName.ContentID] = id.ToString();
        FB.LogAppEvent(AppEventName.UnlockedAchievement,valueToSum:1,parameters:eventIndicators);
    }

    /// <summary>
    /// Level is the biome enum's underlying integer as a string. ContentID is the biome's
    /// description text from GetEnumDescription.
    /// </summary>
    private static void _logBiomeUnlock(Struts.Biomes biome, string currentPPS, Pickaxe bestPick, int inventoryRunicValue)
    {
        int level = (int)biome;
        var eventIndicators = new Dictionary<string, object>();
        eventIndicators[AppEventParameterName.Level] = level.ToString();
        eventIndicators[AppEventParameterName.ContentID] = biome.GetEnumDescription();
        eventIndicators[AppEventParameterName.ContentType] = "biome";
        eventIndicators["current_pps"] = currentPPS;
        // Formats as the pickaxe name, a colon, then its current level. For example, Bone at level
        // 3 gives "Bone:3".
        eventIndicators["best_pick"] = bestPick.ToString() + ":" + PickaxeController.GetLevel(bestPick).ToString();
        eventIndicators["inv_runic_value"] = inventoryRunicValue.ToString();

        // The second positional argument is valueToSum, so this event sums the inventory runic
        // value instead of counting 1.
        FB.LogAppEvent(AppEventName.AchievedLevel, inventoryRunicValue,eventIndicators);
    }

    private static void _logOnFire()
    {
        // Uses the overload with no parameters, so only the event name is recorded.
        FB.LogAppEvent(OnFire);
    }

    /// <summary>
    /// The level is sent as a string, and the ability name is sent as ContentID.
    /// </summary>
    private static void _logAbilityUpgrade(int level, string ability)
    {
        var eventIndicators = new Dictionary<string, object>();
        eventIndicators[AppEventParameterName.Level] = level.ToString();
        eventIndicators[AppEventParameterName.ContentID] = ability;

        FB.LogAppEvent(AbilityUpgrade, valueToSum:1,parameters:eventIndicators);
    }

    /// <summary>
    /// The biome description is written twice, under ContentType and under the custom "biome" key.
    /// The numeric enum value goes under Level.
    /// </summary>
    private static void _logCreepKill(Struts.Biomes biome, string mobType)
    {
        var eventIndicators = new Dictionary<string, object>();
        eventIndicators[AppEventParameterName.Level] = ((int)biome).ToString();
        eventIndicators[AppEventParameterName.ContentType] = biome.GetEnumDescription();
        eventIndicators["biome"] = biome.GetEnumDescription();
        eventIndicators["mob_type"] = mobType;

        FB.LogAppEvent(MobKill,valueToSum:1,parameters:eventIndicators);
    }

    /// <summary>
    /// The score is stored as text, while valueToSum stays 1. Each open counts once, whatever the
    /// score.
    /// </summary>
    private static void _logLeaderboardOpen(double score)
    {
        var eventIndicators = new Dictionary<string, object>();
        eventIndicators[AppEventParameterName.ContentID] = "Leaderboard";
        eventIndicators["score"] = score.ToString();

        // Leaderboard, achievements and statistics opens all share the SDK ViewedContent event.
        // Only ContentID tells them apart.
        FB.LogAppEvent(AppEventName.ViewedContent,valueToSum:1,parameters:eventIndicators);        
    }

    private static void _logAchievementsOpen()
    {
        var eventIndicators = new Dictionary<string, object>();
        eventIndicators[AppEventParameterName.ContentID] = "Achievements";

        FB.LogAppEvent(AppEventName.ViewedContent, valueToSum: 1, parameters: eventIndicators);
    }

    private static void _logStatsOpen()
    {
        var eventIndicators = new Dictionary<string, object>();
        eventIndicators[AppEventParameterName.ContentID] = "Statistics";

        FB.LogAppEvent(AppEventName.ViewedContent, valueToSum: 1, parameters: eventIndicators);
    }

    /// <summary>
    /// The share type enum name is used as ContentID.
    /// </summary>
    private static void _logShareInit(SocialEvent.shareType type)
    {
        var eventIndicators = new Dictionary<string, object>();
        eventIndicators[AppEventParameterName.ContentID] = type.ToString();

        FB.LogAppEvent(ShareInit, valueToSum: 1, parameters: eventIndicators);        
    }

    /// <summary>
    /// The picks value is narrowed from double to float for valueToSum. Float keeps about seven
    /// significant digits, so very large pick counts are rounded in the summed value.
    /// </summary>
    private static void _logPicksSpent(double picks, string content)
    {
        float floatedPicks = (float)picks;
        var eventIndicators = new Dictionary<string, object>();
        eventIndicators[AppEventParameterName.ContentID] = content;
       
        // Uses the SDK SpentCredits event, with the amount as the sum and the spent-on content as
        // ContentID.
        FB.LogAppEvent(AppEventName.SpentCredits, floatedPicks, eventIndicators);
    }

    private static void _logCreepBuy()
    {
        FB.LogAppEvent(CreepBuy);
    }

    /// <summary>
    /// The equipment enum name becomes ContentID, and the gear level becomes Level.
    /// </summary>
    private static void _logGearUnlock(Struts.PPSEquipment item, int level)
    {
        var eventIndicators = new Dictionary<string,object>();
        eventIndicators[AppEventParameterName.Level] = level.ToString();
        eventIndicators[AppEventParameterName.ContentID] = item.ToString();
        FB.LogAppEvent(GearUnlock, valueToSum: 1, parameters: eventIndicators);        
    }

    /// <summary>
    /// source records where the pickaxe came from. _logDeprecatedIAPUnlock passes
    /// "deprecatedIAP_restore" here.
    /// </summary>
    private static void _logPickaxeUnlock(Pickaxe pick, string source)
    {
        var eventIndicators = new Dictionary<string, object>();
        eventIndicators[AppEventParameterName.ContentID] = pick.ToString();
        eventIndicators["source"] = source;
        FB.LogAppEvent(PickaxeUnlock, valueToSum: 1, parameters: eventIndicators);       
    }

    /// <summary>
    /// The level goes under a custom lowercase "level" key, not the SDK Level parameter used by the
    /// gear and ability events.
    /// </summary>
    private static void _logPickaxeUpgrade(Pickaxe pick, int level, string source)
    {
        var eventIndicators = new Dictionary<string, object>();
        eventIndicators[AppEventParameterName.ContentID] = pick.ToString();
        eventIndicators["source"] = source;
        eventIndicators["level"] = level.ToString();
        FB.LogAppEvent(PickaxeUpgrade, valueToSum: 1, parameters: eventIndicators);
    }

    /// <summary>
    /// The currency block is mapped from BlockIndex to an inventory index and then to its short
    /// name. The cost is recorded both as a string parameter and as valueToSum.
    /// </summary>
    private static void _logRandomPPSUnlock(Struts.PPSCompanion ppsItem, int level, Inventory.ItemCost iCost)
    {
        var eventIndicators = new Dictionary<string, object>();
        eventIndicators[AppEventParameterName.Level] = level.ToString();
        eventIndicators[AppEventParameterName.ContentID] = ppsItem.ToString();
        eventIndicators["block"] = Inventory.getShortName(Inventory.GetInventoryIndexForBlock(iCost.currencyBlock));
        eventIndicators["cost"] = iCost.cost.ToString();
        FB.LogAppEvent(RandPPSUnlock, iCost.cost, eventIndicators);
    }

	/// <summary>
	/// The awarded item goes under ContentType and the entered code under ContentID. The quantity
	/// is the summed value.
	/// </summary>
	private static void _logAmpCodeRedemption(string itemAwarded, string inputCode, int quantityAwarded) {
		var eventIndicators = new Dictionary<string, object>();
		eventIndicators[AppEventParameterName.ContentType] = itemAwarded;
		eventIndicators[AppEventParameterName.ContentID] = inputCode;
		FB.LogAppEvent(AmpRedemption, quantityAwarded, eventIndicators);
	}
	
    /// <summary>
    /// Success here is the string "1" or "0", unlike the char used by _logTutorial. The readable
    /// choice and the version string go alongside it.
    /// </summary>
    private static void _logVersionPopupComplete(bool didUpdate, string version) {
        var eventIndicators = new Dictionary<string, object>();
        eventIndicators[AppEventParameterName.Success] = didUpdate ? "1" : "0";
        eventIndicators["choice"] = didUpdate ? "updated" : "dismissed";
        eventIndicators["version"] = version;
        FB.LogAppEvent(VersionPopup, valueToSum: 1, parameters: eventIndicators);
    }

    /// <summary>
    /// The notification and AMP popup builders build identical parameters and differ only in event
    /// name.
    /// </summary>
    private static void _logNotifPopupComplete(bool success) {
        var eventIndicators = new Dictionary<string, object>();
        eventIndicators[AppEventParameterName.Success] = success ? "1" : "0";
        eventIndicators["choice"] = success ? "Accept" : "Dismiss";
        FB.LogAppEvent(NotifPopup, valueToSum: 1, parameters: eventIndicators);
    }

    private static void _logAMPPopupComplete(bool success) {
        var eventIndicators = new Dictionary<string, object>();
        eventIndicators[AppEventParameterName.Success] = success ? "1" : "0";
        eventIndicators["choice"] = success ? "Accept" : "Dismiss";
        FB.LogAppEvent(AMPPopup, valueToSum: 1, parameters: eventIndicators);
    }

    /// <summary>
    /// Logs the chest open.  Will give the size of chest, then the items that dropped in the chest
    /// </summary>
    /// <param name="drops">Drops.</param>
    private static void _logChestOpen(ChestDrops drops)
    {        
        // total collects the sum of blockQuantity and becomes valueToSum. It stays 0 when the
        // chest has no block quantities.
        float total = 0f;
        string combinedBlocks = string.Empty;
        var eventIndicators = new Dictionary<string, object>();
        eventIndicators[AppEventParameterName.ContentID] = drops.size.ToString();
        // A PPS companion takes precedence over a seasonal item, and "none" is used when neither
        // has a value. The upgrade key below follows the same order: chest treasure, then seasonal
        // treasure.
        eventIndicators["item"] = drops.genPPScompanion.HasValue ? drops.genPPScompanion.ToString() : drops.genSeasonalItem.HasValue ? drops.genSeasonalItem.ToString():"none";
        eventIndicators["upgrade"] = drops.genChestTreasure.HasValue ? drops.genChestTreasure.ToString() : drops.genSeasonalTreasure.HasValue ? drops.genSeasonalTreasure.ToString():"none";
        eventIndicators["pickaxe"] = drops.genPickaxe.HasValue ? drops.genPickaxe.ToString(): "none";

        //put them in block order for consistency in data
        int[] intArrays = new int[drops.generatedBlocks.Length];
        // The block enums are copied to ints so they can be sorted numerically. The same set of
        // drops then gives the same string whatever order they were generated in.
        for(int idx = 0; idx < drops.generatedBlocks.Length; idx++)
        {
            intArrays[idx] = (int)drops.generatedBlocks[idx];
        }
        // For example, generated blocks with values 5 and 2 sort to 2 then 5. The string below is
        // then block 2's short name, a comma, block 5's short name, a comma. An empty drop list
        // gives an empty string.
        System.Array.Sort(intArrays);
        foreach(int blk in intArrays)
        {
            // Each short name is followed by a comma, so a non-empty string always ends with a
            // trailing comma.
            combinedBlocks += Inventory.getShortName(Inventory.GetInventoryIndexForBlock((BlockIndex)blk)) + ",";
        }

        eventIndicators["blocks"] = combinedBlocks;

        // Quantities are summed separately from the block list. Nothing here checks that the two
        // arrays line up.
        foreach(int quant in drops.blockQuantity)
        {
            total += quant;
        }
        FB.LogAppEvent(ChestOpen,valueToSum:total, parameters:eventIndicators);
    }

    /// <summary>
    /// runicAwarded is both a string parameter and the summed value. best_pick uses the same
    /// "name:level" format as the biome event.
    /// </summary>
    private static void _logPrestige(int prestigeLevel, int runicAwarded, string currentPPS, Pickaxe bestPick)
    {
        var eventIndicators = new Dictionary<string, object>();
        eventIndicators[AppEventParameterName.Level] = prestigeLevel.ToString();
        eventIndicators["runic_awarded"] = runicAwarded.ToString();
        eventIndicators["current_pps"] = currentPPS;
        eventIndicators["best_pick"] = bestPick.ToString() + ":" + PickaxeController.GetLevel(bestPick).ToString();
        FB.LogAppEvent(Prestige, valueToSum: runicAwarded, parameters: eventIndicators);      
    }

    /// <summary>
    /// Splits an integer cost in hundredths into whole and fractional parts. For example, 499 gives
    /// 4 and 99, so 4 + 0.99 = 4.99. A negative input keeps the sign in both parts because C#
    /// integer division truncates toward zero: -150 gives -1 and -50, so -1.5.
    /// </summary>
    private static float PurchaseIntToFloat(int cost)
    {
        int dollars = cost / 100;
        int cents = cost % 100;
        float output = dollars;

        output += cents / 100.0f;

        return output;  
    }

    /// <summary>
    /// Cost comes from Struts.CostIntForIAP and is converted to a float amount. info is recorded as
    /// the checkout location.
    /// </summary>
    private static void _logPurchaseInitiated(Struts.IAP iap, string info)
    {
        float cost = PurchaseIntToFloat(Struts.CostIntForIAP(iap));
        var eventIndicators = new Dictionary<string, object>();
        eventIndicators[AppEventParameterName.ContentID] = iap.ToString();
        eventIndicators["location"] = info;

        FB.LogAppEvent(AppEventName.InitiatedCheckout,valueToSum:cost,parameters:eventIndicators);   
    }
	
	
    /// <summary>
    /// Logs the SDK purchase event in "USD" with the IAP name and the validation scenario. The
    /// scenario is recorded whether or not it is Verified.
    /// </summary>
    private static void _logPurchase(Struts.IAP iap, PFRecieptValidation.PurchaseCompletedScenarios scenario)
    {
        float cost = PurchaseIntToFloat(Struts.CostIntForIAP(iap));
        var eventIndicators = new Dictionary<string, object>();
        eventIndicators[AppEventParameterName.ContentID] = iap.ToString();
        eventIndicators["scenario"] = scenario.ToString();

        FB.LogPurchase(cost, "USD", eventIndicators);
        // A verified purchase also goes through the public LogValidPurchase. That call passes
        // through ExecuteLogCall again, so a failure there is caught on its own and does not undo
        // the purchase event already sent.
        if(scenario == PFRecieptValidation.PurchaseCompletedScenarios.Verified)
        {
            LogValidPurchase(iap);
        }
    }

    /// <summary>
    /// Reuses the same cost conversion as the other purchase events, so valid_purchase sums match
    /// the amount sent to FB.LogPurchase.
    /// </summary>
    private static void _logValidPurchase(Struts.IAP iap)
    {
        float cost = PurchaseIntToFloat(Struts.CostIntForIAP(iap));
        var eventIndicators = new Dictionary<string, object>();
        eventIndicators[AppEventParameterName.ContentID] = iap.ToString();

        FB.LogAppEvent(ValidPurchase,valueToSum: cost, parameters:eventIndicators);        
    }

    /// <summary>
    /// Cost is taken from the IAP when one is given, otherwise 0.
    /// </summary>
    private static void _logPurchaseFailure(string errorCode, Struts.IAP? iap, string extra)
    {
        float cost = iap.HasValue ? PurchaseIntToFloat(Struts.CostIntForIAP(iap.Value)) : 0f;
        var eventIndicators = new Dictionary<string, object>();
        // For a nullable enum, the null test matches !HasValue, and ToString gives the enum name.
        if (iap != null)
        {
            eventIndicators[AppEventParameterName.ContentID] = iap.ToString();
            eventIndicators[AppEventParameterName.ContentID] = iap.ToString();
        }
        eventIndicators["ErrorCode"] = errorCode;
        // Extra is left out when it is null or empty, unlike _logAdFailure, which checks only for
        // null.
        if (!string.IsNullOrEmpty(extra))
        {
            eventIndicators["Extra"] = extra;
        }
        FB.LogAppEvent(FailedPurchase, valueToSum: cost,parameters:eventIndicators);      
    }

    /// <summary>
    /// Always logs the deprecated IAP event first. The five listed values then also log a pickaxe
    /// unlock with source "deprecatedIAP_restore". Any other value logs only the first event.
    /// </summary>
    private static void _logDeprecatedIAPUnlock(Struts.deprecatedIAP dIAP)
    {
        var eventIndicators = new Dictionary<string, object>();
        eventIndicators[AppEventParameterName.ContentID] = dIAP.ToString();
        FB.LogAppEvent(DeprecatedIAP, valueToSum: 1, parameters: eventIndicators);

        switch (dIAP)
        {
            // LogPickaxeUnlock goes through ExecuteLogCall again, so each unlock is sent as a
            // separate event.
            case Struts.deprecatedIAP.BonePickaxe: LogPickaxeUnlock(Pickaxe.Bone, "deprecatedIAP_restore"); break;
            case Struts.deprecatedIAP.BWPickaxe: LogPickaxeUnlock(Pickaxe.BlackAndWhite, "deprecatedIAP_restore"); break;
            case Struts.deprecatedIAP.ChestPickaxe: LogPickaxeUnlock(Pickaxe.Chest, "deprecatedIAP_restore"); break;
            case Struts.deprecatedIAP.CookiePickaxe: LogPickaxeUnlock(Pickaxe.CookieStaff, "deprecatedIAP_restore"); break;
            case Struts.deprecatedIAP.TorchPickaxe: LogPickaxeUnlock(Pickaxe.Torch, "deprecatedIAP_restore"); break;
            default: break;
        }

        
    }

    /// <summary>
    /// Only the item is a parameter. The runic amount goes in as the float sum.
    /// </summary>
    private static void _logRunicSpent(float runicSpent, string item)
    {
        var eventIndicators = new Dictionary<string, object>();
        eventIndicators["item"] = item;
        FB.LogAppEvent(RunicSpend, runicSpent, eventIndicators);

    }

    private static void _logAdInitiated()
    {
        var eventIndicators = new Dictionary<string, object>();
        eventIndicators[AppEventParameterName.ContentID] = AdInit;
        FB.LogAppEvent(AdInit, valueToSum: 1, parameters: eventIndicators);        
    }

    /// <summary>
    /// dailyBonus is stored as the int 1 or 0, and the award amount becomes valueToSum.
    /// </summary>
    private static void _logAdComplete(string adTag, bool dailyBonus, float award)
    {
        var eventIndicators = new Dictionary<string, object>();
        eventIndicators[AppEventParameterName.ContentID] = adTag;
        eventIndicators["dailyBonus"] = dailyBonus ? 1 : 0;
        FB.LogAppEvent(AdComplete, award, eventIndicators);        
    }

    private static void _logAdFailure(string adTag, string extra, bool skipped)
    {
        var eventIndicators = new Dictionary<string, object>();
        eventIndicators[AppEventParameterName.ContentID] = adTag;
        // Only null is excluded, so an empty extra string is still recorded.
        if (extra != null)
        {
            eventIndicators["extra"] = extra;
        }
        // skipped is recorded as the int 1 or 0, so skipped ads and other failures share one
        // event.
        eventIndicators["skipped"] = skipped ? 1:0;
        FB.LogAppEvent(AdFailed, valueToSum: 1, parameters: eventIndicators);
    }

    private static void _logCloudUpload()
    {
        FB.LogAppEvent(CloudUpload);
    }

    private static void _logCloudDownload()
    {
        FB.LogAppEvent(CloudDownload);
    }

    private static void _logTimeTraveler()
    {
        FB.LogAppEvent(TimeTraveler);
    }

    /// <summary>
    /// Logs a failed load event
    /// </summary>
    private static void _logLoadRecovery()
    {
        FB.LogAppEvent(LoadRecovery);
    }

    /// <summary>
    /// The caller's source string is the only detail recorded, as ContentID.
    /// </summary>
    private static void _logHashFailure(string source)
    {
        var eventIndicators = new Dictionary<string, object>();
        eventIndicators[AppEventParameterName.ContentID] = source;
        FB.LogAppEvent(HashFailure, valueToSum: 1, parameters: eventIndicators);   
    }

    /// <summary>
    /// The error code is sent as ContentID under the single Error event name. Different codes are
    /// therefore grouped under one event.
    /// </summary>
    private static void _logError(string errorCode)
    {
        var eventIndicators = new Dictionary<string, object>();
        eventIndicators[AppEventParameterName.ContentID] = errorCode;
        FB.LogAppEvent(Error, valueToSum: 1, parameters: eventIndicators);        
    }
    #endregion
}

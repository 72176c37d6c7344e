/*
 * Redeeming a code upper-cases it and requires a PlayFab login. If there is no login, it starts
 * authentication and reports failure. Otherwise it fetches the single title-data key for the code
 * and hands its value to AwardItems. AwardItems grants each valid entry and returns true if at
 * least one was granted; that result goes to the callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;

/// <summary>
/// Redeems AMP codes against the title data: key "amp_CODE" holds the awards as "item:quantity,item:quantity"
/// (item: runic, chest, or a pickaxe name).
/// </summary>
public static class AMPCodes {
    const string CODE_KEY_PREFIX = "amp_";

    public static void RedeemCode(string code, Action<bool> callback) {
        // " abc1 " becomes "ABC1", so the key looked up is "amp_ABC1".
        string inputCode = code.Trim().ToUpperInvariant();
        if (!PlayFabClientAPI.IsClientLoggedIn()) {
            // Sign-in is started, but this attempt still reports failure; the player has to redeem
            // again once logged in.
            PFAuthController.PlayFabAuth(false);
            callback(false);
            return;
        }

        string codeKey = CODE_KEY_PREFIX + inputCode;
        PlayFabClientAPI.GetTitleData(new GetTitleDataRequest { Keys = new List<string> { codeKey } }, (GetTitleDataResult result) => {
            string awards;
            // No data, no such key, or an empty value all count as an invalid code.
            if (result.Data == null || !result.Data.TryGetValue(codeKey, out awards) || string.IsNullOrEmpty(awards)) {
                callback(false);
                return;
            }
            callback(AwardItems(awards, inputCode));
        }, (PlayFabError err) => {
            // The PlayFab error enum is logged as its number.
            AppEventsLogger.LogError("playfab_ampcode_error_" + ((int)err.Error).ToString());
            callback(false);
        }, null);
    }

    static bool AwardItems(string awards, string inputCode) {
        bool awarded = false;
        foreach (string entry in awards.Split(PFVersionCheck.ITEM_SEPERATOR)) {
            string[] pair = entry.Trim().Split(PFVersionCheck.ITEM_MID_SPLIT);
            int quantity;
            // Entries that do not split into exactly two parts, or whose quantity is not an
            // integer of 1 or more, are skipped: "runic:0" and "chest" award nothing.
            if (pair.Length != 2 || !int.TryParse(pair[1], out quantity) || quantity < 1) {
                continue;
            }

            string item = pair[0].Trim();
            Pickaxe pick;
            if (item.Equals("runic", StringComparison.OrdinalIgnoreCase)) {
                RunicDust.AwardRunic(quantity);
            } else if (item.Equals("chest", StringComparison.OrdinalIgnoreCase)) {
                // A chest entry grants one large chest whatever its quantity; quantity is reset to
                // 1 only for the log below.
                GameData.AwardLargeChest();
                quantity = 1;
            } else if (Enum.TryParse(item, true, out pick) && Enum.IsDefined(typeof(Pickaxe), pick)) {
                // A pickaxe that is already unlocked is skipped and does not count as an award.
                if (!PickaxeController.IsLocked(pick)) {
                    continue;
                }
                PickaxeController.UnlockPickaxe(pick);
                GameData.PickaxeSpinInAnimation(pick);
                AppEventsLogger.LogPickaxeUnlock(pick, "amp_code");
                quantity = 1;
            } else {
                continue;
            }
            AppEventsLogger.LogAmpCodeRedemption(item, inputCode, quantity);
            awarded = true;
        }
        return awarded;
    }
}

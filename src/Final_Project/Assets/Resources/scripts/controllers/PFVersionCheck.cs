/*
 * Checks PlayFab title data at most once an hour for a newer app version and for the current
 * special events. ExecuteCheck requests title data when a check is due. If there is no session, it
 * only starts a login, and the fetch waits for a later call. GetTitleDataResponse compares the
 * server version with the built-in "2.00" through UpdateAvailable and DotSplit. It then sets
 * GameData.updateRequired from the forced-update list and shows or clears the version popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;
using Facebook.MiniJSON;

public static class PFVersionCheck {
    const string PLATFORM_VERSION_KEY = "version_google";
    const string PLATFORM_FORCE_UPDATE = "force_update_google";
    const string JSON_VERISON = "version";
    const string JSON_UPDATE_TEXT = "update_text";
    
    const string EVENTS_KEY = "current_events_string";
    const string NONE_VAL = "none";
    
    public const char ITEM_SEPERATOR = ',';
    public const char ITEM_MID_SPLIT = ':';
    
    /// <summary>
    /// Due when more than one hour has passed since GameData.versionChecked, measured with
    /// UnbiasedTime.
    /// </summary>
    private static bool ReadyToCheck() {
        if ((UnbiasedTime.Instance.UtcNow().Subtract(GameData.versionChecked).TotalHours) > 1.0)
            return true;
        return false;
    }
    
    public static void ExecuteCheck() {
        // A required update bypasses the hourly limit, so the popup is re-shown on every call.
        if (PFVersionCheck.ReadyToCheck() || GameData.updateRequired) {
            if (PlayFabClientAPI.IsClientLoggedIn()) {
                PlayFabClientAPI.GetTitleData(new GetTitleDataRequest(), GetTitleDataResponse, GetTitleDataError, null);
            } else {
                PFAuthController.PlayFabAuth(false);
            }
        }
    }
    
    static void GetTitleDataResponse(GetTitleDataResult result) {
        // Stamped on arrival, before any key is read, so the hourly limit restarts even when the
        // version key is absent.
        GameData.versionChecked = UnbiasedTime.Instance.UtcNow();
        
        //Version Key
        Dictionary<string, string> dict = result.Data;
        string platformVersion;
        bool updateFound = false;
        // The version key holds a JSON object whose "version" and "update_text" fields are read as
        // strings; a value that is not a string becomes null.
        if (dict.TryGetValue(PLATFORM_VERSION_KEY, out platformVersion)) {
            var JSONobj = Json.Deserialize(platformVersion) as Dictionary<string,object>;
            object version, updateText;
            JSONobj.TryGetValue(JSON_VERISON, out version);
            JSONobj.TryGetValue(JSON_UPDATE_TEXT, out updateText);
            
            string versionString = version as string;
            string updateString = updateText as string;

            if (UpdateAvailable(versionString)) {
                //check forced
                string forcedPlatforms;
                // The forced key holds a JSON array of version strings that must update; if it
                // contains "2.00", this build is required. If the key is absent, updateRequired
                // keeps its previous value.
                if (dict.TryGetValue(PLATFORM_FORCE_UPDATE, out forcedPlatforms)) {
                    List<string> platformVersions = (Json.Deserialize(forcedPlatforms) as List<object>).ConvertAll<string>(obj => obj.ToString());
                    if (platformVersions.Contains("2.00")) {
                        GameData.updateRequired = true;
                    } else {
                        GameData.updateRequired = false;
                    }
                }
                
                if (string.IsNullOrEmpty(updateString)) {
                    updateString = "New Update!\nDownload the latest version\nfor new content and features.";
                }
                
                //update notice pop up w/ current version & required ignorable
                PFVersionCheck.ShowVersionPopup(GameData.updateRequired, versionString, updateString);
                
                updateFound = true;
            } else {
                // No newer version, so any earlier required flag is cleared and a showing version
                // popup is removed.
                GameData.updateRequired = false;
                ClearVersionPopup();
            }
        }
        
        // Reached when the version key is missing but updateRequired is still true from before, so
        // the required popup is shown anyway.
        if (GameData.updateRequired && !updateFound) {
            //failed to find a new version, but the update is required, mimic update popup screen
            PFVersionCheck.ShowVersionPopup(true, "Now", "A required update to PickCrafter is now available. You must update to continue playing.");
        }
        
        string currentEventsString;
        // Events are stored and processed only when the key is present, non-empty and not "none";
        // otherwise the previous specialEventList stays.
        if (dict.TryGetValue(EVENTS_KEY, out currentEventsString) && !string.IsNullOrEmpty(currentEventsString) && 
                !currentEventsString.Equals(NONE_VAL)) {
            GameData.specialEventList = currentEventsString;
            GameData.ProcessVersionAndEvents();
        }
    }
    
    static bool UpdateAvailable(string latestVersion) {
        // Identical strings skip parsing. Otherwise parts are compared in order. For "2.1", [2,1]
        // against [2,0] is larger at the second part, so true. For "1.9", the first part decides
        // false. For "2" or "2.0", the loop ends with all parts equal and falls through to false.
        if (!"2.00".Equals(latestVersion)) {
/************** NEW SYSTEM **********************************************/
            int[] onDevice = DotSplit("2.00");
            int[] serverCheck = DotSplit(latestVersion);
            if (onDevice == null || serverCheck == null)
                return false;
            
            if (onDevice.Length >= serverCheck.Length) {
                for (int i=0; i < serverCheck.Length; i++) {
                    if (serverCheck[i] > onDevice[i])
                        return true;
                    
                    if (serverCheck[i] < onDevice[i]) {  //We're new or a dev
                        return false;
                    }
                    
                    //Continue iteration of equal
                }
            } else {
                // Here the server version has more parts than the device. For example, "2.00.1"
                // gives [2,0,1], which matches 2 and 0 and returns true at the last device part,
                // because the extra part makes it newer.
                for (int i=0; i < onDevice.Length; i++) {
                    if (serverCheck[i] > onDevice[i])
                        return true;
                    
                    //same
                    if (serverCheck[i] == onDevice[i]) {
                        //last iteration, it was same
                        if (i == (onDevice.Length - 1)) {
                            return true;    //New version server value longer
                        }
                    } else {
                        return false;
                    }
                    
                    //Continue iteration of equal
                }
            }
        }
        
        return false;   //int eqs or not
    }
    
    /// <summary>
    /// Non-numeric parts are dropped, so "2.a.1" gives [2,1]. Returns null when no part parses,
    /// which UpdateAvailable treats as no update.
    /// </summary>
    static int[] DotSplit(string version) {
        var splits = version.Split('.');
        List<int> ints = new List<int>();
        foreach (string s in splits) {
            int res;
            if (Int32.TryParse(s, out res)) {
                ints.Add(res);
            }
        }
        
        if (ints.Count > 0) {
            return ints.ToArray();
        }
        return null;
    }
         
     public static void ShowVersionPopup(bool required, string version, string description) {
        // Skipped when a VersionPopup is already the current popup, so repeated checks do not
        // stack copies.
        if (ResourceManager.PopupViewController.CurrentPopupType () != typeof(VersionPopup)) {
            //Prep popup screens
            ResourceManager.PopupViewController.ShowPopup (new VersionPopup(version, description, required), false);
            ResourceManager.mainGUI.returnToDefaultGUI ();
        }
    }
    
    static void ClearVersionPopup() {
        ResourceManager.PopupViewController.ClearPopupType(typeof(VersionPopup));
    }
    
	/// <summary>
	/// Session errors start a non-forced login without resending GetTitleData. Because
	/// versionChecked was not updated, the next ExecuteCheck is still due. Other errors are logged
	/// with their numeric code.
	/// </summary>
	static void GetTitleDataError(PlayFabError err) {
		string httpWords = string.Format("HTTP:{0}", err.HttpCode);
		string errorWords = string.Format("ERROR:{0} -- {1}", err.Error, err.ErrorMessage);
		string detailsWords = string.Empty;
		if (err.ErrorDetails != null) {
    		foreach (var dict in err.ErrorDetails) {
    		    detailsWords += string.Format("{0} \n", dict.ToString());
    		}
		}
    		
		//Auth timeouts, etc...
        if (err.Error == PlayFabErrorCode.NotAuthenticated || err.Error == PlayFabErrorCode.InvalidSessionTicket) {
            //reauth
            PFAuthController.PlayFabAuth(false);
        } else {
            AppEventsLogger.LogError("playfab_gettitledata_error_" + ((int)err.Error).ToString());
        }
	}
}

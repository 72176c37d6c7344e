using System;
using System.Collections.Generic;
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;

public static class PFAuthController {
    
    private enum AuthFollowUp
    {
        None,
        LinkFacebook,
        LinkGamingPlatform
    }
    
    static string android_device_id;
    static string ios_device_id;
    
    static Queue<AuthFollowUp> authFollowUpQueue = new Queue<AuthFollowUp>();
    
    static GetCloudScriptUrlRequest CloudScriptUrl;
    /*++++++++++++LOGIN++++++++++++++*/
    static int infiniteLoopProtector = 15; //protect against up to 15 follow ups for a keystore attempt
    static bool initalAuthCalled = false;
    
    
    public static void PlayFabAuth(bool forcedLogin = false) {
        initalAuthCalled = true;
        
        if (PlayFab.PlayFabClientAPI.IsClientLoggedIn() && !forcedLogin)
            return;             //Get out if we're already logged in.
        
        if (GetDeviceID() == true) {
            LoginWithAndroidDeviceIDRequest request = new LoginWithAndroidDeviceIDRequest {
                TitleId = PlayFab.PlayFabSettings.TitleId,
				AndroidDeviceId = android_device_id,
				OS = SystemInfo.operatingSystem,
				AndroidDevice = SystemInfo.deviceModel,
				CreateAccount = true
			};
            PlayFab.PlayFabClientAPI.LoginWithAndroidDeviceID(request, OnLoginCallback, OnApiCallError, null);
        } else {
            string iosID = string.Empty;
            iosID = GetBackupAndroidID();
            
            if (!string.IsNullOrEmpty(iosID)) {
                LoginWithCustomIDRequest request = new LoginWithCustomIDRequest {
                    TitleId = PlayFab.PlayFabSettings.TitleId,
                    CustomId = iosID,
                    CreateAccount = true
                };
                PlayFab.PlayFabClientAPI.LoginWithCustomID(request, OnLoginCallback, OnApiCallError, null);
            }
        }
    }
    
    static void OnLoginCallback(LoginResult result) {
        GameData.playfabID = result.PlayFabId;
        
        ProcessAuthFollowUp();
    }
    
    
    static void AuthQueueFollowUp(AuthFollowUp aFollow) {
        if (!authFollowUpQueue.Contains(aFollow))
            authFollowUpQueue.Enqueue(aFollow);
    }
    
    static void ProcessAuthFollowUp() {
        infiniteLoopProtector--;
        if (infiniteLoopProtector < 0) {
            authFollowUpQueue.Clear();
        }
        if (authFollowUpQueue.Count == 0) {
            infiniteLoopProtector = 15;
        }
        
        if (authFollowUpQueue.Count > 0) {
            AuthFollowUp followUp = authFollowUpQueue.Dequeue();
            switch (followUp) {
                case AuthFollowUp.LinkFacebook:
                    FBLink();
                    break;
                
                case AuthFollowUp.LinkGamingPlatform:
                    GamingPlatformLink();
                    break;
                
                default:
                    break;
            }
        }
    }
    
    /******* Identify device ******************/
    static bool GetDeviceID() {

#if UNITY_ANDROID || UNITY_AMAZON
		if( (Application.platform == RuntimePlatform.Android) || (Application.platform == RuntimePlatform.IPhonePlayer) ){
		    AndroidJavaClass up = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		    AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject> ("currentActivity");
		    AndroidJavaObject cr = currentActivity.Call<AndroidJavaObject> ("getContentResolver");
		    AndroidJavaClass secure = new AndroidJavaClass ("android.provider.Settings$Secure");
		    string sAndroidID = secure.CallStatic<string>("getString", cr, "android_id");
		    
		    if(!string.IsNullOrEmpty(sAndroidID)){
                android_device_id = sAndroidID;
            }
            
            return (!string.IsNullOrEmpty(android_device_id));
		}
#endif
        return false;
		
	}
	
	static string GetBackupAndroidID() {
	    string macAddress = SystemInfo.deviceUniqueIdentifier;
		try {
			System.IO.StreamReader sr = new System.IO.StreamReader ("/sys/class/net/wlan0/address");
			macAddress = sr.ReadLine ();
			sr.Close ();
		} catch (Exception) {
		}
		return macAddress.Replace(":", string.Empty);
	}
	
	/*++++++++Link++++++++++++*/
	public static void FBLink() {        //Link Facebook with a logged in Account
	    if (GameData.facebookLinked)
	        return;
	    
	    if (PlayFab.PlayFabClientAPI.IsClientLoggedIn()) {
    	    //Link
            LinkFacebookAccountRequest request = new LinkFacebookAccountRequest {
                AccessToken = Facebook.Unity.AccessToken.CurrentAccessToken.TokenString,
                ForceLink = false
            };
            PlayFab.PlayFabClientAPI.LinkFacebookAccount(request, OnFBLinkCallback, OnFBLinkError, null);
	    } else {
	        
	        if (initalAuthCalled) {
                AuthQueueFollowUp(AuthFollowUp.LinkFacebook); // Link to Facebook after we login
                PlayFabAuth(false);
	        }
	    }
    }
    
    static void OnFBLinkCallback(LinkFacebookAccountResult result) {
        GameData.facebookLinked = true;
    }
    
    static void OnFBLinkError(PlayFabError err) {
        if (err.Error == PlayFabErrorCode.AccountAlreadyLinked) {
	        GameData.facebookLinked = true;
        } else if (err.Error == PlayFabErrorCode.LinkedAccountAlreadyClaimed) {
	        GameData.facebookLinked = true;
        } else {
        }
    }
    
    /****** GOOGLE PLAY ***************/
    
    public static void GamingPlatformLink() {
        if (GameData.gamingPlatformLinked)
            return;
        
        if (PlayFab.PlayFabClientAPI.IsClientLoggedIn())
	    {
	    } else {
	        
	        if (initalAuthCalled) {
                AuthQueueFollowUp(AuthFollowUp.LinkGamingPlatform); // Link to Gaming Platform after we login
                PlayFabAuth(false);
	        }
	    }
    }
    
    static void OnGamingPlatformLinkCallback(string platform) {
        GameData.gamingPlatformLinked = true;
    }
    static void OnGamingPlatformLinkError(PlayFabError err) {
        if (err.Error == PlayFabErrorCode.AccountAlreadyLinked) {
	        GameData.gamingPlatformLinked = true;
        } else if (err.Error == PlayFabErrorCode.LinkedAccountAlreadyClaimed) {
	        GameData.gamingPlatformLinked = true;
        } else {
        }
    }
    
    /**************** Error Handling **************/
    static void OnApiCallError(PlayFabError err)
	{
		string httpWords = string.Format("HTTP:{0}", err.HttpCode);
		string errorWords = string.Format("ERROR:{0} -- {1}", err.Error, err.ErrorMessage);
		string detailsWords = string.Empty;
		if (err.ErrorDetails != null) {
    		foreach (var dict in err.ErrorDetails) {
    		    detailsWords += string.Format("{0} \n", dict.ToString());
    		}
		}
		AppEventsLogger.LogError("playfab_login_error_" + ((int)err.Error).ToString());
	}
	
	/***** Access Tokens ******/
	static GetCloudScriptUrlRequest UpdateCloudScriptURL() {
    	 CloudScriptUrl = new GetCloudScriptUrlRequest{
    	    Testing = false,
    	};
    	
    	return CloudScriptUrl;
	}
	
	static RunCloudScriptRequest GetCloudScriptAccessCodeContext(string authCode) {
	    RunCloudScriptRequest request = new RunCloudScriptRequest {
		    ActionId = "GetAccessTokenGooglePlay",
		    Params = new { code = authCode }
	    };
	    return request;
	}
	
	static string ExtractCloudScriptValue(string key, string webResponse) {
		string accessToken;
        Dictionary<string, string> dict = SimpleJson.DeserializeObject<Dictionary<string, string>>(webResponse);
        dict.TryGetValue(key, out accessToken);
        return accessToken;
	}

	
	/* CALLBACKS */
	static void LinkWithGooglePlay(string accessToken) {
		LinkGoogleAccountRequest request = new LinkGoogleAccountRequest{
			AccessToken = accessToken
		};
		PlayFabClientAPI.LinkGoogleAccount(request, (LinkGoogleAccountResult linkResult) => OnGamingPlatformLinkCallback("GooglePlayGames"),
               OnGamingPlatformLinkError, null);
	}
	
	//Refreshable Access Token retrieval
	static void RetrieveAccessTokenGooglePlay(Action<string> callBack) {
		UpdateCloudScriptURL();
		PlayFabClientAPI.GetCloudScriptUrl(CloudScriptUrl, (GetCloudScriptUrlResult result) => {
		    //Request CloudScript URL to fire from the HTTP Trigger function of servers side
			GooglePlayGames.PlayGamesPlatform.Instance.GetServerAuthCode((GooglePlayGames.BasicApi.CommonStatusCodes statusCode, string code) => {
				if (statusCode == GooglePlayGames.BasicApi.CommonStatusCodes.Success){
					var scriptRequest = GetCloudScriptAccessCodeContext(code);
					PlayFab.PlayFabClientAPI.RunCloudScript(scriptRequest, (RunCloudScriptResult script_result) => {
						string accessToken = ExtractCloudScriptValue("access_token", script_result.ResultsEncoded);
						callBack(accessToken);
					}, 
						(PlayFab.PlayFabError error)=> { },
					null);
				}
			}
		);},
		(PlayFab.PlayFabError error)=> { UnityEngine.Debug.Log("Failed to retrieve Cloud Script URL"); },
		null
		);
	}
	
}

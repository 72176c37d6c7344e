/*
 * Validates in-app purchase receipts with PlayFab, then grants the purchase through one completion
 * point. VerifyPurchase wraps the item and its receipt fields in an IAPdata. The platform setup
 * method builds the PlayFab request once and stores it on that object, so every retry resends the
 * same request. If the client has no session, or PlayFab reports an expired one, PFAuthRetry
 * forces a new login and a coroutine resumes validation once a session appears. Each path ends in
 * CompletePurchase with a scenario tag, or, for receipt errors, in a failed-purchase popup with
 * nothing granted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;


/**
    CompletePurchase for playfab validated purchases
*/
public static class PFRecieptValidation {
    /// <summary>
    /// Currency code sent with every validation request, alongside the price from
    /// Struts.CostIntForIAP.
    /// </summary>
    const string CURR_CODE = "RM";
    
    /// <summary>
    /// Per-purchase state carried through the async callbacks. Every retry lambda captures the same
    /// object, so validationAttempts keeps counting across re-logins.
    /// </summary>
    class IAPdata {
        public Struts.IAP iapType { get; private set; }
        public Dictionary<string, string> verifyParams { get; private set; }
        public int validationAttempts = 0;
        public ValidateIOSReceiptRequest iosRequest { get; set; }
        public ValidateGooglePlayPurchaseRequest googleRequest { get; set; }
        
        public IAPdata(Struts.IAP iap, Dictionary<string, string> vParams) {
            iapType = iap;
            verifyParams = vParams;
        }
    }
    
    
    /// <summary>
    /// Tags for the purchase log that record why a purchase was granted. CompletePurchase grants
    /// the item for any value, so the tag only changes the logged event.
    /// </summary>
    public enum PurchaseCompletedScenarios {
        Unverified,
        PassThrough,
        Verified,
        SoomlaError,
        PlayFabError,
        PlayFabLoginFailure,
        RetryLimit
    }
    
    
    public static void VerifyPurchase(Struts.IAP iapType, Dictionary<string, string> verifyParams) {
        IAPdata iap = new IAPdata(iapType, verifyParams);
        
        // Every purchase goes to the Google Play path, which expects originalJson and signature in
        // verifyParams.
        AndroidVerifySetup(iap);
    }

/**************** iOS Code **************************************/
    static void iOSVerifySetup(IAPdata iap) {
        string iosReceiptData;
        // The iOS receipt must arrive under the receiptBase64 key; without it the purchase is
        // still granted, tagged SoomlaError.
        if (iap.verifyParams.TryGetValue("receiptBase64", out iosReceiptData)) {
            //Create request for verification & process call
            int purchasePrice = Struts.CostIntForIAP(iap.iapType);
            iap.iosRequest = new ValidateIOSReceiptRequest {
                    ReceiptData = iosReceiptData, 
                    CurrencyCode = CURR_CODE,
                    PurchasePrice = purchasePrice};
            
            // Validation needs a PlayFab session, so a client without one logs in first and
            // continues from PFAuthRecoveryValidate.
            if (PlayFabClientAPI.IsClientLoggedIn()) {
                iOSVerfyCall(iap);
            } else {
                PFAuthRetry(() => iOSVerfyCall(iap), iap);
            }
        } else {
            CompletePurchase(iap.iapType, PurchaseCompletedScenarios.SoomlaError);
            AppEventsLogger.LogError("soomla_iap_error");
        }
    }
    
    static void iOSVerfyCall(IAPdata iap) {
        iap.validationAttempts ++;
        // The counter is raised before the check. Calls 1 to 5 send a request; call 6 grants the
        // item as RetryLimit without contacting PlayFab.
        if (iap.validationAttempts > 5) {
            CompletePurchase(iap.iapType, PurchaseCompletedScenarios.RetryLimit);
            AppEventsLogger.LogError("retry_limit_iap_error");
            return;
        }
        
        PlayFabClientAPI.ValidateIOSReceipt(iap.iosRequest, (ValidateIOSReceiptResult result) => iOSVerfyCallback(iap.iapType), (PlayFabError err) => iOSVerifyError(err, iap), null);
    }
    
    static void iOSVerfyCallback(Struts.IAP iap) {
        CompletePurchase(iap, PurchaseCompletedScenarios.Verified);
    }

    static void iOSVerifyError(PlayFabError err, IAPdata iap) {
        OnApiCallError(err);
        
        // Session errors retry through a fresh login. Receipt-content errors show the failed popup
        // and log the failure without granting. Any other error still grants the item, tagged
        // PlayFabError.
        if (err.Error == PlayFabErrorCode.NotAuthenticated || err.Error == PlayFabErrorCode.InvalidSessionTicket) {
            PFAuthRetry(() => iOSVerfyCall(iap), iap);
        } else if (err.Error == PlayFabErrorCode.InvalidParams || err.Error == PlayFabErrorCode.InvalidReceipt ||
            err.Error == PlayFabErrorCode.ReceiptAlreadyUsed || err.Error == PlayFabErrorCode.ReceiptDoesNotContainInAppItems || 
            err.Error == PlayFabErrorCode.ReceiptContainsMultipleInAppItems || err.Error == PlayFabErrorCode.InvalidBundleID || 
            err.Error == PlayFabErrorCode.InvalidVirtualCurrency || err.Error == PlayFabErrorCode.NoMatchingCatalogItemForReceipt ||
            err.Error == PlayFabErrorCode.InvalidCurrencyCode) {
            ResourceManager.PopupViewController.SignalPurchasePopup(PurchasePopup.PurchasePopupStates.Failed);
            AppEventsLogger.LogPurchaseFailure(((int)err.Error).ToString(), iap.iapType, err.ErrorMessage);
        } else {
            CompletePurchase(iap.iapType, PurchaseCompletedScenarios.PlayFabError);
            AppEventsLogger.LogError("playfab_iap_error_" + ((int)err.Error).ToString());
        }
    }
    
/**************** Android Code **************************************/
    static void AndroidVerifySetup(IAPdata iap) {
        string googleOriginalJson, googleSignature;
        // Both originalJson and signature must be present; if either is missing nothing is sent
        // and the purchase is granted as SoomlaError.
        if (iap.verifyParams.TryGetValue("originalJson", out googleOriginalJson) &&
            iap.verifyParams.TryGetValue("signature", out googleSignature)) {
            //Create request for verification & process call
            uint purchasePrice = (uint)Struts.CostIntForIAP(iap.iapType);
            iap.googleRequest = new ValidateGooglePlayPurchaseRequest {
                    ReceiptJson = googleOriginalJson,
                    Signature = googleSignature,
                    CurrencyCode = CURR_CODE,
                    PurchasePrice = purchasePrice};
                    
            if (PlayFabClientAPI.IsClientLoggedIn()) {
                AndroidVerfyCall(iap);
            } else {
                PFAuthRetry(() => AndroidVerfyCall(iap), iap);
            }
        } else {
            CompletePurchase(iap.iapType, PurchaseCompletedScenarios.SoomlaError);
            AppEventsLogger.LogError("soomla_iap_error");
        }
    }
    
    //Verification Call - Confirms pass code again with google
    static void AndroidVerfyCall(IAPdata iap) {
        iap.validationAttempts ++;
        
        // Same limit as the iOS path: at most five ValidateGooglePlayPurchase requests per
        // purchase, including those sent after a re-login.
        if (iap.validationAttempts > 5) {
            CompletePurchase(iap.iapType, PurchaseCompletedScenarios.RetryLimit);
            AppEventsLogger.LogError("retry_limit_iap_error");
            return;
        }
        
        PlayFabClientAPI.ValidateGooglePlayPurchase(iap.googleRequest, (ValidateGooglePlayPurchaseResult result) => AndroidVerfyCallback(iap.iapType), (PlayFabError err) => AndroidVerifyError(err, iap), null);
    }
    
    static void AndroidVerfyCallback(Struts.IAP iap) {
        CompletePurchase(iap, PurchaseCompletedScenarios.Verified);
    }
    
    //Verify Response Error Handling
    static void AndroidVerifyError(PlayFabError err, IAPdata iap) {
        OnApiCallError(err);
        
        // Session errors re-login and resend the stored googleRequest. The listed receipt errors,
        // which here include ReceiptCancelled, show the failed popup without granting. Anything
        // else grants with PlayFabError.
        if (err.Error == PlayFabErrorCode.NotAuthenticated || err.Error == PlayFabErrorCode.InvalidSessionTicket) {
            PFAuthRetry(() => AndroidVerfyCall(iap), iap);
        } else if (err.Error == PlayFabErrorCode.InvalidParams || err.Error == PlayFabErrorCode.InvalidReceipt || 
                err.Error == PlayFabErrorCode.ReceiptAlreadyUsed || err.Error == PlayFabErrorCode.ReceiptCancelled || 
                err.Error == PlayFabErrorCode.NoMatchingCatalogItemForReceipt) {

            ResourceManager.PopupViewController.SignalPurchasePopup(PurchasePopup.PurchasePopupStates.Failed);
            AppEventsLogger.LogPurchaseFailure(((int)err.Error).ToString(), iap.iapType, err.ErrorMessage);
        } else {
            CompletePurchase(iap.iapType, PurchaseCompletedScenarios.PlayFabError);
            AppEventsLogger.LogError("playfab_iap_error_" + ((int)err.Error).ToString());
        }
    }
    
/**************** Amazon Code *********************************/
    static void AmazonVerify(IAPdata iap) {
        // Grants without contacting PlayFab, tagged Unverified.
        CompletePurchase(iap.iapType, PurchaseCompletedScenarios.Unverified);
    }
        
/**************** Account Recovery Code **************************************/
    //Failed to resolve PlayFab Account
    static void PFAuthRetry(Action continueValidationCallback, IAPdata iap) {
        //Start Authorization
        PFAuthController.PlayFabAuth(true);
        
        // PlayFabAuth(true) only starts an async login, so the coroutine polls IsClientLoggedIn
        // instead of waiting on a callback. A static class cannot start coroutines itself, hence
        // StartCoroutineProxy.
        ResourceManager.gameLogic.StartCoroutineProxy(PFAuthRecoveryValidate(continueValidationCallback, iap));
    }
    
    /// <summary>
    /// Checks for a session after 3 seconds and again 4 seconds later, 7 seconds in total. The
    /// first success resumes validation; if both checks fail, the purchase is granted as
    /// PlayFabLoginFailure.
    /// </summary>
    static IEnumerator PFAuthRecoveryValidate(Action continueValidationCallback, IAPdata iap) {
        //Wait to allow test login to finish
        yield return new WaitForSeconds(3.0f);
        
        //Try it out
        if (PlayFabClientAPI.IsClientLoggedIn()) {
            // yield break ends the coroutine, so the callback runs once and the later check never
            // fires.
            continueValidationCallback();
            yield break;
        }
        
        //Possibly Try later, in case still working during play, or for future use
        yield return new WaitForSeconds(4.0f);
        if (PlayFabClientAPI.IsClientLoggedIn()) {
            continueValidationCallback();
            yield break;
        }
        
        CompletePurchase(iap.iapType, PurchaseCompletedScenarios.PlayFabLoginFailure);
        AppEventsLogger.LogError("playfab_login_failure_awarded");
    }
        
        
/**************** Purchase Response Handling **************************************/
    /*Purchase Completed -- Void to allow for testing */
    static void CompletePurchase(Struts.IAP iapType, PurchaseCompletedScenarios scenario) {
        //complete the transaction
        ResourceManager.PopupViewController.SignalPurchasePopup(PurchasePopup.PurchasePopupStates.Success);
        
        // Every scenario reaches this point, so verified and unverified purchases alike get the
        // success popup, the counter increment and GameData.IAP_Purchase; only the logged scenario
        // tells them apart.
        GameData.iAPsPurchased++;
        GameData.IAP_Purchase(iapType);
        AppEventsLogger.LogPurchase(iapType, scenario);
                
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
	}
}

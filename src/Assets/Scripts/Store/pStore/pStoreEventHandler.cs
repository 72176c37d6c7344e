/*
 * Keeps the game in step with Soomla store events. It tracks whether a purchase or a restore is
 * running, shows and clears the activity indicator and purchase popup, sends finished purchases to
 * receipt validation, and passes local market prices to the Runic store view. The Started events
 * set two flags, and completion, cancellation or error clears them; the other handlers read the
 * flags to decide whether to act.
 */
using Soomla.Store;
using System.Collections.Generic;
using UnityEngine;


namespace Soomla.Store {
    public class pStoreEventHandler
    {
        /// <summary>
        /// Set when the market reports that a purchase has started. Only while it is set does a
        /// completed purchase reach receipt validation, or a failure bring up the retry popup.
        /// </summary>
        private bool inPurchaseFlow = false;
        /// <summary>
        /// Set only between the start and finish of a restore, so legacy items are applied to game
        /// data only during one.
        /// </summary>
        private bool inRestoreFlow = false;
    
        /// <summary>
        /// The handlers are added to static events and never removed, so each instance created adds
        /// another full set of calls.
        /// </summary>
        public pStoreEventHandler()
        {
            StoreEvents.OnMarketPurchase += onMarketPurchase;
            StoreEvents.OnMarketPurchaseStarted += onMarketPurchaseStarted;
            StoreEvents.OnMarketPurchaseCancelled += onMarketPurchaseCancelled;

            StoreEvents.OnRestoreTransactionsStarted += onRestoreTransactionsStarted;
            StoreEvents.OnRestoreTransactionsFinished += onRestoreTransactionsFinished;

            StoreEvents.OnSoomlaStoreInitialized += onSoomlaStoreInitialized;
        	
        	StoreEvents.OnUnexpectedStoreError += onUnexpectedStoreError;
        	
        	StoreEvents.OnMarketItemsRefreshFinished += onMarketItemsRefreshFinished;
        }


        /** Store Events Are Below **/
        public void onMarketItemsRefreshFinished(List<MarketItem> marketItems) {
            bool weChanged = false;
            
            foreach (MarketItem item in marketItems) {
                
                Struts.IAP? IAPitem = Struts.IAPforProductID(item.ProductId);
                
                // Product IDs unknown to Struts and prices already in USD are skipped; only other
                // currencies are copied.
                if (IAPitem.HasValue && item.MarketCurrencyCode != "USD") {
                    
                    Struts.UpdateCurrencyData(IAPitem.Value, item.MarketPriceAndCurrency);
                    weChanged = true;
                }
            }
            
            if (weChanged) {
                // One flag set after the loop asks the view to rebuild its price text once,
                // however many items changed.
                RunicStoreView.updateCurrencyStrings = true;
            }
        }
        
        public void onUnexpectedStoreError (int errorCode) {
            
            Handheld.StopActivityIndicator();
            
            // The retry popup is signalled only when an error arrives mid-purchase. Both flags are
            // cleared either way, so a later event does not act on a flow that has ended.
            if (inPurchaseFlow) {
                ResourceManager.PopupViewController.SignalPurchasePopup(PurchasePopup.PurchasePopupStates.ShowRetry);
            }
            
            inPurchaseFlow = false;
            inRestoreFlow = false;
            
            AppEventsLogger.LogError("SoomlaError:" + errorCode.ToString());
        }
    	
        public void onMarketPurchase(PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra)
        {
            Struts.IAP thisPurchasedIAP;
            if (Struts.IAPforSoomlaID(pvi.ItemId, out thisPurchasedIAP)) {
                
                // A completed purchase of a current item is validated only if its start was seen.
                // Either way the purchase flag is then cleared.
                if (inPurchaseFlow) {
                    
                    PFRecieptValidation.VerifyPurchase(thisPurchasedIAP, extra);
                }
                
                inPurchaseFlow = false;
            }
            
            else {  // A legacy item found while restoring is restored in the game data.
                
                Struts.deprecatedIAP thisLegacyIAP;
                
                // A legacy item is applied only during a restore while no purchase is running.
                if (Struts.checkForDeprecatedIAPfromSoomlaID(pvi.ItemId, out thisLegacyIAP) && !inPurchaseFlow && inRestoreFlow) {
                    GameData.DeprecatedIAPPurchaseRestore(thisLegacyIAP);
                }
            }
        }
        
        public void onMarketPurchaseStarted(PurchasableVirtualItem pvi)
        {
            inPurchaseFlow = true;
            ResourceManager.gameLogic.startActivityIndicatorWithTimeout(5);	// If our implementation in Gamelogic is changed, update this to that function.
            
            Struts.IAP thisIAP;
            // An item unknown to Struts still sets the flag and the indicator, but gets no popup
            // and no log entry.
            if (Struts.IAPforSoomlaID(pvi.ItemId, out thisIAP)) {
                ResourceManager.mainGUI.returnToDefaultGUI();
                ResourceManager.PopupViewController.ShowPopup(new PurchasePopup(thisIAP), false);
                
                AppEventsLogger.LogPurchaseInitiated(thisIAP, "market");
            }
        }
        
        public void onMarketPurchaseCancelled(PurchasableVirtualItem pvi)
        {
            Handheld.StopActivityIndicator();	// If our implementation in Gamelogic is changed, update this to that function.
            // The flag guards the popup signal, so a cancel outside a purchase flow only stops the
            // indicator.
            if (inPurchaseFlow) {
                ResourceManager.PopupViewController.SignalPurchasePopup(PurchasePopup.PurchasePopupStates.ShowRetry);
                inPurchaseFlow = false;
            }
        }

        public void onRestoreTransactionsStarted()
        {
            inRestoreFlow = true;
            ResourceManager.gameLogic.startActivityIndicatorWithTimeout(5);	// If our implementation in Gamelogic is changed, update this to that function.
        }

        public void onRestoreTransactionsFinished(bool success)
        {
            // A restore ends the same way whether it succeeded or not.
            inRestoreFlow = false;
            Handheld.StopActivityIndicator();
        }

        public void onSoomlaStoreInitialized()
        {
        }
    }
}

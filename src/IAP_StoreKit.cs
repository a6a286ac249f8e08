/*
 * Handles purchases through EasyStoreKit. Init subscribes the handlers to the store events before
 * LoadProducts registers item identifiers, so the loaded callback can set productLoaded. Buy stops
 * with a notice when the network is unreachable or payments are disabled, then requests the
 * product; the outcome arrives later through OnTransactionPurchased or OnTransactionFailed, which
 * report it via NotifyBuySucceed or NotifyBuyFailed. Restore and cancel events are received, but
 * only a cancel is logged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// For iOS Test. 
/// </summary>
public class IAP_StoreKit : IAP_Base {

    private bool productLoaded;

	public IAP_StoreKit(){
	}
	
	public override void Init(){
		DebugManager.Instance().Log("IAP_StoreKit.Init()");
		AddObserver();
		LoadProducts();
	}
	
	public override void Buy(String type){
		DebugManager.Instance().Log("IAP_StoreKit.buy(" + type + ")");
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            DebugManager.Instance().Log("Application.internetReachability == NotReachable");
            SystemNoticeManager.Instance().ShowNotice(GlobalStringData.Instance().Notice_NetUnavailable);
            return;
        }
        else if (!EasyStoreKit.CanMakePayments())
        {
            DebugManager.Instance().Log("EasyStoreKit.CanMakePayments() == false");
            SystemNoticeManager.Instance().ShowNotice(GlobalStringData.Instance().NotUnlockPrompt);
            return;
        }
        // Before products have loaded, a failure with an empty description is reported and loading
        // is started again, and the purchase request below is still sent.
        if (!productLoaded){
            NotifyBuyFailed(type, string.Empty);
            LoadProducts();
        }
		EasyStoreKit.BuyProductWithIdentifier(type);
	}
	
	#region events
	private void AddObserver(){
		EasyStoreKit.productsLoadedEvent += OnProductsLoaded;
		EasyStoreKit.transactionPurchasedEvent += OnTransactionPurchased;
		EasyStoreKit.transactionFailedEvent += OnTransactionFailed;
		EasyStoreKit.transactionRestoredEvent += OnTransactionRestored;
		EasyStoreKit.transactionCancelledEvent += OnTransactionCancelled;
		EasyStoreKit.restoreCompletedEvent += OnRestoreCompleted;
		EasyStoreKit.restoreFailedEvent += OnRestoreFailed;
	}
	
	private void LoadProducts(){
        // Once the loaded event has fired, later calls from Buy do nothing here.
        if (productLoaded)
                return;
        // Identifiers are the item dictionary keys as decimal strings, taken only for items where
        // IsRMBCost or IsRMBCost2 is true; for example, key 1001 becomes "1001".
        List<string> products = new List<string>();
        Dictionary<int, ItemTemplate> dict = ItemData.Instance().GetData();
        foreach (var pair in dict)
        {
            ItemTemplate t = pair.Value;
            if (t.IsRMBCost() || t.IsRMBCost2())
            {
                products.Add(pair.Key.ToString());
                DebugManager.Instance().Log("Found product " + pair.Key);
            }
        }
        // With no qualifying item nothing is requested, so productLoaded stays false and each Buy
        // tries again.
        if (products.Count == 0)
            return;
		EasyStoreKit.AssignIdentifiers(products.ToArray());
		EasyStoreKit.LoadProducts();
	}
    #endregion

    #region event callback

    // productsArray are loaded product. You don't need to lookup each of the identifiers you used to load because only correctly loaded products will appear in the productsArray
    private void OnProductsLoaded(StoreKitProduct[] productsArray)
    {
        DebugManager.Instance().Log("IAP_StoreKit.OnProductsLoaded()");
        productLoaded = true;
    }

    private void OnTransactionPurchased(string identifier)
    {
        NotifyBuySucceed(identifier, 1);
    }

    private void OnTransactionFailed(string identifier, string errorDescription)
    {
        NotifyBuyFailed(identifier, errorDescription);
    }

    private void OnTransactionRestored(string identifer)
    {
    }

    private void OnTransactionCancelled(string identifier)
    {
        DebugManager.Instance().Log("IAP_StoreKit.OnTransactionCancelled(" + identifier + ")");
    }

    private void OnRestoreCompleted()
    {
    }

    private void OnRestoreFailed(string error)
    {
    }
    #endregion
}

// Stand-in for the iOS store plug-in (EasyStoreKit, StoreKitProduct). There is no store here: it answers
// unpaid. CanMakePayments() is false and a purchase fails, unless a test's own call to SetPaymentsForTest
// opens the store, when products load and a purchase completes.
using System;
using System.Collections.Generic;

public class StoreKitProduct
{
    public string productIdentifier;
}

public static class EasyStoreKit
{
    static bool s_canPay;
    static readonly List<string> s_identifiers = new List<string>();

    public static event Action<StoreKitProduct[]> productsLoadedEvent;
    public static event Action<string> transactionPurchasedEvent;
    public static event Action<string, string> transactionFailedEvent;
#pragma warning disable 67 // no restore or cancel happens without a store
    public static event Action<string> transactionRestoredEvent;
    public static event Action<string> transactionCancelledEvent;
    public static event Action restoreCompletedEvent;
    public static event Action<string> restoreFailedEvent;
#pragma warning restore 67

    /// <summary>For tests only: whether the store takes payments.</summary>
    public static void SetPaymentsForTest(bool canPay) { s_canPay = canPay; }

    public static bool CanMakePayments() { return s_canPay; }
    public static void AssignIdentifiers(string[] identifiers) { s_identifiers.Clear(); s_identifiers.AddRange(identifiers); }
    public static void LoadProducts()
    {
        if (!s_canPay || productsLoadedEvent == null) return;
        productsLoadedEvent(s_identifiers.ConvertAll(id => new StoreKitProduct { productIdentifier = id }).ToArray());
    }
    public static void BuyProductWithIdentifier(string identifier)
    {
        if (s_canPay && s_identifiers.Contains(identifier))
        {
            if (transactionPurchasedEvent != null) transactionPurchasedEvent(identifier);
        }
        else if (transactionFailedEvent != null) transactionFailedEvent(identifier, "Cannot connect to the store");
    }
}

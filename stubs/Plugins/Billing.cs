// Stand-in for the Android in-app billing plug-in (IABAndroid, IABAndroidManager, StoreKitTransaction): billing is supported, nothing is ever paid.
using System;
using System.Collections.Generic;

public class StoreKitTransaction
{
    public string productIdentifier;
}

public static class IABAndroidManager
{
    public static event Action<bool> billingSupportedEvent;
    public static event Action<string> purchaseSucceededEvent;
    public static event Action<string> purchaseFailedEvent;
    public static event Action<string> purchaseCancelledEvent;

    internal static void RaiseBillingSupported(bool supported) { if (billingSupportedEvent != null) billingSupportedEvent(supported); }
    internal static void RaisePurchaseSucceeded(string id) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(id); }
    internal static void RaisePurchaseCancelled(string id) { if (purchaseCancelledEvent != null) purchaseCancelledEvent(id); }
}

public static class IABAndroid
{
    static readonly List<StoreKitTransaction> saved = new List<StoreKitTransaction>();

    // Product ids the game asked to buy, in order (none of them is paid).
    public static readonly List<string> PurchaseRequests = new List<string>();

    public static void init(string publicKey) { }

    public static void startCheckBillingAvailableRequest()
    {
        PluginStandIns.Later(() => IABAndroidManager.RaiseBillingSupported(true));
    }

    // The purchase screen is never paid: it ends cancelled on a later frame.
    public static void purchaseProduct(string productId)
    {
        PurchaseRequests.Add(productId);
        PluginStandIns.Later(() => IABAndroidManager.RaisePurchaseCancelled(productId));
    }

    public static void stopBillingService() { }

    public static List<StoreKitTransaction> getAllSavedTransactions()
    {
        return new List<StoreKitTransaction>(saved);
    }

    // Test-only: records a paid purchase of productId, then raises purchaseSucceededEvent(productId) at once.
    public static void RecordPaidPurchaseForTest(string productId)
    {
        saved.Add(new StoreKitTransaction { productIdentifier = productId });
        IABAndroidManager.RaisePurchaseSucceeded(productId);
    }

    internal static void Reset()
    {
        saved.Clear();
        PurchaseRequests.Clear();
    }
}

// Stand-in for the Google Play billing plug-in (GoogleIAB and its events). No store is reached:
// billing is supported, the inventory holds no purchases, and a purchase is refused (unpaid)
// unless a test's own call has set testPurchasesPay.
using System;
using System.Collections.Generic;
using System.Linq;

public class GooglePurchase
{
    public string productId;

    public override string ToString()
    {
        return productId;
    }
}

public class GoogleSkuInfo
{
    public string productId;
}

public class GoogleIABManager
{
    public static Action billingSupportedEvent;
    public static Action<string> billingNotSupportedEvent;
    public static Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
    public static Action<string> queryInventoryFailedEvent;
    public static Action<string, string> purchaseCompleteAwaitingVerificationEvent;
    public static Action<GooglePurchase> purchaseSucceededEvent;
    public static Action<string> purchaseFailedEvent;
    public static Action<GooglePurchase> consumePurchaseSucceededEvent;
    public static Action<string> consumePurchaseFailedEvent;
}

public class GoogleIAB
{
    // Only a test sets this; the game and the host never do.
    public static bool testPurchasesPay;

    public static void init(string publicKey)
    {
        StandIn.Log("GoogleIAB.init", publicKey);
        // The event fires at once inside init, whereas the plug-in raises it later, once the store
        // has answered.
        if (GoogleIABManager.billingSupportedEvent != null) GoogleIABManager.billingSupportedEvent();
    }

    public static void queryInventory(string[] skus)
    {
        StandIn.Log("GoogleIAB.queryInventory", skus);
        if (GoogleIABManager.queryInventorySucceededEvent != null)
            GoogleIABManager.queryInventorySucceededEvent(new List<GooglePurchase>(), skus.Select(s => new GoogleSkuInfo { productId = s }).ToList());
    }

    public static void purchaseProduct(string sku)
    {
        StandIn.Log("GoogleIAB.purchaseProduct", sku);
        if (testPurchasesPay)
        {
            if (GoogleIABManager.purchaseSucceededEvent != null) GoogleIABManager.purchaseSucceededEvent(new GooglePurchase { productId = sku });
        }
        else if (GoogleIABManager.purchaseFailedEvent != null)
            GoogleIABManager.purchaseFailedEvent("unpaid");
    }

    public static void consumeProduct(string sku)
    {
        StandIn.Log("GoogleIAB.consumeProduct", sku);
        // This succeeds for any sku, even one never bought, whereas the store reports a consume of
        // an unowned item as failed.
        if (GoogleIABManager.consumePurchaseSucceededEvent != null)
            GoogleIABManager.consumePurchaseSucceededEvent(new GooglePurchase { productId = sku });
    }

    internal static void Reset()
    {
        testPurchasesPay = false;
        GoogleIABManager.billingSupportedEvent = null;
        GoogleIABManager.billingNotSupportedEvent = null;
        GoogleIABManager.queryInventorySucceededEvent = null;
        GoogleIABManager.queryInventoryFailedEvent = null;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent = null;
        GoogleIABManager.purchaseSucceededEvent = null;
        GoogleIABManager.purchaseFailedEvent = null;
        GoogleIABManager.consumePurchaseSucceededEvent = null;
        GoogleIABManager.consumePurchaseFailedEvent = null;
    }
}

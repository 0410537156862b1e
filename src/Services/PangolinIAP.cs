using System.Collections.Generic;
using com.torvinex.pangolin.config;
using StoreStub;
using Logger = com.torvinex.logger.LogMessage;

public static class PangolinIAP
{
    static bool initialised;

    public static void Initialise()
    {
        initialised = true;
    }

    // Real-money purchase through the store; true only when the store says it was paid.
    public static bool Purchase(ShopItemTemplate item)
    {
        bool paid = initialised && Store.Buy(item.ProductId);
        Logger.InfoCh("iap", "Purchase", item.ProductId, paid ? "paid" : "unpaid");
        return paid;
    }

    // Grants what the player paid for in the store outside the app.
    public static void TriggerExternalPurchasesIfNecessary()
    {
        Complete(Store.PendingExternal, false);
        Store.PendingExternal.Clear();
    }

    // Grants again what the store says the player owns but the profile never recorded.
    public static void RestorePurchases()
    {
        Complete(Store.Owned, true);
    }

    static void Complete(List<string> productIds, bool onlyUnrecorded)
    {
        foreach (ShopItemTemplate item in GameConfigHandler.Instance.Data.ShopItemDatabase)
        {
            if (App.HasProfile && productIds.Contains(item.ProductId)
                && !(onlyUnrecorded && App.Instance.Profile.Stats.GetPurchaseRecord(item.Id, PurchaseRecordType.ShopItemId) != null))
            {
                App.Instance.Profile.Shop.CompletePurchase(item);
            }
        }
    }
}

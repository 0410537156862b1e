using System.Collections.Generic;
using System.Linq;
using com.torvinex.pangolin.config;
using Logic.Requirements;
using Newtonsoft.Json;

public class PlayerShop : PlayerProfilePart
{
    // The shop items the player may see now, checked about once a second; replaced only when the set changes.
    [JsonIgnore] public List<ShopItemTemplate> Available = new List<ShopItemTemplate>();
    float nextCheck;

    public void CheckShopUpdate()
    {
        if (UnityEngine.Time.realtimeSinceStartup >= nextCheck)
        {
            nextCheck = UnityEngine.Time.realtimeSinceStartup + 1f;
            List<ShopItemTemplate> available = PlayerProfile.Config.ShopItemDatabase.Where(IsAvailable).ToList();
            if (!available.SequenceEqual(Available))
            {
                Available = available;
            }
        }
    }

    public bool IsAvailable(ShopItemTemplate item)
    {
        return Requirements.AreValid(item.Requirements, Profile, item);
    }

    public bool TryPurchase(ShopItemTemplate item)
    {
        bool paid = IsAvailable(item) && (!string.IsNullOrEmpty(item.ProductId) ? PangolinIAP.Purchase(item)
            : item.Cost == null || Profile.Resources.Spend(item.Cost.type, item.Cost.amount));
        if (paid)
        {
            CompletePurchase(item);
        }
        return paid;
    }

    // Grants and records a paid item (also store purchases made outside the app).
    public void CompletePurchase(ShopItemTemplate item)
    {
        Profile.Resources.Grant(item.Contents);
        Profile.Stats.RecordPurchase(item.Chest_id, PurchaseRecordType.IAPChestId);
        Profile.Stats.RecordPurchase(item.Id, PurchaseRecordType.ShopItemId);
        nextCheck = 0;
    }
}

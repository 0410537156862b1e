/*
 * Tracks bought subscriptions with expiry and last claim times; TryClaimAnyReward drops expired
 * ones and pays each remaining one's contents.
 */
using System;
using System.Collections.Generic;

public class PlayerSubscriptions : PlayerProfilePart
{
    public class Subscription
    {
        public string ShopItemId;
        public long ExpiresMs, LastClaimMs;
    }

    public List<Subscription> Active = new List<Subscription>();

    // Each running subscription grants its shop item's contents once per (UTC) day.
    public bool TryClaimAnyReward()
    {
        long now = PlayerProfile.NowMs;
        bool claimed = false;
        // One expiring exactly now is removed before paying.
        Active.RemoveAll(s => s.ExpiresMs <= now);
        foreach (Subscription subscription in Active)
        {
            var item = PlayerProfile.Config.GetShopItemById(subscription.ShopItemId);
            // Compares calendar days, not 24 h spans: claims at 23:59 and 00:01 UTC both pay, and
            // a never-claimed one pays at once.
            if (item != null && Day(subscription.LastClaimMs) != Day(now))
            {
                Profile.Resources.Grant(item.Contents);
                subscription.LastClaimMs = now;
                claimed = true;
            }
        }
        return claimed;
    }

    static DateTime Day(long ms)
    {
        return DateTimeOffset.FromUnixTimeMilliseconds(ms).UtcDateTime.Date;
    }
}

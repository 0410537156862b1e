/*
 * Finds a premium-currency shop item that covers a shortfall, checks the balance against its cost,
 * and buys it on confirmation, reporting the outcome through the caller's callbacks.
 */
using System;
using System.Linq;
using com.torvinex.pangolin.config;

namespace com.torvinex.pangolin.iap
{
    // Offers the missing resource for premium currency.
    public static class InsufficentFundsDialog
    {
        static ShopItemTemplate Offer(Resource needed)
        {
            // Takes the first available item that is priced in premium currency, has an empty
            // ProductId, and whose contents hold the needed type in at least the needed amount.
            // When 30 are needed, an item with 50 matches and one with 20 does not; the result is
            // null if nothing matches.
            return App.Instance.Profile.Shop.Available.FirstOrDefault(item => item.Cost != null && item.Cost.type == ResourceType.PremiumCurrency
                && item.ProductId == "" && item.Contents.Any(r => r.type == needed.type && r.amount >= needed.amount));
        }

        public static bool CanPromptPurchase(Resource needed)
        {
            ShopItemTemplate offer = Offer(needed);
            return offer != null && App.Instance.Profile.Resources.Get(ResourceType.PremiumCurrency) >= offer.Cost.amount;
        }

        public static void DoPromptPurchase(Resource needed, Action onSuccessCallback, Action onFailureCallback)
        {
            // Offer is looked up again and offer.Cost is read at once, so this expects a match,
            // which CanPromptPurchase confirms.
            ShopItemTemplate offer = Offer(needed);
            ConfirmDialog.AppendSequence(new ConfirmDialog.Parameters(
                Lang.Tran("insufficientfunds-message", "cost", offer.Cost.amount.ToString(), "Out of fuel! Refuel for [cost] gems?"),
                Lang.Tran("CallToAction_OK", "OK"),
                () =>
                {
                    if (App.Instance.Profile.Shop.TryPurchase(offer))
                    {
                        onSuccessCallback();
                    }
                    else
                    {
                        onFailureCallback();
                    }
                },
                onFailureCallback, "UIPrefabs/ConfirmDialog"));
        }
    }
}

/*
 * Rebuilds its item list whenever the shop's Available list object is replaced, and sends each
 * item's purchase to TryPurchase.
 */
using System.Collections.Generic;
using com.torvinex.pangolin.config;

namespace com.torvinex.pangolin.iap
{
    // Lists Profile.Shop.Available (the items whose requirements pass; App.Update keeps it current).
    public class ShopMenu : BaseDialog
    {
        public ShopItemList ItemList;
        string trafficSource;
        List<ShopItemTemplate> shown;

        protected override bool CanCloseFromEscKey
        {
            get { return true; }
        }

        protected override string AppViewName
        {
            // If SetTrafficSource was never called, trafficSource is null and the view name is
            // just "shop_".
            get { return "shop_" + trafficSource; }
        }

        public void SetTrafficSource(string source)
        {
            trafficSource = source;
        }

        void LateUpdate()
        {
            PlayerShop shop = App.Instance.Profile.Shop;
            // Compares references, not contents: shown starts null, so the first LateUpdate with a
            // non-null Available populates the list, but later edits inside the same list object
            // do not trigger a rebuild.
            if (shown != shop.Available)
            {
                shown = shop.Available;
                ItemList.Populate(shown, item => shop.TryPurchase(item));
            }
        }
    }
}

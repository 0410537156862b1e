/*
 * Shows the shop items of a boost's upsells in ItemList. A tap on an item tries to buy it, and the
 * dialog closes only when the purchase succeeds. The view name carries the boost id.
 */
using System.Linq;
using com.torvinex.pangolin.config;

public class BoostUpsellDialog : BaseDialog
{
    public ShopItemList ItemList;
    string boostId;

    protected override bool CanCloseFromEscKey
    {
        get { return true; }
    }

    protected override string AppViewName
    {
        get { return "boost_upsell_" + boostId; }
    }

    public void Setup(RaceBoostUpsellItem[] upsells, string boostId)
    {
        this.boostId = boostId;
        ItemList.Populate(upsells.Select(u => u.shopItem).Where(i => i != null), item =>
        {
            if (App.Instance.Profile.Shop.TryPurchase(item))
            {
                Close();
            }
        });
    }
}

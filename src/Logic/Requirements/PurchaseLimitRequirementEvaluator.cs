using com.torvinex.pangolin.model;
using System;

namespace Logic.Requirements
{
    public class PurchaseLimitRequirementEvaluator : IRequirementEvaluator
    {
        private readonly com.torvinex.pangolin.config.PurchaseLimitRequirement _requirement;

        public PurchaseLimitRequirementEvaluator(com.torvinex.pangolin.config.PurchaseLimitRequirement requirement)
        {
            this._requirement = requirement;
        }

        public bool IsValid(PlayerProfile profile, com.torvinex.pangolin.config.ShopItemTemplate shopItem)
        {
            // A MaxPurchases of 0 or less means there is no limit.
            if (_requirement.MaxPurchases <= 0)
            {
                return true;
            }

            var id = String.Empty;
            switch (_requirement.ItemType)
            {
                case com.torvinex.pangolin.config.PurchaseRecordType.ShopItemId:
                    id = shopItem.Id;
                    break;
                case com.torvinex.pangolin.config.PurchaseRecordType.IAPChestId:
                    id = shopItem.Chest_id;
                    break;
                default:
                    {
                        // Throw new exception to fail early and identify the issue. If we don't do this, the games will just pass the requirement silently and we wouldn't know there was a problem
                        throw new ArgumentException(String.Format("{0} is Not recognized in PurchaseLimitRequirementEvaluator", _requirement.ItemType.ToString()));
                    }
            }

            PurchaseRecord record = profile.Stats.GetPurchaseRecord(id, _requirement.ItemType);
            // An item with no purchase record has never been bought, so it passes.
            return record == null || record.PurchaseCount < _requirement.MaxPurchases;
        }
    }
}

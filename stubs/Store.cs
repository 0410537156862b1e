// Stands in for the platform store/billing: purchases answer unpaid unless a test sets Paid.
using System.Collections.Generic;

namespace StoreStub
{
    public static class Store
    {
        public static bool Paid;
        // Paid products: restorable; PendingExternal ones were bought in the store outside the app.
        public static readonly List<string> Owned = new List<string>(), PendingExternal = new List<string>();

        public static bool Buy(string productId)
        {
            if (Paid)
            {
                Owned.Add(productId);
            }
            return Paid;
        }
    }
}

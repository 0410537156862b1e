// Stands in for the platform store/billing: purchases answer unpaid.
using System.Collections.Generic;

namespace StoreStub
{
    public static class Store
    {
        // Owned products are restorable; PendingExternal ones were bought in the store outside the app.
        public static readonly List<string> Owned = new List<string>(), PendingExternal = new List<string>();

        public static bool Buy(string productId) => false;
    }
}

/*
 * Holds an id, a record type, a purchase count and a last-purchase timestamp.
 */
using com.torvinex.pangolin.config;

namespace com.torvinex.pangolin.model
{
    public class PurchaseRecord
    {
        public string Id;
        public PurchaseRecordType Type;
        public int PurchaseCount;
        public long LastPurchaseMs;
    }
}

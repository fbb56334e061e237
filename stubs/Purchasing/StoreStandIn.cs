// Stand-in for Unity IAP, the host side: the store's prices (Prices), switches for tests only (ApprovePurchases, AcceptReceipts) and the record of the purchases asked.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public static class StoreStandIn
    {
        // The prices the store holds, by product id, as it answers them at initialization; none until the host sets them.
        public static Dictionary<string, ProductMetadata> Prices { get; } = new Dictionary<string, ProductMetadata>();

        // For tests only: when true, InitiatePurchase approves (ProcessPurchase with a receipt) instead of answering unpaid.
        public static bool ApprovePurchases { get; set; }

        // For tests only: when true, CrossPlatformValidator.Validate accepts the receipts this stand-in issued.
        public static bool AcceptReceipts { get; set; }

        // The product ids passed to InitiatePurchase, in order.
        public static List<string> InitiatedPurchases { get; } = new List<string>();

        internal static Dictionary<string, string> IssuedReceipts { get; } = new Dictionary<string, string>();

        public static void Reset()
        {
            ApprovePurchases = false;
            AcceptReceipts = false;
            Prices.Clear();
            InitiatedPurchases.Clear();
            IssuedReceipts.Clear();
        }
    }
}

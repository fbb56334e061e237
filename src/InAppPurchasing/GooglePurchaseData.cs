using Newtonsoft.Json;

namespace InAppPurchasing
{
    /// <summary>
    /// The Google Play purchase inside a Unity IAP receipt: the receipt's Payload holds the
    /// purchase json and its signature.
    /// </summary>
    public class GooglePurchaseData
    {
        public PurchaseJson Json { get; }

        public GooglePurchaseData(string receipt)
        {
            var unifiedReceipt = JsonConvert.DeserializeObject<UnifiedReceipt>(receipt);
            var payload = JsonConvert.DeserializeObject<GooglePayload>(unifiedReceipt.Payload);
            Json = JsonConvert.DeserializeObject<PurchaseJson>(payload.Json);
        }

        public class PurchaseJson
        {
            public bool AutoRenewing;
            /// <summary>
            /// Milliseconds since 1970-01-01 UTC.
            /// </summary>
            public long PurchaseTime;
        }

        private class UnifiedReceipt
        {
            public string Payload;
        }

        private class GooglePayload
        {
            public string Json;
        }
    }
}

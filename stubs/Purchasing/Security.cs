// Stand-in for Unity IAP receipt validation (UnityEngine.Purchasing.Security): refuses every receipt unless a test set StoreStandIn.AcceptReceipts.
using System;

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message)
        {
        }
    }

    public interface IPurchaseReceipt
    {
        string productID { get; }
    }

    // The generated key holders: no key is made, so they hand the validator nothing it could accept.
    public static class GooglePlayTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }

    public static class AppleTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }

    public class CrossPlatformValidator
    {
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
        }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            if (!StoreStandIn.AcceptReceipts || !StoreStandIn.IssuedReceipts.TryGetValue(unityIAPReceipt, out var productId))
            {
                throw new IAPSecurityException("Receipt refused");
            }

            return new IPurchaseReceipt[] { new PurchaseReceipt(productId) };
        }

        private sealed class PurchaseReceipt : IPurchaseReceipt
        {
            public PurchaseReceipt(string productID)
            {
                this.productID = productID;
            }

            public string productID { get; }
        }
    }
}

/*
 * Google Play variant of the Unity IAP store. It adds the Play public key to the product
 * configuration and, when asked to refresh, rebuilds each subscription's active period from the
 * product's stored receipt.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;

namespace InAppPurchasing
{
    public class GooglePlayStore : UnityStore
    {
        protected override ConfigurationBuilder GetConfigurationBuilder()
        {
            var configBuilder = base.GetConfigurationBuilder();

            configBuilder
                .Configure<IGooglePlayConfiguration>()
                .SetPublicKey(
                    "YOUR_GOOGLE_PLAY_PUBLIC_KEY");

            return configBuilder;
        }

        public override void RefreshSubscriptionsData()
        {
            foreach (var product in _controller.products.all.ToList())
            {
                var productData = _inAppDictionary.GetProductDataByInAppId(product.definition.id);
                if (productData.ProductType != ProductType.Subscription)
                {
                    continue;
                }

                var subscriptionProductData = productData as SubscriptionProductData;
                if (product.hasReceipt)
                {
                    var purchaseData = new GooglePurchaseData(product.receipt);
                    _debugService.Log(DebugServiceTagConsts.INAPP, $"Product id = {product.definition.id}:");
                    _debugService.Log(DebugServiceTagConsts.INAPP, $"Receipt: {product.receipt}");
                    _debugService.Log(DebugServiceTagConsts.INAPP, $"\tAutoRenewing = {purchaseData.Json.AutoRenewing}");
                    _debugService.Log(DebugServiceTagConsts.INAPP, $"\tPurchaseTime = {purchaseData.Json.PurchaseTime}");

                    // PurchaseTime counts milliseconds from the Unix epoch, which dt holds.
                    System.DateTime dt = new System.DateTime(1970, 1, 1, 0, 0, 0);
                    var purchaseTime = dt.AddMilliseconds(purchaseData.Json.PurchaseTime);

                    // The period is estimated as 30 days per month plus 3 days, so Mounths = 3
                    // gives 93 days from purchase. A failed cast leaves the variable null and
                    // skips the refresh.
                    subscriptionProductData?.Refresh(new List<SubscriptionPeriodData>() 
                    {
                        new SubscriptionPeriodData(purchaseTime, purchaseTime.AddDays(subscriptionProductData.Mounths * 30 + 3))
                    });
                }
                else
                {
                    // No receipt means no period, which the empty list records.
                    subscriptionProductData?.Refresh(new List<SubscriptionPeriodData>() { });
                }
            }
        }

        public override void RestorePurchases()
        {
        }
    }
}

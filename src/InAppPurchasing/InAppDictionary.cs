/*
 * Registry of purchasable products, built once in the constructor, that other purchasing code
 * queries by enum value or by store product id. Lookups return the first match or null, and the
 * generic forms also return null when the entry is of another type.
 */
using Common.ContentService;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing;
using Zenject;

namespace InAppPurchasing
{
    public sealed class InAppDictionary : AbstractFactory<AbstractProductData, InAppProduct>
    {
        [Inject] private AdvertismentController _advertismentController;

        private List<AbstractProductData> _productsData = new List<AbstractProductData>();

        public InAppDictionary()
        {
            Filling();
        }

        protected override void Filling()
        {
            // Each entry pairs an enum value with its store id and a callback; this list is also
            // what the store registers when it connects.
            _productsData = new List<AbstractProductData>()
            {
                new NonConcumableProductData(
                    InAppProduct.UnlockAll, 
                    "com.torravo.catspicnic.unlockall",
                    () => { }),
            };
        }

        public override AbstractProductData GetObject(InAppProduct inApp)
        {
            return GetProductData(inApp);
        }

        public AbstractProductData GetProductData(InAppProduct inApp)
        {
            return _productsData.FirstOrDefault((a) => a.InApp == inApp);
        }

        public T GetProductData<T>(InAppProduct inApp) where T : AbstractProductData
        {
            return GetProductData(inApp) as T;
        }

        public AbstractProductData GetProductDataByInAppId(string inAppId)
        {
            return _productsData.FirstOrDefault((a) => a.InAppId == inAppId);
        }

        public T GetProductDataByInAppId<T>(string inAppId) where T : AbstractProductData
        {
            return GetProductDataByInAppId(inAppId) as T;
        }

        public List<AbstractProductData> GetProductDataList()
        {
            // Returns a copy, so callers cannot change the registry through it.
            return new List<AbstractProductData>(_productsData);
        }

        public bool IsAnySubscriptionActive()
        {
            var subscriptions = _productsData.Where((a) => a.ProductType == ProductType.Subscription).ToList();
            // With no subscription entries the result is false; otherwise any one active
            // subscription makes it true.
            return subscriptions.IsNullOrEmpty() ? false : subscriptions.Any(
                (a) => (a as SubscriptionProductData).IsSubscriptionActive);
        }
    }
}

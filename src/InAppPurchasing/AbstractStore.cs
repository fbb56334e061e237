using System;
using UnityEngine.Purchasing;
using Zenject;

namespace InAppPurchasing
{
    /// <summary>
    /// What every store shares: the product data, the events, and the end of a paid purchase.
    /// </summary>
    public abstract class AbstractStore : IStore
    {
        [Inject] protected readonly InAppDictionary _inAppDictionary;

        public event Action OnProductListReceived;
        public event Action<InAppProduct> OnPurchaseSuccesses;
        public event Action OnPurchaseCancel;
        public event Action<bool> OnConnectionStateChange;

        public StoreType StoreType { get; protected set; }

        public abstract void Connection();
        public abstract void PurchaseProduct(InAppProduct productType);
        public abstract void RestorePurchases();
        public abstract void RefreshSubscriptionsData();

        /// <summary>
        /// Order matters: the product's action runs first, then a non-consumable is marked bought,
        /// then the success event fires, so its handlers already see IsPurchased.
        /// </summary>
        public void ComplitePurchase(string productId)
        {
            var productData = _inAppDictionary.GetProductDataByInAppId(productId);

            productData.OnPurchaseAction?.Invoke();

            if (productData.ProductType == ProductType.NonConsumable)
            {
                (productData as NonConcumableProductData).IsPurchased = true;
            }

            OnPurchaseSuccesses?.Invoke(productData.InApp);
        }

        protected void ProductListReceived()
        {
            OnProductListReceived?.Invoke();
        }

        protected void PurchaseCancel()
        {
            OnPurchaseCancel?.Invoke();
        }

        /// <summary>
        /// True while the store works on a purchase, false once it has answered.
        /// </summary>
        protected void ConnectionStateChange(bool state)
        {
            OnConnectionStateChange?.Invoke(state);
        }
    }
}

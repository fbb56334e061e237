/*
 * Base store built on Unity IAP that also acts as its IStoreListener. Connection builds a product
 * configuration from the product dictionary, creates the receipt validator and starts Unity IAP.
 * The callbacks then keep the controller, refresh local prices and subscriptions, and report the
 * product list. A purchase runs through PurchaseProduct and then ProcessPurchase or
 * OnPurchaseFailed, and both of those clear the connection state that PurchaseProduct set.
 * Subclasses can change the configuration, the subscription refresh and what happens after
 * validation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using Zenject;

namespace InAppPurchasing
{
    public abstract class UnityStore : AbstractStore, IStoreListener
    {
        [Inject] protected readonly IDebugService _debugService;

        protected IStoreController _controller;
        protected IExtensionProvider _extensions;

        protected CrossPlatformValidator _validator;

        /// <summary>
        /// Maps the Unity IAP store reported on Android to this code's StoreType; only these three
        /// stores have an entry.
        /// </summary>
        private readonly Dictionary<AppStore, StoreType> _storeCorrespond = new Dictionary<AppStore, StoreType>
        {
            { AppStore.AppleAppStore, StoreType.AppStore },
            { AppStore.GooglePlay, StoreType.GooglePlay },
            { AppStore.AmazonAppStore, StoreType.Amazon },
        };

        protected UnityStore()
        {
            var module = StandardPurchasingModule.Instance();

            // iOS is always the App Store; on Android the store comes from the purchasing module,
            // and other platforms leave StoreType as it was.
            switch (Application.platform)
            {
                case RuntimePlatform.IPhonePlayer:
                    StoreType = StoreType.AppStore;
                    break;
                case RuntimePlatform.Android:
                    StoreType = _storeCorrespond[module.appStore];
                    break;
            }
        }

        public override void Connection()
        {
            _debugService.Log(DebugServiceTagConsts.INAPP, $"Unity IAP started");

            var builder = GetConfigurationBuilder();
            // The validator is made before initialization so that it exists by the time
            // ProcessPurchase can be called.
            InitValidator();
            UnityPurchasing.Initialize(this, builder);
        }

        protected virtual ConfigurationBuilder GetConfigurationBuilder()
        {
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

            foreach (var productData in _inAppDictionary.GetProductDataList())
            {
                builder.AddProduct(productData.InAppId, productData.ProductType);
            }

            // Debug builds also write the product list as Amazon sandbox JSON.
            if (Debug.isDebugBuild)
            {
                builder.Configure<IAmazonConfiguration>().WriteSandboxJSON(builder.products);
            }

            return builder;
        }

        private void InitValidator()
        {
            _validator = new CrossPlatformValidator(
                GooglePlayTangle.Data(),
                AppleTangle.Data(),
                Application.identifier);
        }

        public virtual void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            if (controller == null || extensions == null)
            {
                _debugService.Log(DebugServiceTagConsts.INAPP,
                    $"OnInitialized failed with error: {(controller == null ? "contreller is null" : string.Empty)} {(extensions == null ? "extensions is null" : string.Empty)}");
                return;
            }

            _controller = controller;
            _extensions = extensions;

            // With no products the method stops here, so neither the subscription refresh nor
            // ProductListReceived runs.
            if (controller.products.all == null || controller.products.all.Length <= 0)
            {
                return;
            }

            _debugService.Log(DebugServiceTagConsts.INAPP, "Available items:");
            foreach (var product in controller.products.all)
            {
                // Products missing metadata, a definition or a price string are skipped without
                // logging.
                if (product == null || product.metadata == null || product.definition == null || string.IsNullOrEmpty(product.metadata.localizedPriceString))
                {
                    continue;
                }

                _debugService.Log(DebugServiceTagConsts.INAPP, $"{product.definition.id} / {product.metadata.localizedPriceString}");
                var productData = _inAppDictionary.GetProductDataByInAppId(product.definition.id);
                if (productData != null)
                {
                    // Every ',00' is removed from the displayed price, so '149,00 RUB' becomes
                    // '149 RUB'. The numeric price and the currency code are passed unchanged.
                    productData.PricesData.RefreshData(
                        product.metadata.localizedPriceString.Replace(",00", string.Empty), 
                        (float)product.metadata.localizedPrice, 
                        product.metadata.isoCurrencyCode);
                }
                else
                {
                    _debugService.Log(DebugServiceTagConsts.INAPP, $"Not found product data for SKU: {product.definition.id}");
                }
            }

            RefreshSubscriptionsData();
            ProductListReceived();
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            _debugService.Log(DebugServiceTagConsts.INAPP, $"Initialize failed: {error.ToString()}");
        }

        public override void PurchaseProduct(InAppProduct productId)
        {
            // Until OnInitialized has stored the controller, a purchase request does nothing and
            // changes no state.
            if (_controller == null || _extensions == null)
            {
                return;
            }

            ConnectionStateChange(true);

            // The product lookup and the start of the purchase are passed to
            // UnityThreadHelper.Dispatcher after the connection state is raised.
            UnityThreadHelper.Dispatcher.Dispatch(() =>
            {
                _debugService.Log(DebugServiceTagConsts.INAPP, $"Start purchase with id {productId}");

                var productData = _inAppDictionary.GetObject(productId);
                _controller.InitiatePurchase(productData.InAppId);
            });
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason purchaseFailureReason)
        {
            ConnectionStateChange(false);
            PurchaseCancel();
            _debugService.Log(DebugServiceTagConsts.INAPP, $"Purchase failed with id {product.definition.id}, reason: {purchaseFailureReason.ToString()}");
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            ConnectionStateChange(false);

            var module = StandardPurchasingModule.Instance();
            // On Android stores other than Google Play the receipt is not validated, and the
            // purchase is completed directly.
            if (Application.platform == RuntimePlatform.Android && module.appStore != AppStore.GooglePlay)
            {
                ComplitePurchase(e.purchasedProduct.definition.id);
                return PurchaseProcessingResult.Complete;
            }

            try
            {
                // Validate throws IAPSecurityException for a receipt it rejects, and that path
                // cancels instead of completing the product.
                var result = _validator.Validate(e.purchasedProduct.receipt);
                OnValidateSuccess(result);
            }
            catch (IAPSecurityException)
            {
                OnValidateFailed();
                return PurchaseProcessingResult.Complete;
            }

            ComplitePurchase(e.purchasedProduct.definition.id);

            // Every path returns Complete, so Unity IAP does not hold the transaction as pending.
            return PurchaseProcessingResult.Complete;
        }

        public virtual void OnValidateSuccess(IPurchaseReceipt[] result)
        {
            _debugService.Log(DebugServiceTagConsts.INAPP, "Receipt is valid.");
        }

        public virtual void OnValidateFailed()
        {
            _debugService.Log(DebugServiceTagConsts.INAPP, "Unity IAP: Invalid receipt, not unlocking content");
            PurchaseCancel();
        }
    }
}

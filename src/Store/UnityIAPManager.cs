/*
 * Unity IAP back end. The constructor registers each dictionary product whose type maps to a Unity
 * product type, sets up receipt validation and starts UnityPurchasing with this object as the
 * listener. OnInitialized keeps the controller and copies each store price into the matching
 * product data. Purchases go through the controller, and ProcessPurchase validates the receipt
 * before completing the purchase. Purchase outcomes here (missing controller, failure, invalid
 * receipt or success) each hide the base class's overlay.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

namespace Store
{
    public abstract class UnityIAPManager : AbstractInAppManager, IStoreListener
    {
        /// <summary>
        /// Maps the project's product types to Unity IAP types; any type missing from this map is
        /// left out of the store configuration.
        /// </summary>
        private Dictionary<InAppProductType, ProductType> _productTypes;

        protected IStoreController _controller;
        protected IExtensionProvider _extensions;

        private CrossPlatformValidator _validator;

        public UnityIAPManager()
        {
            _productTypes = new Dictionary<InAppProductType, ProductType>()
            {
                { InAppProductType.Consumable, ProductType.Consumable },
                { InAppProductType.NonConsumable, ProductType.NonConsumable },
                { InAppProductType.Subscription, ProductType.Subscription },
            };

            // The map must be filled before this call, since GetConfigurationBuilder reads it.
            // Because this virtual call runs inside the constructor, subclass overrides run before
            // the subclass's own field initializers and constructor body.
            ConfigurationBuilder builder = GetConfigurationBuilder();

            InitValidator();

            // Initialization is asynchronous: OnInitialized or OnInitializeFailed is called later,
            // and until then _controller stays null.
            UnityPurchasing.Initialize(this, builder);
        }

        protected virtual ConfigurationBuilder GetConfigurationBuilder()
        {
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

            foreach (AbstractProductData item in InAppController.InAppDic.GetInAppsList())
            {
                ProductType productType;

                if (_productTypes.TryGetValue(item.ProductType, out productType))
                {
                    builder.AddProduct(item.InAppId, productType);
                }
            }

            return builder;
        }

        private void InitValidator()
        {
            string appBundleId = Application.identifier;
            // The validator checks Google Play and Apple receipts against the tangle data and the
            // app's identifier.
            _validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), appBundleId);
        }

        public virtual void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            // A null argument leaves _controller unset, so StartPurchase goes on closing the
            // overlay without buying.
            if (controller == null || extensions == null)
            {
                return;
            }

            _controller = controller;
            _extensions = extensions;

            InAppController.DebugMessage("Available items:");

            foreach (var item in controller.products.all)
            {
                // Products without metadata, a definition or a localized price string are skipped
                // and keep their saved or default prices.
                if (item == null ||
                    item.metadata == null ||
                    item.definition == null ||
                    string.IsNullOrEmpty(item.metadata.localizedPriceString))
                {
                    continue;
                }


                InAppController.DebugMessage(string.Format("{0} / {1}", item.definition.id, item.metadata.localizedPriceString));

                AbstractProductData inAppItem = InAppController.InAppDic.GetDataByInAppId(item.definition.id);

                if (inAppItem != null)
                {
                    // Removes ",00" anywhere in the localized string; for example, "299,00 ₽"
                    // becomes "299 ₽", and prices written with a dot stay unchanged.
                    inAppItem.SetPrice(item.metadata.localizedPriceString.Replace(",00", string.Empty));
                    // The numeric price, which is a decimal turned into text with ToString, and
                    // the ISO currency code are saved as separate fields.
                    inAppItem.SetPrice(item.metadata.localizedPrice.ToString(), item.metadata.isoCurrencyCode);
                    inAppItem.CurrencyCode.Value = item.metadata.isoCurrencyCode;
                }
                else
                {
                    InAppController.DebugMessage("Not found product data for SKU: " + item.definition.id);
                }
            }
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            InAppController.DebugMessage(string.Format("Initialize failed: {0}", error));
        }

        /// <summary>
        /// Without an initialized controller the overlay is hidden and nothing is bought.
        /// </summary>
        protected override void StartPurchase(InAppProduct productId)
        {
            if (_controller == null)
            {
                HideConnectionToStore();
                return;
            }

            InAppController.DebugMessage(string.Format("Start purchase with id {0}", productId));

            AbstractProductData productItem = InAppController.InAppDic.GetObject(productId);

            // The outcome arrives later through ProcessPurchase or OnPurchaseFailed.
            _controller.InitiatePurchase(productItem.InAppId);
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason purchaseFailureReason)
        {
            InAppController.DebugMessage(string.Format("Purchase failed with id {0}, reason: {1}", product.definition.id, purchaseFailureReason));

            HideConnectionToStore();
        }

        /// <summary>
        /// Both branches return Complete, so Unity IAP treats the transaction as finished even when
        /// validation fails and no content is granted.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            try
            {
                IPurchaseReceipt[] result = _validator.Validate(e.purchasedProduct.receipt);

                OnValidateSuccess(result);
            }
            catch (IAPSecurityException)
            {
                // On an invalid receipt, ComplitePurchase is not called, so no callback, purchased
                // flag or success event follows.
                OnValidateFailed();

                HideConnectionToStore();

                return PurchaseProcessingResult.Complete;
            }

            // The overlay is hidden first; then ComplitePurchase runs the product callback and
            // reports the success.
            HideConnectionToStore();

            ComplitePurchase(e.purchasedProduct.definition.id);

            return PurchaseProcessingResult.Complete;
        }

        /// <summary>
        /// Subclasses can override this to inspect the validated receipts; OnValidateFailed below
        /// can be overridden the same way.
        /// </summary>
        public virtual void OnValidateSuccess(IPurchaseReceipt[] result)
        {
            InAppController.DebugMessage("Receipt is valid.");
        }

        public virtual void OnValidateFailed()
        {
            InAppController.DebugMessage("Unity IAP: Invalid receipt, not unlocking content");
        }


        protected override void StartRestorePurchases()
        {
        }
    }
}

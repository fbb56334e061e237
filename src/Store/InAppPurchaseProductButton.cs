/*
 * Store button that shows its product's price on a list of TextMeshPro labels and starts a
 * purchase when pressed. Product data is looked up in Start. Prices are refreshed then, again when
 * the store reports its product list, and again after this button's own product is bought. A
 * bought non-consumable shows the localized bought text and turns off its collider.
 */
using System.Collections.Generic;
using InAppPurchasing;
using SmartLocalization;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using Zenject;

namespace Store
{
    public class InAppPurchaseProductButton : AbstractButton
    {
        /// <summary>
        /// Both fields must be injected before OnEnable runs, because OnEnable subscribes through
        /// the controller.
        /// </summary>
        [Inject] private readonly InAppController _inAppController;
        [Inject] private readonly InAppDictionary _inAppDictionary;

        [SerializeField] protected InAppProduct _productType;

        protected AbstractProductData _productData;

        [SerializeField] private List<TextMeshPro> _priceTextMeshes = new List<TextMeshPro>();

        protected override void OnEnable()
        {
            base.OnEnable();

            _inAppController.Store.OnProductListReceived += PriceRefresh;
            _inAppController.OnPurchaseSuccesses += PurchaseComplete;
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            _inAppController.Store.OnProductListReceived -= PriceRefresh;
            _inAppController.OnPurchaseSuccesses -= PurchaseComplete;
        }
        

        private void Start()
        {
            // PriceRefresh depends on _productData, which is set only here.
            _productData = _inAppDictionary.GetObject(_productType);

            PriceRefresh();
        }


        private void PurchaseComplete(InAppProduct productType)
        {
            if (productType == _productType)
            {
                PriceRefresh();
            }
        }

        protected virtual void PriceRefresh()
        {
            // With no labels nothing is updated, and the collider is not changed either.
            if (_priceTextMeshes.IsNullOrEmpty())
            {
                return;
            }

            switch (_productData.ProductType)
            {
                case ProductType.Consumable:
                    {
                        SetPriceText(_productData.FormattedPrice);
                        break;
                    }
                case ProductType.NonConsumable:
                    {
                        if ((_productData as NonConcumableProductData).IsPurchased)
                        {
                            // Turning off the collider stops further taps; nothing here turns it
                            // back on.
                            GetComponent<Collider>().enabled = false;

                            SetPriceText(LanguageManager.Instance.GetTextValue("Common.Bought"));
                        }
                        else
                        {
                            SetPriceText(_productData.FormattedPrice);
                        }
                        break;
                    }
                // Subscriptions and any other type show the plain formatted price.
                default:
                    {
                        SetPriceText(_productData.FormattedPrice);
                        break;
                    }
            }
        }

        private void SetPriceText(string formattedPrice)
        {
            _priceTextMeshes.ForEach(textMesh => textMesh.text = formattedPrice);
        }

        protected override void ButtonAction()
        {
            _inAppController.PurchaseProduct(_productType);
        }
    }
}

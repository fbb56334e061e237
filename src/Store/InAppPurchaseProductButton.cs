using System.Collections.Generic;
using SmartLocalization;
using TMPro;
using UnityEngine;

namespace Store
{
    public class InAppPurchaseProductButton : AbstractButton
    {
        [SerializeField] protected InAppProduct _productType;

        protected AbstractProductData _productData;

        [SerializeField] private List<TextMeshPro> _priceTextMeshes = new List<TextMeshPro>();

        protected override void OnEnable()
        {
            base.OnEnable();

            // Prices are redrawn when the store price list arrives and when this product is
            // bought; both handlers are removed in OnDisable.
            InAppController.OnProductListReceived += PriceRefresh;
            InAppController.OnPurchaseSuccesses += PurchaseComplete;
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            InAppController.OnProductListReceived -= PriceRefresh;
            InAppController.OnPurchaseSuccesses -= PurchaseComplete;
        }
        

        private void Start()
        {
            // PriceRefresh reads _productData, and this is the only place it is set.
            _productData = InAppController.InAppDic.GetObject(_productType);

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
            // A button without price labels skips the whole refresh, including disabling the
            // collider.
            if (_priceTextMeshes.IsNullOrEmpty())
            {
                return;
            }

            switch (_productData.ProductType)
            {
                case InAppProductType.Consumable:
                    {
                        SetPriceText(_productData.FormattedPrice);
                        break;
                    }
                case InAppProductType.NonConsumable:
                    {
                        // A bought non-consumable stops taking clicks and shows the localized
                        // Bought text instead of its price.
                        if ((_productData as NonConcumableProductData).IsPurchased.Value)
                        {
                            GetComponent<Collider>().enabled = false;

                            SetPriceText(LanguageManager.Instance.GetTextValue("Common.Bought"));
                        }
                        else
                        {
                            SetPriceText(_productData.FormattedPrice);
                        }
                        break;
                    }
                default:
                    {
                        SetPriceText(_productData.FormattedPrice);
                        break;
                    }
            }
        }

        private void SetPriceText(string formattedPrice)
        {
            _priceTextMeshes.ForEach(a => a.text = formattedPrice);
        }

        /// <summary>
        /// The purchase goes through InAppController, which checks the internet connection first.
        /// </summary>
        protected override void ButtonAction()
        {
            InAppController.PurchaseProduct(_productType);
        }
    }
}

namespace InAppPurchasing
{
    /// <summary>
    /// The store's prices of one product, written into that product's prefs (AbstractProductData),
    /// so a price once received is shown again before the store answers on the next start.
    /// </summary>
    public class PricesData
    {
        private readonly AbstractProductData _productData;

        public PricesData(AbstractProductData productData)
        {
            _productData = productData;
        }

        public void RefreshData(string formattedPrice, float price, string currencyCode)
        {
            _productData.SetPrice(formattedPrice);
            _productData.SetPrice(price.ToString(), currencyCode);
            _productData.CurrencyCode.Value = currencyCode;
        }
    }
}

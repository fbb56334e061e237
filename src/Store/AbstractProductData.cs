/*
 * Holds one in-app product's identity, its purchase callback and its price strings. Each price
 * part is kept in a persisted SerializedPrefsString whose key starts with a Base64 form of the
 * store id. The constructor seeds those prefs with the given default price and currency. Store
 * managers later overwrite them through the two SetPrice overloads, and FormattedPrice reads the
 * stored text back for display.
 */
using System;

namespace InAppPurchasing
{
    public abstract class AbstractProductData
    {
        private const string PricePrefsFormat = "{0}_PRICE";
        private const string CurrencyPrefsFormat = "{0}_CURRENCY";
        private const string FormattedPricePrefsFormat = "{0}_FORMATTED_PRICE";
        private const string CurrencyCodePrefsFormat = "{0}_CURRENCY_CODE";

        public InAppProduct InApp;
        public string InAppId;

        public UnityEngine.Purchasing.ProductType ProductType;

        public string PrefsName;

        public bool IsActive;

        public string DefaultPrice;
        public string DefaultCurrency;

        private SerializedPrefsString AndroidFormattedPrice;

        public SerializedPrefsString Price;
        private SerializedPrefsString Currency;
        public SerializedPrefsString CurrencyCode;

        public Action OnPurchaseAction;

        public PricesData PricesData;

        public AbstractProductData(InAppProduct inApp, string inAppId, bool isActive, string defaultPrice, string defaultCurrency, Action onPurchaseAction)
        {
            InApp = inApp;
            InAppId = inAppId;
            IsActive = isActive;

            // The Base64 of the UTF-8 id becomes the prefs key prefix; for example, id "a" becomes
            // "YQ==", so its price key is "YQ==_PRICE".
            PrefsName = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(inAppId));

            DefaultPrice = defaultPrice;
            DefaultCurrency = defaultCurrency;

            OnPurchaseAction = onPurchaseAction;

            // The default formatted price is the price and currency joined by a space, so "0.99"
            // and "USD" give "0.99 USD".
            AndroidFormattedPrice = new SerializedPrefsString(string.Format(FormattedPricePrefsFormat, PrefsName), $"{DefaultPrice} {DefaultCurrency}");
            Price = new SerializedPrefsString(string.Format(PricePrefsFormat, PrefsName), DefaultPrice);
            Currency = new SerializedPrefsString(string.Format(CurrencyPrefsFormat, PrefsName), DefaultCurrency);
            // The currency code has no default and stays empty until a store reports one.
            CurrencyCode = new SerializedPrefsString(string.Format(CurrencyCodePrefsFormat, PrefsName), string.Empty);
            PricesData = new PricesData(this);
        }


        public string FormattedPrice
        {
            get
            {
                // Falls back to the stored price and currency only when the formatted string is
                // empty, for example when an empty formatted price has been stored.
                if (string.IsNullOrEmpty(AndroidFormattedPrice.Value))
                {
                    return $"{Price.Value} {Currency.Value}";
                }
                else
                {
                    return AndroidFormattedPrice.Value;
                }
            }
        }

        public void SetPrice(string price, string currency)
        {
            Price.Value = price;
            Currency.Value = currency;
        }

        /// <summary>
        /// Stores the store's ready-made localized price string, which FormattedPrice prefers over
        /// the separate price and currency.
        /// </summary>
        public void SetPrice(string formattedPrice)
        {
            AndroidFormattedPrice.Value = formattedPrice;
        }
    }
}

// Stand-in for Unity IAP (UnityEngine.Purchasing): a billing stand-in that answers with the prices the host set (StoreStandIn.Prices) and every purchase unpaid unless a test set StoreStandIn.ApprovePurchases.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    public enum AppStore
    {
        NotSpecified,
        GooglePlay,
        AmazonAppStore,
        AppleAppStore
    }

    public enum PurchaseFailureReason
    {
        ProductUnavailable,
        /// <summary>
        /// Only two failure reasons exist in this stub, while Unity IAP's PurchaseFailureReason has
        /// more, such as PurchasingUnavailable and PaymentDeclined.
        /// </summary>
        UserCancelled
    }

    public enum PurchaseProcessingResult
    {
        /// <summary>
        /// Only Complete exists here, while Unity IAP also has Pending, which keeps a purchase open
        /// until the app confirms it.
        /// </summary>
        Complete
    }

    public enum InitializationFailureReason
    {
        /// <summary>
        /// Only NoProductsAvailable exists here, while Unity IAP also has PurchasingUnavailable and
        /// AppNotKnown.
        /// </summary>
        NoProductsAvailable
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        void OnPurchaseFailed(Product product, PurchaseFailureReason purchaseFailureReason);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    // The store extensions (restore and the like): src asks none of them.
    public interface IExtensionProvider
    {
    }

    public interface IStoreConfiguration
    {
    }

    public interface IGooglePlayConfiguration : IStoreConfiguration
    {
        void SetPublicKey(string key);
    }

    public interface IAmazonConfiguration : IStoreConfiguration
    {
        void WriteSandboxJSON(HashSet<ProductDefinition> products);
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }

        public string id { get; }
        public ProductType type { get; }
    }

    // A product's price as the store answers it, localized for the store's country.
    public class ProductMetadata
    {
        public ProductMetadata(string localizedPriceString, decimal localizedPrice, string isoCurrencyCode)
        {
            this.localizedPriceString = localizedPriceString;
            this.localizedPrice = localizedPrice;
            this.isoCurrencyCode = isoCurrencyCode;
        }

        public string localizedPriceString { get; }
        public decimal localizedPrice { get; }
        public string isoCurrencyCode { get; }
    }

    public class Product
    {
        // Its price is the one the store holds (StoreStandIn.Prices), or empty when the store holds none.
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
            metadata = StoreStandIn.Prices.TryGetValue(definition.id, out var price) ? price : new ProductMetadata(string.Empty, 0m, string.Empty);
        }

        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        public string receipt { get; internal set; }
        public bool hasReceipt => !string.IsNullOrEmpty(receipt);
    }

    public class ProductCollection
    {
        internal ProductCollection(Product[] products)
        {
            all = products;
        }

        public Product[] all { get; }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; }
    }

    public class StandardPurchasingModule
    {
        private static readonly StandardPurchasingModule _instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return _instance;
        }

        public AppStore appStore
        {
            get
            {
                switch (Application.platform)
                {
                    case RuntimePlatform.Android:
                        return AppStore.GooglePlay;
                    case RuntimePlatform.IPhonePlayer:
                        return AppStore.AppleAppStore;
                    default:
                        return AppStore.NotSpecified;
                }
            }
        }
    }

    public class ConfigurationBuilder
    {
        private readonly StoreConfiguration _configuration = new StoreConfiguration();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            // The module argument is ignored, and each call gives a new builder with no products.
            return new ConfigurationBuilder();
        }

        public HashSet<ProductDefinition> products { get; } = new HashSet<ProductDefinition>();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id, type));
            return this;
        }

        public T Configure<T>() where T : IStoreConfiguration
        {
            return (T)(IStoreConfiguration)_configuration;
        }

        // The store keys and sandbox files mean nothing to the stand-in.
        private sealed class StoreConfiguration : IGooglePlayConfiguration, IAmazonConfiguration
        {
            public void SetPublicKey(string key)
            {
            }

            public void WriteSandboxJSON(HashSet<ProductDefinition> products)
            {
            }
        }
    }

    public static class UnityPurchasing
    {
        // Answers at once: initialized with the configured products at the store's prices, or failed when there are none.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.products.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }

            var products = builder.products.Select(definition => new Product(definition)).ToArray();
            listener.OnInitialized(new StoreController(listener, new ProductCollection(products)), new ExtensionProvider());
        }

        private sealed class ExtensionProvider : IExtensionProvider
        {
        }

        private sealed class StoreController : IStoreController
        {
            private readonly IStoreListener _listener;

            public StoreController(IStoreListener listener, ProductCollection products)
            {
                _listener = listener;
                this.products = products;
            }

            public ProductCollection products { get; }

            public void InitiatePurchase(string productId)
            {
                StoreStandIn.InitiatedPurchases.Add(productId);
                var product = products.all.FirstOrDefault(item => item.definition.id == productId);
                if (product == null)
                {
                    _listener.OnPurchaseFailed(new Product(new ProductDefinition(productId, ProductType.Consumable)), PurchaseFailureReason.ProductUnavailable);
                    return;
                }

                if (!StoreStandIn.ApprovePurchases)
                {
                    // While ApprovePurchases is unset, a purchase of a known product always fails
                    // as UserCancelled, and no store or player is asked.
                    _listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
                    return;
                }

                product.receipt = GooglePlayReceipt(product);
                StoreStandIn.IssuedReceipts[product.receipt] = productId;
                // The PurchaseProcessingResult that ProcessPurchase returns is ignored, so nothing
                // here delivers a purchase again the way Unity IAP does for one left pending.
                _listener.ProcessPurchase(new PurchaseEventArgs(product));
            }

            private static readonly JsonSerializerOptions _json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

            // A unified receipt in the Google Play shape: its Payload holds the purchase json and an empty signature.
            private static string GooglePlayReceipt(Product product)
            {
                var transactionId = Guid.NewGuid().ToString("N");
                var purchase = JsonSerializer.Serialize(new
                {
                    orderId = transactionId,
                    packageName = Application.identifier,
                    productId = product.definition.id,
                    purchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
                    purchaseState = 0,
                    purchaseToken = transactionId,
                    autoRenewing = product.definition.type == ProductType.Subscription
                }, _json);
                // Because the signature is empty, this receipt carries nothing that a Google Play
                // signature check could verify.
                var payload = JsonSerializer.Serialize(new { json = purchase, signature = string.Empty }, _json);
                return JsonSerializer.Serialize(new { Store = "GooglePlay", TransactionID = transactionId, Payload = payload }, _json);
            }
        }
    }
}

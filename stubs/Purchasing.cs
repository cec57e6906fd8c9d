// Stand-in for Unity IAP (UnityEngine.Purchasing): billing is not rebuilt. The store answers unpaid:
// Initialize reports PurchasingUnavailable, so the game has no store products, and every purchase fails.
// Only a test's own call (TestStore below) may make the store offer products with prices or make a
// purchase succeed; nothing else (no setting, environment variable or date) enables it.
using System.Collections.Generic;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule
    {
    }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public enum PurchaseFailureReason
    {
        ProductUnavailable,
        PaymentDeclined
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IExtensionProvider
    {
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }

        public string id { get; private set; }
        public ProductType type { get; private set; }
    }

    public class ProductMetadata
    {
        internal ProductMetadata(string currencyCode, decimal localizedPrice)
        {
            isoCurrencyCode = currencyCode;
            this.localizedPrice = localizedPrice;
        }

        public string isoCurrencyCode { get; private set; }
        public decimal localizedPrice { get; private set; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
        }

        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool hasReceipt { get; internal set; }
    }

    public class ProductCollection
    {
        private readonly Product[] items;

        internal ProductCollection(Product[] items)
        {
            this.items = items;
        }

        public Product WithID(string id)
        {
            foreach (Product p in items)
            {
                if (p.definition.id == id)
                {
                    return p;
                }
            }
            return null;
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; private set; }
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        private StandardPurchasingModule()
        {
        }

        public static StandardPurchasingModule Instance()
        {
            return instance;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

        private ConfigurationBuilder()
        {
        }

        /// <summary>
        /// Both module arguments are ignored here, whereas in Unity IAP the modules supply the
        /// store implementation that the builder configures.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            definitions.RemoveAll(d => d.id == id);
            definitions.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// The listener is called before Initialize returns, unlike Unity IAP, where initialization
        /// completes later through the store. Only products offered through TestStore survive; with
        /// none, the listener gets PurchasingUnavailable.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            List<Product> offered = new List<Product>();
            foreach (ProductDefinition d in builder.definitions)
            {
                ProductMetadata m = TestStore.OfferFor(d.id);
                if (m != null)
                {
                    offered.Add(new Product(d, m));
                }
            }
            if (offered.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable);
                return;
            }
            listener.OnInitialized(new StoreController(listener, new ProductCollection(offered.ToArray())), new ExtensionProvider());
        }

        private class ExtensionProvider : IExtensionProvider
        {
        }

        private class StoreController : IStoreController
        {
            private readonly IStoreListener listener;
            private readonly ProductCollection collection;

            public StoreController(IStoreListener listener, ProductCollection collection)
            {
                this.listener = listener;
                this.collection = collection;
            }

            public ProductCollection products
            {
                get { return collection; }
            }

            /// <summary>
            /// Every listener callback runs before this method returns, unlike Unity IAP, where the
            /// store answers later. An id the collection lacks gets a new product built on the
            /// spot, with an empty currency code and a zero price.
            /// </summary>
            public void InitiatePurchase(string productId)
            {
                Product product = collection.WithID(productId);
                if (product == null)
                {
                    Product unknown = new Product(new ProductDefinition(productId, ProductType.Consumable),
                        new ProductMetadata(string.Empty, 0m));
                    listener.OnPurchaseFailed(unknown, PurchaseFailureReason.ProductUnavailable);
                    return;
                }
                if (!TestStore.Pays())
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                product.hasReceipt = true;
                // The PurchaseProcessingResult from ProcessPurchase is discarded here, whereas
                // Unity IAP uses it to decide whether the transaction is finished.
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
        }
    }

    // Stand-in addition, test-only: the only way to give the store products or make it pay. The game
    // and the host never call it; by default (and after Reset) the store offers nothing and pays nothing.
    public static class TestStore
    {
        private static readonly object gate = new object();
        private static readonly Dictionary<string, ProductMetadata> offers = new Dictionary<string, ProductMetadata>();
        private static bool pays;

        // Test-only: the store offers this product id at this price, read by the next Initialize.
        public static void Offer(string id, decimal price, string isoCurrencyCode)
        {
            lock (gate)
            {
                offers[id] = new ProductMetadata(isoCurrencyCode, price);
            }
        }

        // Test-only: from now on purchases of offered products succeed.
        public static void Pay()
        {
            lock (gate)
            {
                pays = true;
            }
        }

        // Test-only: back to unpaid, no products.
        public static void Reset()
        {
            lock (gate)
            {
                offers.Clear();
                pays = false;
            }
        }

        internal static ProductMetadata OfferFor(string id)
        {
            lock (gate)
            {
                ProductMetadata m;
                return offers.TryGetValue(id, out m) ? m : null;
            }
        }

        internal static bool Pays()
        {
            lock (gate)
            {
                return pays;
            }
        }
    }
}

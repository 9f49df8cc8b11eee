// Stand-in for Unity IAP (UnityEngine.Purchasing): no store here; the products' titles,
// descriptions and prices come from catalog.json (the store's product list), and a purchase
// answers unpaid unless a test has set UnityPurchasing.TestPurchasesPay.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    /// <summary>
    /// Only Complete here; Unity IAP also has Pending, which keeps a purchase open until it is
    /// confirmed.
    /// </summary>
    public enum PurchaseProcessingResult
    {
        Complete
    }

    /// <summary>
    /// Two of Unity IAP's failure reasons; the real enum also has PurchasingUnavailable,
    /// UserCancelled and more, and numbers these two differently.
    /// </summary>
    public enum PurchaseFailureReason
    {
        ProductUnavailable,
        PaymentDeclined
    }

    /// <summary>
    /// Empty here; Unity IAP names reasons such as NoProductsAvailable and PurchasingUnavailable.
    /// </summary>
    public enum InitializationFailureReason
    {
    }

    public interface IPurchasingModule
    {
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

    public interface IExtensionProvider
    {
    }

    public interface IStoreController
    {
        ProductCollection products { get; }

        void InitiatePurchase(Product product);
    }

    /// <summary>
    /// Unlike Unity IAP's listener there is no OnInitializeFailed, since Initialize here never
    /// fails.
    /// </summary>
    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);

        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);

        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public class ProductDefinition
    {
        public string id { get; private set; }

        public ProductDefinition(string id)
        {
            this.id = id;
        }
    }

    public class ProductMetadata
    {
        public string localizedTitle { get; private set; }
        public string localizedDescription { get; private set; }
        public string localizedPriceString { get; private set; }

        public ProductMetadata(string title, string description, string priceString)
        {
            localizedTitle = title;
            localizedDescription = description;
            localizedPriceString = priceString;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get; private set; }

        internal Product(ProductDefinition definition, ProductMetadata metadata, bool availableToPurchase)
        {
            this.definition = definition;
            this.metadata = metadata;
            this.availableToPurchase = availableToPurchase;
        }
    }

    public class ProductCollection
    {
        private readonly Dictionary<string, Product> byId = new Dictionary<string, Product>();

        internal ProductCollection(IEnumerable<Product> products)
        {
            foreach (Product product in products)
                byId[product.definition.id] = product;
        }

        public Product WithID(string id)
        {
            Product product;
            return id != null && byId.TryGetValue(id, out product) ? product : null;
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        private ConfigurationBuilder()
        {
        }

        /// <summary>
        /// The module is ignored; each call gives a new, empty builder.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        /// <summary>
        /// The type is dropped, as ProductDefinition here holds only the id; Unity IAP keeps the
        /// type in the definition.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            if (products.Exists(p => p.id == id))
                return this;
            products.Add(new ProductDefinition(id));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        // Test-only switch: false by default, so every purchase answers unpaid. Nothing but a
        // test's own call sets it to true, which makes purchases pay.
        public static bool TestPurchasesPay = false;

        /// <summary>
        /// Calls OnInitialized at once, before returning, with every added product, those missing
        /// from the catalog marked unavailable with empty metadata; Unity IAP answers later, after
        /// asking the store.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Dictionary<string, CatalogEntry> catalog = LoadCatalog();
            List<Product> products = new List<Product>();
            int available = 0;
            foreach (ProductDefinition definition in builder.products)
            {
                CatalogEntry entry;
                if (catalog.TryGetValue(definition.id, out entry))
                {
                    products.Add(new Product(definition, new ProductMetadata(entry.title, entry.description, entry.price), true));
                    available++;
                }
                else
                {
                    products.Add(new Product(definition, new ProductMetadata(string.Empty, string.Empty, string.Empty), false));
                }
            }
            Debug.Log("[billing] store ready: " + available + " of " + products.Count + " products available");
            listener.OnInitialized(new StoreController(listener, new ProductCollection(products)), new ExtensionProvider());
        }

        private static Dictionary<string, CatalogEntry> LoadCatalog()
        {
            Dictionary<string, CatalogEntry> catalog = new Dictionary<string, CatalogEntry>();
            string path = Path.Combine(AppContext.BaseDirectory, "catalog.json");
            if (!File.Exists(path))
            {
                Debug.LogWarning("[billing] no product catalog at " + path);
                return catalog;
            }
            List<CatalogEntry> entries = JsonConvert.DeserializeObject<List<CatalogEntry>>(File.ReadAllText(path));
            foreach (CatalogEntry entry in entries)
                catalog[entry.id] = entry;
            return catalog;
        }

        private class CatalogEntry
        {
            public string id { get; set; }
            public string title { get; set; }
            public string description { get; set; }
            public string price { get; set; }
        }

        private class ExtensionProvider : IExtensionProvider
        {
        }

        private class StoreController : IStoreController
        {
            private readonly IStoreListener listener;

            public ProductCollection products { get; private set; }

            public StoreController(IStoreListener listener, ProductCollection products)
            {
                this.listener = listener;
                this.products = products;
            }

            public void InitiatePurchase(Product product)
            {
                if (product == null || !product.availableToPurchase)
                {
                    Debug.Log("[billing] purchase failed: product unavailable");
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                    return;
                }
                if (!TestPurchasesPay)
                {
                    Debug.Log("[billing] purchase of " + product.definition.id + " (" + product.metadata.localizedPriceString + ") not paid: " + PurchaseFailureReason.PaymentDeclined);
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                Debug.Log("[billing] purchase of " + product.definition.id + " (" + product.metadata.localizedPriceString + ") paid");
                // The returned result is not read, and with no Pending value nothing waits for a
                // confirmation.
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
    // Receipt validation is not used; this keeps the namespace that Store.cs names.
    internal static class ReceiptValidationPlaceholder
    {
    }
}

// Stand-in for Unity IAP (UnityEngine.Purchasing; no store here): the builder, catalog,
// controller and listener calls PurchaseManager makes, answered by a store stand-in. A purchase
// is unpaid (OnPurchaseFailed) unless a test set StoreStandIn.NextPurchasePaid.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum FakeStoreUIMode { Default, StandardUser, DeveloperUser }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled,
        PaymentDeclined, DuplicateTransaction, Unknown
    }

    public enum PurchaseProcessingResult { Complete, Pending }

    /// <summary>
    /// The store stand-in's switch: only a test sets it; the next purchase consumes it and is paid.
    /// </summary>
    public static class StoreStandIn
    {
        public static bool NextPurchasePaid;
    }

    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public FakeStoreUIMode useFakeStoreUIMode { get; set; }

        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class IDs
    {
        internal readonly Dictionary<string, string> byStore = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores)
                byStore[store] = id;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        /// <summary>
        /// The modules are ignored here, whereas Unity IAP uses them to pick the store the builder
        /// configures.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) =>
            new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type) => AddProduct(id, type, null);

        /// <summary>
        /// The store-specific id is the one given for GooglePlay (this is an Android player).
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            string storeId = id;
            if (storeIDs != null && storeIDs.byStore.TryGetValue("GooglePlay", out string googleId))
                storeId = googleId;
            products.Add(new ProductDefinition(id, storeId, type));
            return this;
        }
    }

    public class StoreID
    {
        public string store;
        public string id;
    }

    public class ProductCatalogItem
    {
        public string id;
        public ProductType type;
        public List<StoreID> allStoreIDs = new List<StoreID>();
    }

    public class ProductCatalog
    {
        public List<ProductCatalogItem> allProducts = new List<ProductCatalogItem>();

        /// <summary>
        /// Reads Resources/IAPProductCatalog.json: {"products":[{"id":..., "type":"NonConsumable",
        /// "storeIDs":[{"store":..., "id":...}] (optional)}]}; empty when there is no file.
        /// </summary>
        public static ProductCatalog LoadDefaultCatalog()
        {
            ProductCatalog catalog = new ProductCatalog();
            TextAsset asset = Resources.Load<TextAsset>("IAPProductCatalog");
            if (asset == null)
                return catalog;
            using (JsonDocument json = JsonDocument.Parse(asset.text))
            {
                foreach (JsonElement p in json.RootElement.GetProperty("products").EnumerateArray())
                {
                    ProductCatalogItem item = new ProductCatalogItem
                    {
                        id = p.GetProperty("id").GetString(),
                        type = Enum.Parse<ProductType>(p.GetProperty("type").GetString())
                    };
                    if (p.TryGetProperty("storeIDs", out JsonElement ids))
                    {
                        foreach (JsonElement s in ids.EnumerateArray())
                            item.allStoreIDs.Add(new StoreID { store = s.GetProperty("store").GetString(), id = s.GetProperty("id").GetString() });
                    }
                    catalog.allProducts.Add(item);
                }
            }
            return catalog;
        }
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }

        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
        }

        public ProductDefinition definition { get; }
        /// <summary>
        /// Always true in this stub; in Unity IAP it depends on the store's answer for that
        /// product.
        /// </summary>
        public bool availableToPurchase => true;
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();

        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);

        void OnInitializeFailed(InitializationFailureReason error);

        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);

        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }

        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension
    {
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// Answers at once: OnInitialized with the builder's products, or OnInitializeFailed
        /// (NoProductsAvailable) when there are none.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.products.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            Store store = new Store(listener);
            store.products.all.AddRange(builder.products.Select(d => new Product(d)));
            listener.OnInitialized(store, store);
        }

        private class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            private readonly IStoreListener m_Listener;

            public Store(IStoreListener listener)
            {
                m_Listener = listener;
            }

            public ProductCollection products { get; } = new ProductCollection();

            /// <summary>
            /// Unpaid (the user cancels) unless StoreStandIn.NextPurchasePaid was set.
            /// </summary>
            public void InitiatePurchase(Product product)
            {
                if (!StoreStandIn.NextPurchasePaid)
                {
                    m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
                    return;
                }
                StoreStandIn.NextPurchasePaid = false;
                // The PurchaseProcessingResult returned here is dropped: unlike Unity IAP, where
                // Pending keeps the purchase open until ConfirmPendingPurchase, this stub has no
                // such call and treats Pending like Complete.
                m_Listener.ProcessPurchase(new PurchaseEventArgs(product));
            }

            public T GetExtension<T>() where T : IStoreExtension => this is T extension ? extension : default;

            /// <summary>
            /// Nothing paid is kept here, so there is nothing to restore.
            /// </summary>
            public void RestoreTransactions(Action<bool> callback) => callback(true);
        }
    }
}

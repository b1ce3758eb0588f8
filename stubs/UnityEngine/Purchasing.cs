// Stand-in for Unity IAP (UnityEngine.Purchasing), the billing of the app stores: the store opens with the
// products the game configures, but nothing can be paid here: every purchase fails (PurchasingUnavailable) and
// every restore answers false. It never grants anything.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription,
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending,
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        DuplicateTransaction,
        Unknown,
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown,
    }

    public class ProductDefinition
    {
        public string id { get; private set; }
        public ProductType type { get; private set; }

        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }
    }

    /// <summary>What the store tells of a product, in the user's language.</summary>
    public class ProductMetadata
    {
        public string localizedTitle { get; private set; }
        public string localizedPriceString { get; private set; }

        public ProductMetadata(string localizedPriceString, string localizedTitle)
        {
            this.localizedPriceString = localizedPriceString;
            this.localizedTitle = localizedTitle;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }

        public Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
        }
    }

    public class ProductCollection
    {
        public Product[] all { get; private set; }

        public ProductCollection(Product[] all) => this.all = all;

        public Product WithID(string id) => this.all.FirstOrDefault(product => product.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        public PurchaseEventArgs(Product purchasedProduct) => this.purchasedProduct = purchasedProduct;
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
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

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance() => instance;
    }

    public class ConfigurationBuilder
    {
        public HashSet<ProductDefinition> products { get; private set; }

        ConfigurationBuilder()
        {
            this.products = new HashSet<ProductDefinition>();
        }

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            this.products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>Opens the store: the listener gets the unpaid store at once.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new UnpaidStore(listener, builder.products);
            listener.OnInitialized(store, store);
        }

        /// <summary>The store of this machine, where nothing can be paid. The store names each product by its id; prices are unknown.</summary>
        sealed class UnpaidStore : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener listener;

            public ProductCollection products { get; private set; }

            public UnpaidStore(IStoreListener listener, IEnumerable<ProductDefinition> definitions)
            {
                this.listener = listener;
                this.products = new ProductCollection(definitions.Select(definition => new Product(definition, new ProductMetadata(string.Empty, definition.id))).ToArray());
            }

            public void InitiatePurchase(string productId) => this.listener.OnPurchaseFailed(this.products.WithID(productId), PurchaseFailureReason.PurchasingUnavailable);

            public void RestoreTransactions(Action<bool> callback) => callback(false);

            public T GetExtension<T>() where T : IStoreExtension => this is T extension ? extension : default(T);
        }
    }
}

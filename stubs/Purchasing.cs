// Stand-in for Unity IAP (UnityEngine.Purchasing) and the store behind it. The store knows the products it is
// configured with, prices them from its own small table, owns nothing and answers every purchase unpaid
// (purchase failed). Only a test's own call to StubStore.MarkPaid makes a product paid: its purchase then
// succeeds, it has a receipt, and a restore replays it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing {
    public enum ProductType {
        Consumable,
        NonConsumable,
    }

    public enum PurchaseFailureReason {
        PaymentDeclined,
    }

    public enum InitializationFailureReason {
        NoProductsAvailable,
    }

    public enum PurchaseProcessingResult {
        Complete,
    }

    public class ProductDefinition {
        public string id;
        public ProductType type;
    }

    public class ProductMetadata {
        public string localizedPriceString;
    }

    public class Product {
        public ProductDefinition definition;
        public ProductMetadata metadata;
        public bool hasReceipt => definition.type == ProductType.NonConsumable && StubStore.paid.Contains(definition.id);
    }

    public class ProductCollection {
        internal readonly List<Product> all = new List<Product>();
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs {
        public Product purchasedProduct;
    }

    public interface IStoreListener {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IStoreController {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IExtensionProvider {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension {
        void RestoreTransactions(Action<bool> callback);
    }

    public class StandardPurchasingModule {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type) {
            products.Add(new ProductDefinition { id = id, type = type });
            return this;
        }
    }

    public static class UnityPurchasing {
        /// <summary>
        /// Answers at once, inside Initialize; Unity IAP answers later, once the store has replied.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) {
            if (builder.products.Count == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
            else {
                var store = new StubStore(listener, builder.products);
                listener.OnInitialized(store, store);
            }
        }
    }

    public class StubStore : IStoreController, IExtensionProvider, IAppleExtensions {
        static readonly string[] priceTiers = { "$0.99", "$1.99", "$4.99", "$9.99", "$19.99", "$49.99" };
        internal static readonly HashSet<string> paid = new HashSet<string>();
        readonly IStoreListener listener;

        public ProductCollection products { get; } = new ProductCollection();

        internal StubStore(IStoreListener listener, List<ProductDefinition> definitions) {
            this.listener = listener;
            // The price depends on the product's position in the builder, so the first and the
            // seventh products both read $0.99; Unity reads the store's localized price.
            for (var i = 0; i < definitions.Count; i++)
                products.all.Add(new Product { definition = definitions[i], metadata = new ProductMetadata { localizedPriceString = priceTiers[i % priceTiers.Length] } });
        }

        // Test-facing only: the product counts as paid for from now on (empty: nothing is paid).
        public static void MarkPaid(string productId) {
            if (productId == null) paid.Clear();
            else paid.Add(productId);
        }

        public void InitiatePurchase(string productId) {
            var product = products.WithID(productId);
            if (product != null && paid.Contains(productId)) listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
            else listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
        }

        /// <summary>
        /// Hands back the store itself for any extension type; Unity gives a platform-specific
        /// extension.
        /// </summary>
        public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;

        public void RestoreTransactions(Action<bool> callback) {
            foreach (var product in products.all.Where(p => p.hasReceipt)) listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
            callback?.Invoke(true);
        }
    }
}

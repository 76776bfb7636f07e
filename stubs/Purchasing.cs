// Stand-in for the store library (namespace UnityEngine.Purchasing) that src/IAPManager.cs calls.
// It is a stand-in written from the game's calls: not the game's logic and not the real library.
// No store is reached: initialization answers at once with the configured products, and every
// purchase answers unpaid (OnPurchaseFailed with PaymentDeclined). Nothing can make it answer paid.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    /// <summary>
    /// Only PaymentDeclined exists in this stub; Unity IAP's enum also has other reasons, such as
    /// UserCancelled.
    /// </summary>
    public enum PurchaseFailureReason { PaymentDeclined }
    /// <summary>
    /// Unity IAP's enum also has NoProductsAvailable and AppNotKnown; this stub has one value and
    /// never reports it.
    /// </summary>
    public enum InitializationFailureReason { PurchasingUnavailable }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider { T GetExtension<T>() where T : class; }

    public interface IAppleExtensions { void RestoreTransactions(Action<bool> callback); }

    public class ProductDefinition
    {
        public string id { get; }
        public ProductType type { get; }
        internal ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; }
        internal ProductMetadata(string price) { localizedPriceString = price; }
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        /// <summary>
        /// Always true in this stub, unlike Unity IAP, where it is false for a product the store
        /// did not offer.
        /// </summary>
        public bool availableToPurchase => true;
        internal Product(ProductDefinition definition, ProductMetadata metadata) { this.definition = definition; this.metadata = metadata; }
    }

    public class ProductCollection
    {
        private readonly Dictionary<string, Product> byId;
        internal ProductCollection(Dictionary<string, Product> byId) { this.byId = byId; }
        public Product WithID(string id) => id != null && byId.TryGetValue(id, out Product p) ? p : null;
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        public PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public class StandardPurchasingModule
    {
        // Stand-in-only catalog the host may fill: product id -> localized price text ("" when not set).
        public static Dictionary<string, string> prices = new Dictionary<string, string>();

        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();

        internal static void ResetStandIn() { prices = new Dictionary<string, string>(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly Dictionary<string, ProductType> products = new Dictionary<string, ProductType>();

        /// <summary>
        /// The module argument is ignored here.
        /// </summary>
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type) { products[id] = type; return this; }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var byId = new Dictionary<string, Product>();
            foreach (KeyValuePair<string, ProductType> kv in builder.products)
            {
                string price = StandardPurchasingModule.prices != null && StandardPurchasingModule.prices.TryGetValue(kv.Key, out string p) && p != null ? p : "";
                byId[kv.Key] = new Product(new ProductDefinition(kv.Key, kv.Value), new ProductMetadata(price));
            }
            var controller = new StandInStoreController(listener, new ProductCollection(byId));
            listener.OnInitialized(controller, new StandInExtensionProvider());
        }
    }

    internal class StandInStoreController : IStoreController
    {
        private readonly IStoreListener listener;
        public ProductCollection products { get; }
        internal StandInStoreController(IStoreListener listener, ProductCollection products) { this.listener = listener; this.products = products; }
        // Every purchase answers unpaid.
        public void InitiatePurchase(Product product) => listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
    }

    internal class StandInExtensionProvider : IExtensionProvider
    {
        /// <summary>
        /// Any T gets the Apple extensions cast to T, so asking for another extension type gives
        /// null.
        /// </summary>
        public T GetExtension<T>() where T : class => new StandInAppleExtensions() as T;
    }

    internal class StandInAppleExtensions : IAppleExtensions
    {
        // No store account is reached, so the restore answers false and restores nothing.
        public void RestoreTransactions(Action<bool> callback) => callback?.Invoke(false);
    }
}

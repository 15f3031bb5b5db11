// Stand-in for Unity IAP (UnityEngine.Purchasing): no store is reached. Initialize answers with the
// configured products; every purchase is declined (unpaid) unless a test itself calls
// UnityPurchasing.ApprovePurchasesInTest(true). Restoring finds nothing to restore.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }

    public enum PurchaseProcessingResult { Complete }

    public enum PurchaseFailureReason { PaymentDeclined }

    public enum InitializationFailureReason { }

    public static class GooglePlay { public const string Name = "GooglePlay"; }

    public static class AppleAppStore { public const string Name = "AppleAppStore"; }

    public static class AmazonApps { public const string Name = "AmazonApps"; }

    public class IDs : IEnumerable
    {
        private readonly Dictionary<string, string> storeIds = new Dictionary<string, string>();

        public void Add(string id, string store) { storeIds[store] = id; }

        public IEnumerator GetEnumerator() { return storeIds.GetEnumerator(); }

        internal string Get(string store) { string id; return storeIds.TryGetValue(store, out id) ? id : null; }
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public string storeSpecificId { get; internal set; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        public bool availableToPurchase { get { return true; } }
        public bool hasReceipt { get; internal set; }
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();

        public Product WithID(string id) { return all.Find(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public interface IAppleExtensions
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>();
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly ProductCollection products = new ProductCollection();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            ProductDefinition definition = new ProductDefinition { id = id, storeSpecificId = storeIDs.Get(GooglePlay.Name) ?? id };
            products.all.Add(new Product { definition = definition, metadata = new ProductMetadata() });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        private static bool approve;

        /// <summary>For a test's own call only: makes the stand-in store answer purchases as paid.</summary>
        public static void ApprovePurchasesInTest(bool approved) { approve = approved; }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Store store = new Store(listener, builder.products);
            listener.OnInitialized(store, store);
        }

        private class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            private readonly IStoreListener listener;
            private readonly ProductCollection productList;

            public Store(IStoreListener listener, ProductCollection products) { this.listener = listener; productList = products; }

            public ProductCollection products { get { return productList; } }

            public void InitiatePurchase(Product product)
            {
                if (!approve)
                {
                    Debug.Log("Store: payment declined for " + product.definition.id);
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
            }

            public T GetExtension<T>() { return (T)(object)this; }

            public void RestoreTransactions(Action<bool> callback) { callback(true); }
        }
    }
}

// Stand-in for Unity IAP (UnityEngine.Purchasing): billing is not available here.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing {
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PaymentDeclined }
    public enum PurchaseProcessingResult { Complete, Pending }

    public interface IStoreListener {
        void OnInitialized (IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed (InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs e);
        void OnPurchaseFailed (Product product, PurchaseFailureReason reason);
    }

    public interface IStoreController {
        ProductCollection products { get; }
        void InitiatePurchase (string productId);
    }

    public interface IExtensionProvider {
        T GetExtension<T> ();
    }

    public interface IAppleExtensions {
        void RestoreTransactions (Action<bool> callback);
    }

    public class StandardPurchasingModule {
        public static StandardPurchasingModule Instance () => new StandardPurchasingModule ();
    }

    public class ConfigurationBuilder {
        internal readonly List<Product> products = new List<Product> ();
        public static ConfigurationBuilder Instance (StandardPurchasingModule module) => new ConfigurationBuilder ();
        public void AddProduct (string id, ProductType type) => products.Add (new Product (id));
    }

    public class Product {
        public readonly ProductDefinition definition;
        public readonly ProductMetadata metadata;
        public readonly bool availableToPurchase = true;

        public Product (string id) {
            definition = new ProductDefinition { id = id };
            // The title is the product id and the price fields are empty or zero; real products
            // carry the store's data.
            metadata = new ProductMetadata { localizedTitle = id };
        }
    }

    public class ProductDefinition {
        public string id;
    }

    public class ProductMetadata {
        public string localizedTitle, localizedDescription = "", isoCurrencyCode = "", localizedPriceString = "";
        public decimal localizedPrice = 0m;
    }

    public class ProductCollection {
        public Product[] all;
    }

    public class PurchaseEventArgs {
        public readonly Product purchasedProduct;
        public PurchaseEventArgs (Product product) { purchasedProduct = product; }
    }

    public static class UnityPurchasing {
        private static bool payNext;

        public static void Initialize (IStoreListener listener, ConfigurationBuilder builder) {
            var store = new Store { listener = listener, products = new ProductCollection { all = builder.products.ToArray () } };
            // Initialization always succeeds before Initialize returns, so OnInitializeFailed is
            // never called here; Unity IAP reports either outcome later, asynchronously.
            listener.OnInitialized (store, store);
        }

        // Called only by tests: the next purchase is paid.
        public static void PayNextPurchase () { payNext = true; }

        private class Store : IStoreController, IExtensionProvider, IAppleExtensions {
            public IStoreListener listener;
            public ProductCollection products { get; set; }

            public void InitiatePurchase (string productId) {
                Product product = Array.Find (products.all, p => p.definition.id == productId);
                if (product == null) {
                    Debug.Log ("purchase " + productId + ": unknown product");
                    return;
                }
                // A purchase is declined unless PayNextPurchase was called first, and the flag
                // covers one purchase only. The value ProcessPurchase returns is ignored, whereas
                // Unity IAP delivers a Pending purchase again.
                bool paid = payNext;
                payNext = false;
                if (paid) {
                    Debug.Log ("purchase " + productId + ": paid");
                    listener.ProcessPurchase (new PurchaseEventArgs (product));
                } else {
                    Debug.Log ("purchase " + productId + ": " + PurchaseFailureReason.PaymentDeclined);
                    listener.OnPurchaseFailed (product, PurchaseFailureReason.PaymentDeclined);
                }
            }

            public T GetExtension<T> () => this is T extension ? extension : default (T);

            public void RestoreTransactions (Action<bool> callback) {
                Debug.Log ("restore: nothing to restore");
                // Restoring always reports success with nothing restored.
                callback?.Invoke (true);
            }
        }
    }
}

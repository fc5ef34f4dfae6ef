// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that initialises with the configured products and
// answers every purchase unpaid; only the host's StoreStandIn.CompletePurchase completes one.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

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
        void InitiatePurchase(Product product);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IStoreExtension { }
    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }
    public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        /// <summary>
        /// The modules are ignored here, and StoreStandIn.StoreName picks the store from
        /// Application.platform; Unity IAP takes the store from the module.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type) { return AddProduct(id, type, null); }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.Add(new ProductDefinition(id, storeIDs == null ? id : storeIDs.For(StoreStandIn.StoreName, id), type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new StoreStandIn(listener, builder.products.Select(d => new Product(d)).ToArray());
            StoreStandIn.OnNextFrame(() =>
            {
                StoreStandIn.Current = store;
                if (store.products.all.Length == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                else listener.OnInitialized(store, store);
            });
        }
    }

    public class StoreStandIn : IStoreController, IExtensionProvider, IAppleExtensions
    {
        // Host: the store initialised last (null before).
        public static StoreStandIn Current { get; internal set; }
        internal static readonly HashSet<string> Issued = new HashSet<string>();

        readonly IStoreListener listener;
        readonly List<Product> pending = new List<Product>();
        public ProductCollection products { get; }
        public IReadOnlyList<Product> Pending => pending;

        internal StoreStandIn(IStoreListener listener, Product[] all) { this.listener = listener; products = new ProductCollection(all); }

        internal static string StoreName => Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer ? AppleAppStore.Name : GooglePlay.Name;

        // Nobody pays here: every purchase the game starts fails.
        public void InitiatePurchase(Product product)
        {
            var reason = product == null || !product.availableToPurchase ? PurchaseFailureReason.ProductUnavailable : PurchaseFailureReason.PaymentDeclined;
            OnNextFrame(() => listener.OnPurchaseFailed(product, reason));
        }

        public void ConfirmPendingPurchase(Product product) { pending.Remove(product); }

        public T GetExtension<T>() where T : IStoreExtension { return this is T t ? t : default(T); }

        /// <summary>
        /// Only reports success here; Apple's restore also sends ProcessPurchase for each restored
        /// transaction.
        /// </summary>
        public void RestoreTransactions(Action<bool> callback) { OnNextFrame(() => callback(true)); }

        // Host: completes a purchase of productId as if it were paid, and returns what the game's ProcessPurchase answered.
        public static PurchaseProcessingResult CompletePurchase(string productId)
        {
            if (Current == null) throw new InvalidOperationException("The store stand-in is not initialised");
            var product = Current.products.WithID(productId) ?? throw new ArgumentException("No such product: " + productId);
            product.transactionID = "SI." + Guid.NewGuid().ToString("N");
            product.receipt = Newtonsoft.Json.JsonConvert.SerializeObject(new
            {
                Store = StoreName,
                TransactionID = product.transactionID,
                Payload = new { productId = product.definition.storeSpecificId, packageName = Application.identifier, purchaseTime = DateTime.UtcNow }
            });
            Issued.Add(product.transactionID);
            var result = Current.listener.ProcessPurchase(new PurchaseEventArgs(product));
            if (result == PurchaseProcessingResult.Pending && !Current.pending.Contains(product)) Current.pending.Add(product);
            return result;
        }

        internal static void OnNextFrame(Action action)
        {
            Action once = null;
            once = () =>
            {
                Host.Frame -= once;
                Host.Guard(action);
            };
            Host.Frame += once;
        }
    }
}

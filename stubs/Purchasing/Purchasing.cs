// Stand-in for Unity IAP (UnityEngine.Purchasing): the catalog, the store controller and the purchase events.
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid,
        UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
        public string id { get; }
        public ProductType type { get; }
    }

    public class ProductMetadata
    {
        public ProductMetadata(string priceString, decimal price, string currencyCode)
        {
            localizedPriceString = priceString;
            localizedPrice = price;
            isoCurrencyCode = currencyCode;
        }
        public string localizedPriceString { get; }
        public decimal localizedPrice { get; }
        public string isoCurrencyCode { get; }
    }

    public class Product
    {
        public Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
        }
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        /// <summary>The store's receipt; null until the store has reported this product purchased.</summary>
        public string receipt { get; internal set; }
        public bool hasReceipt => !string.IsNullOrEmpty(receipt);
    }

    public class ProductCollection
    {
        public ProductCollection(Product[] all) { this.all = all; }
        public Product[] all { get; }
        /// <summary>The product with that id, or null when the catalog has none.</summary>
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    /// <summary>
    /// Unlike Unity IAP's store controller, this interface has no ConfirmPendingPurchase, the call
    /// Unity uses to finish a purchase that ProcessPurchase returned as Pending.
    /// </summary>
    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void InitiatePurchase(string productId);
    }

    public class PurchaseEventArgs
    {
        public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
        public Product purchasedProduct { get; }
    }
}

namespace UnityEngine.Purchasing.Extension
{
    // Imported by GoldManager.cs; nothing in it is used.
    internal static class SdkNamespaceMarker { }
}

// Stand-in for Unity IAP's IAPButton and its IAPButtonStoreManager: no payment can be taken here, so every purchase fails; a button shows its product's price.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;

/// <summary>
/// Buys <see cref="productId"/> when the Button on the same object is clicked (or <see cref="PurchaseProduct"/> is called).
/// The store answers unpaid: <see cref="onPurchaseFailed"/> is raised. Enabled, it shows its product's price in <see cref="priceText"/>.
/// </summary>
public class IAPButton : MonoBehaviour
{
    [Serializable] public class OnPurchaseCompletedEvent : UnityEvent<Product> { }
    [Serializable] public class OnPurchaseFailedEvent : UnityEvent<Product, PurchaseFailureReason> { }

    public string productId;
    public Text priceText;
    public OnPurchaseCompletedEvent onPurchaseComplete = new OnPurchaseCompletedEvent();
    public OnPurchaseFailedEvent onPurchaseFailed = new OnPurchaseFailedEvent();

    void Start()
    {
        var button = GetComponent<Button>();
        if (button) button.onClick.AddListener(PurchaseProduct);
    }

    void OnEnable()
    {
        IAPButtonStoreManager.Instance.buttons.Add(this);
        var product = IAPButtonStoreManager.Instance.StoreController.products.WithID(productId);
        if (priceText && product != null) priceText.text = product.metadata.localizedPriceString;
    }

    void OnDisable() => IAPButtonStoreManager.Instance.buttons.Remove(this);

    public void PurchaseProduct() => IAPButtonStoreManager.Instance.StoreController.InitiatePurchase(productId);

    /// <summary>
    /// Holds the store controller (ready at once: the catalog is local) and tells the enabled IAPButtons
    /// of a product how its purchase ended.
    /// </summary>
    public class IAPButtonStoreManager
    {
        static IAPButtonStoreManager instance;
        public static IAPButtonStoreManager Instance => instance ??= new IAPButtonStoreManager();

        internal readonly List<IAPButton> buttons = new List<IAPButton>();

        public IStoreController StoreController { get; }

        IAPButtonStoreManager() => StoreController = new LocalStoreController(this);

        /// <summary>
        /// FOR TESTS ONLY: makes the store report <paramref name="productId"/> as bought, with a receipt, to its
        /// enabled IAPButtons. Nothing in the game, the stand-ins or the player calls it.
        /// </summary>
        public void SimulatePurchaseComplete(string productId)
        {
            var product = StoreController.products.WithID(productId)
                          ?? throw new ArgumentException("No product " + productId + " in the catalog.");
            product.receipt = "{\"Store\":\"TestStore\",\"TransactionID\":\"" + Guid.NewGuid() + "\",\"Payload\":\"\"}";
            foreach (var button in buttons.ToArray())
                if (button && button.productId == productId) button.onPurchaseComplete.Invoke(product);
        }

        internal void PurchaseFailed(string productId, Product product, PurchaseFailureReason reason)
        {
            Debug.Log("IAP: purchase of " + productId + " failed: " + reason);
            foreach (var button in buttons.ToArray())
                if (button && button.productId == productId) button.onPurchaseFailed.Invoke(product, reason);
        }
    }

    /// <summary>
    /// The store: the game's product ids, priced like Unity's editor fake store ($0.01); it has no way to take a
    /// payment, so every purchase fails with PurchasingUnavailable.
    /// </summary>
    class LocalStoreController : IStoreController
    {
        static readonly string[] Catalog =
        {
            "gold_100", "gold_250", "gold_1000", "gold_2500", "gold_5000",
            "credits_10000", "credits_25000", "credits_50000", "credits_150000", "credits_250000", "credits_500000",
            "subs_30day", "subs_365day", "subs_forever", "disable_ads"
        };

        readonly IAPButtonStoreManager manager;

        public LocalStoreController(IAPButtonStoreManager manager)
        {
            this.manager = manager;
            products = new ProductCollection(Array.ConvertAll(Catalog, id => new Product(
                new ProductDefinition(id, id == "subs_forever" || id == "disable_ads" ? ProductType.NonConsumable
                    : id.StartsWith("subs_") ? ProductType.Subscription : ProductType.Consumable),
                new ProductMetadata("$0.01", 0.01m, "USD"))));
        }

        public ProductCollection products { get; }

        public void InitiatePurchase(Product product) => InitiatePurchase(product?.definition.id);

        public void InitiatePurchase(string productId)
        {
            var product = products.WithID(productId);
            manager.PurchaseFailed(productId, product,
                product == null ? PurchaseFailureReason.ProductUnavailable : PurchaseFailureReason.PurchasingUnavailable);
        }
    }
}

namespace UnityEngine.Purchasing.IAPButton
{
    /// <summary>The same store manager as IAPButton.IAPButtonStoreManager, under the name RestoreSubs.cs imports.</summary>
    public class IAPButtonStoreManager
    {
        public static IAPButtonStoreManager Instance { get; } = new IAPButtonStoreManager();
        public IStoreController StoreController => global::IAPButton.IAPButtonStoreManager.Instance.StoreController;
    }
}

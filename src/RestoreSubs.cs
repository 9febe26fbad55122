/*
 * Reports each completed in-app purchase to AppsFlyer as an af_purchase event, classifying the
 * product by substrings of its id. Start caches the IAP button store manager, and Update only sets
 * a flag once that manager's store controller exists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.IAPButton;
using UnityEngine.Purchasing.Security;

public class RestoreSubs : MonoBehaviour
{
    IAPButtonStoreManager _storeManager;
    private bool _initialized;
    private void Start()
    {
        _storeManager = IAPButtonStoreManager.Instance;
    }

    private void Update()
    {
        if (_initialized || _storeManager.StoreController == null) return;

        _initialized = true;
    }

    public void OnPurchaseComplete(Product purchasedProduct)
    {
        var def = purchasedProduct.definition;
        // Defaults to Gold. The checks run in the order gold, subs, credits, so an id containing
        // both gold and subs is reported as Gold.
        string contentType = "Gold";
        if (def.id.Contains("gold"))
        {
            contentType = "Gold";
        }
        else if (def.id.Contains("subs"))
        {
            contentType = "Subscriptions";
        }
        else if (def.id.Contains("credits"))
        {
            contentType = "Money";
        }

        var eventValues = new Dictionary<string, string> {
            { "af_content_id", def.id },
            { "af_content_type", contentType },
            { "af_revenue", purchasedProduct.metadata.localizedPrice.ToString() },
            { "af_currency", purchasedProduct.metadata.isoCurrencyCode }
        };
        AppsFlyer.trackRichEvent("af_purchase", eventValues);
    }
}

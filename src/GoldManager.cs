/*
 * Credits gold for completed in-app purchases once the base BuyManager handling has run. The
 * purchase must be non-null and its receipt must pass validation; its product id, with "new_"
 * removed, then selects the amount to credit. Ids not listed credit nothing. Receipt validation
 * uses Unity IAP's CrossPlatformValidator with the store tangle data and the application
 * identifier.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;
using UnityEngine.Purchasing.Security;

public class GoldManager : BuyManager {
    /// <summary>
    /// The base handler runs before any check, so it still runs for purchases that fail validation
    /// here.
    /// </summary>
    protected override void OnPurchaseComplete(Product product) {
        base.OnPurchaseComplete(product);
        if (product == null || !IsReceiptValid(product.receipt)) {
            return;
        }
        // Every "new_" occurrence is removed, so "new_gold_100" and "gold_100" credit the same
        // amount.
        switch (product.definition.id.Replace("new_", String.Empty)) {
            case "gold_100":
                Scores.SetvalueByType(ValueType.GOLD, 100);
                break;
            case "gold_250":
                Scores.SetvalueByType(ValueType.GOLD, 250);
                break;
            case "gold_1000":
                Scores.SetvalueByType(ValueType.GOLD, 1000);
                break;
            case "gold_2500":
                Scores.SetvalueByType(ValueType.GOLD, 750);
                break;
            case "gold_5000":
                Scores.SetvalueByType(ValueType.GOLD, 2000);
                break;
        }
    }

   

    /// <summary>
    /// A purchase is finished only when its receipt validates; otherwise it is left pending.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) {
        var validPurchase = IsReceiptValid(e.purchasedProduct.receipt);

        if (validPurchase) {
            return PurchaseProcessingResult.Complete;
        }

        return PurchaseProcessingResult.Pending;
    }

    /// <summary>
    /// Only IAPSecurityException marks the receipt invalid. Any other exception from Validate
    /// propagates to the caller, and the logging loop does not affect the result.
    /// </summary>
    private static bool IsReceiptValid(string receipt) {
        var validPurchase = true; // Presume valid for platforms with no R.V.

        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(),
            AppleTangle.Data(), Application.identifier);

        try {
            var result = validator.Validate(receipt);
            foreach (var productReceipt in result) {
                Debug.Log(productReceipt.productID);
                Debug.Log(productReceipt.purchaseDate);
                Debug.Log(productReceipt.transactionID);
                var google = productReceipt as GooglePlayReceipt;
                if (null != google) {
                    Debug.Log(google.transactionID);
                    Debug.Log(google.purchaseState);
                }
            }
        }
        catch (IAPSecurityException) {
            validPurchase = false;
        }

        return validPurchase;
    }
}

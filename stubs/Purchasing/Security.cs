// Stand-in for Unity IAP receipt validation (UnityEngine.Purchasing.Security) and the generated Tangle key classes.
using System;

namespace UnityEngine.Purchasing.Security
{
    public interface IPurchaseReceipt
    {
        string productID { get; }
        DateTime purchaseDate { get; }
        string transactionID { get; }
    }

    public enum GooglePurchaseState { Purchased, Cancelled, Refunded }

    public class GooglePlayReceipt : IPurchaseReceipt
    {
        public GooglePlayReceipt(string productID, string transactionID, DateTime purchaseDate, GooglePurchaseState purchaseState)
        {
            this.productID = productID;
            this.transactionID = transactionID;
            this.purchaseDate = purchaseDate;
            this.purchaseState = purchaseState;
        }
        public string productID { get; }
        public string transactionID { get; }
        public DateTime purchaseDate { get; }
        public GooglePurchaseState purchaseState { get; }
    }

    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message) { }
    }

    /// <summary>
    /// No store keys exist here (the Tangle classes hold none), so no receipt can be verified:
    /// Validate refuses every receipt.
    /// </summary>
    public class CrossPlatformValidator
    {
        readonly byte[] googlePublicKey, appleRootCert;

        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
            this.googlePublicKey = googlePublicKey;
            this.appleRootCert = appleRootCert;
        }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            if (string.IsNullOrEmpty(unityIAPReceipt))
                throw new IAPSecurityException("No receipt to validate.");
            throw new IAPSecurityException("Receipt not verifiable: no store keys (Google key " + googlePublicKey.Length +
                                           " bytes, Apple certificate " + appleRootCert.Length + " bytes).");
        }
    }

    /// <summary>The obfuscated Google Play public key of the app; none here.</summary>
    public class GooglePlayTangle
    {
        public static byte[] Data() => new byte[0];
    }

    /// <summary>The obfuscated Apple root certificate; none here.</summary>
    public class AppleTangle
    {
        public static byte[] Data() => new byte[0];
    }
}

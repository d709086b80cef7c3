/*
 * Builds purchase data for stores other than Google Play by reading only the outer Unity IAP
 * receipt JSON: Store, TransactionID and Payload. Unlike GooglePurchase, it takes productId from
 * the store-specific id and sets no signature.
 */
using MiniJSON;
using System.Collections.Generic;

namespace Melmera.IAP
{
    public sealed class NonGooglePurchase : IPurchaseData
    {
        public NonGooglePurchase()
        {
        }

        public NonGooglePurchase(UnityEngine.Purchasing.Product product)
        {
            if (product != null)
            {
                hasReceipt = product.hasReceipt;
                if (hasReceipt)
                {
                    Dictionary<string, object> details = (Dictionary<string, object>)Json.Deserialize(product.receipt);
                    store = details["Store"].ToString();
                    transactionId = details["TransactionID"].ToString();
                    // The Payload is kept whole as the purchase token, in whatever form the store
                    // supplies it. A missing key throws KeyNotFoundException.
                    purchaseToken = details["Payload"].ToString();
                    productId = product.definition.storeSpecificId;
                    unityProductId = product.definition.id;
                    type = product.definition.type;
                    // originalJson holds the full receipt rather than just the payload, and
                    // signature stays null since nothing here parses one.
                    originalJson = product.receipt;

                    signature = null;
                }
            }
        }

        public string store { get; private set; }

        public string transactionId { get; private set; }

        public string signature { get; private set; }

        public string productId { get; private set; }

        public string unityProductId { get; private set; }

        public UnityEngine.Purchasing.ProductType type { get; private set; }

        public string purchaseToken { get; private set; }

        public bool hasReceipt { get; private set; }

        public string originalJson { get; private set; }
    }
}

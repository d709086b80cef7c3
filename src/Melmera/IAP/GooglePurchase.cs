/*
 * Turns a Unity IAP product's receipt into purchase data by parsing three nested JSON layers: the
 * outer receipt, the Payload string inside it, and the json string inside that payload. The
 * parameterless constructor leaves every property at its default. The other constructor also does,
 * unless the product is non-null and reports a receipt. Any missing key or wrong shape surfaces as
 * an exception for the caller to handle.
 */
using MiniJSON;
using System.Collections.Generic;

namespace Melmera.IAP
{
    public sealed class GooglePurchase : IPurchaseData
    {
        public string packageName;
        public long purchaseTime;
        public int purchaseState;

        public GooglePurchase()
        {
        }

        public GooglePurchase(UnityEngine.Purchasing.Product product)
        {
            if (product != null)
            {
                hasReceipt = product.hasReceipt;
                if (hasReceipt)
                {
                    unityProductId = product.definition.id;
                    type = product.definition.type;

                    // Each layer is a JSON string held as a value of the one above, so it is
                    // deserialized again. A missing key throws KeyNotFoundException, and a
                    // non-object value throws InvalidCastException.
                    Dictionary<string, object> root = (Dictionary<string, object>)Json.Deserialize(product.receipt);
                    store = root["Store"].ToString();
                    transactionId = root["TransactionID"].ToString();
                    Dictionary<string, object> payload = (Dictionary<string, object>)Json.Deserialize(root["Payload"].ToString());

                    signature = payload["signature"].ToString();
                    // originalJson keeps the inner json text unchanged, so it can be passed on
                    // together with signature exactly as they arrived.
                    originalJson = payload["json"].ToString();

                    Dictionary<string, object> details = (Dictionary<string, object>)Json.Deserialize(originalJson);

                    packageName = details["packageName"].ToString();
                    productId = details["productId"].ToString();
                    purchaseToken = details["purchaseToken"].ToString();
                    // purchaseTime and purchaseState are read through ToString and then parsed, so
                    // a non-numeric value throws FormatException.
                    purchaseTime = long.Parse(details["purchaseTime"].ToString());
                    purchaseState = int.Parse(details["purchaseState"].ToString());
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

        public override string ToString()
        {
            return string.Format("purchase - {0}({1}): {2}", productId, store, originalJson);
        }
    }
}

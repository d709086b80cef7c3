/*
 * Declares store and product-type enums plus two read-only interfaces: one maps a single product
 * key to an identifier for each platform's store, and the other exposes a purchase's store,
 * transaction, token and receipt details.
 */
using UnityEngine.Purchasing;

namespace Melmera.IAP
{
    /// <summary>
    /// Backed by byte, with members taking implicit values 0 through 4, so reordering them changes
    /// any stored or compared numbers.
    /// </summary>
    public enum AndroidStoreU : byte
    {
        GooglePlay, //com.android.vending
        AmazonAppStore, //com.amazon.venezia
        CloudMoolah, //com.aimoyo.bloodisland, 
        SamsungApps, //com.sec.android.app.samsungapps [Seems that Tizen Store uses the same code]
        NotSpecified, // Not specified (not using IAPConfiguration)
    }
    public enum ProductTypeU : byte
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    public interface IProductData
    {
        // product key database
        string key { get; }
        ProductTypeU type { get; }
        string googleKey { get; }
        string amazonKey { get; }
        string samsungKey { get; }
        string tizenKey { get; }
        string iosKey { get; }
        string macKey { get; }
        string windowsKey { get; }
        bool exclude { get; }
    }

    public interface IPurchaseData
    {
        // IAP info data
        string store { get; }
        string transactionId { get; }
        string signature { get; }
        string productId { get; }
        string unityProductId { get; }
        /// <summary>
        /// Uses the Purchasing library's ProductType, not the ProductTypeU enum declared above.
        /// </summary>
        ProductType type { get; }
        string purchaseToken { get; }
        string originalJson { get; }
        bool hasReceipt { get; }
    }
}

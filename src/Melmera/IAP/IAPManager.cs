/*
 * Wraps Unity IAP as a store listener reached through a static instance. Init registers each
 * product's per-store ids and starts UnityPurchasing, which answers through OnInitialized or
 * OnInitializeFailed and so reaches the saved init callback. PurchaseProduct allows one purchase
 * at a time: it stores the caller's callbacks in a TempPurchase and sets a busy flag. Unity then
 * calls ProcessPurchase or OnPurchaseFailed, which route the result to those callbacks and clear
 * both. The chosen Android store decides whether receipts are parsed as GooglePurchase or
 * NonGooglePurchase, and lookups return null until initialization has succeeded.
 */
using System;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;

namespace Melmera.IAP
{
    public sealed class IAPManager : StaticInstance<IAPManager>, IStoreListener
    {
        private bool m_initialized;
        /// <summary>
        /// Set once Init passes its guards; nothing here clears it, so after that every later Init
        /// call logs a warning and returns.
        /// </summary>
        private bool m_initializing;
        /// <summary>
        /// True from just before InitiatePurchase until ProcessPurchase or OnPurchaseFailed runs;
        /// while it is set, PurchaseProduct refuses new purchases.
        /// </summary>
        private bool m_purchaseInProgress;
        /// <summary>
        /// Callbacks of the single purchase in flight, set in PurchaseProduct and cleared once the
        /// store reports success, failure or cancellation.
        /// </summary>
        private TempPurchase m_tempPurchase;
        private Action<bool> m_initCallback;
        private IStoreController m_controller;
        private IExtensionProvider m_extensions;
        /// <summary>
        /// Store chosen in Init. It also decides which receipt parser ProcessPurchase and
        /// GetPurchaseData use.
        /// </summary>
        private AndroidStore m_androidStore;

        /// <summary>Boolean value for if the IAPManager is initialized.</summary>
        public static bool initialized
        {
            get
            {
                // Reads false rather than throwing when no instance exists, so the static methods
                // can check it first.
                return instance != null ? instance.m_initialized : false;
            }
        }

        /// <summary>Initalizes the IAPManager.</summary>
        /// <param name="productData">The object with all the product the users should be able to purchase.</param>
        /// <param name="initializationCallback">The callback action to be called when the manager is available for use.</param>
        public static void Init(IProductData[] productData, Action<bool> initializationCallback)
        {
            // These overloads all forward to the four-argument Init, filling in NotSpecified for
            // the store or null for the Tizen group.
            Init(AndroidStoreU.NotSpecified, null, productData, initializationCallback);
        }

        /// <summary>Initalizes the IAPManager.</summary>
        /// <param name="androidStore">The Android Store type. Not necessary for non-android platforms.</param>
        /// <param name="productData">The object with all the product the users should be able to purchase.</param>
        /// <param name="initializationCallback">The callback action to be called when the manager is available for use.</param>
        public static void Init(AndroidStoreU androidStore, IProductData[] productData, Action<bool> initializationCallback)
        {
            Init(androidStore, null, productData, initializationCallback);
        }

        /// <summary>Initalizes the IAPManager.</summary>
        /// <param name="tizenItemGroupID">The Tizen Store Item Group ID. Not necessary for non-tizen platforms.</param>
        /// <param name="productData">The object with all the product the users should be able to purchase.</param>
        /// <param name="initializationCallback">The callback action to be called when the manager is available for use.</param>
        public static void Init(string tizenItemGroupID, IProductData[] productData, Action<bool> initializationCallback)
        {
            Init(AndroidStoreU.NotSpecified, tizenItemGroupID, productData, initializationCallback);
        }

        /// <summary>Initalizes the IAPManager.</summary>
        /// <param name="androidStore">The Android Store type. Not necessary for non-android platforms.</param>
        /// <param name="tizenItemGroupID">The Tizen Store Item Group ID. Not necessary for non-tizen platforms.</param>
        /// <param name="productData">The object with all the product the users should be able to purchase.</param>
        /// <param name="initializationCallback">The callback action to be called when the manager is available for use.</param>
        public static void Init(AndroidStoreU androidStore, string tizenItemGroupID, IProductData[] productData, Action<bool> initializationCallback)
        {
            IAPManager manager = instance;

            if (manager == null)
            {
                if (DebugU.enabled)
                {
                    UnityEngine.Debug.LogWarning("IAPManager instance is null;");
                }

                return;
            }

            if (manager.m_initializing)
            {
                if (DebugU.enabled)
                {
                    UnityEngine.Debug.LogWarning("IAPManager already Initializing;");
                }

                return;
            }

            if (DebugU.enabled)
            {
                UnityEngine.Debug.Log("IAPManager Initialializing: platform: " + UnityEngine.Application.platform + " Store: " + androidStore + ";");
            }

            manager.m_initializing = true;

            // In the editor the store is NotSpecified. Elsewhere a given androidStore is cast
            // across, and NotSpecified becomes GooglePlay on every platform, not only on Android.
            manager.m_androidStore = UnityEngine.Application.isEditor ? AndroidStore.NotSpecified : androidStore != AndroidStoreU.NotSpecified ? (AndroidStore)androidStore : AndroidStore.GooglePlay;
            // The builder only collects product definitions for the module bound to that store;
            // nothing reaches the store until UnityPurchasing.Initialize below.
            ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance(manager.m_androidStore));

            // productData must be non-null, since reading Length on a null array throws here.
            int count = productData.Length;

            for (int iii = 0; iii < count; iii++)
            {
                IProductData product = productData[iii];
                string androidKey = string.Empty;
                string androidStoreKey = string.Empty;

                // Excluded products are never registered, on any platform.
                if (product.exclude)
                {
                    continue;
                }

                // On the listed platforms, a product without an id for that platform's store is
                // skipped. Any other platform registers every non-excluded product.
                switch (UnityEngine.Application.platform)
                {
                    case UnityEngine.RuntimePlatform.Android:
                        // Picks the Android id and store name from the store chosen above; any
                        // store other than Amazon or Samsung uses the Google id.
                        switch (manager.m_androidStore)
                        {
                            case AndroidStore.AmazonAppStore:
                                androidKey = product.amazonKey;
                                androidStoreKey = AmazonApps.Name;
                                break;
                            case AndroidStore.SamsungApps:
                                androidKey = product.samsungKey;
                                androidStoreKey = SamsungApps.Name;
                                break;
                            default:
                                androidKey = product.googleKey;
                                androidStoreKey = GooglePlay.Name;
                                break;
                        }

                        if (string.IsNullOrEmpty(androidKey))
                        {
                            continue;
                        }

                        break;
                    case UnityEngine.RuntimePlatform.TizenPlayer:

                        if (string.IsNullOrEmpty(product.tizenKey))
                        {
                            continue;
                        }

                        break;
                    case UnityEngine.RuntimePlatform.WP8Player:

                        if (string.IsNullOrEmpty(product.windowsKey))
                        {
                            continue;
                        }

                        break;
                    case UnityEngine.RuntimePlatform.IPhonePlayer:

                        if (string.IsNullOrEmpty(product.iosKey))
                        {
                            continue;
                        }

                        break;
                    case UnityEngine.RuntimePlatform.OSXPlayer:

                        if (string.IsNullOrEmpty(product.macKey))
                        {
                            continue;
                        }

                        break;
                }

                if (DebugU.enabled)
                {
                    UnityEngine.Debug.Log("IAPManager registering " + product.key + "...");
                }

                // Every store's id goes into one IDs set. Off Android, androidKey and
                // androidStoreKey stay empty strings, and the other keys are passed as they are,
                // even when empty.
                builder.AddProduct(product.key, (ProductType)product.type, new IDs
                {
                    { androidKey, androidStoreKey },
                    { product.iosKey, AppleAppStore.Name },
                    { product.tizenKey, TizenStore.Name},
                    { product.windowsKey, WindowsStore.Name },
                    { product.macKey, MacAppStore.Name }
                });

                if (DebugU.enabled)
                {
                    UnityEngine.Debug.Log(
                        $"   |_{product.type} product registered[{product.key}]: android[{androidStoreKey}]:{androidKey} tizen:{product.tizenKey} ios:{product.iosKey} windows:{product.windowsKey} mac:{product.macKey};"
                    );
                }
            }

            // A null callback leaves an earlier one in place instead of clearing it.
            if (initializationCallback != null)
            {
                manager.m_initCallback = initializationCallback;
            }

            // With no network, failure is reported at once through OnInitializeFailed, so the
            // callback runs with false before Init returns. Otherwise Unity IAP answers later
            // through OnInitialized or OnInitializeFailed.
            if (UnityEngine.Application.internetReachability > UnityEngine.NetworkReachability.NotReachable)
            {
                UnityPurchasing.Initialize(manager, builder);
            }
            else
            {
                manager.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable);
            }
        }

        /// <summary>Callback for when the IAPManager has finished initialization.</summary>
        /// <param name="controller">The IAPManager controller.</param>
        /// <param name="extensions">The IAPManager extended functions.</param>
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            if (DebugU.enabled)
            {
                UnityEngine.Debug.Log("IAPManager Initialized;");
            }

            // Controller and extensions are stored before m_initialized is set, because every
            // static accessor reads m_controller as soon as initialized is true.
            m_controller = controller;
            m_extensions = extensions;
            m_initialized = true;

            if (DebugU.enabled)
            {
                UnityEngine.Debug.Log("   available products:");

                Product[] products = m_controller.products.all;

                foreach (Product product in products)
                {
                    UnityEngine.Debug.Log("      " + product.metadata.localizedTitle + "[id:" + product.definition.id + " a:" + product.availableToPurchase + " t:" + product.definition.type + "]" +
                        "\n      description:" + product.metadata.localizedDescription + " price:" + product.metadata.localizedPriceString + "\n\n");
                }
            }

            if (m_initCallback != null)
            {
                m_initCallback(true);
            }
        }

        /// <summary>Callback for when the IAPManager has failed to initialize.</summary>
        /// <param name="error">The Unity failure reason.</param>
        public void OnInitializeFailed(InitializationFailureReason error)
        {
            if (DebugU.enabled)
            {
                UnityEngine.Debug.LogWarning("IAPManager failed to intialize: " + error.ToString());
            }

            // m_controller is left untouched, so any earlier value stays in place, but initialized
            // now reads false and every accessor refuses to use it.
            m_initialized = false;

            if (m_initCallback != null)
            {
                m_initCallback(false);
            }
        }

        /// <summary>Callback function for when the IAPManager succeesfully processes a purchase.</summary>
        /// <param name="e">The Unity purchase event args.</param>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            // Returning Pending tells Unity IAP the purchase is not finished, so it stays open and
            // is delivered again later instead of being lost.
            if (!initialized)
            {
                if (DebugU.enabled)
                {
                    UnityEngine.Debug.LogWarning("IAPManager isn't initialized yet;");
                }

                return PurchaseProcessingResult.Pending;
            }

            ProductMetadata metaData = GetProductMetaData(e.purchasedProduct.definition.id);
            IPurchaseData purchase = null;

            // Any exception from receipt parsing is swallowed, leaving purchase null; the purchase
            // is still reported Complete below.
            switch (instance.m_androidStore)
            {
                case AndroidStore.GooglePlay:
                    try
                    {
                        purchase = new GooglePurchase(e.purchasedProduct);
                    }
                    catch
                    {
                    }
                    break;
                default:
                    try
                    {
                        purchase = new NonGooglePurchase(e.purchasedProduct);
                    }
                    catch
                    {
                    }
                    break;
            }

            // Analytics needs both parsed data and store metadata. While DebugU.enabled is true
            // the transaction is only logged, and Analytics.Transaction runs only when it is
            // false.
            if (purchase != null && metaData != null)
            {
                if (DebugU.enabled)
                {
                    UnityEngine.Debug.Log("IAPManager purchase success: " + purchase.unityProductId + " p:" + metaData.localizedPriceString + " r:" + purchase.hasReceipt);
                    UnityEngine.Debug.LogWarning(string.Format("Unity Analytics Transaction({0}, {1}, {2}, {3}, {4})", purchase.productId, metaData.localizedPrice, metaData.isoCurrencyCode, purchase.originalJson, purchase.signature));
                }
                else
                {
                    Analytics.Transaction(purchase.productId, metaData.localizedPrice, metaData.isoCurrencyCode, purchase.originalJson, purchase.signature);
                }
            }

            if (purchase == null)
            {
                UnityEngine.Debug.LogError("IAPManager null purchase;");
            }
            else
            {
                // When no purchase is in flight, m_tempPurchase is null and no callback runs. A
                // purchase for a different id reaches onPurchaseResponse, which only logs it, and
                // the slot is cleared either way.
                if (m_tempPurchase != null)
                {
                    m_tempPurchase.onPurchaseResponse(purchase.unityProductId, true, purchase);
                    m_tempPurchase = null;
                }
            }

            // The busy flag is cleared even when parsing failed, so a new purchase can start.
            m_purchaseInProgress = false;

            // Complete is returned whether or not parsing succeeded, so Unity IAP finishes this
            // transaction and does not deliver it again.
            return PurchaseProcessingResult.Complete;
        }

        /// <summary>Callback for when the IAPManager has failed to process a purchase.</summary>
        /// <param name="i">The Product object.</param>
        /// <param name="p">The Unity Purcahse Failure Reason.</param>
        public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
        {
            if (!initialized)
            {
                if (DebugU.enabled)
                {
                    UnityEngine.Debug.LogWarning("IAPManager isn't initialized yet;");
                }

                return;
            }

            // Cancellation goes to the onCancel action; every other reason reaches the purchase
            // callback with false and null data.
            switch (p)
            {
                case PurchaseFailureReason.UserCancelled:

                    if (m_tempPurchase != null)
                    {
                        m_tempPurchase.onCancel(i.definition.id);
                        m_tempPurchase = null;
                    }

                    break;
                default:

                    if (DebugU.enabled)
                    {
                        UnityEngine.Debug.LogWarning("IAPManager OnPurchaseFailed(" + i.definition.id + "/" + i.definition.storeSpecificId + ": " + p.ToString() + ");");
                    }

                    if (m_tempPurchase != null)
                    {
                        m_tempPurchase.onPurchaseResponse(i.definition.id, false, null);
                        m_tempPurchase = null;
                    }

                    break;
            }

            m_purchaseInProgress = false;
        }

        /// <summary>Attempts to purchase a certain product by id.</summary>
        /// <param name="productId">The product id to look for.</param>
        /// <param name="callback">The callback to be called after processing the purchase.</param>
        /// <param name="onCancel">The callback to be called if the user cancels the purchase.</param>
        public static void PurchaseProduct(string productId, Action<bool, IPurchaseData> callback, Action onCancel)
        {
            IAPManager manager = instance;

            // Only this early return reports to the callback; the unavailable-product and busy
            // cases below return without calling it.
            if (!initialized)
            {
                if (DebugU.enabled)
                {
                    UnityEngine.Debug.LogWarning("IAPManager isn't initialized yet;");
                }

                if (callback != null)
                {
                    callback(false, null);
                }

                return;
            }

            // productId is matched against the product keys registered in Init.
            Product product = manager.m_controller.products.WithID(productId);

            if (product == null || !product.availableToPurchase)
            {
                if (DebugU.enabled)
                {
                    UnityEngine.Debug.LogWarning("IAPManager unavailable product[" + productId + "];");
                }

                return;
            }

            if (manager.m_purchaseInProgress)
            {
                if (DebugU.enabled)
                {
                    UnityEngine.Debug.LogWarning("IAPManager hasn't finished the last purchase yet;");
                }

                return;
            }

            // A non-consumable that already has a receipt is handed back at once as a success with
            // its stored purchase data, and no store purchase is started.
            if (product.definition.type == ProductType.NonConsumable)
            {
                IPurchaseData purchase = GetPurchaseData(product.definition.id);

                if (purchase != null && purchase.hasReceipt)
                {
                    callback.Fire(true, purchase);
                    return;
                }
            }

            // The busy flag and callbacks are set before InitiatePurchase, because the store
            // answers through ProcessPurchase or OnPurchaseFailed, which read and clear them.
            manager.m_purchaseInProgress = true;
            manager.m_tempPurchase = new TempPurchase(productId, callback, onCancel);

            if (DebugU.enabled)
            {
                UnityEngine.Debug.Log("IAPManager purchasing " + product.definition.id + "|" + product.definition.storeSpecificId + "...;");
            }

            manager.m_controller.InitiatePurchase(product);
        }

        /// <summary>Restoring previous purchases is iOS only; here it only logs a warning.</summary>
        /// <param name="callback">Not called.</param>
        public static void RestorePurchasesiOSOnly(Action<bool> callback)
        {
            if (DebugU.enabled)
            {
                UnityEngine.Debug.LogWarning("IAPManager RestorePurchasesiOSOnly(): this is an iOS only function;");
            }
        }

        /// <summary>Gets a list of all the available products.</summary>
        public static Product[] GetProducts()
        {
            // This lookup and the other lookups below return null before initialization instead of
            // throwing.
            if (initialized)
            {
                return instance.m_controller.products.all;
            }
            else
            {
                if (DebugU.enabled)
                {
                    UnityEngine.Debug.LogWarning("IAPManager isn't initialized yet;");
                }

                return null;
            }
        }

        /// <summary>Retrieves a product by id.</summary>
        /// <param name="productId">The product id to look for.</param>
        public static Product GetProduct(string productId)
        {
            if (initialized)
            {
                return instance.m_controller.products.WithID(productId);
            }
            else
            {
                if (DebugU.enabled)
                {
                    UnityEngine.Debug.LogWarning("IAPManager isn't initialized yet;");
                }

                return null;
            }
        }

        /// <summary>Gets the metadata of a product by id.</summary>
        /// <param name="productId">The product id to look for.</param>
        public static ProductMetadata GetProductMetaData(string productId)
        {
            if (!initialized)
            {
                if (DebugU.enabled)
                {
                    UnityEngine.Debug.LogWarning("IAPManager isn't initialized yet;");
                }

                return null;
            }

            Product product = instance.m_controller.products.WithID(productId);

            if (product != null)
            {
                return product.metadata;
            }

            if (DebugU.enabled)
            {
                UnityEngine.Debug.LogWarning("GetMetadata: unkown productId;");
            }

            return null;
        }

        /// <summary>Gets the purchase data of a purchase by product id.</summary>
        /// <param name="productId">The product id to look for.</param>
        public static IPurchaseData GetPurchaseData(string productId)
        {
            if (!initialized)
            {
                if (DebugU.enabled)
                {
                    UnityEngine.Debug.LogWarning("IAPManager isn't initialized yet;");
                }

                return null;
            }

            // Unlike ProcessPurchase, a parsing failure here returns an empty purchase with
            // hasReceipt false, so after initialization the result is never null. An unknown id
            // gives a null product and likewise an empty purchase.
            switch (instance.m_androidStore)
            {
                case AndroidStore.GooglePlay:
                    try
                    {
                        return new GooglePurchase(GetProduct(productId));
                    }
                    catch
                    {
                        return new GooglePurchase();
                    }
                default:
                    try
                    {
                        return new NonGooglePurchase(GetProduct(productId));
                    }
                    catch
                    {
                        return new NonGooglePurchase();
                    }
            }
        }

        /// <summary>
        /// Holds the callbacks of the one purchase in flight and forwards a store result only when
        /// its product id matches the id that was requested.
        /// </summary>
        private sealed class TempPurchase
        {
            private string purchaseId;
            private Action<bool, IPurchaseData> purchaseResponseAction;
            private Action purchaseCancelAction;

            public TempPurchase(string id, Action<bool, IPurchaseData> callback, Action cancelAction)
            {
                purchaseId = id;
                purchaseResponseAction = callback;
                purchaseCancelAction = cancelAction;
            }

            public void onPurchaseResponse(string id, bool result, IPurchaseData data)
            {
                // A mismatched id or a null callback only logs, so the caller gets no response for
                // that purchase.
                if (purchaseId.Equals(id) && purchaseResponseAction != null)
                {
                    purchaseResponseAction(result, data);
                }
                else
                {
                    if (DebugU.enabled)
                    {
                        UnityEngine.Debug.LogWarning("IAPManager temp onPurchaseResponse fired with wrong id: [" + purchaseId + "|" + id + "];");
                    }
                }
            }

            public void onCancel(string id)
            {
                // Uses == where onPurchaseResponse uses Equals; both compare string contents, but
                // == also tolerates a null purchaseId without throwing.
                if (purchaseId == id && purchaseCancelAction != null)
                {
                    purchaseCancelAction();
                }
                else
                {
                    if (DebugU.enabled)
                    {
                        UnityEngine.Debug.LogWarning("IAPManager temp onCancel fired with wrong id: [" + purchaseId + "|" + id + "];");
                    }
                }
            }
        }
    }
}

/*
 * Sets up Unity IAP from the default product catalog, then buys or restores the configured product
 * and handles the store's callbacks. Start calls InitializePurchasing, which registers every
 * catalog product and calls UnityPurchasing.Initialize; buy and restore requests reach the store
 * only after OnInitialized stores the controller and extension provider in static fields. A buy
 * turns an index into a kProducts ID, and ProcessPurchase maps the purchased ID back to that
 * index, removing ads for index 0. In the editor, buy and restore only log.
 */
using UnityEngine;
using UnityEngine.Purchasing;



public class PurchaseManager : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// _instance is set by each Awake, so GetInstance returns the most recently awakened component,
    /// or null before any Awake.
    /// </summary>
    [Header("Entity references")]

    private static PurchaseManager _instance;

    /// <summary>
    /// Static, so the store connection is shared by all instances and outlives a single component;
    /// null until OnInitialized.
    /// </summary>
    private static IStoreController m_StoreController;

    private static IExtensionProvider m_StoreExtensionProvider;



    //不同苹果账号内购的ID可能不一样，请在剩余测试时正确设定。
    private string[] kProducts = new string[] { "removeAd"};
    private bool blnRestore = false;
    /// <summary>
    /// True after a restore request and false after a removeAd purchase request; ProcessPurchase
    /// reads it to skip the ads-removed log during restores.
    /// </summary>
    private bool blnPressRestore = false;

    private int[] shopData = new int[] { 0,299,0 };
    private int dataLen;
    void Awake()
    {
        _instance = this;
    }

    public static PurchaseManager GetInstance()
    {
        return _instance;
    }

    void Start()
    {
        InitializePurchasing();
    }

    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    private void InitializePurchasing()
    {
        Debug.Log("初始化内购项目");
        // An existing controller and provider mean initialization already succeeded, so the method
        // returns without registering products again.
        if (IsInitialized())
        {
            Debug.Log("初始化失败");
            return;
        }
        var module = StandardPurchasingModule.Instance();
        module.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;
        var builder = ConfigurationBuilder.Instance(module);
        var catalog = ProductCatalog.LoadDefaultCatalog();
        foreach (var product in catalog.allProducts)
        {
            // Products with store-specific IDs register each ID under its store name; the rest
            // register under their catalog ID alone.
            if (product.allStoreIDs.Count > 0)
            {
                var ids = new IDs();
                foreach (var storeID in product.allStoreIDs)
                {
                    ids.Add(storeID.id, storeID.store);
                    Debug.Log("stordId:" + storeID.id + ", " + storeID.store);
                }
                builder.AddProduct(product.id, product.type, ids);
            }
            else {
                builder.AddProduct(product.id, product.type);
            }
        }
        // Initialization is asynchronous: the result arrives through OnInitialized or
        // OnInitializeFailed on this listener.
        UnityPurchasing.Initialize(this, builder);

        Debug.Log("---初始化内购项目---");
    }


    public void OnRestore()
    {
        // In the editor a restore only logs success and contacts no store.
        if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
        {
            Debug.Log("Restore success!");

        }
        else
        {
            blnRestore = true;
            RestorePurchases();
            blnPressRestore = true;
        }
    }
    public void OnBuyCoins(int coinType)
    {
        BuyCoinsWithIdx(coinType);
    }

    /// <summary>
    /// Index 0 is the removeAd product; in a player, buying it clears blnPressRestore so the
    /// resulting ProcessPurchase logs the removal.
    /// </summary>
    void BuyCoinsWithIdx(int idx) {
        if (idx == 0)
        {
            if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
            {
                Debug.Log("购买去广告!");
            }
            else {
                blnPressRestore = false;
                BuyProductID(kProducts[idx]);
            }
        }
        else {
            if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
            {
                Debug.Log("editor buy coins");
            }
            else {
                BuyProductID(kProducts[idx]);
            }
        }
    }

    void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            Debug.Log("Buy ProductID: " + productId);
            Product product = m_StoreController.products.WithID(productId);

            // A purchase starts only if the controller knows the ID and the store reports it
            // available; otherwise the request is logged and dropped.
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));//购买
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            Debug.Log("没出初始化");
        }
    }

    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("没出初始化");
            return;
        }

        // Restores run only on iPhone and macOS players through the Apple extension;
        // HandleRestored receives the success flag.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            apple.RestoreTransactions(HandleRestored);
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    private void HandleRestored(bool result)
    {
        blnRestore = false;
        if (result)
        {
            Debug.Log("Restore success!");

        }
        else
        {
            Debug.Log("Restore Failed!");

        }
    }

    // IStoreListener回调s


    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Storing both objects makes IsInitialized true, which BuyProductID and RestorePurchases
        // require.
        Debug.Log("OnInitialized: PASS");

        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;


    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);

        // Every failure reason is only logged; the cases take no further action.
        switch (error)
        {
            case InitializationFailureReason.AppNotKnown:

                break;
            case InitializationFailureReason.PurchasingUnavailable:
                // FAIL. Cannot initialize Unity IAP.

                break;
            case InitializationFailureReason.NoProductsAvailable:
                // FAIL. No products defined in product catalog.

                break;
        }
    }


    //购买成功回调。在这里给玩家发货。
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // coinType becomes the index of the purchased ID in kProducts under ordinal,
        // case-sensitive matching, or stays -1 when no entry matches; with kProducts holding only
        // removeAd, that ID gives 0.
        int coinType = -1;
        for (int i = 0; i < kProducts.Length; i++)
        {
            if (string.Equals(args.purchasedProduct.definition.id, kProducts[i], System.StringComparison.Ordinal))
            {
                coinType = i;
                break;
            }
        }

        if (coinType == -1)
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
            // Unknown products are reported through AdsManager.ReportEvent under the name
            // purchase.
            AdsManager.Instance.ReportEvent("purchase", "2", args.ToString());    
        }
        else if (coinType == 0)
        {
            AdsManager.Instance.BuyRemoveAd();
            if(!blnPressRestore)
            Debug.Log("Ads have been removed!");
        } else {
            Debug.Log("购买了"+ shopData[coinType*dataLen].ToString()+"个金币");
        }


        // Complete is returned in every case, telling Unity IAP the transaction is finished so it
        // is not delivered again.
        return PurchaseProcessingResult.Complete;
    }


    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        switch (failureReason)
        {
            case PurchaseFailureReason.UserCancelled:

                break;
            case PurchaseFailureReason.ExistingPurchasePending:

                break;
            case PurchaseFailureReason.PaymentDeclined:

                break;
            case PurchaseFailureReason.ProductUnavailable:

                break;
            case PurchaseFailureReason.PurchasingUnavailable:

                break;
            default:
                break;
        }
    }
}

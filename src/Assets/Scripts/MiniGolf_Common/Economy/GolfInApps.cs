/*
 * Connects the game's shop to the store, purchase flow and server validator that the InAppManager
 * base class works with. The first product load starts when both the configuration and the server
 * session state have arrived, using the product ids configured with the in-app purchase type.
 * LoadStore allows only one load at a time and queues a single follow-up, which runs when that
 * load finishes or fails. Each purchase result hides the waiting popup and fires promotion events.
 * A validated success or restore then grants the items from the server's update list, and a result
 * popup follows unless the feedback filter suppresses it. TrackPurchase sends validated purchases
 * to tier promotions and, for purchases that are not native restores, to Adjust and Facebook.
 */
using UnityEngine;
using System.Collections.Generic;

using JalneLio.Store;
using JalneLio.Store.Factories;

using JalneLio.PurchaseFlow;
using JalneLio.PurchaseFlow.Implementations;

using JalneLio.Validation;
using JalneLio.Validation.Enums;
using JalneLio.Validation.Implementations;

using JalneLio.Utils;
using JalneLio;
using GolfInApps_Utils;

/// <summary>
/// Instance casts the base class's instance field, so it works only when the running InAppManager
/// is a GolfInApps.
/// </summary>
public class GolfInApps : InAppManager {
    /// <summary>
    /// Purchase type matched against ProductData.PurchaseType, and the filter LoadStore uses to
    /// pick which configured product ids are requested from the store.
    /// </summary>
    const string TYPE_INAPP = "inapp_purchase";
    /// <summary>
    /// Prefixes of header-less product ids; ProductIsHardCurrency, ProductIsSoftCurrency and
    /// ProductIsGoldenShot test ids with StartsWith against these.
    /// </summary>
    const string hardcurrency_header = "gems_pack_";
    const string softcurrency__header = "coins_pack_";
    const string luckyshot_header = "golden_shot_";

    const string promo_header = "promo_pack_";
    /// <summary>
    /// Highest numeric suffix of a currency pack; shop indices are mirrored against it, so index 0
    /// maps to suffix 5 and index 5 to suffix 0.
    /// </summary>
    const int MAX_SHOP_INDEX = 5;

    public static GolfInApps Instance {
        get {
            return (GolfInApps)GolfInApps.instance;
        }
    }

    protected override string ProductIdHeader {
        get {
            // The app's bundle identifier followed by a dot, handed to the base class as the
            // product id header.
            return PluginsUtils.GetBundleIdentifier() + ".";
        }
    }

    /// <summary>
    /// Gates the load on resume in OnApplicationPause until Awake has run.
    /// </summary>
    bool awakeWasCalled;
    /// <summary>
    /// Set when LoadStore is called during a running load, and cleared by
    /// EvaluateEnqueuedLoadProductsCall, so several requests made during one load collapse into a
    /// single reload.
    /// </summary>
    bool enqueueNewLoadProductsCall;
    /// <summary>
    /// Set after the first successful load; from then on, resuming the app no longer starts a load.
    /// </summary>
    bool productsHaveBeenLoadedOnce;
    /// <summary>
    /// dataParsed and serverConnected together gate the load: whichever of OnConfigDataParsed or
    /// OnSessionStateReceived arrives second starts it.
    /// </summary>
    bool dataParsed;
    bool serverConnected;

    /// <summary>
    /// Seeded from the server session state and set to true after a validated SUCCESS or RESTORE
    /// result.
    /// </summary>
    bool userIsPurchaser;

    public bool UserIsPurchaser {
        get {
            return userIsPurchaser;
        }
    }

    public bool PurchaseIsInProgress {
        get {
            return flow.PurchaseIsInProgress;
        }
    }

    /// <summary>
    /// Assigned in SetupPurchaseFlow; PurchaseIsInProgress reads it, so that property needs the
    /// setup to have run first.
    /// </summary>
    AbstractPurchaseFlow flow;

    GolfInAppsUiHelper uiHelper = new GolfInAppsUiHelper();

    /// <summary>
    /// Told to refresh prices after each successful product load; AddListener ignores a listener
    /// that is already present.
    /// </summary>
    List<GolfInAppsPricesRefreshListener> activeListeners = new List<GolfInAppsPricesRefreshListener>();

    /// <summary>
    /// The store, the purchase flow and the validator are each added as components on this
    /// GameObject.
    /// </summary>
    protected override StoreImplementation SetupStore() {
        Dalvitix_StoreImplementationFactory build = new Dalvitix_StoreImplementationFactory();
        return build.CreateImplementation(gameObject);
    }

    protected override AbstractPurchaseFlow SetupPurchaseFlow() {
        flow = gameObject.AddComponent<MultiplayerFlow>();
        return flow;
    }

    protected override ValidatorImplementation SetupValidator() {
        GolfInAppsValidatiorFactory build = new GolfInAppsValidatiorFactory();
        return build.CreateValidator(gameObject);
    }

    /// <summary>
    /// Local catalogue of 25 entries: six ids for each currency prefix, one golden shot, six promo
    /// packs and six pom packs, with suffixes 0 to MAX_SHOP_INDEX.
    /// </summary>
    protected override List<InAppProduct> GetTestProducts() {
        List<InAppProduct> list = new List<InAppProduct>();
        list.Add(CreateTestProduct(hardcurrency_header + 0, "1.99 M$", "USD", 1.99));
        list.Add(CreateTestProduct(hardcurrency_header + 1, "4.99 M$", "USD", 4.99));
        list.Add(CreateTestProduct(hardcurrency_header + 2, "9.99 M$", "USD", 9.99));
        list.Add(CreateTestProduct(hardcurrency_header + 3, "19.99 M$", "USD", 19.99));
        list.Add(CreateTestProduct(hardcurrency_header + 4, "49.99 M$", "USD", 49.99));
        list.Add(CreateTestProduct(hardcurrency_header + 5, "99.99 M$", "USD", 99.99));

        list.Add(CreateTestProduct(softcurrency__header + 0, "1.99 M$", "USD", 1.99));
        list.Add(CreateTestProduct(softcurrency__header + 1, "4.99 M$", "USD", 4.99));
        list.Add(CreateTestProduct(softcurrency__header + 2, "9.99 M$", "USD", 9.99));
        list.Add(CreateTestProduct(softcurrency__header + 3, "19.99 M$", "USD", 19.99));
        list.Add(CreateTestProduct(softcurrency__header + 4, "49.99 M$", "USD", 49.99));
        list.Add(CreateTestProduct(softcurrency__header + 5, "99.99 M$", "USD", 99.99));

        list.Add(CreateTestProduct(luckyshot_header + 0, "1.99 M$", "USD", 0.99));

        list.Add(CreateTestProduct(promo_header + 0, "4.99 M$", "USD", 4.99));
        list.Add(CreateTestProduct(promo_header + 1, "4.99 M$", "USD", 4.99));
        list.Add(CreateTestProduct(promo_header + 2, "4.99 M$", "USD", 4.99));
        list.Add(CreateTestProduct(promo_header + 3, "4.99 M$", "USD", 4.99));
        list.Add(CreateTestProduct(promo_header + 4, "4.99 M$", "USD", 4.99));
        list.Add(CreateTestProduct(promo_header + 5, "4.99 M$", "USD", 4.99));
        list.Add(CreateTestProduct("pom_pack_0", "4.99 M$", "USD", 4.99));
        list.Add(CreateTestProduct("pom_pack_1", "4.99 M$", "USD", 4.99));
        list.Add(CreateTestProduct("pom_pack_2", "4.99 M$", "USD", 4.99));
        list.Add(CreateTestProduct("pom_pack_3", "4.99 M$", "USD", 4.99));
        list.Add(CreateTestProduct("pom_pack_4", "4.99 M$", "USD", 4.99));
        list.Add(CreateTestProduct("pom_pack_5", "4.99 M$", "USD", 4.99));

        return list;
    }

    void Awake() {
        base.Awake();
        awakeWasCalled = true;
        // Builds the feedback filter at startup, before Start subscribes to configuration events.
        RegisterFilter();
    }

    void Start() {
        // A C# event only reaches handlers already subscribed, so a configuration processed before
        // this line does not call OnConfigDataParsed.
        ConfigurationManager.Instance.ConfigurationFileProcessed += OnConfigDataParsed;
    }

    void OnApplicationPause(bool paused) {
        // Retries on resume (paused is false), but only until one load has succeeded, and only
        // while connected outside offline mode.
        if (!paused && awakeWasCalled && !productsHaveBeenLoadedOnce && ConfigurationManager.Instance != null
             && IsConnectedToServer()) {
            LoadStore("OnApplicationPause");
        }
    }

    bool IsConnectedToServer() {
        // A missing network or login manager counts as not connected.
        return GolfNetworkManager.Instance != null && GolfNetworkManager.Instance.IsConnected()
            && LoginManager.Instance != null && !LoginManager.Instance.PlayerLoginData.offlineMode;
    }

    /// <summary>
    /// Maps a result to the header-less ids whose result popup is suppressed; RegisterFilter fills
    /// it with SUCCESS for the golden shot id.
    /// </summary>
    Dictionary<InAppPurchase.Result, HashSet<string>> feedbackFilter = new Dictionary<InAppPurchase.Result, HashSet<string>>();

    void RegisterFilter() {
        // Clearing first lets this run again without Add throwing on a duplicate key.
        feedbackFilter.Clear();
        feedbackFilter.Add(InAppPurchase.Result.SUCCESS, new HashSet<string>());
        feedbackFilter[InAppPurchase.Result.SUCCESS].Add(GetGoldenShotProductId());
    }

    bool CanShowResultFeedback(InAppPurchase purchase) {
        string headerLessProductId = RemoveProductIdHeader(purchase.fullProductId);
        // Both the result and the id must match, so a SUCCESS on golden_shot_0 shows no popup,
        // while a failed golden_shot_0 purchase still shows one.
        if (feedbackFilter.ContainsKey(purchase.result) && feedbackFilter[purchase.result].Contains(headerLessProductId)) {
            return false;
        }
        return true;
    }

    public void AddListener(GolfInAppsPricesRefreshListener listener) {
        if (!activeListeners.Contains(listener)) {
            activeListeners.Add(listener);
        }
    }

    public void RemoveListener(GolfInAppsPricesRefreshListener listener) {
        if (!activeListeners.Contains(listener)) {
            return;
        }
        activeListeners.Remove(listener);
    }

    public void OnConfigDataParsed() {
        // Each time the configuration is processed after a session state has arrived, another load
        // is requested.
        dataParsed = true;
        if (dataParsed && serverConnected) {
            LoadStore("OnConfigDataParsed");
        }
    }

    public void OnSessionStateReceived(bool isPayingCustomer) {
        // The paying flag is stored before the load check, and every later session state requests
        // another load.
        serverConnected = true;
        SetIsPurchaserFlag(isPayingCustomer);
        if (dataParsed && serverConnected) {
            LoadStore("OnSessionStateReceived");
        }
    }

    public string GetGoldenShotProductId() {
        return luckyshot_header + 0;
    }

    public string GetShopProductId(int index, bool isHardCurrency) {
        string typeHeader = isHardCurrency ? hardcurrency_header : softcurrency__header;
        // Index 0 with hard currency gives "gems_pack_5" and index 5 gives "gems_pack_0"; index 6
        // would give the suffix "-1".
        return typeHeader + (MAX_SHOP_INDEX - index).ToString();
    }

    public int GetShopProductIndex(string productId) {
        // Inverse of GetShopProductId: it reads the text after the last underscore, so
        // "coins_pack_2" gives 5 - 2 = 3; a last segment that is not an integer makes int.Parse
        // throw.
        string[] splitted = productId.Split(new char[] { '_' });
        return MAX_SHOP_INDEX - int.Parse(splitted[splitted.Length - 1]);
    }

    public void SetIsPurchaserFlag(bool isPurchaser) {
        userIsPurchaser = isPurchaser;
    }

    protected override void OnProductsLoaded() {
        // The shop and the price listeners refresh before the loaded-once flag is set, and then
        // any load requested during this one runs.
        uiHelper.RefreshShop();
        RefreshPrices();
        productsHaveBeenLoadedOnce = true;
        EvaluateEnqueuedLoadProductsCall("OnProductsLoaded");
    }

    void RefreshPrices() {
        foreach (GolfInAppsPricesRefreshListener listener in activeListeners) {
            listener.RefreshPrices();
        }
    }

    protected override void OnProductsLoadingError() {
        // The loaded-once flag stays false on error, so a later resume can retry; a queued request
        // still runs.
        EvaluateEnqueuedLoadProductsCall("OnProductsLoadingError");
    }

    void EvaluateEnqueuedLoadProductsCall(string debug_caller) {
        if (enqueueNewLoadProductsCall) {
            enqueueNewLoadProductsCall = false;
            LoadStore("EvaluateEnqueuedLoadProductsCall, " + debug_caller);
        }
    }

    void LoadStore(string debug_Caller) {
        // While a load is running, the request only sets the queue flag and returns; no ids are
        // read.
        if (LoadProductsCallIsInProgress) {
            enqueueNewLoadProductsCall = true;
            return;
        }
        List<string> inAppProductsIds = ConfigurationManager.Instance.ProductsDataConfigs.GetProductIdsList(TYPE_INAPP);
        // Requests only the in-app ids from configuration, with an empty second list.
        LoadProducts(inAppProductsIds, new List<string>());
    }

    protected override void OnPurchaseBegan(InAppPurchase purchase) {
        // The connection timeout stays off until OnPurchaseResult or OnNativeRestoreResult turns
        // it back on.
        OnTimeOutState.DisableConnectionTimeout();
        // An empty product id marks a restore, which gets a different waiting text.
        if (string.IsNullOrEmpty(purchase.fullProductId)) {
            uiHelper.ShowFeedback_ProcessingRestore();
        } else {
            uiHelper.ShowFeedback_Processing();
        }
        Manager<UIParticlesManager>.Instance.StopAllParticles(ParticleType.Shop, true);
    }

    protected override void OnPurchaseResult(InAppPurchase purchase) {
        // Undoes OnPurchaseBegan: shop particles play again, the timeout is re-enabled and the
        // waiting popup is hidden.
        Manager<UIParticlesManager>.Instance.PlayAllParticles(ParticleType.Shop);
        OnTimeOutState.EnableConnectionTimeout();
        uiHelper.HideUiFeedback();
        TriggerPromoSystemGenericPurchaseEvents(purchase);

        // Only validated SUCCESS or RESTORE results set the purchaser flag and grant items, and
        // this happens before the promotion system is notified and the popup is shown.
        if (purchase.validationIsSuccessful) {
            if (purchase.result == InAppPurchase.Result.SUCCESS || purchase.result == InAppPurchase.Result.RESTORE) {
                userIsPurchaser = true;
                FinalizeSuccessfulPurchase(purchase);
            }
        }
        NotifyPurchaseResultToPromoSystem(purchase);
        if (CanShowResultFeedback(purchase)) {
            ShowPurchaseResultUiFeedback(purchase);
        }

        string headerLessProductId = RemoveProductIdHeader(purchase.fullProductId);
        // A golden shot ending in any result other than SUCCESS or RESTORE is reported to
        // LuckyShotManager; a SUCCESS whose validation failed is not reported.
        if (ProductIsGoldenShot(headerLessProductId)
            && purchase.result != InAppPurchase.Result.SUCCESS
            && purchase.result != InAppPurchase.Result.RESTORE) {
            LuckyShotManager.Instance.OnPurchaseFail();
        }
    }

    protected override void TrackPurchase(InAppPurchase purchase) {
        // Price and currency code are read from the loaded product data by header-less id.
        if (purchase.validationIsSuccessful) {
            string productId = RemoveProductIdHeader(purchase.fullProductId);
            double localizedPrice = GetLocalizedNumericPrice(productId);
            string currencyCode = GetCurrencyCode(productId);
            if (GolfTierPromotions.Instance != null) {
                GolfTierPromotions.Instance.OnInappPurchase(productId);
            }
            // Native restores reach tier promotions but are left out of the Adjust and Facebook
            // events.
            if (!purchase.IsNativeRestore) {
                if (GolfAdjust.Instance != null) {
                    GolfAdjust.Instance.ValidateAndTrackPurchase(purchase.fullProductId, purchase.payload,
                        purchase.extraParameters);
                }
                if (GolfFacebook.Instance != null) {
                    GolfFacebook.Instance.LogPurchase((float)localizedPrice, currencyCode);
                }
            }
        }
    }

    protected override void OnNativeRestoreResult(bool success) {
        // Turns the timeout back on after OnPurchaseBegan switched it off.
        OnTimeOutState.EnableConnectionTimeout();
        uiHelper.HideUiFeedback();
        if (success) {
            uiHelper.ShowUiFeedback_NativeRestoreSuccess();
        } else {
            uiHelper.ShowUiFeedback_Aborted();
        }
    }

    void TriggerPromoSystemGenericPurchaseEvents(InAppPurchase purchase) {
        if (purchase == null) {
            return;
        }
        // Runs for SUCCESS and RESTORE results, whatever the validation outcome.
        if (purchase.result != InAppPurchase.Result.SUCCESS && purchase.result != InAppPurchase.Result.RESTORE) {
            return;
        }
        string headerLessProductId = RemoveProductIdHeader(purchase.fullProductId);
        GolfPromotions promotions = GolfPromotions.Instance;
        if (promotions != null) {
            // Which events fire depends on the configured PurchaseType; a product with no
            // configuration fires none.
            ProductData product = ConfigurationManager.Instance.ProductsDataConfigs.GetProductData(headerLessProductId);
            if (product != null && product.PurchaseType == TYPE_INAPP) {
                promotions.TriggerPromotionEvent("IS_PAYING_USER");
                promotions.TriggerPromotionEvent("IN_APP_PURCHASE");
                // The product's configured ID replaces the "$", giving one event per product
                // alongside the general ones.
                promotions.TriggerPromotionEvent("IN_APP_PURCHASE_$".Replace("$", product.ID));
            } else if (product != null && product.PurchaseType == "soft_purchase") {
                promotions.TriggerPromotionEvent("VIRTUAL_CURRENCY_PURCHASE");
                promotions.TriggerPromotionEvent("VIRTUAL_CURRENCY_PURCHASE_$".Replace("$", product.ID));
            }
        }
    }

    void NotifyPurchaseResultToPromoSystem(InAppPurchase purchase) {
        bool notifyPromoSystem = true;
        bool success = true;
        // TIMEOUT is the only result not reported; SUCCESS and RESTORE report the validation
        // outcome, FAILED_OR_ABORTED and ERROR report false, and any other result reports true.
        switch (purchase.result) {
            case InAppPurchase.Result.SUCCESS:
            case InAppPurchase.Result.RESTORE:
                success = purchase.validationIsSuccessful;
                break;
            case InAppPurchase.Result.FAILED_OR_ABORTED:
            case InAppPurchase.Result.ERROR:
                success = false;
                break;
            case InAppPurchase.Result.TIMEOUT:
                notifyPromoSystem = false;
                break;
            default:
                notifyPromoSystem = true;
                break;
        }
        if (notifyPromoSystem) {
            GolfPromotions.Instance.OnPurchaseFinished(RemoveProductIdHeader(purchase.fullProductId), success);
        }
    }

    void FinalizeSuccessfulPurchase(InAppPurchase purchase) {
        // Grants come from the list stored under "validation_product_updates" in the purchase's
        // extra parameters; with no such list nothing is granted.
        List<golf.user_info_update> product_updates = purchase.extraParameters.TryGetParamterValue("validation_product_updates", null) as List<golf.user_info_update>;
        if (product_updates == null) {
            return;
        }
        string headerLessProductId = RemoveProductIdHeader(purchase.fullProductId);
        if (ProductIsPackPurchase(headerLessProductId)) {
            FinalizePackPurchase(headerLessProductId, product_updates, purchase.IsNativeRestore);
        } else {
            // FinalizeProductUpdate runs once per PRODUCT entry, and each call uses the purchased
            // id, not the entry's own product_id.
            foreach (golf.user_info_update item in product_updates) {
                if (item.type == golf.user_info_update.type_enum.PRODUCT) {
                    FinalizeProductUpdate(headerLessProductId);
                }
            }
        }
    }

    void FinalizeProductUpdate(string headerLessProductId) {
        ProductData productData = ConfigurationManager.Instance.ProductsDataConfigs.GetProductData(
            headerLessProductId);
        if (productData == null) {
            return;
        }
        // Only golden shot products change state here, adding the configured Amount to the owned
        // lucky shots.
        if (ProductIsGoldenShot(headerLessProductId)) {
            PlayerData.Instance.UserProducts.UpdateLuckyShotOwned(productData.Amount);
        }
    }

    void FinalizePackPurchase(string productId, List<golf.user_info_update> product_updates, bool isNativeRestore) {
        for (int i = 0; i < product_updates.Count; i++) {
            golf.user_info_update update = product_updates[i];
            if (update.type == golf.user_info_update.type_enum.PRODUCT) {
                // The numeric id goes to a string id and then to the configured ProductId; without
                // configuration, nativeProductId keeps the raw id. The promotion and pom checks
                // use the mapped id, while the earlier categories use the raw one.
                int updateProductId = update.product_id;
                string updateProductIdString = ConfigurationManager.Instance.ProductsDataConfigs.GetProductStringId(updateProductId);
                ProductData updateProduct = ConfigurationManager.Instance.ProductsDataConfigs.GetProductData(
                    updateProductIdString);
                int nativeProductId = update.product_id;
                if (updateProduct != null) {
                    nativeProductId = updateProduct.ProductId;
                }
                // Customization and club quantity entries set final_amount as an absolute value,
                // while lucky shots and boxes add delta_amount.
                if (ProductIdsMapper.ProductIsCustomizationItem(updateProductId) || ProductIdsMapper.ProductIsClubQuantity(updateProductId)) {
                    PlayerData.Instance.UserProducts.UpdateProduct(updateProductId, golf.user_info_update.type_enum.PRODUCT, (ulong)update.final_amount);
                } else if (ProductIdsMapper.ProductIsLuckyShot(updateProductId)) {
                    PlayerData.Instance.UserProducts.UpdateLuckyShotOwned(update.delta_amount);
                } else if (ProductIdsMapper.ProductIsTimedBag(updateProductId) || ProductIdsMapper.ProductIsBag(updateProductId)) {
                    Manager<BoxesManager>.Instance.AddBoxes(updateProductId, update.delta_amount);
                } else if (ProductIdsMapper.ProductIsPromotion(nativeProductId)) {
                    PlayerData.Instance.UserProducts.UpdateProduct(nativeProductId, update.type, (ulong)update.final_amount);
                } else if (ProductIdsMapper.ProductIsPomItem(nativeProductId)) {
                    PlayerData.Instance.UserProducts.UpdateProduct(nativeProductId, update.type, (ulong)update.final_amount);
                }
            } else if (update.type == golf.user_info_update.type_enum.SOFT_CURRENCY) {
                // Currency entries add their delta to the player's balance.
                PlayerData.Instance.CurrenciesData.AddSoftCurrency(update.delta_amount);
            } else if (update.type == golf.user_info_update.type_enum.HARD_CURRENCY) {
                PlayerData.Instance.CurrenciesData.AddHardCurrency(update.delta_amount);
            }
        }
    }

    void ShowPurchaseResultUiFeedback(InAppPurchase purchase) {
        // Native restores show nothing here; OnNativeRestoreResult gives their feedback.
        if (purchase.IsNativeRestore) {
            return;
        }
        string headerLessProductId = RemoveProductIdHeader(purchase.fullProductId);
        bool isHardCurrencyPurchase = ProductIsHardCurrency(headerLessProductId);
        bool isSoftCurrencyPurchase = ProductIsSoftCurrency(headerLessProductId);
        switch (purchase.result) {
            case InAppPurchase.Result.SUCCESS:
                // A SUCCESS that failed validation shows a server error; a validated currency pack
                // gets the generic prize popup, and any other product the custom popup.
                if (!purchase.validationIsSuccessful) {
                    uiHelper.ShowUiFeedback_ServerError();
                } else {
                    if (isSoftCurrencyPurchase || isHardCurrencyPurchase) {
                        uiHelper.ShowUiFeedback_Success(headerLessProductId);
                    } else {
                        uiHelper.ShowCustomUiFeedback_Success(headerLessProductId, purchase);
                    }
                }
                break;
            case InAppPurchase.Result.RESTORE:
                // A restore shows a popup only for a validated currency product; every other
                // restore is silent.
                if (isHardCurrencyPurchase || isSoftCurrencyPurchase) {
                    if (purchase.validationIsSuccessful) {
                        uiHelper.ShowUiFeedback_Success(headerLessProductId);
                    }
                }
                break;
            case InAppPurchase.Result.FAILED_OR_ABORTED:
                uiHelper.ShowUiFeedback_Aborted();
                break;
            case InAppPurchase.Result.ERROR:
                uiHelper.ShowUiFeedback_Failed();
                break;
            case InAppPurchase.Result.TIMEOUT:
                uiHelper.ShowUiFeedback_TimeOut();
                break;
            default:
                uiHelper.ShowUiFeedback_Failed();
                break;
        }
    }

    void assetBundleDownloadsManagerListener_OnFinalizePackPurchaseRequested(object sender, System.EventArgs e) {
    }

    void EquipBallInPack(InAppPurchase purchase) {
        if (PluginsUtils.IsDevelopmentBuild()) {
            return;
        }
        string pack_Id = RemoveProductIdHeader(purchase.fullProductId);
    }

    public static bool ProductIsHardCurrency(string productId) {
        // Only the prefix is tested, so any id that starts with it matches.
        return productId.StartsWith(hardcurrency_header);
    }

    public static bool ProductIsSoftCurrency(string productId) {
        return productId.StartsWith(softcurrency__header);
    }

    public static bool ProductIsGoldenShot(string productId) {
        return productId.StartsWith(luckyshot_header);
    }

    public static bool ProductIsPackPurchase(string productId) {
        // Whether an id is a pack comes from the extra products configuration, not from its
        // prefix.
        return ConfigurationManager.Instance.ExtraProductsConfigs.ProductIsPackPurchase(productId);
    }

    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    [System.Diagnostics.Conditional("DALVITIX_DEBUG")]
    static void Log(string logStr) {
    }
}

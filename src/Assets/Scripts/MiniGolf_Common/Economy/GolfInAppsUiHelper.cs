/*
 * Puts up the popups that give purchase feedback: a waiting popup during purchases and restores,
 * message popups for failures, timeouts and restores, and prize popups for successes. The prize
 * popups are built either from configured product data or from the server's list of updates. The
 * helper holds no state; every call goes through the UIManager and LocalizationManager singletons,
 * so both must exist by then. Most methods set up a popup through Get and then show it, while the
 * multiple-prize popups are set up on the instance that Show returns. Success popups hide the
 * waiting popup first.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GolfInApps_Utils {
    public class GolfInAppsUiHelper {

        public GolfInAppsUiHelper() {
        }

        public void RefreshShop() {
            // Refreshes only when the shop popup exists and is active and enabled; otherwise
            // nothing happens.
            if (UIManager.Instance != null) {
                UIShopPopup shop = UIManager.Instance.Get<UIShopPopup>();
                if (shop != null && shop.isActiveAndEnabled) {
                    shop.RefreshItems();
                }
            }
        }

        public void ShowFeedback_Processing() {
            UIManager.Instance.Get<UIWaitingPopup>().Setup(LocalizationManager.Instance.GetLocaleString("feedback_purchase_wait"));
            UIManager.Instance.Show<UIWaitingPopup>();
        }
        public void ShowFeedback_ProcessingRestore() {
            UIManager.Instance.Get<UIWaitingPopup>().Setup(LocalizationManager.Instance.GetLocaleString("feedback_please_wait"));
            UIManager.Instance.Show<UIWaitingPopup>();
        }
        public void HideUiFeedback() {
            // only one ui is used to give feedback while inapps are going.
            UIManager.Instance.Hide<UIWaitingPopup>();
        }

        public void ShowUiFeedback_Failed() {
            // The message popups differ only in their localization key, and each passes false as
            // the second Setup argument.
            UIManager.Instance.Get<UIFeedbackMessage>().Setup(LocalizationManager.Instance.GetLocaleString("purchase_negative"), false);
            UIManager.Instance.Show<UIFeedbackMessage>();
        }

        public void ShowUiFeedback_Aborted() {
            UIManager.Instance.Get<UIFeedbackMessage>().Setup(LocalizationManager.Instance.GetLocaleString("purchase_aborted"), false);
            UIManager.Instance.Show<UIFeedbackMessage>();
        }

        public void ShowUiFeedback_TimeOut() {
            UIManager.Instance.Get<UIFeedbackMessage>().Setup(LocalizationManager.Instance.GetLocaleString("purchase_server_timeout"), false);
            UIManager.Instance.Show<UIFeedbackMessage>();
        }

        public void ShowUiFeedback_NativeRestoreSuccess() {
            UIManager.Instance.Get<UIFeedbackMessage>().Setup(LocalizationManager.Instance.GetLocaleString("option_restore_purchase_success"), false);
            UIManager.Instance.Show<UIFeedbackMessage>();
        }

        public void ShowUiFeedback_ServerError() {
            UIManager.Instance.Get<UIFeedbackMessage>().Setup(LocalizationManager.Instance.GetLocaleString("purchase_server_error"), false);
            UIManager.Instance.Show<UIFeedbackMessage>();
        }

        public void ShowUiFeedback_Success(string productId) {
            // The waiting popup is hidden first, so an id with no configured data leaves no popup
            // on screen.
            HideUiFeedback();
            ProductData productData = ConfigurationManager.Instance.ProductsDataConfigs.GetProductData(productId);
            if (productData != null) {
                UIGenericPrizePopup.Setup(LocalizationManager.Instance.GetLocaleString("purchase_completed_title"), LocalizationManager.Instance.GetLocaleString("purchase_completed_descr"),
                                          productData, true);
                UIManager.Instance.Show<UIGenericPrizePopup>();
            }
        }

        public void ShowUiMultipleFeedback_Success(List<golf.user_info_update> products) {
            HideUiFeedback();
            // The popup is set up after Show returns it, with no extra callback.
            UIMultiplePrizePopup popup = UIManager.Instance.Show<UIMultiplePrizePopup>();
            popup.Setup(products, null);
        }

        public void ShowUiMultipleFeedback_Success_Pom(List<golf.user_info_update> products) {
            HideUiFeedback();
            UIMultiplePrizePopup popup = UIManager.Instance.Show<UIMultiplePrizePopup>();
            // Same as the plain multiple-prize popup, but the pom collection handler is passed as
            // the callback.
            popup.Setup(products, GolfPom.Instance.OnPomPurchaseCollectedHandler);
        }

        public void ShowUiFeedback_Success_PomWithSingleCurrency(bool isHardCurrency, int amount) {
            HideUiFeedback();
            // Shows one currency amount as a prize, with the pom collection handler added as an
            // extra callback on the shown popup.
            UIGenericPrizePopup.Setup(LocalizationManager.Instance.GetLocaleString("purchase_completed_title"), 
                LocalizationManager.Instance.GetLocaleString("purchase_completed_descr"),
                amount, isHardCurrency, GenericPrizeType.PIG_OIL_ODYSSEY, false);
            UIManager.Instance.Show<UIGenericPrizePopup>().SetExtraCallback(GolfPom.Instance.OnPomPurchaseCollectedHandler);
        }

        public void ShowCustomUiFeedback_Success(string headerlessProductId, InAppPurchase purchase) {
            HideUiFeedback();
            // The same update list that GolfInApps uses to grant items feeds the prize popup for
            // packs.
            List<golf.user_info_update> product_updates = purchase.extraParameters.TryGetParamterValue("validation_product_updates", null) as List<golf.user_info_update>;
            // the purchase can be a pack, the pack would have the packs info and the items info
            if (ConfigurationManager.Instance.ExtraProductsConfigs.ProductIsPackPurchase(headerlessProductId)) {
                // For a pack, the pack's own configured product decides between the pom popup and
                // the plain multiple-prize popup.
                if (MainItemIsPomPurchase(headerlessProductId)) {
                    ShowUiMultipleFeedback_Success_Pom(product_updates);
                } else {
                    ShowUiMultipleFeedback_Success(product_updates);
                }
            } else {
                ProductData productData = ConfigurationManager.Instance.ProductsDataConfigs.GetProductData(headerlessProductId);
                if (productData == null) {
                    return;
                }
                // A non-pack id gets a popup only if its ProductType is type_hard_currency or
                // type_soft_currency; anything else shows nothing.
                bool wasCurrencyPurchase = productData.ProductType.Equals("type_hard_currency") 
                    || productData.ProductType.Equals("type_soft_currency");
                if (wasCurrencyPurchase) {
                    ShowUiFeedback_Success(headerlessProductId);
                }
            }
        }

        bool MainItemIsPomPurchase(string headerlessProductId) {
            ProductData data = ConfigurationManager.Instance.ProductsDataConfigs.GetProductData(headerlessProductId);
            // An id with no configuration counts as not pom.
            if (data == null) {
                return false;
            }
            return ProductIdsMapper.ProductIsPomItem(data.ProductId);
        }

        /// <summary>
        /// If the pom purchase includes just hard or soft currency, and not
        /// customizations, we don't show a massive message
        /// </summary>
        /// <param name="productUpdates"></param>
        /// <param name="isHardCurrency"></param>
        /// <param name="amount"></param>
        /// <returns></returns>
        bool PomItemsListContainJustCurrencyOfOneKind(List<golf.user_info_update> productUpdates, out bool isHardCurrency, out int amount) {
            // Pom product entries are skipped, and any other non-currency entry makes the result
            // false. amount keeps the last currency delta, e.g. [pom item, HARD 50] gives true,
            // hard, 50, while [HARD 50, SOFT 100] gives false, with isHardCurrency true and amount
            // 100. An empty list gives true, with isHardCurrency false and amount 0.
            isHardCurrency = false;
            amount = 0;
            bool justVirtualCurrency = true;
            bool containsHardCurrency = false;
            bool containsSoftCurrency = false;
            int currencyAmount = 0;
            foreach (golf.user_info_update item in productUpdates) {
                if (item.type == golf.user_info_update.type_enum.PRODUCT) {
                    if (ProductIdsMapper.ProductIsPomItem(item.product_id)) {
                        continue;
                    }
                }
                if (item.type == golf.user_info_update.type_enum.HARD_CURRENCY) {
                    containsHardCurrency = true;
                    currencyAmount = item.delta_amount;
                } else if (item.type == golf.user_info_update.type_enum.SOFT_CURRENCY) {
                    containsSoftCurrency = true;
                    currencyAmount = item.delta_amount;
                } else {
                    justVirtualCurrency = false;
                }
            }
            isHardCurrency = containsHardCurrency;
            amount = currencyAmount;
            bool mixOfCurrenciesCase = containsHardCurrency && containsSoftCurrency;
            return justVirtualCurrency && !mixOfCurrenciesCase;
        }

        [System.Diagnostics.Conditional("UNITY_EDITOR")]
        [System.Diagnostics.Conditional("DALVITIX_DEBUG")]
        static void Log(string logStr) {
            logStr = "### GolfInAppsUiHelper - " + logStr;
        }
    }
}

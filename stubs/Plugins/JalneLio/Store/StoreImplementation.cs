// Stand-in for the JalneLio store interface: the platform store a manager loads products from and buys through.
using System;
using System.Collections.Generic;

namespace JalneLio.Store
{
    public interface StoreImplementation
    {
        void Initialize(List<InAppProduct> testProducts);

        void LoadProducts(List<string> consumableProductIds, List<string> nonConsumableProductIds, Action<List<InAppProduct>> callback);

        void Purchase(InAppPurchase purchase, Action<InAppPurchase> callback);

        void FinishTransaction(InAppPurchase purchase);

        void RestorePurchases(Action<bool, List<InAppPurchase>> callback);
    }
}

// Stand-in for the platform billing store: answers unpaid (purchases fail, restore finds none) unless a test's own call sets PaysPurchases.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace JalneLio.Store.Implementations
{
    public class BillingStore : MonoBehaviour, StoreImplementation
    {
        // Only a test's own call may set this; nothing in the game or its start does.
        public static bool PaysPurchases { get; set; }

        static readonly Dictionary<string, string> issuedReceipts = new Dictionary<string, string>();

        List<InAppProduct> catalogue = new List<InAppProduct>();
        HashSet<string> nonConsumables = new HashSet<string>();
        List<InAppPurchase> ownedNonConsumables = new List<InAppPurchase>();

        // True when this store issued the receipt for the product (a paid purchase).
        public static bool IsIssuedReceipt(string fullProductId, string receipt)
        {
            string productId;
            return !string.IsNullOrEmpty(receipt) && issuedReceipts.TryGetValue(receipt, out productId) && productId == fullProductId;
        }

        public void Initialize(List<InAppProduct> testProducts)
        {
            catalogue = new List<InAppProduct>(testProducts);
        }

        public void LoadProducts(List<string> consumableProductIds, List<string> nonConsumableProductIds, Action<List<InAppProduct>> callback)
        {
            nonConsumables = new HashSet<string>(nonConsumableProductIds);
            List<string> ids = new List<string>(consumableProductIds);
            ids.AddRange(nonConsumableProductIds);
            StartCoroutine(NextFrame(() =>
            {
                List<InAppProduct> found = catalogue.FindAll(p => ids.Contains(p.id));
                Debug.Log("[BillingStore] products loaded: " + found.Count + " of " + ids.Count);
                callback(found);
            }));
        }

        public void Purchase(InAppPurchase purchase, Action<InAppPurchase> callback)
        {
            StartCoroutine(NextFrame(() =>
            {
                if (catalogue.Find(p => p.id == purchase.fullProductId) == null)
                {
                    purchase.result = InAppPurchase.Result.ERROR;
                }
                else if (!PaysPurchases)
                {
                    purchase.result = InAppPurchase.Result.FAILED_OR_ABORTED;
                }
                else
                {
                    purchase.result = InAppPurchase.Result.SUCCESS;
                    purchase.transactionId = Guid.NewGuid().ToString("N");
                    purchase.payload = "standin-receipt;product=" + purchase.fullProductId + ";transaction=" + purchase.transactionId;
                    issuedReceipts[purchase.payload] = purchase.fullProductId;
                }
                Debug.Log("[BillingStore] purchase " + purchase.fullProductId + ": " + purchase.result);
                callback(purchase);
            }));
        }

        public void FinishTransaction(InAppPurchase purchase)
        {
            Debug.Log("[BillingStore] transaction finished " + purchase.fullProductId + " " + purchase.transactionId);
            if (nonConsumables.Contains(purchase.fullProductId) && !purchase.IsNativeRestore)
            {
                ownedNonConsumables.Add(purchase);
            }
        }

        public void RestorePurchases(Action<bool, List<InAppPurchase>> callback)
        {
            StartCoroutine(NextFrame(() =>
            {
                List<InAppPurchase> restored = new List<InAppPurchase>();
                foreach (InAppPurchase owned in ownedNonConsumables)
                {
                    InAppPurchase purchase = new InAppPurchase(owned.fullProductId, true);
                    purchase.result = InAppPurchase.Result.RESTORE;
                    purchase.transactionId = owned.transactionId;
                    purchase.payload = owned.payload;
                    restored.Add(purchase);
                }
                Debug.Log("[BillingStore] restore found " + restored.Count);
                callback(true, restored);
            }));
        }

        IEnumerator NextFrame(Action action)
        {
            yield return null;
            action();
        }
    }
}

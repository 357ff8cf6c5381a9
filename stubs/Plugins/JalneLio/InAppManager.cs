// Stand-in for the JalneLio in-app purchase manager: the base a game derives from to load products, buy, restore and hear the results.
using System.Collections.Generic;
using UnityEngine;
using JalneLio.Store;
using JalneLio.PurchaseFlow;
using JalneLio.Validation;

namespace JalneLio
{
    public abstract class InAppManager : MonoBehaviour
    {
        protected static InAppManager instance;

        StoreImplementation store;
        AbstractPurchaseFlow purchaseFlow;
        Dictionary<string, InAppProduct> products = new Dictionary<string, InAppProduct>();

        protected abstract string ProductIdHeader { get; }

        protected bool LoadProductsCallIsInProgress { get; private set; }

        protected abstract StoreImplementation SetupStore();
        protected abstract AbstractPurchaseFlow SetupPurchaseFlow();
        protected abstract ValidatorImplementation SetupValidator();
        protected abstract List<InAppProduct> GetTestProducts();
        protected abstract void OnProductsLoaded();
        protected abstract void OnProductsLoadingError();
        protected abstract void OnPurchaseBegan(InAppPurchase purchase);
        protected abstract void OnPurchaseResult(InAppPurchase purchase);
        protected abstract void TrackPurchase(InAppPurchase purchase);
        protected abstract void OnNativeRestoreResult(bool success);

        protected void Awake()
        {
            instance = this;
            store = SetupStore();
            purchaseFlow = SetupPurchaseFlow();
            ValidatorImplementation validator = SetupValidator();
            validator.SetValidatorListener(purchaseFlow);
            purchaseFlow.Setup(this, store, validator);

            // The stand-in store sells the game's test products.
            List<InAppProduct> testProducts = new List<InAppProduct>();
            foreach (InAppProduct product in GetTestProducts())
            {
                testProducts.Add(new InAppProduct(ProductIdHeader + product.id, product.priceString, product.currencyCode, product.price));
            }
            store.Initialize(testProducts);
        }

        public static string RemoveProductIdHeader(string fullProductId)
        {
            if (string.IsNullOrEmpty(fullProductId) || instance == null)
            {
                return fullProductId;
            }
            string header = instance.ProductIdHeader;
            return fullProductId.StartsWith(header) ? fullProductId.Substring(header.Length) : fullProductId;
        }

        protected InAppProduct CreateTestProduct(string productId, string priceString, string currencyCode, double price)
        {
            return new InAppProduct(productId, priceString, currencyCode, price);
        }

        protected void LoadProducts(List<string> consumableProductIds, List<string> nonConsumableProductIds)
        {
            LoadProductsCallIsInProgress = true;
            store.LoadProducts(consumableProductIds.ConvertAll(id => ProductIdHeader + id),
                nonConsumableProductIds.ConvertAll(id => ProductIdHeader + id), OnStoreProductsLoaded);
        }

        void OnStoreProductsLoaded(List<InAppProduct> loaded)
        {
            LoadProductsCallIsInProgress = false;
            if (loaded == null)
            {
                OnProductsLoadingError();
                return;
            }
            products.Clear();
            foreach (InAppProduct product in loaded)
            {
                products[RemoveProductIdHeader(product.id)] = product;
            }
            OnProductsLoaded();
        }

        public bool IsProductAvailable(string productId)
        {
            return products.ContainsKey(productId);
        }

        public string GetPriceString(string productId)
        {
            InAppProduct product;
            return products.TryGetValue(productId, out product) ? product.priceString : string.Empty;
        }

        public double GetLocalizedNumericPrice(string productId)
        {
            InAppProduct product;
            return products.TryGetValue(productId, out product) ? product.price : 0.0;
        }

        public string GetCurrencyCode(string productId)
        {
            InAppProduct product;
            return products.TryGetValue(productId, out product) ? product.currencyCode : string.Empty;
        }

        public void PurchaseProduct(string productId)
        {
            purchaseFlow.StartPurchase(ProductIdHeader + productId);
        }

        public void RestorePurchases()
        {
            purchaseFlow.StartRestore();
        }

        internal void Flow_OnPurchaseBegan(InAppPurchase purchase)
        {
            OnPurchaseBegan(purchase);
        }

        internal void Flow_OnPurchaseResult(InAppPurchase purchase)
        {
            TrackPurchase(purchase);
            OnPurchaseResult(purchase);
        }

        internal void Flow_OnNativeRestoreResult(bool success)
        {
            OnNativeRestoreResult(success);
        }
    }
}

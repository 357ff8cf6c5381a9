using System;
using System.Collections.Generic;
using golf;
using JalneLio;
using Dalvitix_ServicesUtils;
using JalneLio.Utils;
using UnityEngine;

namespace JalneLio.Validation.Implementations
{
    public class GolfFakeValidator : MonoBehaviour, ValidatorImplementation
    {
        private ValidatorListener listener;
        public FakeValidationResult fakeValidationResult = FakeValidationResult.Valid;

        public enum FakeValidationResult
        {
            Valid,
            NotValid,
        }

        public void SetValidatorListener(ValidatorListener listener)
        {
            this.listener = listener;
        }

        public void ValidatePurchase(string productId, GenericParameters parameters)
        {
            StartCoroutine(DelayedAction(0.2f, () =>
            {
                bool isValid = fakeValidationResult == FakeValidationResult.Valid;
                PurchaseValidationResult result = new PurchaseValidationResult(productId, isValid);

                if (isValid)
                {
                    FakePurchase(productId, parameters);
                    result.ExtraParams.UpdateParameters(parameters);
                }

                listener.Listener_OnValidationResult(result);
            }));
        }

        private System.Collections.IEnumerator DelayedAction(float delaySeconds, Action action)
        {
            while (delaySeconds >= 0)
            {
                yield return null;
                delaySeconds -= Time.unscaledDeltaTime;
            }
            action();
        }


        private void FakePurchase(string fullProductId, GenericParameters parameters)
        {
            string productId = InAppManager.RemoveProductIdHeader(fullProductId);

            bool isHardCurrency = GolfInApps.ProductIsHardCurrency(productId);
            bool isSoftCurrency = GolfInApps.ProductIsSoftCurrency(productId);

            ProductData productData = ConfigurationManager.Instance.ProductsDataConfigs.GetProductData(productId);
            if (productData != null)
            {
                isHardCurrency |= productData.PurchaseType.Equals("inapp_purchase") &&  productData.ProductType.Equals("type_hard_currency");
                isSoftCurrency |= productData.PurchaseType.Equals("inapp_purchase") && productData.ProductType.Equals("type_soft_currency");
            }
            else
            {
                Log("######################################");
                Log("ERROR - Fake purchase - Purchased product " + productId + " doesn't exist");
                return;
            }

            if (isHardCurrency || isSoftCurrency)
            {
                user_info_update.type_enum type = isHardCurrency ? user_info_update.type_enum.hard_currency : user_info_update.type_enum.golf_points;
                GolfFakeInApp.PurchaseCurrency(type.ToString() , productData.Amount);
            }
            else if (productData.ProductType.Equals("type_golden_shot"))
            {
                string goldenShotId = ConfigurationManager.Instance.ProductsDataConfigs.GetProductData("golden_shot_0").ProductId.ToString();
                GolfFakeInApp.PurchaseProduct("products", goldenShotId, productData.Amount);
            }
            else
            {
                GolfFakeInApp.PurchaseProduct("products", productData.ProductId.ToString(), productData.Amount);
            }

            bool isPack = ConfigurationManager.Instance.ExtraProductsConfigs.ProductIsPackPurchase(productData.ID);
            if (isPack)
            {
                ProductData[] productsDataForPack = GetPackProductData(productData.ID);
                if (productsDataForPack != null)
                {
                    int numProducts = productsDataForPack.Length;
                    for (int i = 1; i < numProducts; ++i)
                    {
                        ProductData currentProductData = productsDataForPack[i];
                        if (currentProductData.ID == "softCurrency" || currentProductData.ProductType == "type_soft_currency")
                        {
                            GolfFakeInApp.PurchaseCurrency(user_info_update.type_enum.golf_points.ToString(), currentProductData.Amount);
                        }
                        else if (currentProductData.ID == "hardCurrency" || currentProductData.ProductType == "type_hard_currency")
                        {
                            GolfFakeInApp.PurchaseCurrency(user_info_update.type_enum.hard_currency.ToString(), currentProductData.Amount);
                        }
                        else
                        {
                            GolfFakeInApp.PurchaseProduct("products", currentProductData.ID, currentProductData.Amount);
                        }
                    }
                }
            }

            AddProductsUpdate(productData, parameters);
        }

        private void AddProductsUpdate(ProductData productData, GenericParameters parameters)
        {
            List<user_info_update> productsUpdate = new List<user_info_update>();

            productsUpdate = AddProductsToProductsUpdate(productData, productsUpdate);

            parameters.AddParameter("validation_product_updates", productsUpdate);
        }

        private ProductData[] GetPackProductData(string packId)
        {
            ProductData productDataForPack = ConfigurationManager.Instance.ProductsDataConfigs.GetProductData(packId);
            if (productDataForPack == null)
            {
                Log("GOLF - GetPackProductData productData for " + packId + " is null");
                return null;
            }

            ProductExtraData extraDataForPack = ConfigurationManager.Instance.ExtraProductsConfigs.GetExtraProductsForPurchase(packId);
            if (extraDataForPack == null)
            {
                Log("GOLF - GetPackProductData extraData for " + packId + " is null");
                return null;
            }

            int extraProductsCount = extraDataForPack.NumberOfProducts;
            ProductData[] dataArray = new ProductData[extraProductsCount + 1];

            ProductData firstProduct = new ProductData();
            firstProduct.ID = productDataForPack.ProductId.ToString();
            firstProduct.ProductType = productDataForPack.ProductType.ToString();
            firstProduct.Amount = productDataForPack.Amount;
            dataArray[0] = firstProduct;
            int index = 1;
            foreach (KeyValuePair<string, int> currentProduct in extraDataForPack.ExtraProducts)
            {
                ProductData product = new ProductData();
                product.ID = currentProduct.Key;
                product.ProductType = string.Empty;
                product.Amount = currentProduct.Value;
                dataArray[index] = product;

                ++index;
            }

            return dataArray;
        }

        private List<user_info_update> AddProductsToProductsUpdate(ProductData productData, List<user_info_update> productsUpdate)
        {
            List<user_info_update> productsUpdateList = new List<user_info_update>();

            bool isPack = ConfigurationManager.Instance.ExtraProductsConfigs.ProductIsPackPurchase(productData.ID);

            if (isPack)
            {
                ProductData[] productsDataForPack = GetPackProductData(productData.ID);
                if (productsDataForPack != null)
                {
                    for (int i = 0; i < productsDataForPack.Length; i++)
                    {
                        if (productsDataForPack[i].ID == "softCurrency" || productsDataForPack[i].ProductType == "type_soft_currency")
                        {
                            productsUpdateList.Add(getUserInfoUpdate(0, productsDataForPack[i].Amount, user_info_update.type_enum.golf_points));
                        }
                        else if (productsDataForPack[i].ID == "hardCurrency" || productsDataForPack[i].ProductType == "type_hard_currency")
                        {
                            productsUpdateList.Add(getUserInfoUpdate(0, productsDataForPack[i].Amount, user_info_update.type_enum.hard_currency));
                        }
                        else if (productsDataForPack[i].ProductType == "type_bag_vip")
                        {
                            productsUpdateList.Add(getUserInfoUpdate(3002, productsDataForPack[i].Amount, user_info_update.type_enum.item));
                        }
                        else if (productsDataForPack[i].ProductType == "type_golden_shot")
                        {
                            productsUpdateList.Add(getUserInfoUpdate(99990, productsDataForPack[i].Amount, user_info_update.type_enum.item));
                        }
                        else
                        {
                            productsUpdateList.Add(getUserInfoUpdate(int.Parse(productsDataForPack[i].ID), productsDataForPack[i].Amount, user_info_update.type_enum.item));
                        }
                    }
                }
            }
            else
            {
                bool isHardCurrency = GolfInApps.ProductIsHardCurrency(productData.ID);
                bool isSoftCurrency = GolfInApps.ProductIsSoftCurrency(productData.ID);
                if (productData != null)
                {
                    isHardCurrency |= productData.PurchaseType.Equals("inapp_purchase") && productData.ProductType.Equals("type_hard_currency");
                    isSoftCurrency |= productData.PurchaseType.Equals("inapp_purchase") && productData.ProductType.Equals("type_soft_currency");
                }

                user_info_update.type_enum type = user_info_update.type_enum.item;
                if (isHardCurrency)
                {
                    type = user_info_update.type_enum.hard_currency;
                }
                else if (isSoftCurrency)
                {
                    type = user_info_update.type_enum.golf_points;
                }

                productsUpdateList.Add(getUserInfoUpdate(productData.ProductId, productData.Amount, type));
            }
            return productsUpdateList;
        }

        private user_info_update getUserInfoUpdate(int id, int amount, user_info_update.type_enum type)
        {
            return new user_info_update
            {
                product_id = id,
                delta_amount = amount,
                final_amount = amount + GetCurrentAmountForProduct(id),
                type = type,
            };
        }

        private int GetCurrentAmountForProduct(int itemId)
        {
            if (PlayerData.Instance == null || PlayerData.Instance.UserProducts == null)
            {
                return 0;
            }

            ProductInfo userProduct = PlayerData.Instance.UserProducts.GetProductInfo(itemId);
            if (userProduct != null)
            {
                return userProduct.quantity;
            }

            return 0;
        }

        [System.Diagnostics.Conditional("UNITY_EDITOR")]
        [System.Diagnostics.Conditional("DALVITIX_DEBUG")]
        private static void Log(string logStr)
        {
#if UNITY_EDITOR || DALVITIX_DEBUG
            Debug.Log(logStr);
#endif
        }
    }
}

/*
 * Sends soft-currency purchase requests and handles their results. A request records the product,
 * the deal flag and the real time. A successful result is logged to analytics. For a deal, a
 * failed result adds back the hard-currency difference. A success that is not a deal is applied at
 * once, or after waitDelta if it comes back within waitDelta of the request for the same product.
 * Applying a result hides the waiting popup and writes each product's final amount.
 */
using System.Collections;
using UnityEngine;

public class SoftPurchasesManager : Manager<SoftPurchasesManager>
{
    private const float waitDelta = 0.5f;

    private float requestHappendAtTime;

    /// <summary>
    /// Only the latest request is tracked; a new request overwrites these fields.
    /// </summary>
    private string currentProductId;

    private bool lastIsDeal;

    public void RequestSoftPurchase(string productId, int quantity, bool isDeal = false)
    {
        OnPurchaseProduct.Request(productId, quantity, isDeal);

        currentProductId = productId;

        lastIsDeal = isDeal;

        requestHappendAtTime = Time.realtimeSinceStartup;
    }

    public void ReceiveSoftPurchase(golf.purchase_product_result data)
    {
        if(data.result == golf.purchase_product_result.result_enum.SUCCESS)
        {
            GolfAnalytics.Instance.OnVirtualPurchase(data);
        }

        if(lastIsDeal)
        {
            lastIsDeal = false;
            if( data.result != golf.purchase_product_result.result_enum.SUCCESS)
            {
                ulong prevTotal = PlayerData.Instance.CurrenciesData.PrevHardCurrency;

                // Difference from the stored previous total, e.g. previous 100 and current 80 give
                // 20, passed as −20 on the next line.
                int result = (int)(prevTotal - PlayerData.Instance.CurrenciesData.HardCurrency);

                PlayerData.Instance.CurrenciesData.SpendHardCurrency(-result);
            }

            return;
        }

        switch(data.result)
        {
            case golf.purchase_product_result.result_enum.SUCCESS:

                float requestedTime = Time.realtimeSinceStartup;

                // Late results or results for another product apply at once; quick ones for the
                // current product wait waitDelta first.
                if((requestedTime - requestHappendAtTime) > waitDelta 
                || data.purchase_id != currentProductId)
                {
                    FinalizePurchase(data);
                }
                else
                {
                    StartCoroutine(FinalizePurchaseDelayed(data, waitDelta));
                }

                break;

            case golf.purchase_product_result.result_enum.INSUFFICIENT_FUNDS:
                break;

            case golf.purchase_product_result.result_enum.UNKNOWN_PRODUCT:
                break;

            case golf.purchase_product_result.result_enum.NO_PRICE:
                break;
        }
    }

    private void FinalizePurchase(golf.purchase_product_result data)
    {
        var itemsList = data.product_updates;

        // With no updates it returns before the waiting popup is hidden.
        if (itemsList == null || itemsList.Count <= 0)
        {
            return;
        }

        if(UIManager.Instance.IsActiveInScene<UIWaitingPopup>())
        {
            UIManager.Instance.Hide<UIWaitingPopup>();
        }

        int count = itemsList.Count;

        for (int i = 0; i < count; i++)
        {
            golf.user_info_update currentProduct = itemsList[i];

            // The final amount is set as an absolute value, cast to ulong, not added.
            PlayerData.Instance.UserProducts.UpdateProduct(currentProduct.product_id, 
                                                            currentProduct.type, 
                                                            (ulong)currentProduct.final_amount);
        }
    }

    private IEnumerator FinalizePurchaseDelayed(golf.purchase_product_result data, float delay)
    {
        yield return new WaitForSeconds(delay);
        FinalizePurchase(data);
    }
}

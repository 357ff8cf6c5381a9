/*
 * Sends product purchase requests over TCP and passes the server's purchase result to the
 * soft-purchase manager. The constructor registers Receive for the result message type, so results
 * are only handled once an instance of this handler exists.
 */
using UnityEngine;
using PB = global::golf;

public class OnPurchaseProduct : BaseCallbackHandler
{
    public OnPurchaseProduct()
    {
        RegisterEvent(PB.req.type_enum.PURCHASE_PRODUCT_RESULT, Receive);
    }

    private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        PB.purchase_product_result data = e.response.purchase_product_response_data;

        // The result is dropped when no SoftPurchasesManager instance exists, so a result that
        // arrives while that manager is absent is never applied.
        if (Manager<SoftPurchasesManager>.Instance != null)
        {
            Manager<SoftPurchasesManager>.Instance.ReceiveSoftPurchase(data);
        }
    }

    public static void Request(string productId, int quantity, bool isDeal = false)
    {
        PB.purchase_product data = new PB.purchase_product();
        data.purchase_id = productId;
        data.quantity = quantity;
        // Cash conversion is always off for requests built here. Only the product, quantity and
        // deal flag vary by caller.
        data.use_cash_conversion = false;
        data.is_deal = isDeal;

        PB.req req = new PB.req();
        req.type = PB.req.type_enum.PURCHASE_PRODUCT;
        req.purchase_product_request_data = data;

        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
    }
}

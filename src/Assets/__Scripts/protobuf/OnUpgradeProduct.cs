using PB = global::golf;

public class OnUpgradeProduct : BaseCallbackHandler
{
    public OnUpgradeProduct()
    {
        RegisterEvent(PB.req.type_enum.UPGRADE_PRODUCT_RESULT, Receive);
    }

    private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        PB.upgrade_product_result data = e.response.upgrade_product_response_data;

        if (data.result == PB.upgrade_product_result.result_enum.SUCCESS)
        {
            Manager<ClubsManager>.Instance.OnUpgradeBallResults(data.product_id);
        }
        else
        {
            Manager<ClubsManager>.Instance.OnUpgradeProductError(data.product_id);
        }
    }

    public static void Request(int productId, int quantity)
    {
        PB.upgrade_product data = new PB.upgrade_product();
        data.product_id = productId;
        data.quantity = quantity;

        PB.req req = new PB.req();
        req.type = PB.req.type_enum.UPGRADE_PRODUCT;
        req.upgrade_product_request_data = data;

        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
    }
}

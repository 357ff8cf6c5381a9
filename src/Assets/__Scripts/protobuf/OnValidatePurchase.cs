using PB = global::golf;

public class OnValidatePurchase : BaseCallbackHandler
{
    public OnValidatePurchase()
    {
        RegisterEvent(PB.req.type_enum.VALIDATE_PURCHASE_RESULT, Receive);
    }

    private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        PB.validate_purchase_result data = e.response.validate_purchase_response_data;

        if (JalneLio.Validation.Implementations.GolfServerInappValidator.Instance != null)
        {
            JalneLio.Validation.Implementations.GolfServerInappValidator.Instance.OnValidationResult(data);
        }
    }

    public static void Send(string productId, string receipt)
    {
        PB.validate_purchase data = new PB.validate_purchase();
        data.product_id = productId;
        data.receipt = receipt;

        PB.req req = new PB.req();
        req.type = PB.req.type_enum.VALIDATE_PURCHASE;
        req.validate_purchase_request_data = data;

        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
    }
}

using PB = global::golf;

public class OnBagRequest : BaseCallbackHandler
{
    public OnBagRequest()
    {
        RegisterEvent(PB.req.type_enum.BAG_RESPONSE, Receive);
    }

    private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        PB.bag_response data = e.response.bag_response_data;
        Manager<BoxesManager>.Instance.OnOpenBoxResponse(data);
    }

    public static void Send(PB.bag_request.bag_type bagType, PB.bag_request.page_type pageType)
    {
        PB.bag_request data = new PB.bag_request();
        data.type = bagType;
        data.page = pageType;

        PB.req req = new PB.req();
        req.type = PB.req.type_enum.BAG_REQUEST;
        req.bag_request_data = data;

        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
    }
}

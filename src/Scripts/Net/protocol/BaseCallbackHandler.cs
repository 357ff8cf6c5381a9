/// <summary>
/// Lets protocol handler subclasses bind a request type to a receive handler through
/// GolfNetworkManager.
/// </summary>
public class BaseCallbackHandler
{
    protected void RegisterEvent(golf.req.type_enum msgType, NetworkEventHandler.EventHandler receiveHandler)
    {
        GolfNetworkManager.Instance.RegisterToEventByType(NetworkManager.EventType.Message, msgType, receiveHandler);
    }
}

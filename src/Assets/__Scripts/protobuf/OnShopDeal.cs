/*
 * Passes shop deal updates pushed by the server to DealsManager and logs each arrival. SetupDeals
 * is the same call the session state uses for deals.
 */
using PB = global::golf;

public class OnShopDeal : BaseCallbackHandler
{
    public OnShopDeal()
    {
        RegisterEvent(PB.req.type_enum.SHOP_UPDATE_DEAL, Receive);
    }

    private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        PB.shop_cards shopDealData = e.response.shop_card_data;
        UnityEngine.Debug.Log("New Shop deals received");
        Manager<DealsManager>.Instance.SetupDeals(shopDealData);
    }
}

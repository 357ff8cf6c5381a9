/*
 * Grants currency or products to the current player by sending a POST to the game server's user
 * endpoint. Each method builds the URL from the current server's address and local port, then
 * sends the same values as form fields. Any empty string or non-positive quantity returns without
 * sending anything.
 */
using UnityEngine;


public static class GolfFakeInApp
{
    public static void PurchaseCurrency(string type, int quantity)
    {
        if (string.IsNullOrEmpty(type) || quantity <= 0)
        {
            return;
        }

        ServerData currentServerData = GolfNetworkManager.Instance.CurrentServerData;
        string serverURL = currentServerData.Url + ":" + currentServerData.LocalPort + "/v1/user/";
        // For example, quantity 5 gives a URL ending in "/v1/user/" + type + "/" + player id +
        // "/5".
        string url = "http://" + serverURL + type + "/" + PlayerData.Instance.Id + "/" + quantity;

        WWWForm postForm = new WWWForm();
        postForm.AddField("UserId", PlayerData.Instance.Id);
        postForm.AddField("Amount", quantity.ToString());

        // The request starts when WWW is constructed. Nothing here waits for it or reads its
        // response.
        WWW www = new WWW(url, postForm.data);
    }


    public static void PurchaseProduct(string type, string productId, int quantity)
    {
        if (string.IsNullOrEmpty(type) || string.IsNullOrEmpty(productId) || quantity <= 0)
        {
            return;
        }

        ServerData currentServerData = GolfNetworkManager.Instance.CurrentServerData;
        string serverURL = currentServerData.Url + ":" + currentServerData.LocalPort + "/v1/user/";
        // Same shape as the currency URL, with the product id placed between the player id and the
        // quantity.
        string url = "http://" + serverURL + type + "/" + PlayerData.Instance.Id + "/" + productId + "/" + quantity;

        WWWForm postForm = new WWWForm();
        postForm.AddField("UserId", PlayerData.Instance.Id);
        postForm.AddField("ItemId", productId);
        postForm.AddField("Amount", quantity.ToString());

        WWW www = new WWW(url, postForm.data);
    }
}

using UnityEngine;

/// <summary>
/// a highlevel interface handling networking & receiving network events from the server
/// </summary>
public interface INetworkInterface
{
    //twoway
    void ConnectOnly(string ipAddress, int port);
    void ConnectAndListen(string ipAddress, int port);
    //oneway
    void StartListening(string ipAddress, int port);
    bool IsConnected();
    /// <summary>
    /// Unlike INetwork, sending here takes a string, and there is no raw byte Receive overload.
    /// </summary>
    void Send(string message);
    void Send(golf.req r);
    void Receive(golf.req r);
    void CloseConnection();
}

/*
 * Declares a transport that connects or listens on an address and port, reports connection state,
 * sends or receives raw bytes or golf.req messages, and closes.
 */
using UnityEngine;

public interface INetwork
{
    //client
    void ConnectOnly(string ipAddress, int port);
    void ConnectAndListen(string ipAddress, int port);
    //server
    void StartListening(string ipAddress, int port);
    bool IsConnected();
    void Send(byte[] byteArray);
    void Send(golf.req r);
    void Receive(golf.req r);
    void Receive(byte[] byteArray);
    void CloseConnection();
}

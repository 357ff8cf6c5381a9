/*
 * Requests a new room and reports the outcome through a one-shot callback kept in a static field.
 * Send stores the callback, and OnRoomResponse calls Receive when the create-room response
 * arrives.
 */
using System;
using UnityEngine;
using PB = global::golf;

public class OnRoomCreate : BaseCallbackHandler
{
    public OnRoomCreate()
    {
    }

    public static void Send(Action<bool, string> callback)
    {
        // A second Send before the response arrives replaces the earlier callback, so only the
        // latest caller is notified.
        receiveCallback = callback;

        PB.req req = new PB.req();
        req.type = PB.req.type_enum.ROOM_CREATE_REQUEST;
        req.room_create_data = new PB.room_create();
        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
    }

    /// <summary>
    /// Null data reports failure with an empty room id. The callback is cleared afterwards, so it
    /// runs at most once per Send.
    /// </summary>
    public static void Receive(PB.room_response data)
    {
        bool succcess = false;
        string roomPid = string.Empty;

        if (data != null)
        {
            succcess = data.result == PB.room_response.result_enum.SUCCESS;

            if (data.room_pid != null)
            {
                roomPid = data.room_pid;
            }
        }

        if (receiveCallback != null)
        {
            receiveCallback(succcess, roomPid);
        }

        receiveCallback = null;
    }

    static private Action<bool, string> receiveCallback = null;
}

/*
 * Answers a room invitation and reports the server's verdict, or a timeout, through a one-shot
 * static callback. Send stores the callback and, when accepting with a callback, may start a
 * configurable timer. OnRoomResponse later calls Receive, which stops the timer and fires Success
 * or Fail. If the timer expires first, the nested listener calls OnTimeOut, which fires TimeOut.
 * TriggerReceiveCallback clears the callback after each call, so whichever of the two comes first
 * is reported and the later one finds nothing to call.
 */
using System;
using UnityEngine;
using Mit_ServicesUtils.TimeOut;
using PB = global::golf;

public class OnRoomInviteResponse : BaseCallbackHandler
{
    /// <summary>
    /// Forwards timer expiry to the static OnTimeOut, and ignores timers whose id differs from
    /// TIMEOUT_ID.
    /// </summary>
    private class RoomInviteResponseTimeOutListener : TimeOutListener
    {
        public RoomInviteResponseTimeOutListener() { }

        public void OnTimeOut(string timeoutId)
        {
            if (timeoutId.Equals(TIMEOUT_ID))
            {
                OnRoomInviteResponse.OnTimeOut();
            }
        }
    }

    public enum Response
    {
        Success,
        Fail,
        TimeOut
    }

	public OnRoomInviteResponse()
	{
	}

    public static void Send(string roomId, bool accept, Action<Response> callback)
    {
        receiveCallback = callback;

        PB.room_invite_response roomInviteResponse = new PB.room_invite_response();
        roomInviteResponse.accept = accept;
        roomInviteResponse.room_pid = roomId;
        roomInviteResponse.user_id = PlayerData.Instance.CoreDetails.Id;

        // The timer only runs for accepted invites that have a callback. Declines and answers
        // without a callback never time out.
        if (accept && callback != null)
        {
            SetupResponseTimeOut();
        }

        PB.req req = new PB.req();
        req.type = PB.req.type_enum.ROOM_RESPONSE_REQUEST_INVITE_USER;
        req.room_invite_response_data = roomInviteResponse;
        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
    }

    private static void SetupResponseTimeOut()
    {
        // The timeout stays off unless the general config enables it. The seconds lookup passes 5
        // as its fallback value.
        bool isRoomInviteResponseTimeOutEnabled = ConfigurationManager.Instance.GeneralConfigs.GetBoolValue("roomInviteResponseTimeOutEnabled", false);
        float roomInviteResponseTimeOutSeconds = ConfigurationManager.Instance.GeneralConfigs.GetFloatValue("roomInviteResponseTimeOutSeconds", 5);
        if (isRoomInviteResponseTimeOutEnabled)
        {
            // The listener must exist before TimeOutLazyInit hands it to the new TimeOut, so these
            // two calls must stay in this order.
            TimeOutListenerLazyInit();
            TimeOutLazyInit();
            responseTimeOut.SetTimeOutSeconds(roomInviteResponseTimeOutSeconds);
            responseTimeOut.StartTimeOut();
        }
    }

    static void TimeOutListenerLazyInit()
    {
        if (timeOutListener == null)
        {
            timeOutListener = new RoomInviteResponseTimeOutListener();
        }
    }

    static void TimeOutLazyInit()
    {
        if (responseTimeOut == null)
        {
            // The timer is created once and reused. It is attached to GameManager and to the
            // listener only at creation.
            responseTimeOut = new TimeOut(TIMEOUT_ID);
            responseTimeOut.SetComponent(GameManager.Instance);
            responseTimeOut.SetTimeOutListener(timeOutListener);
        }
    }

    internal static void OnTimeOut()
    {
        TriggerReceiveCallback(Response.TimeOut);
    }

    public static void Receive(bool success)
    {
        StopResponseTimeOut();

        TriggerReceiveCallback(success? Response.Success : Response.Fail);
    }

    static void StopResponseTimeOut()
    {
        if (responseTimeOut != null)
        {
            responseTimeOut.StopTimeOut();
        }
    }

    static void TriggerReceiveCallback(Response response)
    {
        if (receiveCallback != null)
        {
            receiveCallback(response);
        }
        receiveCallback = null;
    }

    static TimeOut responseTimeOut = null;
    const string TIMEOUT_ID = "roomInviteResponseTimeOut";
    static RoomInviteResponseTimeOutListener timeOutListener;
    static Action<Response> receiveCallback = null;
}

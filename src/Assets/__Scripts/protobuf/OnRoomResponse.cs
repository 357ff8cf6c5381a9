/*
 * Routes the server's generic room response to the handler of the request it answers, chosen by
 * the response's type field. Answers to create-room and invite-response requests go to those
 * handlers' static Receive methods.
 */
using UnityEngine;
using PB = global::golf;

public class OnRoomResponse : BaseCallbackHandler
{
    public OnRoomResponse()
    {
        RegisterEvent(PB.req.type_enum.ROOM_GENERIC_RESPONSE, Receive);
    }

    private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        PB.room_response data = e.response.room_response_data;

        // Types listed with a bare break, and any type not listed, are accepted and ignored.
        switch (data.type)
        {
            case PB.room_response.response_to_enum.REQUEST_CREATE_ROOM:
                OnRoomCreate.Receive(data);
                break;
            case PB.room_response.response_to_enum.REQUEST_JOIN_ROOM:
                break;
            case PB.room_response.response_to_enum.REQUEST_INVITE_RESPONSE:
                // Only SUCCESS counts as success; every other result is reported as Fail.
                OnRoomInviteResponse.Receive(data.result == PB.room_response.result_enum.SUCCESS);
                break;
            case PB.room_response.response_to_enum.REQUEST_START_MATCH:
                break;
            case PB.room_response.response_to_enum.REQUEST_START_MATCH_RESPONSE:
                // Only a connection failure aborts the pending start. Any other result for this
                // type changes nothing here.
                if (data.result == PB.room_response.result_enum.FAIL_CONNECTION)
                {
                    FriendsManager.Instance.Challenges.OnRoomStartMatchAborted();
                }
                break;
            case PB.room_response.response_to_enum.REQUEST_GET_USER_INFO:
                break;
            case PB.room_response.response_to_enum.REQUEST_LEAVE_ROOM:
                break;
            case PB.room_response.response_to_enum.REQUEST_ABORT_MATCH:
                break;
        }
    }
}

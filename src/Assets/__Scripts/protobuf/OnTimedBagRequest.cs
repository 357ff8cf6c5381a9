/*
 * Handles timed bags in numbered slots: starting a slot's timer, opening a bag in a slot, and
 * opening a waiting bag for cash. Each Send builds one request for a slot index, and each matching
 * response is handed to BoxesManager. The constructor registers all three response handlers.
 */
using UnityEngine;
using PB = global::golf;

public class OnTimedBagRequest : BaseCallbackHandler
{
	public OnTimedBagRequest()
	{
		RegisterEvent(PB.req.type_enum.START_TIMED_BAG_FOR_SLOT_RESPONSE, ReceiveStartTimed);
		RegisterEvent(PB.req.type_enum.OPEN_TIMED_BAG_FOR_SLOT_RESPONSE, ReceiveOpenTimed);
		RegisterEvent(PB.req.type_enum.OPEN_TIMED_BAG_RESPONSE, ReceiveOpenTimedForCash);
	}

	/// <summary>
	/// Starts the timer for the bag in the given slot. The answer comes back as
	/// START_TIMED_BAG_FOR_SLOT_RESPONSE and goes to ReceiveStartTimed.
	/// </summary>
	public static void SendStartTimer(int SlotIndex)
	{
		PB.start_timed_bag_for_slot_request start_timed_bag_for_slot_request = new PB.start_timed_bag_for_slot_request();
		start_timed_bag_for_slot_request.slot = SlotIndex;

		PB.req req = new PB.req();
		req.type = PB.req.type_enum.START_TIMED_BAG_FOR_SLOT;
		req.start_timed_bag_for_slot_request_field = start_timed_bag_for_slot_request;
		GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
	}

	/// <summary>
	/// Its answer arrives as OPEN_TIMED_BAG_FOR_SLOT_RESPONSE and is handled by ReceiveOpenTimed.
	/// </summary>
	public static void SendOpenBag(int SlotIndex)
	{
		PB.open_timed_bag_for_slot_request open_timed_bag_for_slot_request = new PB.open_timed_bag_for_slot_request();
		open_timed_bag_for_slot_request.slot = SlotIndex;

		PB.req req = new PB.req();
		req.type = PB.req.type_enum.OPEN_TIMED_BAG_FOR_SLOT;
		req.open_timed_bag_for_slot_request_field = open_timed_bag_for_slot_request;
		GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
	}

	/// <summary>
	/// Uses the product request type. Its answer arrives as OPEN_TIMED_BAG_RESPONSE and is handled
	/// by ReceiveOpenTimedForCash.
	/// </summary>
	public static void SendOpenBagForCash(int SlotIndex)
	{
		PB.open_timed_bag_for_product_request open_timed_bag_for_product_request = new PB.open_timed_bag_for_product_request();
		open_timed_bag_for_product_request.slot = SlotIndex;

		PB.req req = new PB.req();
		req.type = PB.req.type_enum.OPEN_TIMED_BAG;
		req.open_timed_bag_for_product_request_field = open_timed_bag_for_product_request;
		GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
	}

	private void ReceiveStartTimed(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
	{
		PB.start_timed_bag_for_slot_response data = e.response.start_timed_bag_for_slot_response_field;
		Manager<BoxesManager>.Get().ReceivedStartTimedBoxResponse(data);
	}

	private void ReceiveOpenTimed(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
	{
		PB.open_timed_bag_for_slot_response data = e.response.open_timed_bag_for_slot_response_field;
		Manager<BoxesManager>.Get().ReceivedOpenTimedBoxResponse(data);
	}

	/// <summary>
	/// Cash openings go to the waiting-box handler of BoxesManager, not to the regular open
	/// handler.
	/// </summary>
	private void ReceiveOpenTimedForCash(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
	{
		PB.open_timed_bag_for_product_response data = e.response.open_timed_bag_for_product_response_field;
		Manager<BoxesManager>.Get().ReceivedOpenWaitingTimedBoxResponse(data);
	}

}

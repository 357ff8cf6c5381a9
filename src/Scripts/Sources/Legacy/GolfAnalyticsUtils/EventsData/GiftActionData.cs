/*
 * Counts gift actions during a social session for analytics. Each On* callback adds to a counter
 * or amount, and the HasAction flags derive from those counters. Clear zeroes everything but first
 * snapshots the inbox size as received gifts plus fulfillable requests. The constructor does not
 * call Clear, so StartingInboxSize stays 0 until Clear or RefreshInboxCounters runs.
 */
using UnityEngine;

namespace GolfAnalyticsUtils.EventsData
{
	public class GiftActionData
    {
		public GiftActionData()
		{
		}

		public UISocialPage.SocialTabs LastSocialPageTab { get; private set; }

		public int StartingInboxSize { get; private set; }
		public int NumAcceptedFreeGifts { get; private set; }
		public int NumAcceptedGifts { get; private set; }
		public int NumRequestedGifts { get; private set; }
		public int NumSentGifts { get; private set; }
		public int NumAcceptedRequests { get; private set; }
		public int AmountFreeGifts { get; private set; }
		public int AmountFromFriends { get; private set; }

		public bool HasAction_AcceptingFree { get { return NumAcceptedFreeGifts > 0; } }
		public bool HasAction_AcceptingFromFriends { get { return NumAcceptedGifts > 0; } }
		public bool HasAction_AcceptingRequests { get { return NumAcceptedRequests > 0; } }
		public bool HasAction_Requesting { get { return NumRequestedGifts > 0; } }
		public bool HasAction_Sending { get { return NumGiftsSentSpontaneously > 0; } }
		/// <summary>
		/// Subtracts sends that answered requests, leaving unprompted gifts. For example, 5 sent
		/// with 3 accepted requests gives 2. The result is negative when more requests were
		/// accepted than gifts sent.
		/// </summary>
		public int NumGiftsSentSpontaneously { get { return NumSentGifts - NumAcceptedRequests; } }
		/// <summary>
		/// True only when all five HasAction flags are false.
		/// </summary>
		public bool HasNoAction { get { return !HasAction_AcceptingFree && !HasAction_AcceptingFromFriends && !HasAction_AcceptingRequests && !HasAction_Requesting && !HasAction_Sending; } }

		public void Clear()
		{
			RefreshInboxCounters();
			NumAcceptedFreeGifts = 0;
			NumAcceptedGifts = 0;
			NumRequestedGifts = 0;
			NumSentGifts = 0;
			NumAcceptedRequests = 0;
			AmountFreeGifts = 0;
			AmountFromFriends = 0;
		}
		public void RefreshInboxCounters()
		{
			StartingInboxSize = GolfGifts.Instance.GetAllReceivedGifts().Count + GolfGifts.Instance.GetAllFullfillableGiftRequests().Count;
		}
		public void SetLastSocialPageTab(UISocialPage.SocialTabs tab)
		{
			LastSocialPageTab = tab;
		}
		public void OnAcceptingFreeGift(int amount)
		{
			NumAcceptedFreeGifts++;
			AmountFreeGifts += amount;
		}
		public void OnAcceptingGift(int amount)
		{
			NumAcceptedGifts++;
			AmountFromFriends += amount;
		}
		public void OnRequestingGifts(int numGifts)
		{
			NumRequestedGifts += numGifts;
		}
		public void OnSendingGifts(int numGifts)
		{
			NumSentGifts += numGifts;
		}
        public void OnAcceptingRequests(int numGifts)
        {
            NumAcceptedRequests += numGifts;
        }
	}
}

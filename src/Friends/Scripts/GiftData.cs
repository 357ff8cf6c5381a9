/*
 * Builds gift records from server free-gift, exchange and gift-action messages, from a friend
 * entry, or from a Facebook app request, and decides whether a record is complete. Free gifts are
 * judged by id, positive amount and name, while all other gifts need an id, a Facebook id and a
 * name. Records created without a Facebook id become valid only after UpdateWithAppRequestData
 * fills it in.
 */
using Mit_Facebook.Utils;
using UnityEngine;

public class GiftData
{
	public string Id { get; private set; }

	public CoreUserDetails CoreDetails { get; private set; }

	public string FacebookId { get; private set; }

	public uint Amount { get; private set; }

	public bool IsFreeGift { get; private set; }

	public bool IsValid
	{
		get
		{
			if (IsFreeGift)
			{
				return IsValidFreeGift;
			}
			// Id may be empty but not null; an empty FacebookId or display name fails the check,
			// and the amount is not looked at.
			return Id != null && !string.IsNullOrEmpty(FacebookId) && CoreDetails != null && !string.IsNullOrEmpty(CoreDetails.DisplayName);
		}
	}

	private bool IsValidFreeGift
	{
		get
		{
			// An amount of zero fails, so a free gift needs a positive amount to count as valid.
			return Id != null && Amount > 0 && CoreDetails != null && !string.IsNullOrEmpty(CoreDetails.DisplayName);
		}
	}

	/// <summary>
	/// Only this factory sets IsFreeGift, so only records built here use the amount-based validity
	/// rule.
	/// </summary>
	public static GiftData Create(golf.free_gift freeGift)
	{
		return new GiftData
		{
			Id = freeGift.fake_object_id,
			CoreDetails = new CoreUserDetails(freeGift.other_party.user_id, freeGift.other_party.display_name),
			Amount = freeGift.amount,
			IsFreeGift = true
		};
	}

	/// <summary>
	/// Id starts as an empty string and FacebookId as null, so the record fails IsValid until an
	/// app request supplies a Facebook id.
	/// </summary>
	public static GiftData Create(golf.gifting_exchange giftingExchange)
	{
		return new GiftData
		{
			Id = string.Empty,
			CoreDetails = new CoreUserDetails(giftingExchange.other_party.user_id, giftingExchange.other_party.display_name),
			Amount = giftingExchange.amount
		};
	}

	public static GiftData Create(string giftId, FriendData friend)
	{
		return new GiftData
		{
			Id = giftId,
			CoreDetails = friend.CoreDetails.Clone(),
			Amount = 0u
		};
	}

	public static GiftData Create(CoreUserDetails coreDetails, FacebookGiftObject fbGiftObj)
	{
		return new GiftData
		{
			Id = fbGiftObj.RequestId,
			CoreDetails = coreDetails.Clone(),
			FacebookId = fbGiftObj.FromUserId,
			Amount = 0u
		};
	}

	/// <summary>
	/// Overwrites the id and Facebook id from the app request; the name is replaced only when the
	/// stored raw name is empty and the request carries a sender name, and the user id is kept.
	/// </summary>
	public void UpdateWithAppRequestData(FacebookGiftObject fbGiftObj)
	{
		Id = fbGiftObj.RequestId;
		FacebookId = fbGiftObj.FromUserId;
		if (string.IsNullOrEmpty(CoreDetails.DisplayNameRaw) && !string.IsNullOrEmpty(fbGiftObj.FromUserName))
		{
			CoreDetails = new CoreUserDetails(CoreDetails.Id, fbGiftObj.FromUserName);
		}
	}

	public static GiftData CreateOnNewGiftReceived(golf.gift_action giftActionData)
	{
		string otherUserId = giftActionData.other_party.user_id;
		string displayName = giftActionData.other_party.display_name;
		string userId = GolfFacebook.Instance.UserId;
		// A matching friend-list entry wins over the display name carried in the message.
		FriendData friendData = FriendsManager.Instance.UserFriends.GetFriendData(otherUserId);
		if (friendData != null)
		{
			displayName = friendData.CoreDetails.DisplayNameRaw;
		}
		// The id joins the object id and the local user id with an underscore, e.g. object 42 and
		// user abc give 42_abc; the local user id also fills FacebookId.
		return new GiftData
		{
			Id = giftActionData.object_id + "_" + userId,
			CoreDetails = new CoreUserDetails(otherUserId, displayName),
			FacebookId = userId,
			Amount = giftActionData.amount
		};
	}

	public static GiftData CreateOnNewGiftRequestReceived(golf.gift_action giftActionData)
	{
		string otherUserId = giftActionData.other_party.user_id;
		string displayName = giftActionData.other_party.display_name;
		string fbid = string.Empty;
		FriendData friendData = FriendsManager.Instance.UserFriends.GetFriendData(otherUserId);
		if (friendData != null)
		{
			displayName = friendData.CoreDetails.DisplayNameRaw;
			// Without a matching friend, fbid stays empty, so the resulting gift fails IsValid.
			fbid = friendData.StatusDetails.FacebookId;
		}
		return new GiftData
		{
			Id = giftActionData.object_id,
			CoreDetails = new CoreUserDetails(otherUserId, displayName),
			FacebookId = fbid,
			Amount = giftActionData.amount
		};
	}
}

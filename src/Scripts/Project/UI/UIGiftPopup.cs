using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Choose friends (two a row) and send them a gift or ask them for one; a friend still in its gift's cooldown comes unchecked.
public class UIGiftPopup : UIPopup
{
    public Button BtSend;
    public Button BtRequest;
    public Button BtClose;
    public GameObject ListRoot;
    public UISendGiftCoupleItem FriendsCoupleItemPrefab;

    private readonly List<UISendGiftItem> items = new List<UISendGiftItem>();

    protected override void Awake()
    {
        base.Awake();
        BtSend.onClick.AddListener(Signal_OnSendRelease);
        BtRequest.onClick.AddListener(Signal_OnRequestRelease);
        BtClose.onClick.AddListener(OnBackButton);
    }

    protected override void InvokeShowStart()
    {
        FillFriends();
        base.InvokeShowStart();
    }

    private void FillFriends()
    {
        UIUtils.ClearChildren(ListRoot.transform);
        items.Clear();

        List<FriendData> friends = FriendsManager.Instance.AllFriends;
        for (int i = 0; i < friends.Count; i += 2)
        {
            UISendGiftCoupleItem couple = Instantiate(FriendsCoupleItemPrefab, ListRoot.transform);
            couple.name = "Couple" + (i / 2 + 1);
            Setup(couple.FriendInviteItem1, friends[i]);
            if (i + 1 < friends.Count)
            {
                Setup(couple.FriendInviteItem2, friends[i + 1]);
            }
            else
            {
                couple.FriendInviteItem2.gameObject.SetActive(false);
            }
        }
    }

    private void Setup(UISendGiftItem item, FriendData friend)
    {
        item.name = "Friend_" + friend.CoreDetails.Id;
        item.Setup(new UIFriendData(friend), GolfGifts.Instance.CanSendGiftToUser(friend.CoreDetails.Id));
        items.Add(item);
    }

    public void OnFriendCheckChanged(UIFriendData uiFriendData, bool isOn)
    {
        UISendGiftItem item = items.Find(o => o.uiFriendData == uiFriendData);
        if (item != null)
        {
            item.SetCheckActive(isOn);
        }
    }

    // The checked friends that can be sent a gift (or asked for one) now
    private List<string> Selected(System.Predicate<string> canSend)
    {
        List<string> userIds = new List<string>();
        foreach (UISendGiftItem item in items)
        {
            string userId = item.uiFriendData.friendData.CoreDetails.Id;
            if (item.check.gameObject.activeSelf && item.check.IsOn && canSend(userId))
            {
                userIds.Add(userId);
            }
        }
        return userIds;
    }

    public void Signal_OnSendRelease()
    {
        List<string> userIds = Selected(GolfGifts.Instance.CanSendGiftToUser);
        if (userIds.Count == 0)
        {
            return;
        }

        GolfGifts.Instance.SendGifts(userIds);
        UIManager.Instance.Hide(this);
    }

    public void Signal_OnRequestRelease()
    {
        List<string> userIds = Selected(GolfGifts.Instance.CanSendGiftRequestToUser);
        if (userIds.Count == 0)
        {
            return;
        }

        GolfGifts.Instance.RequestGifts(userIds);
        UIManager.Instance.Hide(this);
    }
}

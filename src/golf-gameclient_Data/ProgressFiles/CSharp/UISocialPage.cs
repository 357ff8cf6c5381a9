using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Friends (online first, then by how recently they were online; challenge one) and the gifts inbox.
public class UISocialPage : UIPage, GolfGifts.UiRefreshRequestListener
{
    public enum SocialTabs
    {
        Friends,
        Inbox
    }

    public static SocialTabs SocialTab = SocialTabs.Friends;

    public Button BtBack;
    public Button BtFriendsTab;
    public Button BtInboxTab;
    public Button BtAcceptAll;
    public Text TfTitle;
    public GameObject ListRoot;

    private bool refreshRequested;

    protected override void Awake()
    {
        base.Awake();
        BtBack.onClick.AddListener(OnBackButton);
        BtFriendsTab.onClick.AddListener(() => OpenTab(SocialTabs.Friends));
        BtInboxTab.onClick.AddListener(() => OpenTab(SocialTabs.Inbox));
        BtAcceptAll.onClick.AddListener(() => GolfGifts.Instance.AcceptAll());
    }

    protected override void InvokeShowStart()
    {
        GolfGifts.Instance.UiRefreshRequestEvents.AddListener(this);
        FriendsManager.Instance.UserFriends.OnFriendsOnlineCountChanged += OnFriendsOnlineCountChanged;
        GolfAnalytics.Instance.OnSocialPageEnter();
        OpenTab(SocialTab);
        base.InvokeShowStart();
    }

    protected override void InvokeHideStart()
    {
        GolfGifts.Instance.UiRefreshRequestEvents.RemoveListener(this);
        FriendsManager.Instance.UserFriends.OnFriendsOnlineCountChanged -= OnFriendsOnlineCountChanged;
        GolfAnalytics.Instance.OnSocialPageExit();
        base.InvokeHideStart();
    }

    public void ToggleBackButton(bool isVisible)
    {
        BtBack.gameObject.SetActive(isVisible);
    }

    public void OpenTab(SocialTabs tab)
    {
        SocialTab = tab;
        GolfAnalytics.Instance.OnSocialPageTabOpened(tab);
        Refresh();
    }

    public void OnUiRefreshRequested()
    {
        refreshRequested = true;
    }

    private void OnFriendsOnlineCountChanged(int count)
    {
        refreshRequested = true;
    }

    protected override void Update()
    {
        base.Update();
        if (refreshRequested)
        {
            Refresh();
        }
    }

    private void Refresh()
    {
        refreshRequested = false;
        UIUtils.ClearChildren(ListRoot.transform);

        if (SocialTab == SocialTabs.Friends)
        {
            TfTitle.text = LocalizationManager.Instance.GetLocaleString("social_friends");
            BtAcceptAll.gameObject.SetActive(false);
            FillFriends();
        }
        else
        {
            TfTitle.text = LocalizationManager.Instance.GetLocaleString("social_inbox");
            FillInbox();
        }
    }

    private void FillFriends()
    {
        FriendsManager friendsManager = FriendsManager.Instance;
        friendsManager.RefreshRecentlyOnlineTimeRecords();

        List<FriendData> friends = friendsManager.AllFriends;
        friends.Sort((a, b) =>
        {
            if (a.StatusDetails.IsOnline != b.StatusDetails.IsOnline)
            {
                return a.StatusDetails.IsOnline ? -1 : 1;
            }
            int byRecency = friendsManager.GetSortingIndex(a).CompareTo(friendsManager.GetSortingIndex(b));
            return byRecency != 0 ? byRecency : string.CompareOrdinal(a.CoreDetails.DisplayName, b.CoreDetails.DisplayName);
        });

        for (int i = 0; i < friends.Count; i++)
        {
            FriendData friend = friends[i];
            string userId = friend.CoreDetails.Id;
            string status = friend.StatusDetails.IsOnline
                ? LocalizationManager.Instance.GetLocaleString("friend_online")
                : friendsManager.OnlineTimeRecords.BuildRecentlyOnlineText(userId);

            GameObject row = UIUtils.AddRow(ListRoot.transform, "Friend_" + userId, friend.CoreDetails.DisplayName + (string.IsNullOrEmpty(status) ? string.Empty : " - " + status));
            UIUtils.AddButton(row.transform, "BtProfile_" + userId, LocalizationManager.Instance.GetLocaleString("profile_title"), () => ShowProfile(userId));

            bool canChallenge = friend.StatusDetails.IsOnline && friend.StatusDetails.IsChallengable
                && friendsManager.Challenges.CanInteractWithFriend(userId);
            if (canChallenge)
            {
                UIUtils.AddButton(row.transform, "BtChallenge_" + userId, LocalizationManager.Instance.GetLocaleString("friends_challenge"), () => Challenge(userId));
            }
        }
    }

    private void FillInbox()
    {
        List<GiftData> gifts = GolfGifts.Instance.GetAllReceivedGifts();
        List<GiftData> requests = GolfGifts.Instance.GetAllFullfillableGiftRequests();
        BtAcceptAll.gameObject.SetActive(gifts.Count + requests.Count > 0);

        for (int i = 0; i < gifts.Count; i++)
        {
            string userId = gifts[i].CoreDetails.Id;
            GameObject row = UIUtils.AddRow(ListRoot.transform, "Gift_" + userId, gifts[i].CoreDetails.DisplayName + " - " + LocalizationManager.Instance.GetLocaleString("gifting_gift_received"));
            UIUtils.AddButton(row.transform, "BtAccept_" + userId, LocalizationManager.Instance.GetLocaleString("gifting_accept"), () => GolfGifts.Instance.AcceptGift(userId));
            if (!gifts[i].IsFreeGift && GolfGifts.Instance.CanSendGiftToUser(userId))
            {
                UIUtils.AddButton(row.transform, "BtAcceptAndReturn_" + userId, LocalizationManager.Instance.GetLocaleString("gifting_accept_and_return"), () => GolfGifts.Instance.AcceptGiftAndReturn(userId));
            }
        }

        for (int i = 0; i < requests.Count; i++)
        {
            string userId = requests[i].CoreDetails.Id;
            GameObject row = UIUtils.AddRow(ListRoot.transform, "Request_" + userId, requests[i].CoreDetails.DisplayName + " - " + LocalizationManager.Instance.GetLocaleString("gifting_request_received"));
            UIUtils.AddButton(row.transform, "BtSendRequested_" + userId, LocalizationManager.Instance.GetLocaleString("gifting_send"), () => GolfGifts.Instance.AcceptGiftRequest(userId));
        }
    }

    public void Signal_OnSendGiftsRelease()
    {
        UIManager.Instance.Show<UIGiftPopup>();
    }

    public void Signal_OnInviteFriendsRelease()
    {
        GolfFacebook.Instance.InviteFriends();
    }

    public void Signal_OnShareRelease()
    {
        GolfFacebook.SafeFeed(LocalizationManager.Instance.GetLocaleString("facebook_feed_message"), success => { });
    }

    public void Signal_OnFacebookLogOutRelease()
    {
        UIManager.Instance.Hide(this);
        LoginManager.Instance.FacebookLogOut();
    }

    private void ShowProfile(string userId)
    {
        OnGetUserInfo.SendUserInfoRequest(userId, userData => UIManager.Instance.Show<UIUserProfilePopup>().Fill(userData));
    }

    private void Challenge(string userId)
    {
        FriendsManager.Instance.Challenges.Challenge(userId);
        UIManager.Instance.Show<UIRoomPage>();
    }
}

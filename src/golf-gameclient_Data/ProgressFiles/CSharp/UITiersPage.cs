// The tiers of the selected game mode; a tier's play button starts matchmaking, or sets the challenge room's tier.
public class UITiersPage : UIPage
{
    // The tier the scroller shows first (the last one played or chosen); -1 for none.
    public static int ForceToTierId = -1;

    public UITiersScroller Scroller;

    protected override void InvokeShowStart()
    {
        bool fromChallenge = FriendsManager.Instance.Challenges.HasRoom;
        Scroller.InitScroller(ConfigurationManager.Instance.TiersConfigs.TiersConfigByID, (int)GameManager.Instance.SelectedGameplayType, -1, fromChallenge);
        base.InvokeShowStart();
    }

    public void OnBtPlayRelease(int tierId)
    {
        ForceToTierId = tierId;

        FriendsChallenges challenges = FriendsManager.Instance.Challenges;
        if (challenges.HasRoom)
        {
            if (challenges.PlayerIsHost())
            {
                challenges.SendChangeTier(tierId);
            }
            UIManager.Instance.Hide(this);
            UIManager.Instance.Show<UIRoomPage>();
            return;
        }

        GameManager.Instance.CurrentSelectedTierId = tierId;
        UIManager.Instance.Hide(this);
        UIManager.Instance.Show<UIMatchmaking>();
    }
}

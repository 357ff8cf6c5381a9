// The player's own profile: the header (avatar, name, level, XP, rank) and the stats.
public class UIUserProfilePage : UIPage
{
    public UIUserDataHeader Header;
    public UIUserDataContent Content;

    protected override void InvokeShowStart()
    {
        PlayerData player = PlayerData.Instance;
        Header.FillData(player.ActivityDetails, player.CoreDetails);
        Content.FillData(player.ActivityDetails);

        base.InvokeShowStart();
    }

    protected override void InvokeHideStart()
    {
        Header.OnHide();
        base.InvokeHideStart();
    }
}

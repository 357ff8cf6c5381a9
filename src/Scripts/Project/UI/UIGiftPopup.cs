using System.Collections.Generic;
using UnityEngine.UI;

// Choose friends and send them a gift.
public class UIGiftPopup : UIPopup
{
    public Button BtSend;

    private readonly List<string> selectedUserIds = new List<string>();

    protected override void Awake()
    {
        base.Awake();
        BtSend.onClick.AddListener(Signal_OnSendRelease);
    }

    protected override void InvokeShowStart()
    {
        selectedUserIds.Clear();
        BtSend.interactable = false;
        base.InvokeShowStart();
    }

    public void OnFriendCheckChanged(UIFriendData uiFriendData, bool isOn)
    {
        string userId = uiFriendData.friendData.CoreDetails.Id;
        if (isOn && !selectedUserIds.Contains(userId))
        {
            selectedUserIds.Add(userId);
        }
        else if (!isOn)
        {
            selectedUserIds.Remove(userId);
        }

        BtSend.interactable = selectedUserIds.Count > 0;
    }

    public void Signal_OnSendRelease()
    {
        if (selectedUserIds.Count == 0)
        {
            return;
        }

        GolfGifts.Instance.SendGifts(new List<string>(selectedUserIds));
        UIManager.Instance.Hide(this);
    }
}

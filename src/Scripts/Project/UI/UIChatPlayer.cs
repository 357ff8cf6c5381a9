using UnityEngine;
using UnityEngine.UI;

// The chat bubble beside a player: the last phrase or emoticon they sent, shown for a few seconds.
public class UIChatPlayer : MonoBehaviour
{
    [SerializeField] private GameObject ChatRoot;
    [SerializeField] private Text TfChat;
    [SerializeField] private Image ImgEmoticon;
    [SerializeField] private Animation ChatAnim;
    [SerializeField] private float ShowSeconds = 3f;

    private float hideTime = -1f;

    public void ClearChat()
    {
        hideTime = -1f;
        ChatRoot.SetActive(false);
    }

    public void ReceivedChatMessage(ChatManager.ChatIDs chatID, bool animate = true)
    {
        int emoticonIndex = (int)chatID - (int)ChatManager.ChatIDs.emoticon_1;
        bool isEmoticon = emoticonIndex >= 0 && emoticonIndex <= (int)ChatManager.ChatIDs.emoticon_5 - (int)ChatManager.ChatIDs.emoticon_1;

        TfChat.gameObject.SetActive(!isEmoticon);
        ImgEmoticon.gameObject.SetActive(isEmoticon);

        if (isEmoticon)
        {
            UIRewardData rewardData = DatabaseHandler.GetDatabaseOfType<UIRewardDatabase>().Get<UIRewardData>("RewardData");
            if (rewardData != null && rewardData.ChatEmoticons != null && emoticonIndex < rewardData.ChatEmoticons.Count)
            {
                ImgEmoticon.sprite = rewardData.ChatEmoticons[emoticonIndex];
            }
        }
        else
        {
            TfChat.text = LocalizationManager.Instance.GetLocaleString(chatID.ToString());
        }

        ChatRoot.SetActive(true);
        if (animate)
        {
            ChatAnim.Rewind();
            ChatAnim.Play();
        }

        hideTime = Time.time + ShowSeconds;
    }

    private void Update()
    {
        if (hideTime >= 0f && Time.time >= hideTime)
        {
            ClearChat();
        }
    }
}

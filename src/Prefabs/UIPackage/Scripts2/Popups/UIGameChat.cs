using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The match's quick chat, over the match and its results: the phrases of the match's mode and the emoticons to send,
// and the last line received (another player's or a bot's).
public class UIGameChat : UISharedObject, IChatPage
{
    public Text TfChat;
    public GameObject ChatRoot;

    private bool isShown;

    protected override void Awake()
    {
        base.Awake();
        Manager<ChatManager>.Instance.OnGameChatMessageReceived += OnChatMessageReceived;
        ChatRoot.SetActive(false);
        TfChat.gameObject.SetActive(false);
    }

    protected override void Update()
    {
        base.Update();
        bool inMatch = GameManager.Instance.IsPlaying() || UIManager.Instance.IsActiveInScene<UIRewardPage>();
        if (inMatch == isShown)
        {
            return;
        }

        isShown = inMatch;
        TfChat.text = string.Empty;
        TfChat.gameObject.SetActive(inMatch);
        ChatRoot.SetActive(inMatch);
        if (inMatch)
        {
            BuildChatButtons();
        }
    }

    private void BuildChatButtons()
    {
        for (int i = ChatRoot.transform.childCount - 1; i >= 0; i--)
        {
            GameObject child = ChatRoot.transform.GetChild(i).gameObject;
            child.SetActive(false);
            Destroy(child);
        }

        ChatManager.ChatCategories[] categories = { GetDefaultChatCategory(), ChatManager.ChatCategories.emoticon };
        foreach (ChatManager.ChatCategories category in categories)
        {
            List<string> phrases = Manager<ChatManager>.Instance.GetPhrasesList(category);
            foreach (string phrase in phrases)
            {
                ChatManager.ChatIDs chatId = (ChatManager.ChatIDs)System.Enum.Parse(typeof(ChatManager.ChatIDs), phrase);
                ChatManager.ChatCategories chatCategory = category;
                GameObject buttonObject = new GameObject("BtChat_" + phrase);
                buttonObject.transform.SetParent(ChatRoot.transform, false);
                buttonObject.AddComponent<Button>().onClick.AddListener(() => SendChat(chatId, chatCategory));
                buttonObject.AddComponent<Text>().text = LocalizationManager.Instance.GetLocaleString(phrase);
            }
        }
    }

    private void OnChatMessageReceived(ChatManager.ChatMessageInfo messageInfo)
    {
        if (!isShown)
        {
            return;
        }
        GolfPlayer player = GameManager.Instance.GetPlayerById((uint)messageInfo.indexId);
        string name = player != null ? player.PlayerDisplayName : messageInfo.userId;
        TfChat.text = name + ": " + LocalizationManager.Instance.GetLocaleString(messageInfo.messageId.ToString());
    }

    public void SendChat(ChatManager.ChatIDs messageId, ChatManager.ChatCategories messageCategory)
    {
        Manager<ChatManager>.Instance.SendGameChat(messageId, messageCategory);
    }

    public ChatManager.ChatCategories GetDefaultChatCategory()
    {
        return GameManager.Instance.SelectedGameplayType == GameManager.GameplayTypes.rush ? ChatManager.ChatCategories.chat_rush : ChatManager.ChatCategories.chat_classic;
    }

    // Closed until the next match
    public void OnChatPanelClosed()
    {
        ChatRoot.SetActive(false);
    }
}

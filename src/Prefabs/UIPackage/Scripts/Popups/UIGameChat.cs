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
            BuildChatButtons(ChatRoot.transform, this, GetDefaultChatCategory(), ChatManager.ChatCategories.emoticon);
        }
    }

    /// <summary>The chat's buttons under root (emptied first): a button a phrase of each category, sending it through the page.</summary>
    public static void BuildChatButtons(Transform root, IChatPage page, params ChatManager.ChatCategories[] categories)
    {
        UIUtils.ClearChildren(root);
        foreach (ChatManager.ChatCategories category in categories)
        {
            List<string> phrases = Manager<ChatManager>.Instance.GetPhrasesList(category);
            foreach (string phrase in phrases)
            {
                ChatManager.ChatIDs chatId = (ChatManager.ChatIDs)System.Enum.Parse(typeof(ChatManager.ChatIDs), phrase);
                UIUtils.AddButton(root, "BtChat_" + phrase, LocalizationManager.Instance.GetLocaleString(phrase), () => page.SendChat(chatId, category));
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

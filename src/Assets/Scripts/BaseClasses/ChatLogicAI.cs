using System.Collections.Generic;
using UnityEngine;

// One bot's chat: once the match results are in, it may say one phrase or emoticon for winning or losing.
public class ChatLogicAI
{
    private readonly ChatBotData botData;
    private readonly uint playerId;
    private readonly string userId;
    private readonly UIRewardData chatData;

    private float chatTime = -1f;
    private bool isDone;

    public ChatLogicAI(ChatBotData botData, uint playerId, string userId, UIRewardData chatData)
    {
        this.botData = botData;
        this.playerId = playerId;
        this.userId = userId;
        this.chatData = chatData;
    }

    public void Update()
    {
        if (isDone || botData == null || chatData == null)
        {
            return;
        }

        MatchResultsData results = GameManager.Instance.LastMatchResults;
        if (results == null)
        {
            return;
        }

        if (chatTime < 0f)
        {
            if (Random.value >= botData.chatProbability)
            {
                isDone = true;
                return;
            }
            chatTime = Time.time + Random.Range(botData.minReactionSeconds, botData.maxReactionSeconds);
            return;
        }

        if (Time.time < chatTime)
        {
            return;
        }

        isDone = true;
        SendChat(results.Ranks.Count > 0 && results.Ranks[0].PlayerLongUserId == userId);
    }

    private void SendChat(bool hasWon)
    {
        List<ChatManager.ChatIDs> phrases;
        ChatManager.ChatCategories category;

        if (Random.value < botData.emoticonProbability)
        {
            phrases = hasWon ? chatData.emoticonsWon : chatData.emoticonsLost;
            category = ChatManager.ChatCategories.emoticon;
        }
        else if (GameManager.Instance.SelectedGameplayType == GameManager.GameplayTypes.rush)
        {
            phrases = hasWon ? chatData.chatWonRush : chatData.chatLostRush;
            category = ChatManager.ChatCategories.chat_rush;
        }
        else
        {
            phrases = hasWon ? chatData.chatWonClassic : chatData.chatLostClassic;
            category = ChatManager.ChatCategories.chat_classic;
        }

        if (phrases == null || phrases.Count == 0)
        {
            return;
        }

        Manager<ChatManager>.Instance.SendGameChatForAI(phrases[Random.Range(0, phrases.Count)], category, playerId, userId);
    }
}

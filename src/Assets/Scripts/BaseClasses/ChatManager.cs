/*
 * Routes canned chat messages, identified by numeric enum values, between the network and the
 * game's listeners, and runs chat for bots. The send methods pass a message to OnChat or
 * OnRoomChatMessage. They then feed a locally built copy into the matching OnChatReceived
 * overload, so the sender's own message goes through the same checks as incoming ones. Each
 * receive path drops undefined values, filters by category and gameplay type, and raises
 * OnGameChatMessageReceived or OnRoomChatMessageReceived. Bot chat logic objects are added on
 * ownership changes, cleared on match creation and updated each frame while GameManager reports
 * IsOffgame.
 */
using System.Collections.Generic;
using Object = UnityEngine.Object;

public class ChatManager : Manager<ChatManager>
{
    /// <summary>
    /// The numeric values travel as message_category ints and are cast back on receipt, so both the
    /// sending and the receiving code depend on them staying as they are.
    /// </summary>
    public enum ChatCategories
    {
        chat_classic = 11,
        chat_rush = 22,
        emoticon = 33,
        chat_room = 44,
        chat_host_room = 55
    }

    /// <summary>
    /// IDs are grouped in ranges per category: classic 1–6, rush 51–56, emoticons 100–104, room
    /// 151–156, host room 161–166. GetPhrasesList selects them by name, so a new entry must contain
    /// its category's name.
    /// </summary>
    public enum ChatIDs
    {
        invalid = -1,

        //Classic Chat IDs
        chat_classic_1 = 1,
        chat_classic_2,
        chat_classic_3,
        chat_classic_4,
        chat_classic_5,
        chat_classic_6,
        
        //Rush Chat IDs
        chat_rush_1 = 51,
        chat_rush_2,
        chat_rush_3,
        chat_rush_4,
        chat_rush_5,
        chat_rush_6,

        //Emoticon IDs
        emoticon_1 = 100,
        emoticon_2,
        emoticon_3,
        emoticon_4,
        emoticon_5,

        //Room Chat IDs
        chat_room_1 = 151,
        chat_room_2,
        chat_room_3,
        chat_room_4,
        chat_room_5,
        chat_room_6,
        
        //Host Room Chat IDs
        chat_host_room_1 = 161,
        chat_host_room_2,
        chat_host_room_3,
        chat_host_room_4,
        chat_host_room_5,
        chat_host_room_6
    }

    /// <summary>
    /// Payload handed to listeners; indexId is filled only on the game chat path, from the sender's
    /// numeric id, and stays 0 for room chat.
    /// </summary>
    public class ChatMessageInfo
    {
        public string userId;
        public int indexId;
        public ChatIDs messageId;
        public ChatCategories messageCategory;
    }
    
    public delegate void ChatMessageReceivedDelegate(ChatMessageInfo messageInfo);

    public ChatMessageReceivedDelegate OnGameChatMessageReceived;
    public ChatMessageReceivedDelegate OnRoomChatMessageReceived;

    public static bool LOCAL_CHAT_ENABLED = true;
    public static bool chatForSpecificGameplay = true;
    
    /// <summary>
    /// One entry per bot whose ownership was received; updated each frame by UpdateBotsChat and
    /// emptied by OnMatchCreation.
    /// </summary>
    private List<ChatLogicAI> chatLogicAIList;
    /// <summary>
    /// Reward database entry loaded lazily by GetChatBotData and handed to every ChatLogicAI
    /// created afterwards.
    /// </summary>
    private UIRewardData chatData;
    private CustomLogger logger;

    protected override void Awake()
    {
        base.Awake();
        this.logger = new CustomLogger(RichTextTag.AddRichTextTags("ChatManager: ", RichTextTag.Bold(), RichTextTag.Color(UnityEngine.Color.yellow)), 0.5f * UnityEngine.Color.yellow + 0.5f * UnityEngine.Color.red);
        this.chatLogicAIList = new List<ChatLogicAI>();
    }

    private void Update()
    {
        // The null check avoids an exception while GameManager does not exist yet.
        if (GameManager.Instance != null && GameManager.Instance.IsOffgame)
        {
            UpdateBotsChat();
        }
    }
    
    /// <summary>
    /// Sends a game chat message (global).
    /// </summary>
    /// <param name="messageId"></param>
    /// <param name="messageCategory"></param>
    public void SendGameChat(ChatIDs messageId, ChatCategories messageCategory)
    {
        // The numeric player ID goes into the network call and into user_id_from, which the
        // receive path parses into indexId.
        uint id = GameManager.Instance.ThePlayer.ID;
        
        Log("SendGameChat: messageId: " + messageId + " messageCategory: " + messageCategory + " id: " + GameManager.Instance.ThePlayer.longUserId, CustomLogger.MessageType.Normal);
        
        OnChat.Send(id, (int)messageId, (int)messageCategory, GameManager.Instance.ThePlayer.longUserId);

        // Builds a local copy of the notification and routes it through OnChatReceived, so the
        // sender's own message passes the same filters and reaches the same listeners.
        golf.chat_message_notification chatData = new golf.chat_message_notification();
        chatData.user_id_from = id.ToString();
        chatData.unique_user_id = GameManager.Instance.ThePlayer.longUserId;
        chatData.message_type = (int)messageId;
        chatData.message_category = (int)messageCategory;

        OnChatReceived(chatData);
    }
    
    /// <summary>
    /// Sends a game chat message (global) for a Bot.
    /// </summary>
    /// <param name="messageId"></param>
    /// <param name="messageCategory"></param>
    public void SendGameChatForAI(ChatIDs messageId, ChatCategories messageCategory, uint playerId, string userId)
    {
        Log("SendGameChatForAI: messageId: " + messageId + " messageCategory: " + messageCategory + " id: " + userId, CustomLogger.MessageType.Normal);
        
        // Same flow as SendGameChat, but the bot's IDs come from the caller instead of the local
        // player.
        OnChat.Send(playerId, (int)messageId, (int)messageCategory, userId);

        golf.chat_message_notification chatData = new golf.chat_message_notification();
        chatData.user_id_from = playerId.ToString();
        chatData.unique_user_id = userId;
        chatData.message_type = (int)messageId;
        chatData.message_category = (int)messageCategory;

        OnChatReceived(chatData);
    }

    /// <summary>
    /// Sends a room chat message.
    /// </summary>
    /// <param name="messageId"></param>
    /// <param name="messageCategory"></param>
    public void SendRoomChat(ChatIDs messageId, ChatCategories messageCategory)
    {
        Log("SendRoomChat: messageId: " + messageId + " messageCategory: " + messageCategory, CustomLogger.MessageType.Normal);
        
        OnRoomChatMessage.Send(PlayerData.Instance.CoreDetails.Id, (int)messageId, (int)messageCategory);

        golf.room_chat_message chatData = new golf.room_chat_message();
        chatData.user_id = PlayerData.Instance.CoreDetails.Id;
        chatData.message_type = (int)messageId;
        chatData.message_category = (int)messageCategory;
        OnChatReceived(chatData);
    }

    /// <summary>
    /// Check chat received in a room message
    /// </summary>
    /// <param name="chatData"></param>
    public void OnChatReceived(golf.room_chat_message chatData)
    {
        Log("OnChatReceived: user_id: " + chatData.user_id + " message_type: " + chatData.message_type + " message_category: " + chatData.message_category,
            CustomLogger.MessageType.Normal);
        
        if (!IsChatValid(chatData.message_type, chatData.message_category))
        {
            return;
        }

        // Classic and rush categories belong to game chat, so only emoticon, room and host room
        // categories get past this point.
        if(chatData.message_category == (int)ChatCategories.chat_rush || chatData.message_category == (int)ChatCategories.chat_classic)
        {
            return;
        }

        ChatMessageInfo messageInfo = new ChatMessageInfo
        {
            messageCategory = (ChatCategories)chatData.message_category,
            userId = chatData.user_id,
            messageId = (ChatIDs)chatData.message_type
        };

        // Challenges is notified before room listeners, whether or not any listener is attached.
        FriendsManager.Instance.Challenges.OnChatMessageReceived(messageInfo);
        if (OnRoomChatMessageReceived != null)
        {
            OnRoomChatMessageReceived.Invoke(messageInfo);
        }
    }

    /// <summary>
    /// Check chat received in game message
    /// </summary>
    /// <param name="chatData"></param>
    public void OnChatReceived(golf.chat_message_notification chatData)
    {
        Log("OnChatReceived: user_id: " + chatData.user_id_from + " message_type: " + chatData.message_type + " message_category: " + chatData.message_category,
            CustomLogger.MessageType.Normal);
        
        if (!IsChatValid(chatData.message_type, chatData.message_category))
        {
            return;
        }

        // Room and host room categories are handled only by the room overload.
        if(chatData.message_category == (int)ChatCategories.chat_room)
        {
            return;
        }
        if(chatData.message_category == (int)ChatCategories.chat_host_room)
        {
            return;
        }
        // Rush phrases are dropped during classic play and classic phrases during rush; emoticons
        // pass in both modes, and any other gameplay type lets both through.
        if (GameManager.Instance.SelectedGameplayType == GameManager.GameplayTypes.classic && chatData.message_category == (int)ChatCategories.chat_rush)
        {
            return;
        }
        if (GameManager.Instance.SelectedGameplayType == GameManager.GameplayTypes.rush && chatData.message_category == (int)ChatCategories.chat_classic)
        {
            return;
        }

        if (OnGameChatMessageReceived != null)
        {
            ChatMessageInfo messageInfo = new ChatMessageInfo
            {
                messageCategory = (ChatCategories)chatData.message_category,
                userId = chatData.unique_user_id,
                messageId = (ChatIDs)chatData.message_type,
            };
            // user_id_from holds the sender's numeric ID as text; if it does not parse, TryParse
            // leaves indexId at 0.
            int.TryParse(chatData.user_id_from, out messageInfo.indexId);
            
            OnGameChatMessageReceived.Invoke(messageInfo);
        }
    }

    /// <summary>
    /// Call when a bot change its ownership, this will let the bot creates its logic
    /// </summary>
    /// <param name="botInfo"></param>
    public void OnChangeOwnershipReceived(golf.ownership_info botInfo)
    {
        // GetChatBotData loads this.chatData on first use, so it must run before the ChatLogicAI
        // constructor below receives that field.
        ChatBotData botChatData = GetChatBotData(botInfo.level);
        // The bot's match_id serves as its player ID, both for this lookup and for the chat logic.
        GolfPlayer golfBot = GameManager.Instance.GetPlayerById((uint)botInfo.match_id);
        ChatLogicAI chatLogicAI = new ChatLogicAI(botChatData, (uint)botInfo.match_id, golfBot.longUserId, this.chatData);
        this.chatLogicAIList.Add(chatLogicAI);
    }

    public void OnMatchCreation()
    {
        //Clear List of current Bots Chat when creating a match
        this.chatLogicAIList.Clear();
    }

    public void Log(string message, CustomLogger.MessageType messageType = CustomLogger.MessageType.Normal)
    {
    }
    
    /// <summary>
    /// Checks only that each value is a defined enum member, not that the ID belongs to the
    /// category: message 1 with category 33 passes.
    /// </summary>
    private bool IsChatValid(int messageId, int messageCategory)
    {
        ChatIDs chatId = (ChatIDs) messageId;
        ChatCategories category = (ChatCategories) messageCategory;
        if (!System.Enum.IsDefined(typeof(ChatIDs), chatId))
        {
            return false;
        }
        if (!System.Enum.IsDefined(typeof(ChatCategories), category))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// This is the main logic of Bot, Every frame it will update its logic.
    /// </summary>
    private void UpdateBotsChat()
    {
        // Adding to or clearing a List while it is enumerated throws, so OnChangeOwnershipReceived
        // and OnMatchCreation must not be reached from inside ChatLogicAI.Update.
        foreach (var chatLogic in this.chatLogicAIList)
        {
            chatLogic.Update();
        }
    }
    
    /// <summary>
    /// Returns the chat list of a specific bot.
    /// </summary>
    /// <returns></returns>
    private ChatBotData GetChatBotData(golf.ownership_info.level_type botType)
    {
        if(this.chatData == null)
        {
            this.chatData = DatabaseHandler.GetDatabaseOfType<UIRewardDatabase>().Get<UIRewardData>("RewardData");
        }
        // Linear search; the first entry with a matching botType wins, and later duplicates are
        // never returned.
        for(int i = 0; i < this.chatData.chatBots.Count; i++)
        {
            if(this.chatData.chatBots[i].botType == botType)
            {
                return this.chatData.chatBots[i];
            }
        }
        Log("ChatBotData for botType " + botType + " not found!", CustomLogger.MessageType.Error);
        return null;
    }

    /// <summary>
    /// Returns the list of chats based on its category
    /// </summary>
    /// <param name="cat"></param>
    /// <returns></returns>
    public List<string> GetPhrasesList(ChatCategories cat)
    {
        // Enum.GetNames orders names by value, so chat_rush yields chat_rush_1 to chat_rush_6.
        // Matching is by substring of the name, not by value range.
        string[] enum_names = System.Enum.GetNames(typeof(ChatIDs));
        List<string> result = new List<string>();

        for (int i = 0; i < enum_names.Length; i++)
        {
            if (enum_names[i].Contains(cat.ToString()))
            {
                result.Add(enum_names[i]);
            }
        }
        return result;
    }
}

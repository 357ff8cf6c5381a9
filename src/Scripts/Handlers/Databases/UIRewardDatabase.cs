/*
 * Defines the reward database and its asset type, which lists chat emoticon sprites and chat bots,
 * plus chat lines and emoticons grouped by won or lost and by classic or rush games.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class UIRewardDatabase : Database<UIRewardData>
{
}
public class UIRewardData : ScriptableObject
{
	public List<Sprite> ChatEmoticons;

	[Header("BOT Chat")]
	public List<ChatBotData> chatBots;

	public List<ChatManager.ChatIDs> chatWonClassic;

	public List<ChatManager.ChatIDs> chatLostClassic;

	public List<ChatManager.ChatIDs> chatWonRush;

	public List<ChatManager.ChatIDs> chatLostRush;

	public List<ChatManager.ChatIDs> emoticonsWon;

	public List<ChatManager.ChatIDs> emoticonsLost;

	/// <summary>
	/// The constructor fills the won and lost lists with defaults; when Unity loads the asset,
	/// serialized values replace them. Won and lost lists share chat entries 1 and 6 and emoticon
	/// 1, so those entries appear for both outcomes.
	/// </summary>
	public UIRewardData()
	{
		chatWonClassic = new List<ChatManager.ChatIDs>
		{
			ChatManager.ChatIDs.chat_classic_1,
			ChatManager.ChatIDs.chat_classic_2,
			ChatManager.ChatIDs.chat_classic_5,
			ChatManager.ChatIDs.chat_classic_6
		};
		chatLostClassic = new List<ChatManager.ChatIDs>
		{
			ChatManager.ChatIDs.chat_classic_1,
			ChatManager.ChatIDs.chat_classic_3,
			ChatManager.ChatIDs.chat_classic_4,
			ChatManager.ChatIDs.chat_classic_6
		};
		chatWonRush = new List<ChatManager.ChatIDs>
		{
			ChatManager.ChatIDs.chat_rush_1,
			ChatManager.ChatIDs.chat_rush_2,
			ChatManager.ChatIDs.chat_rush_5,
			ChatManager.ChatIDs.chat_rush_6
		};
		chatLostRush = new List<ChatManager.ChatIDs>
		{
			ChatManager.ChatIDs.chat_rush_1,
			ChatManager.ChatIDs.chat_rush_3,
			ChatManager.ChatIDs.chat_rush_4,
			ChatManager.ChatIDs.chat_rush_6
		};
		emoticonsWon = new List<ChatManager.ChatIDs>
		{
			ChatManager.ChatIDs.emoticon_1,
			ChatManager.ChatIDs.emoticon_3,
			ChatManager.ChatIDs.emoticon_5
		};
		emoticonsLost = new List<ChatManager.ChatIDs>
		{
			ChatManager.ChatIDs.emoticon_1,
			ChatManager.ChatIDs.emoticon_2,
			ChatManager.ChatIDs.emoticon_4
		};
	}
}

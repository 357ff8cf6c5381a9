/*
 * Declares chat sending by id and category, a default category and a close hook.
 */
using UnityEngine;

public interface IChatPage
{
	void OnChatPanelClosed();
	void SendChat(ChatManager.ChatIDs messageId, ChatManager.ChatCategories messageCategory);
	ChatManager.ChatCategories GetDefaultChatCategory();
}

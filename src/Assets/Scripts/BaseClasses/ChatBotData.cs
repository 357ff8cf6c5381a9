using System;
using UnityEngine;

// How a kind of bot chats at the end of a match.
[Serializable]
public class ChatBotData
{
    public golf.ownership_info.level_type botType;

    [Range(0f, 1f)]
    public float chatProbability = 0.5f;

    [Range(0f, 1f)]
    public float emoticonProbability = 0.5f;

    public float minReactionSeconds = 1f;
    public float maxReactionSeconds = 4f;
}

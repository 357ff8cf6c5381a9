using System;
using System.Collections.Generic;

// Details of users met in rooms and matches who are not the player's friends, asked of the server once.
public class StrangerUsersManager
{
    private static StrangerUsersManager instance;

    private Dictionary<string, UserData> usersById = new Dictionary<string, UserData>();
    private List<string> pendingUserIds = new List<string>();
    private List<Action> pendingCallbacks = new List<Action>();

    public static StrangerUsersManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new StrangerUsersManager();
            }
            return instance;
        }
    }

    public UserData GetDataForUser(string userId)
    {
        UserData data;
        usersById.TryGetValue(userId, out data);
        return data;
    }

    public List<string> GetUsersWithMissingDetails(List<string> userIds)
    {
        var missing = new List<string>();
        for (int i = 0; i < userIds.Count; i++)
        {
            string userId = userIds[i];
            if (string.IsNullOrEmpty(userId) || missing.Contains(userId) || usersById.ContainsKey(userId))
            {
                continue;
            }
            if (userId == PlayerData.Instance.Id || FriendsManager.Instance.IsFriend(userId))
            {
                continue;
            }
            missing.Add(userId);
        }
        return missing;
    }

    public void RequestDetailsForUsers(List<string> userIds, Action callback)
    {
        if (callback != null)
        {
            pendingCallbacks.Add(callback);
        }

        for (int i = 0; i < userIds.Count; i++)
        {
            if (pendingUserIds.Contains(userIds[i]))
            {
                continue;
            }
            pendingUserIds.Add(userIds[i]);
            OnGetUserInfo.SendUserInfoRequest(userIds[i], OnUserDataReceived);
        }
    }

    private void OnUserDataReceived(golf.user_data data)
    {
        usersById[data.user_id] = new UserData(data);
        pendingUserIds.Remove(data.user_id);

        if (pendingUserIds.Count > 0)
        {
            return;
        }

        List<Action> callbacks = new List<Action>(pendingCallbacks);
        pendingCallbacks.Clear();
        for (int i = 0; i < callbacks.Count; i++)
        {
            callbacks[i]();
        }
    }
}

/*
 * Tracks the player's friends list and the subset currently online. The full list is rebuilt from
 * each server friends list, and the online subset is then recomputed from each friend's status.
 * Later single-friend notifications move friends into or out of the subset and update their status
 * flags. Both lists hold the same FriendData objects, so a status change shows through either.
 * Public list properties return new lists, so callers cannot resize or reorder the internal ones.
 */
using System.Collections.Generic;

using golf;

public class UserFriends
{
	private List<FriendData> allFriends = new List<FriendData>();
	private List<FriendData> onlineSubset = new List<FriendData>();
	
	public delegate void FriendsOnlineCountChangedDelegate(int count);
	/// <summary>
	/// Raised with the new online count after a full refresh and after a friend comes online;
	/// marking friends offline does not raise it.
	/// </summary>
	public FriendsOnlineCountChangedDelegate OnFriendsOnlineCountChanged;

	
	public List<FriendData> AllFriends 				{ get { return new List<FriendData>(allFriends); } }
	public List<FriendData> OnlineFriends 			{ get { return new List<FriendData>(onlineSubset); } }
	public List<CoreUserDetails> OnlineFriendsCoreDetails
	{
		get 
		{
			List<CoreUserDetails> coreDetailsList = new List<CoreUserDetails>();
			int onlineFriendsCount = onlineSubset.Count;
			for (int i = 0; i < onlineFriendsCount; i++)
				coreDetailsList.Add(onlineSubset[i].CoreDetails.Clone());
			return coreDetailsList;
		}
	}
	public bool IsAnyOnline 						{ get { return onlineSubset.Count > 0; } }
	public int OnlineFriendsCount 					{ get { return onlineSubset.Count; } }
	
	
	/// <summary>
	/// The full list must be rebuilt first because the online subset is derived from it.
	/// </summary>
	public void OnFriendsListReceived(List<friend_info> friendsList)
	{
		PopulateAllFriendsList(friendsList);
		PopulateOnlineSubset();
	}
	
	private void PopulateAllFriendsList(List<friend_info> friendsList)
	{
		allFriends.Clear();
		
		int infoCount = friendsList.Count;
		for (int i = 0; i < infoCount; i++)
			allFriends.Add(new FriendData(friendsList[i]));
	}
	private void PopulateOnlineSubset()
	{
		onlineSubset.Clear();
		
		int friendDataCount = allFriends.Count;
		for (int i = 0; i < friendDataCount; i++)
        {
			if (allFriends[i].StatusDetails.IsOnline)
			{ 
				onlineSubset.Add(allFriends[i]);
			}
		}
		
		if (OnFriendsOnlineCountChanged != null)
			OnFriendsOnlineCountChanged(onlineSubset.Count);
	}
	
	/// <summary>
	/// Unknown ids are ignored. The Contains check keeps a friend from appearing twice in the
	/// subset. The friend is also marked as in the same data center and challengeable.
	/// </summary>
	public void OnFriendOnlineReceived(string userId)
	{
		int friendsCount = allFriends.Count;
		for (int i = 0; i < friendsCount; i++)
		{
			FriendData friend = allFriends[i];
			
			if (friend.CoreDetails.Id.Equals(userId))
			{
				if (onlineSubset.Contains(friend) == false)
					onlineSubset.Add(friend);
				
				friend.StatusDetails.IsOnline = true;
				friend.StatusDetails.IsInSameDataCenter = true;
				friend.StatusDetails.IsChallengable = true;
				
				if (OnFriendsOnlineCountChanged != null)
					OnFriendsOnlineCountChanged(onlineSubset.Count);
				
				break;
			}
		}
	}
	
	/// <summary>
	/// Each listed friend found in the friends list is marked offline and removed from the online
	/// subset; listed ids that are not friends are skipped.
	/// </summary>
	public void OnRecentlyOnlineFriendsReceived(List<CoreUserDetails> recentlyOnlineFriends)
	{
		int recentlyOnlineFriendsCount = recentlyOnlineFriends.Count;
		for (int i = 0; i < recentlyOnlineFriendsCount; i++)
		{
			string userId = recentlyOnlineFriends[i].Id;
			
			int allFriendsCount = allFriends.Count;
			for (int j = 0; j < allFriendsCount; j++)
			{
				FriendData friend = allFriends[j];
				
				if (friend.CoreDetails.Id.Equals(userId))
				{
					if (onlineSubset.Contains(friend))
						onlineSubset.Remove(friend);
					
					friend.StatusDetails.IsOnline = false;
					
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Returns null when the id is not in the friends list.
	/// </summary>
	public FriendData GetFriendData(string userId)
	{
		int friendsCount = allFriends.Count;
		for (int i = 0; i < friendsCount; i++)
		{
			if (allFriends[i].CoreDetails.Id == userId)
			{
				return allFriends[i];
			}
		}

		return null;
	}

	public bool IsFriend(string userId)
	{
		int friendsCount = allFriends.Count;
		for (int i = 0; i < friendsCount; i++)
		{
			if (allFriends[i].CoreDetails.Id == userId)
			{
				return true;
			}
		}
		
		return false;
	}
	
	public bool IsOnline(string userId)
	{
		int onlineFriendsCount = onlineSubset.Count;
		for (int i = 0; i < onlineFriendsCount; i++)
		{
			if (onlineSubset[i].CoreDetails.Id.Equals(userId))
				return true;
		}
		return false;
	}
	
	public string AllFriendsToString()
	{
		string str = string.Empty;
		foreach (FriendData friend in allFriends)
		{
			str += friend.ToString() + "\n### -----------------------------------\n";
		}
		return str;
	}
	

}

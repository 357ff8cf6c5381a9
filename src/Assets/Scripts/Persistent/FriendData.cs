public class FriendData
{
    public class FriendStatusDetails
    {
        public string FacebookId;
        public bool IsOnline;
        public bool IsInSameDataCenter;
        public bool IsChallengable;
    }

    public CoreUserDetails CoreDetails { get; private set; }
    public FriendStatusDetails StatusDetails { get; private set; }

    public FriendData(golf.friend_info info)
    {
        CoreDetails = new CoreUserDetails(info.user_id, info.display_name);
        StatusDetails = new FriendStatusDetails
        {
            FacebookId = info.facebook_id,
            IsOnline = info.is_online,
            IsInSameDataCenter = info.is_in_same_data_center,
            IsChallengable = info.is_challengable
        };
    }

    public override string ToString()
    {
        return "### " + CoreDetails.Id + " " + CoreDetails.DisplayName + " fb: " + StatusDetails.FacebookId
            + " online: " + StatusDetails.IsOnline + " same dc: " + StatusDetails.IsInSameDataCenter
            + " challengable: " + StatusDetails.IsChallengable;
    }
}

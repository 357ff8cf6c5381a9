// Stand-in for the Mit_Facebook SDK wrapper: signs in the user GOLF_FB_USER names, with the friends GOLF_FB_FRIENDS lists, and carries app requests between the users of one run.
using System;
using System.Collections.Generic;
using UnityEngine;
using Mit_Facebook.Utils;

namespace Mit_Facebook
{
    public class FacebookManager : MonoBehaviour
    {
        protected static FacebookManager instance;

        List<string> friends = new List<string>();
        string feedPageLink = string.Empty;
        string feedLinkName = string.Empty;
        string feedPictureLink = string.Empty;

        public bool IsInitialized { get; private set; }
        public bool IsLoggedIn { get; private set; }
        public string UserId { get; private set; }
        // The access token the game server is given: "fb|<user id>|<friend ids, comma-separated>".
        public string Token { get; private set; }
        public string TokenForBusiness { get; private set; }
        public FacebookUserDetails UserDetails { get; private set; }

        protected void Awake()
        {
            instance = this;
            SetLoggedOut();
            IsInitialized = true;
            OnInitializationResult(InitializationResult.OK);
        }

        protected void SetFeedOptions(string pageLink, string linkName, string pictureLink)
        {
            feedPageLink = pageLink;
            feedLinkName = linkName;
            feedPictureLink = pictureLink;
        }

        public void LogIn()
        {
            LogIn(string.Empty);
        }

        public void LogIn(string permission)
        {
            string user = Environment.GetEnvironmentVariable("GOLF_FB_USER");
            if (string.IsNullOrEmpty(user))
            {
                Debug.Log("[Facebook] login cancelled: no Facebook user on this device (GOLF_FB_USER)");
                OnLoginResult(LoginResult.CANCELLED, "no user");
                return;
            }
            friends = new List<string>();
            foreach (string id in (Environment.GetEnvironmentVariable("GOLF_FB_FRIENDS") ?? string.Empty).Split(','))
            {
                if (id.Trim().Length > 0 && id.Trim() != user)
                {
                    friends.Add(id.Trim());
                }
            }
            IsLoggedIn = true;
            UserId = user;
            Token = "fb|" + user + "|" + string.Join(",", friends);
            TokenForBusiness = "tfb|" + user;
            Debug.Log("[Facebook] logged in " + user + (permission.Length > 0 ? " (" + permission + ")" : string.Empty) + ", friends: " + string.Join(",", friends));
            OnLoginResult(LoginResult.OK, string.Empty);
            Game_OnInvitableFriendsParsingFinished();
        }

        public void LogOut()
        {
            Debug.Log("[Facebook] logged out " + UserId);
            SetLoggedOut();
        }

        void SetLoggedOut()
        {
            IsLoggedIn = false;
            UserId = string.Empty;
            Token = string.Empty;
            TokenForBusiness = string.Empty;
            UserDetails = new FacebookUserDetails();
            friends = new List<string>();
        }

        protected virtual void OnInitializationResult(InitializationResult result)
        {
        }

        protected virtual void OnLoginResult(LoginResult result, string message)
        {
        }

        protected virtual void Game_OnInvitableFriendsParsingFinished()
        {
        }

        // The invite dialog: every listed friend is invited.
        public void InviteFriends(string title, string message, Action<bool, string, List<string>> callback)
        {
            SendRequests(FacebookAppRequests.Invite, string.Empty, new List<string>(friends), message, callback);
        }

        public void SendGiftFriends(string title, string message, string objectId, List<string> userIds, Action<bool, string, List<string>> callback)
        {
            SendRequests(FacebookAppRequests.Gift, objectId, userIds, message, callback);
        }

        public void SendRequestGiftFriends(string title, string message, string objectId, List<string> userIds, Action<bool, string, List<string>> callback)
        {
            SendRequests(FacebookAppRequests.GiftRequest, objectId, userIds, message, callback);
        }

        void SendRequests(string kind, string objectId, List<string> userIds, string message, Action<bool, string, List<string>> callback)
        {
            List<string> recipients = IsLoggedIn ? userIds.FindAll(id => friends.Contains(id)) : new List<string>();
            if (recipients.Count == 0)
            {
                Debug.Log("[Facebook] " + kind + " not sent: no friend to send it to");
                callback(false, string.Empty, recipients);
                return;
            }
            string requestId = FacebookAppRequests.Send(kind, UserId, recipients, objectId, message);
            Debug.Log("[Facebook] " + kind + " " + requestId + " from " + UserId + " to " + string.Join(",", recipients));
            callback(true, requestId, recipients);
        }

        public void AskForPendingApprequests(Action<FacebookAppRequestResponse> callback)
        {
            FacebookAppRequestResponse response = new FacebookAppRequestResponse();
            if (IsLoggedIn)
            {
                foreach (string[] request in FacebookAppRequests.PendingFor(UserId))
                {
                    if (request[1] == FacebookAppRequests.Invite)
                    {
                        response.invites.Add(request[2]);
                    }
                    else if (request[1] == FacebookAppRequests.Gift)
                    {
                        response.gifts.Add(new FacebookGiftObject(request[0], request[2], request[2]));
                    }
                    else if (request[1] == FacebookAppRequests.GiftRequest)
                    {
                        response.giftRequests.Add(new FacebookGiftObject(request[0], request[2], request[2]));
                    }
                }
            }
            Debug.Log("[Facebook] pending requests for " + UserId + ": " + response.invites.Count + " invites, " + response.gifts.Count + " gifts, " + response.giftRequests.Count + " gift requests");
            callback(response);
        }

        public void Feed(string message, Action<bool> callback)
        {
            if (IsLoggedIn)
            {
                Debug.Log("[Facebook] feed post by " + UserId + ": " + message + " " + feedLinkName + " " + feedPageLink + " " + feedPictureLink);
            }
            callback(IsLoggedIn);
        }

        public void LogPurchase(float price, string currencyCode)
        {
            Debug.Log("[Facebook] app event purchase " + price + " " + currencyCode);
        }
    }
}

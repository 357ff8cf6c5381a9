/*
 * Shows one player's row in a list of player rows as a small state machine. Setup stores the row's
 * Data, refreshes the avatar only when the user id changes, resets the reward animations and chat,
 * then picks one of the nested states from Data.Status and passes it to SwitchState. Each state's
 * OnStateEnter turns the row's child objects on or off, colours the highlighted parts and fills
 * the labels from the shared playerData. Avatars of other users arrive through callbacks, and
 * avatarUrl holds the URL of the latest request so late answers for an earlier user are dropped.
 * Data.CompareDataSorting orders rows by status, rank, host and local player.
 */
using System.Collections.Generic;
using DALTETEC.Core;
using UnityEngine;
using UnityEngine.UI;
using golf;
using System;

public class UIPlayerInfoItem : FSM
{
    [Header("Objects")]
    [SerializeField]
    private GameObject solidBackground = null;

    [SerializeField]
    private GameObject alphaBackground = null;

    [SerializeField]
    private GameObject avatarRoot = null;

    [SerializeField]
    private GameObject matchmakingRoot = null;

    [SerializeField]
    private GameObject emptyRoot = null;

    [SerializeField]
    private GameObject rankRoot = null;

    [SerializeField]
    private GameObject stopwatchRoot = null;

    [SerializeField]
    private GameObject playerEffectsRoot = null;

    [SerializeField]
    private RectTransform loadingWheelTransform = null;

    [SerializeField]
    private UIChatPlayer chatRoot = null;

    [SerializeField]
    private Button inviteUserButton = null;

    [SerializeField]
    private CanvasGroup canvasRoot = null;

    [Header("Graphics")]
    [SerializeField]
    private Image userImage = null;

    [SerializeField]
    private Text tfRankNumber = null;

    [SerializeField]
    private Text tfOrderNumber = null;

    [SerializeField]
    private Text tfUserName = null;

    [SerializeField]
    private Text tfHost = null;

    [SerializeField]
    private Text tfScore = null;

    [SerializeField]
    private Text tfStopwatch = null;

    [SerializeField]
    private Text tfChallenge = null;

    [Header("Colors")]
    [SerializeField]
    private Color thePlayerColor = Color.green;

    [SerializeField]
    private Color otherPlayersColor = Color.white;

    [SerializeField]
    private Color leftPlayerColor = Color.gray;

    [SerializeField]
    private List<Graphic> thePlayerColoredParts = null;

    [Header("Animations")]
    [SerializeField]
    private Animation rewardAnim = null;

    [SerializeField]
    private Animation rewardPlayerAnim = null;

    [SerializeField]
    private Animation rewardFadeAnim = null;

    /// <summary>
    /// One instance of each state is built in Awake and reused on every SwitchState, so
    /// RewardState's isShowingPoints flag keeps its value between Setup calls.
    /// </summary>
    private DefaultState defaultState;
    private RewardState rewardState;
    private QuitState quitState;
    private InvitedState invitedState;
    private MatchmakingState matchMakingState;
    private EmptyState emptyState;

    /// <summary>
    /// Read by all the nested states and toggle methods, so Setup must have run before any of them
    /// is used.
    /// </summary>
    private Data playerData;
    public Data UserData { get { return playerData; } }

    /// <summary>
    /// URL of the avatar request still awaited, set through the out parameter of
    /// GetOrRequestUserAvatar and cleared when it is answered or the row becomes empty.
    /// </summary>
    private string avatarUrl;

    /// <summary>
    /// Starts at 0, so a first Setup with idx 0 keeps the order and rank labels as they are laid
    /// out in the scene.
    /// </summary>
    private int index;

    /// <summary>
    /// Setup hands these state objects to SwitchState, so it must not run before Awake.
    /// </summary>
    void Awake()
    {
        defaultState = new DefaultState(this);
        rewardState = new RewardState(this);
        quitState = new QuitState(this);
        invitedState = new InvitedState(this);
        matchMakingState = new MatchmakingState(this);
        emptyState = new EmptyState(this);
    }
    override protected void Update()
    {
        base.Update();

        // Spins the wheel only while it is visible: the angle is Time.time × -0.6 × 360, which is
        // 216 degrees per second in the negative z direction, so at 2.5 s it sits at -540°, the
        // same as -180°.
        if (loadingWheelTransform.gameObject.activeInHierarchy)
        {
            loadingWheelTransform.rotation = Quaternion.Euler(0.0f, 0.0f, Time.time * -0.6f * 360.0f);
        }
    }

    public void Setup(int idx, Data data)
    {
        // The labels are rewritten only when the index changes, which saves text updates when a
        // row is set up again in the same slot.
        if (index != idx)
        {
            tfOrderNumber.text = idx.ToString();
            tfRankNumber.text = idx.ToString();
        }

        index = idx;

        Data prevData = playerData;

        playerData = data;

        // A null UserId keeps the old avatar; a non-null one calls UpdateUserAvatar only for the
        // first data or when the id differs from the previous data's, so repeated Setup calls for
        // the same user do not re-request the image.
        if (data.UserId != null)
        {
            if (prevData == null || prevData.UserId == null || prevData.UserId != data.UserId)
            {
                UpdateUserAvatar();
            }
        }

        // Puts the local-player reward animation back to its start, so it stays idle until
        // PlayRewardAnim.
        rewardPlayerAnim.Stop();
        GameUtils.Reset(rewardPlayerAnim);
        rewardPlayerAnim.Rewind();

        // Playing rewardAnim and sampling it at normalizedTime 1 snaps the row to the animation's
        // final pose at once, so a freshly set-up row appears settled without animating.
        rewardAnim.Play();
        rewardAnim[rewardAnim.clip.name].normalizedTime = 1;
        rewardAnim.Sample();
        
        // Chat bubbles from the row's previous occupant are cleared on every Setup.
        chatRoot.ClearChat();

        // Each of the six Status values maps to its own state object.
        switch (data.Status)
        {
            case Status.Default: SwitchState(defaultState); break;
            case Status.Reward: SwitchState(rewardState); break;
            case Status.Quit: SwitchState(quitState); break;
            case Status.Invited: SwitchState(invitedState); break;
            case Status.Matchmaking: SwitchState(matchMakingState); break;
            case Status.Empty: SwitchState(emptyState); break;
        }
    }

    public void ClearChat()
    {
        chatRoot.ClearChat();
    }

    public void SetChatMessage(ChatManager.ChatIDs chatID, bool animate = true)
    {
        chatRoot.ReceivedChatMessage(chatID, animate);
    }

    public void TogglePoints()
    {
        // Only the reward row has both a score and a time to alternate between.
        if (currentState != rewardState)
            return;

        // isShowingPoints true means the label currently holds the score, so this branch swaps in
        // the time; the flag is flipped afterwards to match the new text.
        if (rewardState.isShowingPoints)
        {
            tfScore.text = UIUtils.SecondsToTimeStringOnlySeconds(playerData.RankData.time);
        }
        else
        {
            tfScore.text = playerData.RankData.score.ToString();
        }

        rewardState.isShowingPoints = !rewardState.isShowingPoints;
    }

    public void ToggleStopwatch(int pos)
    {
        MatchResultsData matchResults = FriendsManager.Instance.Challenges.GetLastMatchResults();
        // Example: pos 3 in a classic match shows "3"; pos 0, a negative pos, or any other
        // gameplay type hides the stopwatch.
        if ((pos > 0) && (matchResults.GamePlayType == GameManager.GameplayTypes.classic))
        {
            tfStopwatch.text = pos.ToString();
            stopwatchRoot.SetActive(true);
        }
        else
        {
            stopwatchRoot.SetActive(false);
        }
    }

    public void ToggleMatchInProgress(bool enabled)
    {
        tfScore.gameObject.SetActive(enabled);
        // When disabled the label is only hidden and its previous text stays.
        if (enabled)
        {
            tfScore.text = LocalizationManager.Instance.GetLocaleString("leaderboard_still_playing");
        }
    }

    public void ToggleVisibility(bool enabled)
    {
        // Only the alpha changes, so the row still takes up its layout space.
        canvasRoot.alpha = enabled ? 1 : 0;
    }

    public void UpdatePlayerName()
    {
        // These statuses show a waiting text or no name at all, so the name label is left alone.
        if (playerData.Status == Status.Empty || playerData.Status == Status.Invited || playerData.Status == Status.Matchmaking)
            return;
        tfUserName.text = playerData.UserName;
    }
    public void PlayRewardAnim()
    {
        GameUtils.Reset(rewardAnim);
        rewardAnim.Rewind();
        rewardAnim.Play();

        // The extra player animation runs only on the local player's row.
        if (playerData.IsThePlayer)
        {
            GameUtils.Reset(rewardPlayerAnim);
            rewardPlayerAnim.Rewind();
            rewardPlayerAnim.Play();
        }
    }

    /// <summary>
    /// Seated player: solid background, order number, avatar and name, with the host label shown
    /// only for the host.
    /// </summary>
    private class DefaultState : FSMState<UIPlayerInfoItem>
    {
        public DefaultState(UIPlayerInfoItem owner) : base(owner) { }
        public override void OnStateEnter()
        {
            owner.solidBackground.SetActive(true);
            owner.alphaBackground.SetActive(false);
            owner.tfOrderNumber.gameObject.SetActive(true);
            owner.rankRoot.SetActive(false);
            owner.loadingWheelTransform.gameObject.SetActive(false);
            owner.avatarRoot.SetActive(true);
            owner.matchmakingRoot.SetActive(false);
            owner.emptyRoot.SetActive(false);
            owner.playerEffectsRoot.SetActive(false);
            owner.stopwatchRoot.SetActive(false);

            // The local player's row is tinted with thePlayerColor, every other row with
            // otherPlayersColor.
            foreach (Graphic coloredGraphic in owner.thePlayerColoredParts)
            {
                coloredGraphic.color = owner.playerData.IsThePlayer ? owner.thePlayerColor : owner.otherPlayersColor;
            }

            owner.tfHost.text = LocalizationManager.Instance.GetLocaleString("room_host");
            owner.tfUserName.text = owner.playerData.UserName;
            owner.tfUserName.gameObject.SetActive(true);

            owner.tfHost.gameObject.SetActive(owner.playerData.IsHost);
        }
    }

    /// <summary>
    /// Results row: rank badge instead of the order number and the score label on, with player
    /// effects and the player reward animation enabled only for the local player.
    /// </summary>
    private class RewardState : FSMState<UIPlayerInfoItem>
    {
        /// <summary>
        /// True while tfScore shows the score rather than the time; read and flipped by
        /// TogglePoints.
        /// </summary>
        public bool isShowingPoints;
        public RewardState(UIPlayerInfoItem owner) : base(owner) { }

        public override void OnStateEnter()
        {
            owner.solidBackground.SetActive(true);
            owner.alphaBackground.SetActive(false);
            owner.tfOrderNumber.gameObject.SetActive(false);
            owner.rankRoot.SetActive(true);
            owner.loadingWheelTransform.gameObject.SetActive(false);
            owner.avatarRoot.SetActive(true);
            owner.matchmakingRoot.SetActive(false);
            owner.emptyRoot.SetActive(false);
            owner.playerEffectsRoot.SetActive(owner.playerData.IsThePlayer);
            owner.stopwatchRoot.SetActive(false);

            owner.tfScore.gameObject.SetActive(true);

            owner.tfHost.gameObject.SetActive(owner.playerData.IsHost);

            owner.rewardPlayerAnim.enabled = owner.playerData.IsThePlayer;

            owner.tfUserName.text = owner.playerData.UserName;

            foreach (Graphic coloredGraphic in owner.thePlayerColoredParts)
            {
                coloredGraphic.color = owner.playerData.IsThePlayer ? owner.thePlayerColor : owner.otherPlayersColor;
            }

            // The score label depends on the last match's gameplay type: classic shows the score,
            // rush shows the finish time, and any other type leaves the label's previous text.
            MatchResultsData matchResults = FriendsManager.Instance.Challenges.GetLastMatchResults();
            if (matchResults.GamePlayType == GameManager.GameplayTypes.classic)
            {
                isShowingPoints = true;
                owner.tfScore.text = owner.playerData.RankData.score.ToString();
            }
            else if (matchResults.GamePlayType == GameManager.GameplayTypes.rush)
            {
                // The fade starts only when idle, so repeated Setup calls while a player is still
                // playing do not restart it.
                if (!owner.rewardFadeAnim.isPlaying)
                {
                    owner.rewardFadeAnim.Rewind();
                    owner.rewardFadeAnim.Play();
                }

                // A time of zero or less means the player has not finished; once a positive time
                // arrives, the fade is stopped and the time is shown.
                if (owner.playerData.RankData.time <= 0)
                {
                    owner.tfScore.text = LocalizationManager.Instance.GetLocaleString("leaderboard_still_playing");
                }
                else
                {
                    owner.rewardFadeAnim.Stop();
                    owner.tfScore.text = UIUtils.SecondsToTimeStringOnlySeconds(owner.playerData.RankData.time);
                }
            }
        }
    }

    private class QuitState : FSMState<UIPlayerInfoItem>
    {
        public QuitState(UIPlayerInfoItem owner) : base(owner) { }

        public override void OnStateEnter()
        {
        }
    }

    /// <summary>
    /// Slot for an invited player who has not joined yet: translucent background, spinning loading
    /// wheel and a waiting text in place of the name.
    /// </summary>
    private class InvitedState : FSMState<UIPlayerInfoItem>
    {
        public InvitedState(UIPlayerInfoItem owner) : base(owner) { }
        public override void OnStateEnter()
        {
            owner.solidBackground.SetActive(false);
            owner.alphaBackground.SetActive(true);
            owner.tfOrderNumber.gameObject.SetActive(true);
            owner.rankRoot.SetActive(false);
            owner.loadingWheelTransform.gameObject.SetActive(true);
            owner.avatarRoot.SetActive(true);
            owner.matchmakingRoot.SetActive(false);
            owner.emptyRoot.SetActive(false);
            owner.playerEffectsRoot.SetActive(false);
            owner.stopwatchRoot.SetActive(false);

            owner.tfScore.gameObject.SetActive(false);

            foreach (Graphic coloredGraphic in owner.thePlayerColoredParts)
            {
                coloredGraphic.color = owner.playerData.IsThePlayer ? owner.thePlayerColor : owner.otherPlayersColor;
            }

            owner.tfHost.text = LocalizationManager.Instance.GetLocaleString("room_host");
            owner.tfUserName.text = LocalizationManager.Instance.GetLocaleString("room_waiting");
            owner.tfUserName.gameObject.SetActive(true);

            owner.tfHost.gameObject.SetActive(owner.playerData.IsHost);
        }
    }

    private class MatchmakingState : FSMState<UIPlayerInfoItem>
    {
        public MatchmakingState(UIPlayerInfoItem owner) : base(owner) { }
    }

    /// <summary>
    /// Free slot: hides avatar, name, host label and score, shows the empty root, and uses the
    /// neutral colour whoever the row last held.
    /// </summary>
    private class EmptyState : FSMState<UIPlayerInfoItem>
    {
        public EmptyState(UIPlayerInfoItem owner) : base(owner) { }
        public override void OnStateEnter()
        {
            owner.solidBackground.SetActive(false);
            owner.alphaBackground.SetActive(true);
            owner.tfOrderNumber.gameObject.SetActive(true);
            owner.rankRoot.SetActive(false);
            owner.avatarRoot.SetActive(false);
            owner.matchmakingRoot.SetActive(false);
            owner.emptyRoot.SetActive(true);
            owner.playerEffectsRoot.SetActive(false);
            owner.stopwatchRoot.SetActive(false);

            owner.tfScore.gameObject.SetActive(false);
            owner.loadingWheelTransform.gameObject.SetActive(false);

            owner.tfUserName.gameObject.SetActive(false);
            owner.tfHost.gameObject.SetActive(false);

            foreach (Graphic coloredGraphic in owner.thePlayerColoredParts)
            {
                coloredGraphic.color = owner.otherPlayersColor;
            }

            // Clearing the pending URL makes OnAvatarReceived drop an avatar that arrives later
            // for the slot's former user.
            owner.avatarUrl = string.Empty;

            // Only the host can invite into a free slot, so the button state and the challenge
            // text both follow PlayerIsHost.
            bool playerIsHost = FriendsManager.Instance.Challenges.PlayerIsHost();
            owner.inviteUserButton.interactable = playerIsHost;
            if (playerIsHost)
            {
                owner.tfChallenge.text = LocalizationManager.Instance.GetLocaleString("friends_challenge_more");
            }
            owner.tfChallenge.gameObject.SetActive(playerIsHost);
        }
    }

    /// <summary>
    /// Declaration order is the sort order used by CompareDataSorting: Reward rows first, Empty
    /// rows last.
    /// </summary>
    public enum Status
    {
        Reward,
        Quit,
        Default,
        Invited,
        Matchmaking,
        Empty,
    }

    /// <summary>
    /// Everything a row needs to draw one player; UserSprite also caches the avatar once it is
    /// fetched.
    /// </summary>
    public class Data
    {
        public string UserId;
        public string UserName;
        public PlayerInRankData RankData;
        public Sprite UserSprite;
        public Status Status;
        public bool IsHost;
        public bool IsThePlayer;
        public bool IsPlaying;

        /// <summary>
        /// Comparison for sorting, where a negative result puts x first. Rows sort by Status order,
        /// Reward rows by ascending rank, then the host first, then the local player, then rows
        /// with a UserId before rows without one, and finally by UserId in descending order.
        /// </summary>
        public static int CompareDataSorting(Data x, Data y)
        {
            if (y.Status != x.Status)
            {
                return Comparer<Status>.Default.Compare(x.Status, y.Status);
            }
            if (y.Status == Status.Reward)
            {
                return Comparer<int>.Default.Compare(x.RankData.rank, y.RankData.rank);
            }
            if (y.IsHost)
            {
                return 1;
            }
            if (x.IsHost)
            {
                return -1;
            }
            if (y.IsThePlayer)
            {
                return 1;
            }
            if (x.IsThePlayer)
            {
                return -1;
            }
            if (y.UserId == null)
            {
                return -1;
            }
            if (x.UserId == null)
            {
                return 1;
            }
            // Negating CompareTo reverses the order: for ids "b" and "a", CompareTo is positive
            // and the negated result negative, so "b" comes first.
            return -x.UserId.CompareTo(y.UserId);
        }
    }

    /// <summary>
    /// Looks the id up as the local player, then among friends, then among known strangers, and
    /// returns the first name found.
    /// </summary>
    public static string FindPlayerName(string id)
    {
        if (id == PlayerData.Instance.Id)
        {
            return PlayerData.Instance.CoreDetails.DisplayName;
        }

        FriendData friendData = FriendsManager.Instance.UserFriends.GetFriendData(id);
        if (friendData != null)
        {
            return CoreUserDetails.BuildDisplayNameFromFacebookName(friendData.CoreDetails.DisplayName);
        }

        UserData userData = StrangerUsersManager.Instance.GetDataForUser(id);
        if (userData != null)
        {
            return CoreUserDetails.BuildDisplayNameFromFacebookName(userData.CoreDetails.DisplayName);
        }
        // When no source knows the id, a warning is logged and a placeholder name is returned.
        FriendsManager.Instance.Challenges.Log("user " + id + " not found in Friends Manager!!", CustomLogger.MessageType.Warning);

        return "???????????";
    }

    /// <summary>
    /// The local player's sprite comes from PlayerData and is cached in the row data. For others a
    /// cached UserSprite is used; otherwise GetOrRequestUserAvatar returns a sprite to show
    /// meanwhile and records the request URL in avatarUrl for the callbacks.
    /// </summary>
    private void UpdateUserAvatar()
    {
        if (playerData.IsThePlayer)
        {
            playerData.UserSprite = PlayerData.Instance.AvatarSprite;
            userImage.sprite = playerData.UserSprite;
        }
        else
        {
            if (playerData.UserSprite == null)
            {
                userImage.sprite = UserAvatar.GetOrRequestUserAvatar(playerData.UserId, OnAvatarReceived, OnAvatarFailedReceived, out avatarUrl, UserAvatar.SizeTier.Default);
            }
            else
            {
                userImage.sprite = playerData.UserSprite;
            }
        }
    }

    private void OnAvatarReceived(Sprite avatarSprite, string requestedUrl)
    {
        // A response for another URL belongs to an earlier request, such as one for the row's
        // previous user, and is ignored.
        if (requestedUrl != avatarUrl)
        {
            return;
        }

        // Caching the sprite lets the next UpdateUserAvatar for this data skip the request.
        playerData.UserSprite = avatarSprite;
        userImage.sprite = avatarSprite;
        avatarUrl = string.Empty;
    }

    private void OnAvatarFailedReceived(string requestedUrl)
    {
        // On failure a new request is issued through UpdateUserAvatar, as long as the row still
        // has a user id.
        if (!string.IsNullOrEmpty(playerData.UserId))
        {
            UpdateUserAvatar();
        }
    }
}

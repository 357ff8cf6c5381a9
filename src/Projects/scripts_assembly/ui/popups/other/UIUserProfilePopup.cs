/*
 * Fills a profile popup with a player's stats, avatar, equipped ball and three terrain clubs, and
 * animates an enlarged view of the avatar. InvokeShowStart first resets every field to
 * placeholders and turns on loading spinners. FillPlayer then writes the local player's values
 * from PlayerData and local managers, or Fill writes another user's values from a golf.user_data
 * record. Avatar sprites come from SpriteCacheManager: a cached sprite is used at once, otherwise
 * callbacks apply it later, and the avatarUrl field is compared against each callback's URL so
 * stale responses are ignored. Update spins the loading icons while IsSet or IsAvatarSet is false,
 * and the zoom coroutines share animatingZoomed so a new open or close is refused while one runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DALTETEC.Core;
using DALTETEC.Game;
using DALTETEC.Math;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Overrides Awake, Update, OnBackButton and InvokeShowStart of UIPopup, and calls the base version
/// first in each.
/// </summary>
public class UIUserProfilePopup : UIPopup
{
#pragma warning disable 0649

    [Header("User Zoomed Image Section")]
    public RectTransform ZoomedImageContent;
    public Image ZoomedImage;
    public GameObject ZoomedImageGo;
    public UIUserElement uiUser;
    public CanvasGroup closeButtonCanvasGroup;
    public CanvasGroup bgClickableCanvasGroup;
    /// <summary>
    /// World position the zoomed content reaches when fully open; Awake copies it into
    /// zoomedImageStartPosition, with z as 0.
    /// </summary>
    public Vector2 startAbsolutePosition;

    [Header("User Section")]
    public Image ImgUserAvatar;
    public GameObject FlagRoot;
    public Image UserFlag;
    public Text TfUserName;
    public Text TfLevel;
    /// <summary>
    /// Small avatar frame; its world position and scaled rect size are where the zoom animation
    /// starts and where the closing animation returns.
    /// </summary>
    public RectTransform UserImageRoot;
    public Text TfUserId;

    [Header("Data Section")]
    [SerializeField]
    private Text TfTotalWinnings;
    [SerializeField]
    private Text TfWinRate;
    [SerializeField]
    private Text TfWinStreak;
    [SerializeField]
    private Text TfWorldRank;
    [SerializeField]
    private Text TfCountryRankRecord;
    [SerializeField]
    private Text tfHolesInOne;
    [SerializeField]
    private Text TfTotalWinningsValue;
    [SerializeField]
    private Text TfWinRateValue;
    [SerializeField]
    private Text TfWinStreakValue;
    [SerializeField]
    private Text TfWorldRankValue;
    [SerializeField]
    private Text TfCountryRankRecordValue;
    [SerializeField]
    private Text tfHolesInOneValue;

    [Header("Equipment Section")]
    [SerializeField]
    private Image IconBall;
    [SerializeField]
    private Text TfBallLabel;
    [SerializeField]
    private Text tfEquipmentLabel;
    /// <summary>
    /// One entry per element of clubTypes, in the same order (0 grass, 1 sand, 2 ice). The loops
    /// index it up to clubTypes.Length and Fill uses indices 0 to 2, so it needs at least three
    /// entries.
    /// </summary>
    [SerializeField]
    private List<ClubsData> clubs;

    public GameObject BtZoomGo;
    public Button zoomButton;

#pragma warning restore 0649

    /// <summary>
    /// Order matters: the index of each terrain here is the index of its slot in clubs.
    /// </summary>
    private TerrainType[] clubTypes = new TerrainType[]
    {
        TerrainType.Grass,
        TerrainType.Sand,
        TerrainType.Ice
    };

    private string userId;
    /// <summary>
    /// True when the display name starts with "Guest_"; OnAvatarReceived then keeps the default
    /// avatar and leaves zoom disabled.
    /// </summary>
    private bool isGuest;
    /// <summary>
    /// False from InvokeShowStart until Fill finishes; while false, Update rotates the ball and
    /// club loading icons.
    /// </summary>
    private bool IsSet;
    /// <summary>
    /// False until an avatar callback runs; while false, Update rotates the avatar loading icon.
    /// </summary>
    private bool IsAvatarSet;
    /// <summary>
    /// Accumulated spinner angles in degrees, one for the ball and club spinners and one for the
    /// avatar spinner.
    /// </summary>
    private float loadingRotZ;
    private float loadingRotZA;
    [SerializeField]
    private GameObject loadingIconBall;
    [SerializeField]
    private GameObject loadingIconAvatar;
    /// <summary>
    /// URL of the latest avatar request; each avatar callback compares its requested URL with this
    /// and returns early on a mismatch.
    /// </summary>
    private string avatarUrl = string.Empty;

    /// <summary>
    /// Fills the popup for the local player from PlayerData and the local customization and club
    /// managers, then fills the club slots through SetClubs.
    /// </summary>
    public void FillPlayer()
    {
        userId = PlayerData.Instance.Id;
        var activityDetails = PlayerData.Instance.ActivityDetails;
        var coreDetails = PlayerData.Instance.CoreDetails;
        
        
        if(coreDetails.DisplayName.StartsWith("Guest_"))
        {
            isGuest = true;
        }
        else
        {
            isGuest = false;
        }
        
        string spritesCategory = SpriteCacheManager.TEMPORARY_CATEGORY;
        avatarUrl =
        UserAvatar.GetAvatarUrl(coreDetails.Id, UserAvatar.SizeTier.Small);

        // A non-null cached sprite is shown at once. Otherwise the default avatar shows with zoom
        // disabled, and OnAvatarReceived or OnAvatarFailedReceived updates it when the request
        // ends.
        Sprite avatarSprite =
        SpriteCacheManager.Instance.GetSpriteFromCache(
            avatarUrl,
            spritesCategory,
            OnAvatarReceived,
            OnAvatarFailedReceived);

        if (avatarSprite)
        {
            ImgUserAvatar.sprite = avatarSprite;
        }
        else
        {
            ImgUserAvatar.sprite = PlayerData.Instance.DefaultAvatarSprite;
            BtZoomGo.SetActive(false);
            zoomButton.interactable = false;
        }

        this.FlagRoot.SetActive(true);
        this.UserFlag.sprite =
        DatabaseHandler.GetDatabaseOfType<SpriteDatabase>()
            .Get<Sprite>(activityDetails.CountryCode);

        this.TfLevel.text = activityDetails.Level.ToString();

        int currentPlayerLevel = PlayerData.Instance.ActivityDetails.Level;
        int currentLevelRequiredXp =
        ConfigurationManager.Instance.XpProgressionConfigs.progressDictionary[currentPlayerLevel].XpNeededForNextLevel;

        this.TfUserId.text =
        LocalizationManager.Instance.GetLocaleString("profile_id") + ": " + userId;                
        this.TfUserName.text = coreDetails.DisplayNameRaw;

        tfEquipmentLabel.text = LocalizationManager.Instance.GetLocaleString("profile_equipment");

        string formattedTotalWinnings =
        StringUtils.FormatGroupSeparator(activityDetails.TotalWinnings);

        string currentStreakValue =
        LocalizationManager.Instance.GetLocaleString("profile_win_streak_value");
        // Each $V in the localized template becomes the current streak and each $R the best
        // streak, so WinStreak 3 and BestWinStreak 7 put 3 and 7 in those places.
        currentStreakValue = currentStreakValue.Replace("$V", activityDetails.WinStreak.ToString());
        currentStreakValue = currentStreakValue.Replace("$R", activityDetails.BestWinStreak.ToString());

        // Zero or negative GamesPlayed gives "0%" instead of dividing by zero. Example: 7 won of 9
        // played gives 7 / 9 * 100 = 77.78, which rounds to "78%".
        string winRatePercentage =
            activityDetails.GamesPlayed <= 0 ?
            "0%" :
            Mathf.Round((float)activityDetails.GamesWon / (float)activityDetails.GamesPlayed * 100).ToString("F0") + "%";

        int worldRecord = activityDetails.BestRankGlobal;
        int nationalRecord = activityDetails.BestRankCountry;

        // A rank of zero or below shows "-", and any other rank is prefixed with "#", so 12
        // becomes "#12".
        string worldRank = worldRecord <= 0 ? "-" : "#" + worldRecord;
        string nationalRank = nationalRecord <= 0 ? "-" : "#" + nationalRecord;

        string totalWinningsLabel =
        LocalizationManager.Instance.GetLocaleString("profile_total_winnings");
        string gamesWonValue =
            LocalizationManager.Instance.GetLocaleString("profile_games_won_value");
        gamesWonValue = gamesWonValue.Replace("$W", activityDetails.GamesWon.ToString());
        // $W becomes the games won and $P the games played; the result follows the percentage in
        // parentheses further down.
        gamesWonValue = gamesWonValue.Replace("$P", activityDetails.GamesPlayed.ToString());

        TfTotalWinnings.text = totalWinningsLabel;
        TfWinRate.text = LocalizationManager.Instance.GetLocaleString("profile_win_percentage");
        TfWinStreak.text = LocalizationManager.Instance.GetLocaleString("profile_win_streak");
        TfWorldRank.text = LocalizationManager.Instance.GetLocaleString("profile_world_rank_record");
        TfCountryRankRecord.text = LocalizationManager.Instance.GetLocaleString("profile_country_rank_record");
        tfHolesInOne.text = LocalizationManager.Instance.GetLocaleString("profile_holes_in_one");

        TfTotalWinningsValue.text = formattedTotalWinnings;
        TfWinRateValue.text = winRatePercentage + " (" + gamesWonValue + ")";
        TfWinStreakValue.text = currentStreakValue;
        TfWorldRankValue.text = worldRank;
        TfCountryRankRecordValue.text = nationalRank;
        // Concatenation with string.Empty turns the integer count into text.
        tfHolesInOneValue.text = string.Empty + activityDetails.HolesInOne;

        // Reads the equipped items of customization slot 1; only items whose type ID is 1 change
        // the ball icon and label, and when several match, the last one wins. The ball spinner
        // hides after the first item of any type, and stays on if the list is empty.
        List<int> balls = Manager<PlayerCustomizationDataManager>.Get().GetCustomizationHandlerForSlot(1).GetEquippedItems();
        foreach (var ball in balls)
        {
            CustomizationItemData d = Manager<CharacterCustomizationManager>.Get().GetCustomizationItem(ball);
            if (d.Type.ID == 1)
            {
                // Takes the equip icon from Model, or from OtherModel when Model is missing; with
                // neither, the icon is made fully transparent rather than hidden, and the label is
                // still set.
                Sprite sprite = (d.Model) ? d.Model.EquipIcon : (d.OtherModel) ? d.OtherModel.EquipIcon : null;
                if (sprite != null)
                {
                    IconBall.sprite = sprite;
                    IconBall.color = Color.white;
                    this.IconBall.gameObject.SetActive(true);
                }
                else
                {
                    IconBall.color = new Color(0, 0, 0, 0);
                }
                TfBallLabel.text = LocalizationManager.Instance.GetLocaleString(d.Tag);
            }

            loadingIconBall.SetActive(false);
        }

        SetClubs();
    }

    /// <summary>
    /// For each terrain, looks up the club the local player has equipped. With no club, the slot
    /// keeps its placeholder and spinner. An unlocked terrain shows the club's name, level and
    /// icon. A locked one shows the generic card name, the locked text and the lock object, and
    /// hides the icon.
    /// </summary>
    private void SetClubs()
    {
        string levelLabel = LocalizationManager.Instance.GetLocaleString("level_label");
        for(int i = 0; i < clubTypes.Length; i++)
        {
            Club club = ClubsManager.Instance.GetEquippedClubForTerrainType(clubTypes[i]);
            if (club == null)
            {
                continue;
            }

            if (ClubsManager.Instance.IsClubTypeUnlocked(clubTypes[i]))
            {
                // Fetches the club again by its config ID; its Level is the value shown in the
                // level text.
                club = ClubsManager.Instance.GetClub(club.Config.Id);
                clubs[i].name.text = LocalizationManager.Instance.GetLocaleString(club.Config.Tag + "_name");
                clubs[i].level.text = LocalizationManager.Instance.GetLocaleString("level_label") + " " +
                                      club.Level;
                Sprite icon = club.GetClubIconForUi();
                if (icon != null)
                {
                    clubs[i].icon.sprite = icon;
                    clubs[i].icon.color = Color.white;
                    clubs[i].icon.gameObject.SetActive(true);
                }
                else
                {
                    clubs[i].icon.color = new Color(0, 0, 0, 0);
                }
                clubs[i].icon.enabled = true;
                if (clubs[i].objLock.activeSelf)
                {
                    clubs[i].objLock.SetActive(false);
                }
            }
            else
            {
                // Builds the key from the enum name in lower case, so TerrainType.Ice gives
                // "card_ice".
                clubs[i].name.text = LocalizationManager.Instance.GetLocaleString($"card_{clubTypes[i].ToString().ToLower()}");
                clubs[i].level.text = LocalizationManager.Instance.GetLocaleString("menu_locked");
                if (!clubs[i].objLock.activeSelf)
                {
                    clubs[i].objLock.SetActive(true);
                }
                clubs[i].icon.enabled = false;
            }

            clubs[i].loading.SetActive(false);
        }
    }
    
    /// <summary>
    /// Fills the popup for any user from a golf.user_data record. It differs from FillPlayer in
    /// four ways: it requests the large avatar, filters ball items with ProductIsSkin, matches
    /// clubs to slots by terrain, and decides lock state by the user's level. It ends by setting
    /// IsSet, which stops the spinner rotation.
    /// </summary>
    public void Fill(golf.user_data userData)
    {
        this.userId = userData.user_id;
        
        if(userData.display_name.StartsWith("Guest_"))
        {
            isGuest = true;
        }
        else
        {
            isGuest = false;
        }
        
        this.TfUserId.text =
            LocalizationManager.Instance.GetLocaleString("profile_id") + ": " + userData.user_id;        
        this.TfUserName.text = userData.display_name;        
        this.UserFlag.sprite =
            DatabaseHandler.GetDatabaseOfType<SpriteDatabase>()
                .Get<Sprite>(userData.country_code);
        this.TfLevel.text = userData.level.ToString();

        // Requests the Large tier here, the same tier Signal_OnZoomReleased later requests for
        // this userId.
        avatarUrl =
            UserAvatar.GetAvatarUrl(userId, UserAvatar.SizeTier.Large);
        string spritesCategory = SpriteCacheManager.TEMPORARY_CATEGORY;

        Sprite avatarSprite =
            SpriteCacheManager.Instance.GetSpriteFromCache(
                avatarUrl,
                spritesCategory,
                OnAvatarReceived,
                OnAvatarFailedReceived);

        if (avatarSprite)
        {
            ImgUserAvatar.sprite = avatarSprite;
        }
        else
        {
            ImgUserAvatar.sprite = PlayerData.Instance.DefaultAvatarSprite;
            BtZoomGo.SetActive(false);
            zoomButton.interactable = false;
        }

        // Guests always end with the default avatar, so the avatar spinner is hidden at once
        // instead of waiting for a callback.
        if(isGuest)
        {
            loadingIconAvatar.SetActive(false);
        }

        tfEquipmentLabel.text = LocalizationManager.Instance.GetLocaleString("profile_equipment");

        string formattedTotalWinnings =
        StringUtils.FormatGroupSeparator(userData.total_winnings);

        string currentStreakValue =
        LocalizationManager.Instance.GetLocaleString("profile_win_streak_value");
        currentStreakValue = currentStreakValue.Replace("$V", userData.win_streak.ToString());
        currentStreakValue = currentStreakValue.Replace("$R", userData.best_win_streak.ToString());

        string winRatePercentage =
            userData.games_played <= 0 ?
            "0%" :
            Mathf.Round((float)userData.games_won / (float)userData.games_played * 100).ToString("F0") + "%";

        int worldRecord = userData.best_rank_global;
        int nationalRecord = userData.best_rank_country;

        string worldRank = worldRecord <= 0 ? "-" : "#" + worldRecord;
        string nationalRank = nationalRecord <= 0 ? "-" : "#" + nationalRecord;

        string totalWinningsLabel =
        LocalizationManager.Instance.GetLocaleString("profile_total_winnings");
        string gamesWonValue =
            LocalizationManager.Instance.GetLocaleString("profile_games_won_value");
        gamesWonValue = gamesWonValue.Replace("$W", userData.games_won.ToString());
        gamesWonValue = gamesWonValue.Replace("$P", userData.games_played.ToString());

        TfTotalWinnings.text = totalWinningsLabel;
        TfWinRate.text = LocalizationManager.Instance.GetLocaleString("profile_win_percentage");
        TfWinStreak.text = LocalizationManager.Instance.GetLocaleString("profile_win_streak");
        TfWorldRank.text = LocalizationManager.Instance.GetLocaleString("profile_world_rank_record");
        TfCountryRankRecord.text = LocalizationManager.Instance.GetLocaleString("profile_country_rank_record");
        tfHolesInOne.text = LocalizationManager.Instance.GetLocaleString("profile_holes_in_one");

        TfTotalWinningsValue.text = formattedTotalWinnings;
        TfWinRateValue.text = winRatePercentage + " (" + gamesWonValue + ")";
        TfWinStreakValue.text = currentStreakValue;
        TfWorldRankValue.text = worldRank;
        TfCountryRankRecordValue.text = nationalRank;
        tfHolesInOneValue.text = string.Empty + userData.holes_in_one;

        // Only products that ProductIsSkin accepts are considered; when several match, the last
        // one sets the ball icon and label.
        foreach (var ball in userData.equipped_items.ball_items)
        {
            if (ProductIdsMapper.ProductIsSkin(ball))
            {
                CustomizationItemData d = Manager<CharacterCustomizationManager>.Get().GetCustomizationItem(ball);
                Sprite sprite = (d.Model) ? d.Model.EquipIcon : (d.OtherModel) ? d.OtherModel.EquipIcon : null;
                if (sprite != null)
                {
                    IconBall.sprite = sprite;
                    IconBall.color = Color.white;
                    this.IconBall.gameObject.SetActive(true);
                }
                else
                {
                    IconBall.color = new Color(0, 0, 0, 0);
                }
                TfBallLabel.text = LocalizationManager.Instance.GetLocaleString(d.Tag);
                loadingIconBall.SetActive(false);
            }
        }

        string levelLabel = LocalizationManager.Instance.GetLocaleString("level_label") + " ";
        // Sand and ice get their generic card names first, so those slots still have a name when
        // the record holds no club for that terrain; grass keeps the "---" placeholder.
        clubs[1].name.text = LocalizationManager.Instance.GetLocaleString("card_sand");
        clubs[2].name.text = LocalizationManager.Instance.GetLocaleString("card_ice");

        // The same index jj reads clubs and equipped_items_level, so the level list must line up
        // with the club list and be at least as long.
        for (int jj = 0; jj < userData.equipped_items.clubs.Count; jj++)
        {
            Club c = ClubsManager.Instance.GetClub(userData.equipped_items.clubs[jj]);
            if (c == null)
            {
                continue;
            }

            // Each club fills the slot of its own terrain, whatever its position in the list; a
            // later club of the same terrain overwrites an earlier one.
            switch (c.Terrain)
            {
                // Grass has no level check, so its slot is always shown unlocked.
                case TerrainType.Grass:
                    clubs[0].name.text = LocalizationManager.Instance.GetLocaleString(c.Config.Tag + "_name");
                    clubs[0].level.text = levelLabel + userData.equipped_items_level[jj];
                    Sprite grassIcon = c.GetClubIconForUi();
                    if (grassIcon != null)
                    {
                        clubs[0].icon.sprite = grassIcon;
                        clubs[0].icon.color = Color.white;
                    }
                    else
                    {
                        clubs[0].icon.color = new Color(0, 0, 0, 0);
                    }
                    clubs[0].icon.enabled = true;

                    if (clubs[0].objLock.activeSelf)
                    {
                        clubs[0].objLock.SetActive(false);
                    }

                    clubs[0].loading.SetActive(false);
                    clubs[0].icon.gameObject.SetActive(true);
                    break;
                case TerrainType.Sand:
                    // Sand is unlocked only when the user's level is at least the LevelLock of the
                    // tier config with ID 100. If LevelLock were 10, level 9 would show the lock
                    // and level 10 the club. A locked slot keeps the generic name set above.
                    TierConfig tierConfig = ConfigurationManager.Instance.TiersConfigs.TiersConfigByID[100];
                    if (userData.level >= tierConfig.LevelLock)
                    {
                        clubs[1].name.text = LocalizationManager.Instance.GetLocaleString(c.Config.Tag + "_name");
                        clubs[1].level.text = levelLabel + userData.equipped_items_level[jj];
                        Sprite sandIcon = c.GetClubIconForUi();
                        if (sandIcon != null)
                        {
                            clubs[1].icon.sprite = sandIcon;
                            clubs[1].icon.color = Color.white;
                        }
                        else
                        {
                            clubs[1].icon.color = new Color(0, 0, 0, 0);
                        }
                        clubs[1].icon.enabled = true;

                        if (clubs[1].objLock.activeSelf)
                        {
                            clubs[1].objLock.SetActive(false);
                        }
                    }
                    else
                    {
                        clubs[1].level.text = LocalizationManager.Instance.GetLocaleString("menu_locked");
                        clubs[1].objLock.SetActive(true);
                        clubs[1].icon.enabled = false;
                    }

                    clubs[1].loading.SetActive(false);
                    clubs[1].icon.gameObject.SetActive(true);
                    break;
                case TerrainType.Ice:
                    // Same check as sand, against the tier config with ID 200.
                    tierConfig = ConfigurationManager.Instance.TiersConfigs.TiersConfigByID[200];
                    if (userData.level >= tierConfig.LevelLock)
                    {
                        clubs[2].name.text = LocalizationManager.Instance.GetLocaleString(c.Config.Tag + "_name");
                        clubs[2].level.text = levelLabel + userData.equipped_items_level[jj];
                        Sprite iceIcon = c.GetClubIconForUi();
                        if (iceIcon != null)
                        {
                            clubs[2].icon.sprite = iceIcon;
                            clubs[2].icon.color = Color.white;
                        }
                        else
                        {
                            clubs[2].icon.color = new Color(0, 0, 0, 0);
                        }
                        clubs[2].icon.enabled = true;
                        if (clubs[2].objLock.activeSelf)
                        {
                            clubs[2].objLock.SetActive(false);
                        }
                    }
                    else
                    {
                        clubs[2].level.text = LocalizationManager.Instance.GetLocaleString("menu_locked");
                        clubs[2].objLock.SetActive(true);
                        clubs[2].icon.enabled = false;
                    }

                    clubs[2].loading.SetActive(false);
                    clubs[2].icon.gameObject.SetActive(true);
                    break;
                default:
                    // Clubs of any other terrain are logged and leave the slots unchanged.
                    Debug.LogError("Terrain not set");
                    break;
            }
        }

        IsSet = true;
    }
    
    /// <summary>
    /// Opens the enlarged avatar. It requests the Large avatar into the permanent cache category
    /// and shows it if it is cached, otherwise the current small sprite until
    /// OnZoomedAvatarReceived replaces it. Requests made while an animation runs still update the
    /// sprite but start no new animation.
    /// </summary>
    public void Signal_OnZoomReleased()
    {
        avatarUrl =
        UserAvatar.GetAvatarUrl(userId, UserAvatar.SizeTier.Large);
        string spritesCategory = SpriteCacheManager.TEMPORARY_CATEGORY;
        // The zoomed avatar is requested in the permanent category, unlike the temporary category
        // used for the small avatar.
        spritesCategory = SpriteCacheManager.PERMANENT_CATEGORY;

        Sprite avatarSprite =
            SpriteCacheManager.Instance.GetSpriteFromCache(
                avatarUrl,
                spritesCategory,
                OnZoomedAvatarReceived,
                OnZoomedAvatarFailedReceived);

        if (avatarSprite)
        {
            ZoomedImage.sprite = avatarSprite;
        }
        else
        {
            ZoomedImage.sprite = ImgUserAvatar.sprite;
        }

        if(!animatingZoomed)
            StartCoroutine(AnimateZoomedImageIn());
    }

    /// <summary>
    /// Ignored while either zoom animation is running, so a close during the opening animation has
    /// no effect.
    /// </summary>
    public void Signal_OnZoomObjectClosed()
    {
        if (!this.animatingZoomed)
            StartCoroutine(AnimateZoomedImageOut());
    }

    /// <summary>
    /// IsAvatarSet is set before the URL check, so even a stale response stops the avatar spinner
    /// rotating in Update.
    /// </summary>
    private void OnAvatarReceived(Sprite avatarSprite, string requestedUrl)
    {
        IsAvatarSet = true;
        if (this.avatarUrl != requestedUrl)
        {
            return;
        }
        
        // Guests get the default avatar and zoom stays disabled even when a sprite arrived; other
        // users get the received sprite with the zoom button enabled.
        if (isGuest)
        {
            ImgUserAvatar.sprite = PlayerData.Instance.DefaultAvatarSprite;
            BtZoomGo.SetActive(false);
            zoomButton.interactable = false;
        }
        else
        {
            BtZoomGo.SetActive(true);
            zoomButton.interactable = true;
            ImgUserAvatar.sprite = avatarSprite;
            ImgUserAvatar.gameObject.SetActive(true);
        }

        loadingIconAvatar.SetActive(false);
    }

    /// <summary>
    /// Swaps the fallback small sprite in the zoom view for the large one when it arrives, even if
    /// the zoom animation is still running.
    /// </summary>
    private void OnZoomedAvatarReceived(Sprite avatarSprite, string requestedUrl)
    {
        if (this.avatarUrl != requestedUrl)
        {
            return;
        }

        ZoomedImage.sprite = avatarSprite;
    }

    private void OnZoomedAvatarFailedReceived(string requestedUrl)
    {
        if (this.avatarUrl != requestedUrl)
        {
            return;
        }
    }

    /// <summary>
    /// On failure the default avatar is shown and the zoom button is left as it was, which is
    /// disabled after the fill methods found no cached sprite.
    /// </summary>
    private void OnAvatarFailedReceived(string requestedUrl)
    {
        if (this.avatarUrl != requestedUrl)
        {
            return;
        }

        ImgUserAvatar.sprite = PlayerData.Instance.DefaultAvatarSprite;
        ImgUserAvatar.gameObject.SetActive(true);
        IsAvatarSet = true;
        loadingIconAvatar.SetActive(false);
    }

    /// <summary>
    /// Caches the zoom container's CanvasGroup and its open position before any zoom coroutine
    /// runs, since both coroutines read these fields.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        this.zoomedImageCanvasGroup =
            ZoomedImageContent.GetComponent<CanvasGroup>();
        this.zoomedImageStartPosition =
            this.startAbsolutePosition;
    }

    protected override void Update()
    {
        base.Update();

        if(!IsSet)
        {
            // The step is 150 degrees per second, so a 60 fps frame of about 0.0167 s adds 2.5
            // degrees; the modulo applies to this per-frame step, and the angle is negated when
            // applied.
            loadingRotZ += TimeManager.Instance.MasterSource.DeltaTime * 150 % 360;
            for(int i = 0; i < clubTypes.Length; i++)
            {
                clubs[i].loading.transform.eulerAngles = new Vector3(0, 0, -loadingRotZ);
            }           
            loadingIconBall.transform.eulerAngles = new Vector3(0, 0, -loadingRotZ);
        }

        if (!IsAvatarSet)
        {
            loadingRotZA += TimeManager.Instance.MasterSource.DeltaTime * 150 % 360;
            loadingIconAvatar.transform.eulerAngles = new Vector3(0, 0, -loadingRotZA);
        }

        // Backstop for the opening animation: once 0.25 + 0.2 = 0.45 s have passed since it began
        // (for example from 10.45 s for an opening at 10.0 s), the close button and background are
        // forced opaque and interactive, even if the coroutine has not yet reached that point.
        if (ZoomedImageGo.activeSelf && this.openAnimationFlag)
        {
            float diff = Time.time - this.openAnimationStartTime;
            if (diff > this.zoomedImageAnimDuration + this.closeButtonzoomedImageAnimDuration)
            {
                this.openAnimationFlag = false;
                if(!this.closeButtonCanvasGroup.interactable)
                {
                    this.closeButtonCanvasGroup.alpha = 1f;
                    this.closeButtonCanvasGroup.interactable = true;
                }
                if(!this.bgClickableCanvasGroup.interactable)
                {
                    this.bgClickableCanvasGroup.interactable = true;
                    this.bgClickableCanvasGroup.alpha = 1f;
                }
            }
        }
    }
    
    /// <summary>
    /// When the zoom view is open, Back closes it instead of the popup.
    /// </summary>
    public override void OnBackButton()
    {
        if (this.ZoomedImageGo.activeSelf)
        {
            this.Signal_OnZoomObjectClosed();
        }
        else
        {
            base.OnBackButton();
        }
    }

    /// <summary>
    /// Resets the popup to placeholders and loading state each time it begins to show, before a
    /// fill method supplies data. userId becomes null and isGuest true until filled.
    /// </summary>
    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();

        this.userId = null;
        this.isGuest = true;
        this.IsSet = false;
        this.IsAvatarSet = false;
        string default_value = "---";
        this.TfUserId.text =
            LocalizationManager.Instance.GetLocaleString("profile_id") + ": " + default_value;
        this.TfUserName.text = default_value;
        // Uses the sprite stored under "DEFAULT" as the flag until a country code is known.
        this.UserFlag.sprite = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>("DEFAULT");
        this.TfLevel.text = "-";

        TfTotalWinningsValue.text = default_value;
        TfWinRateValue.text = default_value;
        TfWinStreakValue.text = default_value;
        TfWorldRankValue.text = default_value;
        TfCountryRankRecordValue.text = default_value;
        tfHolesInOneValue.text = default_value;
        TfTotalWinnings.text = LocalizationManager.Instance.GetLocaleString("profile_total_winnings");
        TfWinRate.text = LocalizationManager.Instance.GetLocaleString("profile_win_percentage");
        TfWinStreak.text = LocalizationManager.Instance.GetLocaleString("profile_win_streak");
        TfWorldRank.text = LocalizationManager.Instance.GetLocaleString("profile_world_rank_record");
        TfCountryRankRecord.text = LocalizationManager.Instance.GetLocaleString("profile_country_rank_record");
        tfHolesInOne.text = LocalizationManager.Instance.GetLocaleString("profile_holes_in_one");

        tfEquipmentLabel.text = LocalizationManager.Instance.GetLocaleString("profile_equipment");
        ImgUserAvatar.sprite = PlayerData.Instance.DefaultAvatarSprite;
        BtZoomGo.SetActive(false);
        zoomButton.interactable = false;
        loadingIconAvatar.SetActive(true);

        IconBall.gameObject.SetActive(false);
        IconBall.color = Color.white;
        TfBallLabel.text = default_value;
        // Ball icon hidden and spinner shown; the fill methods reverse both once a ball is found.
        loadingIconBall.SetActive(true);

        // Every club slot starts with spinner on, icon off and lock hidden, so lock state comes
        // only from the fill.
        for (int i = 0; i < clubTypes.Length; i++)
        {
            clubs[i].level.text = default_value;
            clubs[i].name.text = default_value;
            clubs[i].icon.enabled = false;
            clubs[i].objLock.SetActive(false);
            clubs[i].loading.SetActive(true);
        }
    }

    #region ZOOM IMAGE ANIMATION
    /// <summary>
    /// Zoom timing in seconds: 0.25 s for the image move and 0.2 s for the close button fade;
    /// Update uses their sum of 0.45 s.
    /// </summary>
    private float zoomedImageAnimDuration = 0.25f;
    private float closeButtonzoomedImageAnimDuration = 0.2f;
    /// <summary>
    /// True while either zoom coroutine runs; both signal handlers refuse to start a coroutine
    /// while it is set.
    /// </summary>
    private bool animatingZoomed;
    private Vector3 zoomedImageStartPosition;
    private CanvasGroup zoomedImageCanvasGroup;
    private float openAnimationStartTime;
    private bool openAnimationFlag;

    /// <summary>
    /// Opens the zoom view. It places the content over the small avatar at a matching size, then
    /// over 0.25 s moves it to the open position, scales it to 1 and grows its size by 1.7. The
    /// close button then fades in over 0.2 s, and finally both the close button and the background
    /// become interactive.
    /// </summary>
    private IEnumerator AnimateZoomedImageIn()
    {
        this.openAnimationStartTime = Time.time;
        this.openAnimationFlag = true;
        this.ZoomedImageGo.SetActive(true);
        this.ZoomedImageContent.gameObject.SetActive(true);
        this.closeButtonCanvasGroup.interactable = false;
        this.closeButtonCanvasGroup.alpha = 0f;
        this.bgClickableCanvasGroup.interactable = false;
        this.bgClickableCanvasGroup.alpha = 0f;
        this.zoomedImageCanvasGroup.alpha = 0f;
        Vector3 startPosition = this.zoomedImageStartPosition;
        float time = 0;
        this.ZoomedImageContent.position = this.UserImageRoot.position;
        // The scale makes the zoomed image match the small frame on screen: a 100-wide frame at
        // scale 1 and a 400-wide ZoomedImage give 100 * 1 / 400 = 0.25.
        float ratioWidth = (this.UserImageRoot.rect.width * this.UserImageRoot.localScale.x)
            / this.ZoomedImage.rectTransform.rect.width;
        float ratioHeight = (this.UserImageRoot.rect.height * this.UserImageRoot.localScale.y)
            / this.ZoomedImage.rectTransform.rect.height;
        this.ZoomedImageContent.localScale = new Vector3(ratioWidth, ratioHeight, 1f);
        // The size target is 1.7 times the current size; AnimateZoomedImageOut divides by 1.7, so
        // each open and close pair returns the container to its earlier size.
        float maskFinalWidth = this.ZoomedImageContent.rect.width * 1.7f;
        float maskFinalHeight = this.ZoomedImageContent.rect.height * 1.7f;
        float maskInitialWidth = this.ZoomedImageContent.rect.width;
        float maskInitialHeight = this.ZoomedImageContent.rect.height;
        this.animatingZoomed = true;
        while (time < this.zoomedImageAnimDuration)
        {
            // The image fades in only during the first 5% of the move (time up to 0.0125 s of 0.25
            // s); after that its alpha is set straight to 1.
            if(time/this.zoomedImageAnimDuration <= 0.05)
            {
                this.zoomedImageCanvasGroup.alpha =
                    DALTETECEasing.EaseInQuad(time, 0f, 1f, 0.05f);
            }
            else if(this.zoomedImageCanvasGroup.alpha != 1f)
            {
                this.zoomedImageCanvasGroup.alpha = 1f;
            }
            // X eases in while Y eases out, so the image travels on a curve rather than a straight
            // line.
            float newX =
                DALTETECEasing.EaseInQuad(
                time,
                this.UserImageRoot.position.x,
                startPosition.x - this.UserImageRoot.position.x,
                this.zoomedImageAnimDuration);
            float newY =
                DALTETECEasing.EaseOutQuad(
                time,
                this.UserImageRoot.position.y,
                startPosition.y - this.UserImageRoot.position.y,
                this.zoomedImageAnimDuration);
            this.ZoomedImageContent.position =
                new Vector3(newX, newY, this.ZoomedImageContent.position.z);
            float newScaleX =
                DALTETECEasing.EaseInQuad(
                time,
                ratioWidth,
                1f - ratioWidth,
                this.zoomedImageAnimDuration);
            float newScaleY =
                DALTETECEasing.EaseInQuad(
                time,
                ratioHeight,
                1f - ratioHeight,
                this.zoomedImageAnimDuration);
            this.ZoomedImageContent.localScale =
                new Vector3(newScaleX, newScaleY, 1f);
            float newMaskWidth =
                DALTETECEasing.EaseInQuad(
                time,
                maskInitialWidth,
                maskFinalWidth - maskInitialWidth,
                this.zoomedImageAnimDuration);
            float newMaskHeight =
                DALTETECEasing.EaseInQuad(
                time,
                maskInitialHeight,
                maskFinalHeight - maskInitialHeight,
                this.zoomedImageAnimDuration);
            this.ZoomedImageContent.sizeDelta =
                new Vector2(newMaskWidth, newMaskHeight);
            // The background fades in over the second half of the move: the eased input goes from
            // 0 to 0.5 against a duration of 0.5.
            if(time/this.zoomedImageAnimDuration >= 0.5f)
            {
                this.bgClickableCanvasGroup.alpha =
                    DALTETECEasing.EaseOutQuad(
                        time/this.zoomedImageAnimDuration - 0.5f,
                        0f,
                        1f,
                        0.5f);
            }
            time += Time.deltaTime;
            yield return null;
        }
        // The loop stops once time passes the duration, before the eases reach their end values,
        // so the final position, scale and size are set exactly here.
        this.zoomedImageCanvasGroup.alpha = 1f;
        this.ZoomedImageContent.position = zoomedImageStartPosition;
        this.ZoomedImageContent.localScale = new Vector3(1f, 1f, 1f);
        this.ZoomedImageContent.sizeDelta =
            new Vector2(maskFinalWidth, maskFinalHeight);
        time = 0f;
        while (time < this.closeButtonzoomedImageAnimDuration)
        {
            this.closeButtonCanvasGroup.alpha =
                DALTETECEasing.EaseOutQuad(
                    time,
                    0f,
                    1f,
                    this.closeButtonzoomedImageAnimDuration);
            time += Time.deltaTime;
            yield return null;
        }
        this.closeButtonCanvasGroup.alpha = 1f;
        this.closeButtonCanvasGroup.interactable = true;
        this.bgClickableCanvasGroup.interactable = true;
        this.bgClickableCanvasGroup.alpha = 1f;
        // Waits one more frame before clearing the flag, so a signal in the same frame cannot
        // start another animation.
        yield return null;
        animatingZoomed = false;
    }

    /// <summary>
    /// Closes the zoom view in the reverse order. Controls stop accepting input, the close button
    /// fades out over 0.2 s, then the image returns to the small frame's position and scale and
    /// shrinks its size by 1.7 over 0.25 s. At the end both objects are hidden.
    /// </summary>
    private IEnumerator AnimateZoomedImageOut()
    {
        this.closeButtonCanvasGroup.interactable = false;
        this.bgClickableCanvasGroup.interactable = false;
        this.animatingZoomed = true;

        float time = 0;
        Vector3 startPosition = this.zoomedImageStartPosition;
        // Starts from the current scale, which is 1 after a completed opening.
        Vector3 startScale = this.ZoomedImageContent.localScale;
        float ratioWidth = (this.UserImageRoot.rect.width * this.UserImageRoot.localScale.x)
            / this.ZoomedImage.rectTransform.rect.width;
        float ratioHeight = (this.UserImageRoot.rect.height * this.UserImageRoot.localScale.y)
            / this.ZoomedImage.rectTransform.rect.height;

        float maskStartWidth = this.ZoomedImageContent.rect.width;
        float maskStartHeight = this.ZoomedImageContent.rect.height;
        float maskFinalWidth = this.ZoomedImageContent.rect.width / 1.7f;
        float maskFinalHeight = this.ZoomedImageContent.rect.height / 1.7f;

        while (time < this.closeButtonzoomedImageAnimDuration)
        {
            this.closeButtonCanvasGroup.alpha =
                DALTETECEasing.EaseOutQuad(
                    time,
                    1f,
                    -1f,
                    this.closeButtonzoomedImageAnimDuration);
            time += Time.deltaTime;
            yield return null;
        }
        this.closeButtonCanvasGroup.alpha = 0f;
        this.bgClickableCanvasGroup.alpha = 0f;
        time = 0f;
        while (time < this.zoomedImageAnimDuration)
        {
            float newX =
                DALTETECEasing.EaseOutQuad(
                time,
                startPosition.x,
                this.UserImageRoot.position.x - startPosition.x,
                this.zoomedImageAnimDuration);
            // Mirrors the opening easing (X eases out, Y eases in), so the return path follows the
            // same curve backwards.
            float newY =
                DALTETECEasing.EaseInQuad(
                time,
                startPosition.y,
                this.UserImageRoot.position.y - startPosition.y,
                this.zoomedImageAnimDuration);
            this.ZoomedImageContent.position =
                new Vector3(newX, newY, this.ZoomedImageContent.position.z);
            float newScaleX =
                DALTETECEasing.EaseOutQuad(
                time,
                startScale.x,
                ratioWidth - startScale.x,
                this.zoomedImageAnimDuration);
            float newScaleY =
                DALTETECEasing.EaseOutQuad(
                time,
                startScale.y,
                ratioHeight - startScale.y,
                this.zoomedImageAnimDuration);
            this.ZoomedImageContent.localScale = 
                new Vector3(newScaleX, newScaleY, 1f);
            float newMaskWidth =
                DALTETECEasing.EaseOutQuad(
                time,
                maskStartWidth,
                maskFinalWidth - maskStartWidth,
                this.zoomedImageAnimDuration);
            float newMaskHeight =
                DALTETECEasing.EaseOutQuad(
                time,
                maskStartHeight,
                maskFinalHeight - maskStartHeight,
                this.zoomedImageAnimDuration);
            this.ZoomedImageContent.sizeDelta =
                new Vector2(newMaskWidth, newMaskHeight);
            // The image fades only during the last 25% of the move: the eased input runs from 0 to
            // 0.25 against a duration of 0.25.
            if (time / this.zoomedImageAnimDuration >= 0.75)
            {
                this.zoomedImageCanvasGroup.alpha =
                DALTETECEasing.EaseOutQuad(
                    time / this.zoomedImageAnimDuration - 0.75f,
                    1f,
                    -1f,
                    0.25f);
            }
            time += Time.deltaTime;
            yield return null;
        }
        // Snaps to the exact end values, since the loop stops before the eases reach them.
        this.zoomedImageCanvasGroup.alpha = 0f;
        this.ZoomedImageContent.position = this.UserImageRoot.position;
        this.ZoomedImageContent.localScale = new Vector3(ratioWidth, ratioHeight, 1f);
        this.ZoomedImageContent.sizeDelta = new Vector2(maskFinalWidth, maskFinalHeight);
        this.animatingZoomed = false;
        this.ZoomedImageContent.gameObject.SetActive(false);
        this.ZoomedImageGo.SetActive(false);
        // After hiding, the position goes back to the open position; the scale is not restored
        // here, because AnimateZoomedImageIn recomputes it on the next opening.
        this.ZoomedImageContent.position = this.zoomedImageStartPosition;
        yield return null;
    }
    #endregion //ZOOM IMAGE ANIMATION

    #region SUB-STRUCTURES
    /// <summary>
    /// Widgets of one club slot, set up in the Inspector: name text, club icon, level text, loading
    /// spinner and lock overlay.
    /// </summary>
    [Serializable]
    private struct ClubsData 
    {
        public Text name;
        public Image icon;
        public Text level;
        public GameObject loading;
        public GameObject objLock;
    }
    #endregion
}

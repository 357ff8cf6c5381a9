/*
 * Fills a profile panel with a player's game statistics, equipped ball and equipped clubs, and
 * opens the customization page when those items are clicked. FillData is the entry point: it
 * clears the panel with ResetData, writes localized rich-text labels and formatted values, picks
 * the ball from the equipped items, and then calls SetClubs. Each club row uses the same index
 * across clubTypes, clubs and ClubsLocks, so the two inspector lists must line up with the order
 * Grass, Sand, Ice.
 */
using System.Collections.Generic;
using DALTETEC.Core;
using UnityEngine;
using UnityEngine.UI;

public class UIUserDataContent : MonoBehaviour
{
    /// <summary>
    /// Each statistic has a label Text (prefix Tf/tf) and a matching Value Text that FillData fills
    /// separately.
    /// </summary>
    [Header("Data Section")]
    [SerializeField]
    Text TfTotalWinnings;

    [SerializeField]
    Text TfWinRate;

    [SerializeField]
    Text TfWinStreak;

    [SerializeField]
    Text TfWorldRank;

    [SerializeField]
    Text TfCountryRankRecord;

    [SerializeField]
    Text tfHolesInOne;

    [SerializeField]
    Text TfTotalWinningsValue;

    [SerializeField]
    Text TfWinRateValue;

    [SerializeField]
    Text TfWinStreakValue;

    [SerializeField]
    Text TfWorldRankValue;

    [SerializeField]
    Text TfCountryRankRecordValue;

    [SerializeField]
    Text tfHolesInOneValue;

    [Header("Equipment Section")]

    [SerializeField]
    Image IconBall;

    [SerializeField]
    Text TfBallLabel;

    [SerializeField]
    Text tfEquipmentLabel;

    /// <summary>
    /// Lock overlays indexed like clubTypes; SetClubs shows an overlay only when its club type is
    /// locked.
    /// </summary>
    [SerializeField]
    List<GameObject> ClubsLocks;

    [SerializeField]
    GameObject BallRoot;

    [SerializeField]
    List<ClubsInformation> clubs;

    /// <summary>
    /// Rich-text tag values wrapped around each label, so labels render white at size 32 whatever
    /// the Text's own style.
    /// </summary>
    const string colorLabel = "#FFFFFFFF";
    const string colorInfo = "#54BEF1FF";
    const string sizeInfo = "32";

    /// <summary>
    /// Row order for SetClubs; index i selects both the clubs entry and the ClubsLocks entry.
    /// </summary>
    TerrainType[] clubTypes = { TerrainType.Grass, TerrainType.Sand, TerrainType.Ice };

    /// <summary>
    /// Unity editor callback that looks up child objects by hierarchy path; a renamed child makes
    /// Find return null and the GetComponent call throw.
    /// </summary>
    void Reset()
    {
        Transform content = this.transform.Find("Content/VerticalContent");

        TfTotalWinnings = content.Find("HorizontalContent/TotalWinnings/TfTotalWinningsValue").GetComponent<Text>();
        TfWinRate = content.Find("WinRate/TfWinRate").GetComponent<Text>();
        TfWinStreak = content.Find("WinStreak/TfWinStreak").GetComponent<Text>();
        TfWorldRank = content.Find("WorldRankRecord/TfWorldRank").GetComponent<Text>();
        TfCountryRankRecord = content.Find("CountryRankRecord/TfCountryRankRecord").GetComponent<Text>();
        tfHolesInOne = content.Find("ShootingRaceRecord/TfShootingRaceRecord").GetComponent<Text>();
        IconBall = content.Find("HorizontalContent/Ball/BallRoot/IconBall").GetComponent<Image>();
        TfBallLabel = content.Find("HorizontalContent/Ball/BallRoot/TfBallLabel").GetComponent<Text>();
        BallRoot = content.Find("HorizontalContent/Ball/BallRoot").gameObject;
    }

    /// <summary>
    /// Hides the ball row so it stays hidden when no ball is among the equipped items.
    /// </summary>
    public void ResetData()
    {
        BallRoot.SetActive(false);
        TfTotalWinnings.text = string.Empty;
        TfWinRate.text = string.Empty;
        TfWinStreak.text = string.Empty;
        TfWorldRank.text = string.Empty;
        TfCountryRankRecord.text = string.Empty;
        tfHolesInOne.text = string.Empty;
    }

    public void FillData(GameActivityUserDetails activityDetails)
    {
        ResetData();

        tfEquipmentLabel.text = LocalizationManager.Instance.GetLocaleString("profile_equipment");

        // Raw winnings number with group separators; the localized label goes into the separate
        // TfTotalWinnings field.
        string totalWinnings = activityDetails.TotalWinnings.FormatGroupSeparator();

        string streakWins = LocalizationManager.Instance.GetLocaleString("profile_win_streak_value");
        // The localized template uses $V for the current streak and $R for the best streak.
        streakWins = streakWins.Replace("$V", activityDetails.WinStreak.ToString());
        streakWins = streakWins.Replace("$R", activityDetails.BestWinStreak.ToString());

        // Rounded percentage of games won, for example 7 won of 9 played gives 77.78, rounded to
        // "78%"; with zero games played it shows "0%" and skips the division.
        string winsRate = (activityDetails.GamesPlayed > 0) ? ((Mathf.Round((((float)activityDetails.GamesWon / (float)activityDetails.GamesPlayed * 100)))).ToString("F0") + "%") : "0%";

        int rank_global = activityDetails.BestRankGlobal;
        int rank_country = activityDetails.BestRankCountry;

        // A rank of zero or below is shown as "-", any positive rank as "#" plus the number, for
        // example "#12".
        string numRankGlobal = (rank_global <= 0) ? "-" : ("#" + rank_global);
        string numRankCountry = (rank_country <= 0) ? "-" : ("#" + rank_country);

        string global_label = "<size=" + sizeInfo + "><color=" + colorLabel + ">" + LocalizationManager.Instance.GetLocaleString("profile_total_winnings") + ": </color></size>";
        string winInfo = LocalizationManager.Instance.GetLocaleString("profile_games_won_value");
        winInfo = winInfo.Replace("$W", activityDetails.GamesWon.ToString());
        winInfo = winInfo.Replace("$P", activityDetails.GamesPlayed.ToString());

        TfTotalWinnings.text =  global_label;
        TfWinRate.text = "<size=" + sizeInfo + "><color=" + colorLabel + ">" + LocalizationManager.Instance.GetLocaleString("profile_win_percentage") + ": </color></size>";
        TfWinStreak.text = "<size=" + sizeInfo + "><color=" + colorLabel + ">" + LocalizationManager.Instance.GetLocaleString("profile_win_streak") + ": </color></size>";
        TfWorldRank.text = "<size=" + sizeInfo + "><color=" + colorLabel + ">" + LocalizationManager.Instance.GetLocaleString("profile_world_rank_record") + ": </color></size>";
        TfCountryRankRecord.text = "<size=" + sizeInfo + "><color=" + colorLabel + ">" + LocalizationManager.Instance.GetLocaleString("profile_country_rank_record") + ": </color></size>";
        tfHolesInOne.text = "<size=" + sizeInfo + "><color=" + colorLabel + ">" + LocalizationManager.Instance.GetLocaleString("profile_holes_in_one") + ": </color></size>";

        TfTotalWinningsValue.text = totalWinnings;
        TfWinRateValue.text = winsRate + " (" + winInfo + ")";
        TfWinStreakValue.text = streakWins;
        TfWorldRankValue.text = numRankGlobal;
        TfCountryRankRecordValue.text = numRankCountry;
        tfHolesInOneValue.text = "" + activityDetails.HolesInOne;

        // Items equipped in customization slot 1; every one of them is checked, so with several
        // balls equipped the last one in the list wins.
        List<int> equippedItems = Manager<PlayerCustomizationDataManager>.Get().GetCustomizationHandlerForSlot(1).GetEquippedItems();

        foreach (int item in equippedItems)
        {
            CustomizationItemData itemData = Manager<CharacterCustomizationManager>.Get().GetCustomizationItem(item);
            if (itemData.Type.ID == (int)CustomizationTypes.Ball)
            {
                // Uses Model's icon first, then OtherModel's, else null.
                Sprite itemSprite = itemData.Model ? itemData.Model.EquipIcon : (itemData.OtherModel ? itemData.OtherModel.EquipIcon : null);
                
                if (itemSprite != null)
                {
                    IconBall.sprite = itemSprite;
                    IconBall.color = Color.white;
                }
                else
                {                    
                    // Fully transparent, so the old sprite is not shown when the item has no icon.
                    IconBall.color = new Color (0f, 0f, 0f, 0f);
                }
                TfBallLabel.text = LocalizationManager.Instance.GetLocaleString(itemData.Tag);
                BallRoot.SetActive(true);
                // With neither model present the row is hidden again and the item ID is logged.
                if (!itemData.Model && !itemData.OtherModel)
                {
                    BallRoot.SetActive(false);
                    Debug.LogError("model is null " + itemData.ID);
                }
            }
        }
        
        SetClubs();
    }

    void SetClubs()
    {
        string levelDesc = LocalizationManager.Instance.GetLocaleString("level_label");

        // A type with no equipped club is skipped, leaving that row as it was.
        for (int i = 0; i < clubTypes.Length; i++)
        {
            Club club = Manager<ClubsManager>.Instance.GetEquippedClubForTerrainType(clubTypes[i]);

            if (club == null)
            {
                continue;
            }

            if (Manager<ClubsManager>.Instance.IsClubTypeUnlocked(clubTypes[i]))
            {
                // Fetches the club again by its config ID so the level shown comes from GetClub.
                club = Manager<ClubsManager>.Instance.GetClub(club.Config.Id);
                clubs[i].level.text = levelDesc + " " + club.Level.ToString();

                Sprite itemSprite = club.GetClubIconForUi();

                if (itemSprite != null)
                {
                    clubs[i].icon.sprite = itemSprite;
                    clubs[i].icon.color = Color.white;
                }
                else
                {
                    clubs[i].icon.color = new Color(0f, 0f, 0f, 0f);
                }

                clubs[i].name.text = LocalizationManager.Instance.GetLocaleString(club.Config.Tag + "_name");
                clubs[i].icon.enabled = true;

                if (ClubsLocks[i].activeSelf)
                {
                    ClubsLocks[i].SetActive(false);
                }
            }
            else
            {
                // Locked rows take their name from a key built from the lowercase terrain name,
                // for example "card_sand", and hide the icon.
                clubs[i].name.text = LocalizationManager.Instance.GetLocaleString("card_" + clubTypes[i].ToString().ToLower());
                clubs[i].level.text = LocalizationManager.Instance.GetLocaleString("menu_locked");
                if (!ClubsLocks[i].activeSelf)
                {
                    ClubsLocks[i].SetActive(true);
                }
                clubs[i].icon.enabled = false;
            }
        }
    }

    public void OnBallClik()
    {
        UIManager.Instance.Show<UICustomizationTabsPage>().Signal_EffectsRelease();
    }

    public void OnClub1Clik()
    {
        // Static start area and openingTab are set before Show so the page opens on the Clubs tab
        // for that terrain; the Grass button does not check the unlock state, unlike Sand and Ice.
        UICustomizationTabsPage.AreaToBeShownAtStartUp = TerrainType.Grass.ToString();
        var clubTabPage = UIManager.Instance.Get<UICustomizationTabsPage>();
        clubTabPage.openingTab = UICustomizationTabsPage.CustomizationTabs.Clubs;

        UIManager.Instance.Show<UICustomizationTabsPage>();
    }

    public void OnClub2Clik()
    {
        // A locked Sand club makes the click do nothing.
        if (!Manager<ClubsManager>.Instance.IsClubTypeUnlocked(TerrainType.Sand))
        {
            return;
        }
        UICustomizationTabsPage.AreaToBeShownAtStartUp = TerrainType.Sand.ToString();
        var clubTabPage = UIManager.Instance.Get<UICustomizationTabsPage>();
        clubTabPage.openingTab = UICustomizationTabsPage.CustomizationTabs.Clubs;

        UIManager.Instance.Show<UICustomizationTabsPage>();
    }

    public void OnClub3Clik()
    {
        // A locked Ice club makes the click do nothing.
        if (!Manager<ClubsManager>.Instance.IsClubTypeUnlocked(TerrainType.Ice))
        {
            return;
        }
        UICustomizationTabsPage.AreaToBeShownAtStartUp = TerrainType.Ice.ToString();
        var clubTabPage = UIManager.Instance.Get<UICustomizationTabsPage>();
        clubTabPage.openingTab = UICustomizationTabsPage.CustomizationTabs.Clubs;

        UIManager.Instance.Show<UICustomizationTabsPage>();
    }

    /// <summary>
    /// One UI row per club type, filled by SetClubs.
    /// </summary>
    [System.Serializable]
    private struct ClubsInformation
    {
        public UnityEngine.UI.Text name;
        public UnityEngine.UI.Image icon;
        public UnityEngine.UI.Text level;
    }
}

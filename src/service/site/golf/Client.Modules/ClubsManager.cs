/*
 * Holds the client's catalogue of golf clubs and the player's equipped club for each terrain.
 * initialize fills the lookup tables from ClubConfigs and keeps only clubs whose MinClientVersion
 * the running client meets. The tables are created in initialize, so it must run before the lookup
 * and equip methods. Lookups for unknown ids fall back to fixed ids or to a per-rarity fallback
 * id. Equipping records the club it replaces so that UnequipClub can return to it, applies the
 * Grass club's stats to the player and syncs the choice through PlayerCustomizationDataManager.
 * Upgrade requests set WaitingUpdateData until a result or an error arrives.
 */
using Golf.MessageBody;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ProtoBuf;
using System;

public class ClubsManager : Manager<ClubsManager>, AssetBundleDownloadsManager.IListener
{

    #region Local Members 
    /// <summary>
    /// Set by SendUpgradeItem and cleared by OnUpgradeBallResults or OnUpgradeProductError.
    /// </summary>
    public bool WaitingUpdateData = false;
    /// <summary>
    /// These levels start at 1; SetStats and SetStatsForGoldenShot pass level minus one to the
    /// player's stat handler.
    /// </summary>
    public int AccuracyLevel { get; private set; }
    public int PowerLevel { get; private set; }
    public int GuidelineLevel { get; private set; }
    /// <summary>
    /// Holds one club per terrain; EquipClubInternal overwrites the entry for the club's terrain.
    /// </summary>
    public Dictionary<TerrainType, Club> EquippedClubListByTerrainType;
    /// <summary>
    /// For each terrain, the id of the club that was equipped before the latest equip. The first
    /// equip on a terrain stores the new club's own id.
    /// </summary>
    private Dictionary<TerrainType, int> PreviousEquippedClubListByTerrainType;
    private Dictionary<int, ClubConfig> clubsJsonsDictionary;
    /// <summary>
    /// A subset of clubsJsonsDictionary: only configs that passed the client version check.
    /// </summary>
    private Dictionary<int, ClubConfig> usableClubsJsonsDictionary;
    /// <summary>
    /// Keyed by each config's QuantityId rather than its Id.
    /// </summary>
    private Dictionary<int, Club> clubsByQuantityIdDictionary;
    private Dictionary<int, Club> clubsDictionary;
    /// <summary>
    /// getFallbackId returns these per-rarity ids when a club is missing.
    /// </summary>
    public int kFallbackCommonID = 500;
    public int kFallbackPremiumID = 600;
    public int kFallbackVipID = 700;
    public int kFallbackLegendID = 800;


    #region ClubRelatedStat

    public Dictionary<CustomizationItemRarity, float> ClubsBonusesValues = new Dictionary<CustomizationItemRarity, float>();

    #endregion

    #endregion
    private bool ShouldUpdateContent;
    #region Public Methods

    /// <summary>
    /// Called with the changed club after quantity, level or upgrade updates.
    /// </summary>
    public Action<Club> OnClubDataUpdate;

    /// <summary>
    /// Each id is equipped locally and in the customization data. After the loop, Grass stats are
    /// applied and the server is synced once for the whole batch.
    /// </summary>
    public void EquipClubs(List<int> clubsIds)
    {
        foreach (var clubId in clubsIds)
        {
            EquipClubInternal(clubId);
            PlayerCustomizationDataManager.Get().Equip((int)CustomizationCategory.Club, clubId);
        }
        UtilizeClub(TerrainType.Grass);
        PlayerCustomizationDataManager.Get().SynchServer();
    }

    private void EquipClubInternal(int ClubId)
    {
        // Ids not in ClubConfigsById are ignored and change no state.
        if (ConfigurationManager.Instance.ClubConfigs.ClubConfigsById.ContainsKey(ClubId) == false)
        {
            return;
        }
        // GetClub can return a fallback club, so the stored club may have a different ID from
        // ClubId.
        Club clubInfo = GetClub(ClubId);
        // Example on Grass with nothing equipped: equipping 510 stores previous 510 and equipped
        // 510. Equipping 520 next stores previous 510 and equipped 520, so unequipping 520
        // re-equips 510.
        if (PreviousEquippedClubListByTerrainType.ContainsKey(clubInfo.Terrain) == false)
        {
            if (EquippedClubListByTerrainType.ContainsKey(clubInfo.Terrain) == false)
            {
                PreviousEquippedClubListByTerrainType.Add(clubInfo.Terrain, clubInfo.ID);
            }
            else
            {
                PreviousEquippedClubListByTerrainType[clubInfo.Terrain] = EquippedClubListByTerrainType[clubInfo.Terrain].ID;
            }
        }
        else
        {
            // An existing previous entry means this method has already added an equipped entry for
            // the same terrain, and neither table removes entries.
            PreviousEquippedClubListByTerrainType[clubInfo.Terrain] = EquippedClubListByTerrainType[clubInfo.Terrain].ID;
        }

        if (EquippedClubListByTerrainType.ContainsKey(clubInfo.Terrain) == false)
        {
            EquippedClubListByTerrainType.Add(clubInfo.Terrain, clubInfo);
        }
        else
        {
            EquippedClubListByTerrainType[clubInfo.Terrain] = clubInfo;
        }
    }

    /// <summary>
    /// The local table is updated before UtilizeClub so that the Grass stats use the new club, and
    /// the server sync comes last.
    /// </summary>
    public void EquipClub(int ClubId)
    {
        EquipClubInternal(ClubId);
        UtilizeClub(TerrainType.Grass);
        PlayerCustomizationDataManager.Get().Equip((int)CustomizationCategory.Club, ClubId);
        PlayerCustomizationDataManager.Get().SynchServer();
    }

    /// <summary>
    /// Goes back to the club recorded before the last equip on that terrain. The indexers throw
    /// KeyNotFoundException if the id has no config or nothing was recorded for that terrain.
    /// </summary>
    public void UnequipClub(int ClubId)
    {
        ClubConfig clubInfo = ConfigurationManager.Instance.ClubConfigs.ClubConfigsById[ClubId];
        EquipClub(PreviousEquippedClubListByTerrainType[clubInfo.Terrain]);
    }

    /// <summary>
    /// Asks the customization data, not EquippedClubListByTerrainType, so the two can answer
    /// differently for fallback clubs.
    /// </summary>
    public bool IsEquipped(int ClubId)
    {
        return PlayerCustomizationDataManager.Get().IsEquipped((int)CustomizationCategory.Club, ClubId);
    }

    public Club GetEquippedClubForTerrainType(TerrainType terrType)
    {
        Club eqipedClub = null;
        EquippedClubListByTerrainType.TryGetValue(terrType, out eqipedClub);
        // With nothing equipped, Grass gets club 500, Sand 600, Ice 700, and any other terrain
        // 500.
        if (eqipedClub == null)
        {
            if (terrType == TerrainType.Grass)
            {
                return clubsDictionary[500];
            }
            else if (terrType == TerrainType.Sand)
            {
                return clubsDictionary[600];
            }
            else if (terrType == TerrainType.Ice)
            {
                return clubsDictionary[700];
            }
            return clubsDictionary[500];
        }
        else
        {
            return eqipedClub;
        }
    }
    /// <summary>
    /// Scans every loaded club; version-filtered clubs are never included.
    /// </summary>
    public List<Club> GetallClubForTerrainType(TerrainType terrType)
    {
        List<Club> clubList = new List<Club>();
        foreach (Club club in clubsDictionary.Values.ToList())
        {
            if (club.Config.Terrain == terrType)
            {
                clubList.Add(club);
            }
        }
        return clubList;
    }
    /// <summary>
    /// Leaves the stats unchanged when no club is equipped for the type.
    /// </summary>
    public void UtilizeClub(TerrainType type)
    {
        if (EquippedClubListByTerrainType.ContainsKey(type))
        {
            SetStats(EquippedClubListByTerrainType[type].ID);
        }
    }

    /// <summary>
    /// Uses GetClub, so an unknown id applies the stats of its rarity's fallback club. Example:
    /// accuracy level 3 reaches the handler as 2.
    /// </summary>
    public void SetStats(int id)
    {

        Club clb = Manager<ClubsManager>.Instance.GetClub(id);
        int accuracy = clb.GetAccuracyLevel();
        int power = clb.GetPowerLevel();
        int guideline = clb.GetGuidelineLevel();
        AccuracyLevel = accuracy;
        PowerLevel = power;
        GuidelineLevel = guideline;

        


        GameManager.Instance.ThePlayer.PlayerClubStatHandler.SetClubConfig(ClubStatType.Accuracy, accuracy - 1);
        GameManager.Instance.ThePlayer.PlayerClubStatHandler.SetClubConfig(ClubStatType.Power, power - 1);
        GameManager.Instance.ThePlayer.PlayerClubStatHandler.SetClubConfig(ClubStatType.Guideline, guideline - 1);
    }

    /// <summary>
    /// Expects the order accuracy, power, guideline. With fewer than three values, all levels are 1
    /// and the handler gets 0. Example: {4,2,5} sends 3, 1 and 4.
    /// </summary>
    public void SetStatsForGoldenShot(int[] stats)
    {

        int accuracy = 1;
        int power = 1;
        int guideline = 1;
        if (stats.Length >= 3)
        {
            accuracy = stats[0];
            power = stats[1];
            guideline = stats[2];
        }

        AccuracyLevel = accuracy;
        PowerLevel = power;
        GuidelineLevel = guideline;
        

        GameManager.Instance.ThePlayer.PlayerClubStatHandler.SetClubConfig(ClubStatType.Accuracy, accuracy - 1);
        GameManager.Instance.ThePlayer.PlayerClubStatHandler.SetClubConfig(ClubStatType.Power, power - 1);
        GameManager.Instance.ThePlayer.PlayerClubStatHandler.SetClubConfig(ClubStatType.Guideline, guideline - 1);
    }


    #endregion
    #region Custom Methods

    /// <summary>
    /// Calling this again rebuilds every table from scratch and clears the equipped and previous
    /// records. Two configs that share a QuantityId make the Add to clubsByQuantityIdDictionary
    /// throw ArgumentException.
    /// </summary>
    public void initialize()
    {
        EquippedClubListByTerrainType = new Dictionary<TerrainType, Club>();
        PreviousEquippedClubListByTerrainType = new Dictionary<TerrainType, int>();
        clubsJsonsDictionary = new Dictionary<int, ClubConfig>();
        usableClubsJsonsDictionary = new Dictionary<int, ClubConfig>();
        clubsByQuantityIdDictionary = new Dictionary<int, Club>();
        clubsDictionary = new Dictionary<int, Club>();
        clubsJsonsDictionary = ConfigurationManager.Instance.ClubConfigs.ClubConfigsById;

        int clientVersion = ConfigurationManager.Instance.GetClientVersionId(GolfNetworkManager.CLIENT_VERSION);

        foreach (KeyValuePair<int, ClubConfig> item in clubsJsonsDictionary)
        {
            var club = new Club(item.Value, 0, 0);
            // Clubs that fail the version check are logged and left out of all three filtered
            // tables, so later lookups for them take the fallback path.
            if (clientVersion >= item.Value.MinClientVersion)
            {
                clubsDictionary.Add(item.Key, club);
                clubsByQuantityIdDictionary.Add(item.Value.QuantityId, club);
                usableClubsJsonsDictionary.Add(item.Key, item.Value);
            }
            else
            {
                Debug.LogError("Club not in version " + item.Key+" name"+club.Config.Id);
            }
        }
    }
    /// <summary>
    /// PrevQuantity keeps the old value before the overwrite. The club's skill values are
    /// recomputed before listeners are notified.
    /// </summary>
    public void UpdateClubQuantity(int ID, int level, int quantity)
    {
        Club club = GetClub(ID);
        if (club != null)
        {
            club.PrevQuantity = club.Quantity;
            club.Quantity = quantity;
            club.Level = level;
        }
        club.updateSkillValues();
        if (OnClubDataUpdate != null)
        {
            OnClubDataUpdate(club);
        }
    }

    /// <summary>
    /// A positive quantity lifts level 0 to 1, and a quantity of exactly 1 sets level 1 whatever
    /// the level was. Example: level 0 with quantity 3 becomes level 1.
    /// </summary>
    public void UpdateClubQuantityByQuantityId(int ID, int quantity)
    {
        Club club = GetClubByQuantityId(ID);
        if (club != null)
        {
            if (quantity == 1 || (quantity>0 && club.Level ==0))
            {
                club.Level = 1;
            }
            club.PrevQuantity = club.Quantity;
            club.Quantity = quantity;
        }
        else
        {
            string msg = "[CLUB ] UpdateClubQuantity failed --> Club not found " + ID;
            Debug.Log(RichTextTag.AddRichTextTags(msg, RichTextTag.Color(Color.red)));
        }
        club.updateSkillValues();
        if (OnClubDataUpdate != null)
        {
            OnClubDataUpdate(club);
        }
    }

    /// <summary>
    /// True once configs are loaded with at least one entry; GetClubConfig returns null until then.
    /// </summary>
    public bool IsInitialized()
    {
        return clubsJsonsDictionary != null && clubsJsonsDictionary.Count > 0;
    }

    /// <summary>
    /// An id with no config resolves to the config under 500.
    /// </summary>
    public ClubConfig GetClubConfig(int clubId)
    {
        if (IsInitialized() == false) { return null; }

        ClubConfig clubConfig = null;
        if (clubsJsonsDictionary.ContainsKey(clubId))
        {
            clubConfig = clubsJsonsDictionary[clubId];
        }
        else
        {
            //Mandatory Club Id
            clubConfig = clubsJsonsDictionary[500];
        }

        return clubConfig;
    }

    /// <summary>
    /// A known club that failed the version check maps to its rarity's fallback. Example: a premium
    /// club too new for the client returns the config at kFallbackPremiumID, which is 600.
    /// </summary>
    public ClubConfig GetUsableClubConfig(int clubId)
    {
        ClubConfig usableClubConfig = null;
        if (usableClubsJsonsDictionary.ContainsKey(clubId))
        {
            usableClubConfig = usableClubsJsonsDictionary[clubId];
        }
        else
        {
            //find club fallback id
            ClubConfig originalClub = GetClubConfig(clubId);
            int fallbackId = getFallbackId(originalClub.Rarity);
            usableClubConfig = usableClubsJsonsDictionary[fallbackId];
        }

        return usableClubConfig;
    }

    /// <summary>
    /// Same rarity fallback as GetUsableClubConfig, but it returns the Club object from
    /// clubsDictionary.
    /// </summary>
    public Club GetClub(int clubId)
    {
        Club club = null;
        if (clubsDictionary != null && clubsDictionary.ContainsKey(clubId))
        {
            club = clubsDictionary[clubId];
        }
        else
        {
            //find club fallback id
            ClubConfig originalClub = GetClubConfig(clubId);
            int fallbackId = getFallbackId(originalClub.Rarity);
            club = clubsDictionary[fallbackId];
        }

        return club;
    }

    /// <summary>
    /// An unknown quantity id returns the club stored under quantity id 6000.
    /// </summary>
    public Club GetClubByQuantityId(int clubQuantityId)
    {
        Club club = null;
        if (clubsByQuantityIdDictionary.ContainsKey(clubQuantityId))
        {
            club = clubsByQuantityIdDictionary[clubQuantityId];
        }
        else
        {
            club = clubsByQuantityIdDictionary[6000];
        }

        return club;
    }

    /// <summary>
    /// Any rarity other than the four listed gets 500.
    /// </summary>
    public int getFallbackId(CustomizationItemRarity category)
    {
        int fallbackId = 500;
        if (category == CustomizationItemRarity.common)
        {
            fallbackId = kFallbackCommonID;
        }
        else if (category == CustomizationItemRarity.premium)
        {
            fallbackId = kFallbackPremiumID;
        }
        else if (category == CustomizationItemRarity.vip)
        {
            fallbackId = kFallbackVipID;
        }
        else if (category == CustomizationItemRarity.legendary)
        {
            fallbackId = kFallbackLegendID;
        }

        return fallbackId;
    }

    public List<Club> GetClubsByCategory(CustomizationItemRarity cat)
    {
        List<Club> filteredClubs = new List<Club>();
        foreach (Club club in clubsDictionary.Values.ToList())
        {
            if (club.Config.Rarity == cat)
            {
                filteredClubs.Add(club);
            }
        }
        return filteredClubs;
    }

    public List<Club> GetClubList()
    {
        return clubsDictionary.Values.ToList();
    }

    /// <summary>
    /// Keeps only clubs of the rarity whose IsOwned is true.
    /// </summary>
    public List<Club> GetCollectedClubsOfCategory(CustomizationItemRarity cat)
    {
        List<Club> rarityList = GetClubsByCategory(cat);
        List<Club> collectedList = new List<Club>();

        for (int i = 0; i < rarityList.Count; i++)
        {
            if (rarityList[i].IsOwned())
            {
                collectedList.Add(rarityList[i]);
            }
        }

        return collectedList;
    }

    public int GetCollectedClubsCount()
    {
        int collectedClubs = 0;

        List<Club> clubsList = GetClubList();
        for (int i = 0; i < clubsList.Count; i++)
        {
            if (clubsList[i].IsOwned())
            {
                collectedClubs++;
            }
        }

        return collectedClubs;
    }

    /// <summary>
    /// Counts levels above 1 across owned clubs. Example: owned levels 1, 3 and 4 give 0 + 2 + 3 =
    /// 5.
    /// </summary>
    public int GetClubsUpgradeCountByCategory(CustomizationItemRarity cat)
    {
        List<Club> rarityList = GetClubsByCategory(cat);
        int upgradesCount = 0;

        for (int i = 0; i < rarityList.Count; i++)
        {
            if (rarityList[i].Level > 1 && rarityList[i].IsOwned())
            {
                upgradesCount += (rarityList[i].Level - 1);
            }
        }

        return upgradesCount;
    }

    public int GetPossibleClubsUpgradeCount()
    {
        int upgradeCount = 0;
        List<Club> clubsList = GetClubList();
        for (int i = 0; i < clubsList.Count; i++)
        {
            if (clubsList[i].CanLevelUp())
            {
                upgradeCount += 1;
            }
        }

        return upgradeCount;
    }

    /// <summary>
    /// One club can add two here: one if it can level up and one if UserProducts marks it as new.
    /// </summary>
    public int GetPossibleClubsUpgradeCountByTerrain(TerrainType terrain)
    {
        int upgradeCount = 0;

        UserProducts userProducts = PlayerData.Instance.UserProducts;
        List<Club> clubsList = GetClubList();
        for (int i = 0; i < clubsList.Count; i++)
        {
            if (clubsList[i].Config.Terrain == terrain)
            {
                if (clubsList[i].CanLevelUp())
                {
                    upgradeCount += 1;
                }

                if (userProducts.IsNewItem(clubsList[i].ID))
                {
                    upgradeCount += 1;
                }
            }
        }

        return upgradeCount;
    }

    /// <summary>
    /// Lists only the version-usable club ids.
    /// </summary>
    public List<int> GetClubsIds()
    {
        return usableClubsJsonsDictionary.Keys.ToList();
    }

    /// <summary>
    /// Requests a single-level upgrade by config Id; the flag stays set until the result or error
    /// callback runs.
    /// </summary>
    public void SendUpgradeItem(Club club)
    {
        GolfAnalytics.Instance.OnClubUpgradeRequested(club);
        OnUpgradeProduct.Request(club.Config.Id, 1);
        WaitingUpdateData = true;
    }

    /// <summary>
    /// The cost is spent in the club's currency before the level rises, so UpgradeCost is read at
    /// the old level. The count sent with the achievement event already includes this upgrade.
    /// </summary>
    public void OnUpgradeBallResults(int clubId)
    {
        Club club = GetClub(clubId);
        if (club.CostType == CostData.CurrencyTypes.SoftCurrency)
        {
            PlayerData.Instance.CurrenciesData.SpendSoftCurrency(club.UpgradeCost);
        }
        else if (club.CostType == CostData.CurrencyTypes.HardCurrency)
        {
            PlayerData.Instance.CurrenciesData.SpendHardCurrency(club.UpgradeCost);
        }
        club.Level++;
        club.updateSkillValues();
        Manager<DealsManager>.Instance.RequestCardUpdate(club);
        int _clubsUpgradeCount = Manager<ClubsManager>.Instance.GetClubsUpgradeCountByCategory(club.Config.Rarity);//get upgrade count

        Manager<CharacterCustomizationManager>.Instance.SendItemUpgradeAchievementEvent(0, club.Config.Id, club.getCurrentLevel(), club.Config.Rarity, _clubsUpgradeCount);
        if (OnClubDataUpdate != null)
        {
            OnClubDataUpdate(club);
        }


        WaitingUpdateData = false;

    }

    public void OnUpgradeProductError(int clubId)
    {
        WaitingUpdateData = false;
    }

    public void print()
    {

    }

    /// <summary>
    /// Grass is always unlocked, Sand from player level 3 and Ice from level 5. Below those levels,
    /// a terrain unlocks only when at least two of its clubs are unlocked; the loop stops at the
    /// second one.
    /// </summary>
    public bool IsClubTypeUnlocked(TerrainType terrain)
    {
        if (terrain == TerrainType.Grass)
        {
            return true;
        }
        else if (terrain == TerrainType.Sand && PlayerData.Instance.ActivityDetails.Level >= 3)
        {
            return true;
        }
        else if (terrain == TerrainType.Ice && PlayerData.Instance.ActivityDetails.Level >= 5)
        {
            return true;
        }

        List<Club> clubList = GetallClubForTerrainType(terrain);
        int unLockCount = 0;
        for (int j = 0; j < clubList.Count; j++)
        {
            if (clubList[j].IsUnLocked())
            {
                unLockCount++;
            }
            if (unLockCount >= 2)
            {
                break;
            }
        }

        return unLockCount >= 2;
    }
    #endregion




    #region BundleDownload
    /// <summary>
    /// The value returned to AssetBundleDownloadsManager as this listener's priority.
    /// </summary>
    public int GetPriority()
    {
        return 2;
    }


    public void OnRequestReceived()
    {

    }

    public void OnPackageDownloadStarted(string packageName)
    {

    }

    public void OnPackageDownloadEnded(string packageName, string error)
    {

    }

    public void OnPackageLoadFromCacheStarted(string packageName)
    {

    }

    public void OnPackageLoadFromCacheEnded(string packageName)
    {

    }

    public void OnPackageLoadInRAMStarted(string packageName)
    {

    }

    public void OnPackageLoadInRAMEnded(string packageName)
    {

    }

    public void OnCurrentRequestsCompleted(bool newContentDownloaded)
    {
        // Records that downloads finished; OnUpdateContentAllowed reads this flag and acts on
        // nothing else.
        ShouldUpdateContent = true;
    }

    public void OnUpdateContentAllowed()
    {
        if (ShouldUpdateContent)
        {

        }
    }
    #endregion
}

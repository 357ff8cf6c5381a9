/*
 * Drives one club tile in the club menus: it fills in the icon, name, level, experience bar and
 * three stat bars from the club model and the rarity's colour set, and it animates experience
 * gains and upgrades. Setup or SetupForDeal fetches the club and colour data and calls
 * SetupStatus, which sets the per-terrain colours and the locked, equipped and upgrade state;
 * Setup then calls SetupStats, which reads a colour that SetupStatus stored. The coroutines AddExp
 * and UpgradingClub animate changes and then call SetupStatus again. The flags upgradingClub and
 * addingExp mark a running animation, so that a new experience animation waits for it. Upgrade
 * presses call SendUpgradeItem and then play the upgrade animation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SBS.Math;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIClubItem : MonoBehaviour
{
    /// <summary>
    /// Bar sprites come in two pairs. The Upgradable pair is used once the club has enough quantity
    /// to level up, and the NotUpgradable pair otherwise. The Quad sprites go on ExpCircle and the
    /// others on ExpBar.
    /// </summary>
    [Header("Shared attributes")] [SerializeField]
    private Sprite QuadUpgradableBar;
    [SerializeField] private Sprite QuadNotUpgradableBar;
    [SerializeField] private Sprite UpgradableBar;
    [SerializeField] private Sprite NotUpgradableBar;

    [SerializeField] private ParticleSystem UpgradeFX;
    [SerializeField] private Animation LevelAnim;
    [SerializeField] private Animation UpgradeBtnEnterAnim;
    [SerializeField] private Image IcoImage;
    [SerializeField] private Image ExpCircle;
    [SerializeField] private Image ExpBar;
    [SerializeField] private Image ExpBarBg;
    [SerializeField] private Image rarityBgPremium;
    [SerializeField] private Image rarityBgVip;
    [SerializeField] private Image bg;
    [SerializeField] private Image top;
    [SerializeField] private Image left;
    [SerializeField] private Image CurrencyIcon;
    [SerializeField] private Text TfLevel;
    [SerializeField] private Text TfName;
    [SerializeField] private Text TfExp;
    [SerializeField] private Text TfUpgradeButtonLabel;
    [SerializeField] private Text TfUpgradeButtonCost;
    [SerializeField] private Text TfUnlockLabel;
    [SerializeField] private Text TfEquippedLabel;
    [SerializeField] private GameObject TfEquippedBg;
    [SerializeField] private Text TfTerrainLabel;
    [SerializeField] private GameObject TfTerrainBg;
    [SerializeField] private Text TfLockedLabel;
    [SerializeField] private Text TfNewLabel;
    [SerializeField] private GameObject TfNewBg;
    /// <summary>
    /// The three stat rows are power, accuracy and guideline, in that order. SetupStats and
    /// ToggleUpgradeUi read them in that order.
    /// </summary>
    [SerializeField] private UIStats Stat1;
    [SerializeField] private UIStats Stat2;
    [SerializeField] private UIStats Stat3;


    [SerializeField] private Transform EfcPerkStartPos;

    [SerializeField] private CanvasGroup BarLightFX;
    [SerializeField] private CanvasGroup UpgradeGO;
    [SerializeField] private CanvasGroup UpgradeButton;
    [SerializeField] private GameObject LockedObj;
    [SerializeField] private GameObject EquippedObj;
    [SerializeField] private GameObject IsNewGO;
    [SerializeField] private GameObject TerrainTypeGO;
    [SerializeField] private CanvasGroup upgradeArrow;
    [SerializeField] private GameObject rarityContainerPremium;
    [SerializeField] private GameObject rarityContainerVip;
    [SerializeField] private GameObject shadowGo;

    public bool IsInShop;
    public bool IsToken;
    public bool IsSectionPlaceholder;
    public Action<UIClubItem> OnClick;
    public Action<UIClubItem> OnUpgradeClick;
    [HideInInspector] public int IndexInScroller;

    /// <summary>
    /// SetupForCard deactivates these objects when the tile is shown inside a card. Null entries
    /// are skipped.
    /// </summary>
    public List<GameObject> ElementsToHideForCard = new List<GameObject>();

    public Color LockedGrassColor = Color.white;
    public Color LockedSandColor = Color.white;
    public Color LockedIceColor = Color.white;

    /// <summary>
    /// These labels are cached from the stat rows the first time Setup runs. SetupStats writes to
    /// them, so SetupStats must run only after Setup has run at least once.
    /// </summary>
    private Text tfStat1Label;
    private Text tfStat2Label;
    private Text tfStat3Label;
    private Color BarColor = new Color(106f / 255f, 232f / 255f, 96f / 255f, 1);
    /// <summary>
    /// SetupStatus sets this colour for the club's terrain. SetupStats and the upgrade pins in
    /// ToggleUpgradeUi then read it, so SetupStatus must run before either of them. If the terrain
    /// matches none of the three handled cases, the colour from the previous club stays.
    /// </summary>
    private Color statsPinFillColor = Color.white;

    /// <summary>
    /// Set to false while an upgrade press is being animated, so that a second press is ignored. It
    /// becomes true again at the end of UpgradingClub and on each SetupStatus.
    /// </summary>
    private bool canUpgradeButton = true;
    /// <summary>
    /// The quantity the bar currently shows. AddExp counts up from it one unit at a time when it is
    /// called with statQType 0.
    /// </summary>
    private int currentQ = 0;
    private bool initialized = false;
    /// <summary>
    /// Together with addingExp, this marks a running upgrade or experience animation.
    /// AnimateExpFromCurrentToActual waits while either flag is set.
    /// </summary>
    private bool upgradingClub = false;

    private UIClubsCategoryData clubCategoryData;

    /// <summary>
    /// Non-null only after SetupForCard. It makes SetupStatus treat the club as unlocked, and it
    /// makes equip presses toggle the club's equipped state.
    /// </summary>
    private UICardClubItem cardClubItem;

    private bool hasUpdated;

    /// <summary>
    /// Handle for the upgrade animation started by a player press. OnDisable uses it together with
    /// feedbackGiven.
    /// </summary>
    private Coroutine upgradeWithCurrencyFeedbackCoroutine;
    private bool addingExp;
    private bool feedbackGiven;

    public Club ClubObj { get; set; }

    /// <summary>
    /// The passed club is used only for its id. The displayed object is the ClubsManager's own
    /// instance for that id, and the colour set is looked up by the rarity's enum name. SetupStatus
    /// runs before SetupStats because SetupStats needs the pin colour that SetupStatus chooses.
    /// </summary>
    public void Setup(Club _Club, bool usePrevExp = false, bool forceUnlocked = false)
    {
        ClubObj = Manager<ClubsManager>.Instance.GetClub(_Club.Config.Id);

        clubCategoryData = DatabaseHandler.GetDatabaseOfType<UIClubsCategoryDataBase>()
            .Get<UIClubsCategoryData>(ClubObj.Config.Rarity.ToString());

        hasUpdated = !usePrevExp;

        // Caches the stat label references once per component, so repeated Setup calls on a reused
        // tile do not fetch them again.
        if (!initialized)
        {
            tfStat1Label = Stat1.stats_label;
            tfStat2Label = Stat2.stats_label;
            tfStat3Label = Stat3.stats_label;

            initialized = true;
        }

        // Stops the upgrade particles and the level animation and clears both animation flags, so
        // that a reused tile starts with no leftover upgrade visuals.
        UpgradeFX.Stop(true);
        TfUpgradeButtonLabel.text = LocalizationManager.Instance.GetLocaleString("stat_upgrade");
        GameUtils.Reset(LevelAnim);
        LevelAnim.Stop();
        upgradingClub = false;
        addingExp = false;
        SetupStatus(usePrevExp, forceUnlocked);
        SetupStats(forceUnlocked);
    }

    /// <summary>
    /// Rebuilds the whole visible state from ClubObj. It stops every coroutine on this component
    /// first, so any running AddExp or UpgradingClub is cut off. It does not reset upgradingClub or
    /// addingExp. usePrevExp shows the previous quantity and hides the upgrade UI. forceUnlocked
    /// shows a level-0 club as level 1. forceShowAnim is passed on to ToggleUpgradeUi to play the
    /// button entry animation and sound.
    /// </summary>
    public void SetupStatus(bool usePrevExp = false, bool forceUnlocked = false, bool forceShowAnim = false)
    {
        StopAllCoroutines();

        // currentQ always takes the real current quantity, while q below may take the previous
        // one. A later AnimateExpFromCurrentToActual therefore animates from the present value.
        currentQ = ClubObj.getQuantity(false);

        if (IsNewGO != null)
        {
            if (PlayerData.Instance.UserProducts.IsNewItem(ClubObj.ID))
            {
                IsNewGO.SetActive(true);

                if (TfNewLabel != null)
                {
                    TfNewLabel.text = LocalizationManager.Instance.GetLocaleString("label_new").ToUpper();

                    // Resizes the badge background to the localized text width plus 25 units, so
                    // the badge fits each language.
                    TfNewBg.GetComponent<RectTransform>()
                        .SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, TfNewLabel.preferredWidth + 25f);
                }
            }
            else
            {
                IsNewGO.SetActive(false);
            }
        }

        canUpgradeButton = true;

        int q = ClubObj.getQuantity(usePrevExp);
        var totalQ = ClubObj.getQuantityForTheNextLevel(0);

        // A level-0 club shown as force-unlocked displays the requirement of the next level up, to
        // match the "1" shown in the level label.
        totalQ = ClubObj.Level == 0 && forceUnlocked ? ClubObj.getQuantityForTheNextLevel(1) : totalQ;

        if (upgradeArrow != null)
            upgradeArrow.transform.localScale = Vector3.one;

        if (UpgradeGO != null)
            UpgradeGO.alpha = 0f;

        if (TfLevel != null)
            TfLevel.color = Color.white;
        TfExp.color = Color.white;

        // Makes the parent's CanvasGroup visible, because an upgrade or card animation may have
        // hidden it. ToggleCanvasGroup does nothing if the parent has no CanvasGroup.
        ToggleCanvasGroup(transform.parent.GetComponent<CanvasGroup>(), true);

        // Set model values
        if (ClubObj != null)
        {
            // The level and quantity text start hidden. They become visible again further down
            // only if the club turns out to be unlocked.
            TfExp.color = Color.clear;
            if (TfLevel != null)
                TfLevel.color = Color.clear;

            Sprite icon = ClubObj.GetClubIconForUi();
            if (icon != null)
            {
                IcoImage.sprite = icon;
                IcoImage.color = Color.white;
            }
            else
            {
                IcoImage.color = new Color(0f, 0f, 0f, 0f);
            }

            // At max level the text is the localized "stats_max" string. Otherwise it reads
            // "q/totalQ" with q floored at zero; for example, q of -2 and totalQ of 10 gives
            // "0/10".
            TfExp.text = ClubObj.Level == ClubObj.Config.MaxLevel
                ? LocalizationManager.Instance.GetLocaleString("stats_max")
                : Mathf.Clamp(q, 0, int.MaxValue) + "/" + totalQ;
            if (TfLevel != null)
                TfLevel.text = ClubObj.Level == 0 && forceUnlocked ? "1" : ClubObj.Level.ToString();

            #region Terrain handling

            Color clubNameColor = Color.white;
            Color emptyBarColor = Color.white;
            Color topColor = Color.white;
            Color leftColor = Color.white;
            Color expOutlineColor = Color.white;

            // Each terrain has its own colour set in the rarity data. The three branches pick the
            // title outline, pin fill, empty bar, top, left and experience outline colours, and
            // the background sprite. Any other terrain keeps white colours and leaves the
            // background sprite unchanged.
            if (ClubObj.Config.Terrain == TerrainType.Grass)
            {
                clubNameColor = clubCategoryData.GrassTitleOutline;
                statsPinFillColor = clubCategoryData.GrassStatsPinFillColor;
                emptyBarColor = clubCategoryData.GrassEmptyBarColor;
                topColor = clubCategoryData.GrassTopColor;
                leftColor = clubCategoryData.GrassLeftColor;
                expOutlineColor = clubCategoryData.GrassExpOutlineColor;

                bg.sprite = clubCategoryData.GrassBgSprite;
            }
            else if (ClubObj.Config.Terrain == TerrainType.Sand)
            {
                clubNameColor = clubCategoryData.SandTitleOutline;
                statsPinFillColor = clubCategoryData.SandStatsPinFillColor;
                emptyBarColor = clubCategoryData.SandEmptyBarColor;
                topColor = clubCategoryData.SandTopColor;
                leftColor = clubCategoryData.SandLeftColor;
                expOutlineColor = clubCategoryData.SandExpOutlineColor;

                bg.sprite = clubCategoryData.SandBgSprite;
            }
            else if (ClubObj.Config.Terrain == TerrainType.Ice)
            {
                clubNameColor = clubCategoryData.IceTitleOutline;
                statsPinFillColor = clubCategoryData.IceStatsPinFillColor;
                emptyBarColor = clubCategoryData.IceEmptyBarColor;
                topColor = clubCategoryData.IceTopColor;
                leftColor = clubCategoryData.IceLeftColor;
                expOutlineColor = clubCategoryData.IceExpOutlineColor;

                bg.sprite = clubCategoryData.IceBgSprite;
            }

            if (TfName != null)
            {
                TfName.text = LocalizationManager.Instance.GetLocaleString(ClubObj.Config.Tag + "_name");
                TfName.GetComponent<Outline>().effectColor = clubNameColor;
            }

            ExpBar.sprite = NotUpgradableBar;

            ExpBarBg.color = emptyBarColor;

            TfExp.GetComponent<Outline>().effectColor = expOutlineColor;
            rarityBgPremium.color = leftColor;
            rarityBgVip.color = leftColor;
            top.color = topColor;
            left.color = leftColor;

            // Only none and premium are tested for directly. Every other rarity value shows the
            // VIP container.
            if (clubCategoryData.Rarity == CustomizationItemRarity.none)
            {
                rarityContainerPremium.SetActive(false);
                rarityContainerVip.SetActive(false);
            }
            else if (clubCategoryData.Rarity == CustomizationItemRarity.premium)
            {
                rarityContainerPremium.SetActive(true);
                rarityContainerVip.SetActive(false);
            }
            else
            {
                rarityContainerPremium.SetActive(false);
                rarityContainerVip.SetActive(true);
            }

            #endregion

            // Fill ratio of the bar. For example, q = 7 and totalQ = 10 gives 0.7, and q = 12
            // gives 1. At max level the bar is always full, whatever the ratio.
            var t = Mathf.Clamp01((float) q / (float) totalQ);
            ExpBar.transform.localScale = new Vector3(
                ClubObj.Level < ClubObj.Config.MaxLevel ? Mathf.Clamp01(t) : 1, 1, 1);

            // The upgrade UI is offered only below max level, when the model allows a level-up,
            // and when the real quantity is shown. The sprite choice below overrides the one that
            // ToggleUpgradeUi sets.
            var canUpgrade = ClubObj.Level < ClubObj.Config.MaxLevel && ClubObj.CanLevelUp() && !usePrevExp;
            ToggleUpgradeUi(canUpgrade, forceShowAnim);
            if (canUpgrade)
            {
                ExpBar.sprite = UpgradableBar;
                if (ExpCircle != null)
                    ExpCircle.sprite = QuadUpgradableBar;
            }
            else
            {
                ExpBar.sprite = NotUpgradableBar;
                if (ExpCircle != null)
                    ExpCircle.sprite = QuadNotUpgradableBar;
            }

            if (!ExpBar.gameObject.activeSelf)
                ExpBar.gameObject.SetActive(true);

            if (ExpCircle != null)
                if (!ExpCircle.gameObject.activeSelf)
                    ExpCircle.gameObject.SetActive(true);

            if (TfEquippedLabel != null)
            {
                TfEquippedLabel.text = LocalizationManager.Instance.GetLocaleString("item_equipped").ToUpper();

                TfEquippedBg.GetComponent<RectTransform>()
                    .SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, TfEquippedLabel.preferredWidth + 25f);
            }

            if (!IcoImage.gameObject.activeSelf)
                IcoImage.gameObject.SetActive(true);

            if (Stat1.isThere)
                if (!Stat1.container.transform.parent.gameObject.activeSelf)
                    Stat1.container.transform.parent.gameObject.SetActive(true);

            // A club counts as unlocked when it is unlocked itself and its terrain type is
            // unlocked, when the caller forces it, or when the tile sits inside a card.
            var unlocked = (ClubObj.IsUnLocked() && Manager<ClubsManager>.Instance.IsClubTypeUnlocked(ClubObj.Terrain)) ||
                           forceUnlocked || cardClubItem != null;

            UpdateEquippedStatus(unlocked);

            // For a locked club, the upgrade button is hidden and its tap handler disabled. The
            // locked texts are then filled in.
            if (!unlocked)
            {
                if (UpgradeGO != null)
                    UpgradeGO.alpha = 0;

                if (UpgradeButton != null)
                {
                    var tap = UpgradeButton.GetComponent<OnTapEvent>();
                    if (tap != null)
                        tap.enabled = false;

                    ToggleCanvasGroup(UpgradeButton, false);
                }

                // The localization key ends in 2 when the config's MinTier is above 1, and in 1
                // otherwise. For example, a sand club with MinTier 3 uses "sand_locked_2".
                var minTierForUnlock = ClubObj.Config.MinTier > 1 ? 2 : 1;

                if (TfLockedLabel != null)
                    TfLockedLabel.text =
                        LocalizationManager.Instance.GetLocaleString(
                            ClubObj.Terrain.ToString().ToLower() + "_locked_" + minTierForUnlock);

                if (TfUnlockLabel != null)
                    TfUnlockLabel.text = LocalizationManager.Instance.GetLocaleString("equipment_locked");

                if (TfUnlockLabel != null && ClubObj.Terrain == TerrainType.Grass)
                    TfUnlockLabel.color = LockedGrassColor;
                else if (TfUnlockLabel != null && ClubObj.Terrain == TerrainType.Sand)
                    TfUnlockLabel.color = LockedSandColor;
                else if (TfUnlockLabel != null && ClubObj.Terrain == TerrainType.Ice)
                    TfUnlockLabel.color = LockedIceColor;
            

                if (Stat1.isThere) Stat1.container.transform.parent.gameObject.SetActive(false);
            }

            // The stat containers are switched only on tiles that have a LockedObj. Other layouts
            // keep their stat containers as they are.
            if (LockedObj != null)
            {
                LockedObj.SetActive(!unlocked);
                Stat1.container.SetActive(unlocked);
                Stat2.container.SetActive(unlocked);
                Stat3.container.SetActive(unlocked);
            }

            // Shows the level and quantity text again for unlocked clubs. For locked clubs they
            // stay transparent.
            if (TfLevel != null)
                TfLevel.color = unlocked ? Color.white : Color.clear;
            TfExp.color = unlocked ? Color.white : Color.clear;

            if (TerrainTypeGO != null)
                if (!TerrainTypeGO.activeSelf)
                    TerrainTypeGO.SetActive(true);

            if (TfTerrainLabel != null)
                TfTerrainLabel.text =
                    LocalizationManager.Instance.GetLocaleString(ClubObj.Terrain.ToString().ToLower() + "_terrain_type");
        }
    }

    /// <summary>
    /// A lighter version of Setup. It does not cache the stat labels and does not run SetupStats,
    /// and it skips the level animation reset when there is no LevelAnim. This path depends on the
    /// labels having been cached by an earlier Setup.
    /// </summary>
    public void SetupForDeal(Club _Club, bool usePrevExp = false, bool forceUnlocked = false)
    {
        ClubObj = Manager<ClubsManager>.Instance.GetClub(_Club.Config.Id);
        clubCategoryData = DatabaseHandler.GetDatabaseOfType<UIClubsCategoryDataBase>()
            .Get<UIClubsCategoryData>(ClubObj.Config.Rarity.ToString());

        hasUpdated = !usePrevExp;

        UpgradeFX.Stop(true);

        if (LevelAnim != null)
        {
            GameUtils.Reset(LevelAnim);
            LevelAnim.Stop();
        }

        upgradingClub = false;
        addingExp = false;
        SetupStatus(usePrevExp, forceUnlocked);
    }

    /// <summary>
    /// Reshapes the tile to sit centred inside a card, with a fixed scale, and remembers the card.
    /// From then on, SetupStatus treats the club as unlocked and equip presses go through the card.
    /// </summary>
    public void SetupForCard(UICardClubItem cardClubItem)
    {
        this.cardClubItem = cardClubItem;

        if (LockedObj.activeSelf)
            LockedObj.SetActive(false);

        var count = ElementsToHideForCard.Count;
        for (int i = 0; i < count; i++)
        {
            GameObject element = ElementsToHideForCard[i];
            if (element != null) element.SetActive(false);
        }

        transform.localPosition = Vector3.zero;
        transform.localScale = new Vector3(0.78f, 0.785f, 1.2f);
        transform.localRotation = Quaternion.identity;

        var rt = GetComponent<RectTransform>();
        rt.pivot = Vector2.one * .5f;
        rt.anchoredPosition = new Vector2(0, 0);

        // The shadow is shown only while the customization tabs page is active in the hierarchy.
        if (UIManager.Instance.Get<UICustomizationTabsPage>().gameObject.activeInHierarchy)
            shadowGo.SetActive(true);
        else
            shadowGo.SetActive(false);
    }

    /// <summary>
    /// Turns the tile into a generic locked placeholder for the club's terrain, for example
    /// "card_grass" as the name key. It reads ClubObj, so Setup must have run first.
    /// </summary>
    public void SetupForEquippedLocked()
    {
        LockedObj.SetActive(true);

        TfName.text = LocalizationManager.Instance.GetLocaleString("card_" + ClubObj.Config.Terrain.ToString().ToLower());

        IcoImage.gameObject.SetActive(false);

        Stat1.container.transform.parent.gameObject.SetActive(false);

        if (TfLockedLabel != null)
            TfLockedLabel.text = LocalizationManager.Instance.GetLocaleString("menu_locked");

        if (TfUnlockLabel != null)
            TfUnlockLabel.text = LocalizationManager.Instance.GetLocaleString("equipment_locked");

        if (TerrainTypeGO != null)
            if (TerrainTypeGO.activeSelf)
                TerrainTypeGO.SetActive(false);
    }

    /// <summary>
    /// Fills the three stat bars from the club's skill values. Each point is a fifth of the bar, so
    /// a value of 3 fills 0.6 and the empty background covers the other 0.4. Values of 5 or more
    /// fill the bar.
    /// </summary>
    private void SetupStats(bool forceUnlocked = false)
    {
        Color statsTextColor = Color.white;
        Color statsPinEmptyColor = Color.white;
        Color outlineColor = Color.white;

        if (ClubObj.Config.Terrain == TerrainType.Grass)
        {
            statsTextColor = clubCategoryData.GrassStatsTextColor;
            statsPinEmptyColor = clubCategoryData.GrassStatsPinEmptyColor;
            outlineColor = clubCategoryData.GrassTitleOutline;
        }
        else if (ClubObj.Config.Terrain == TerrainType.Sand)
        {
            statsTextColor = clubCategoryData.SandStatsTextColor;
            statsPinEmptyColor = clubCategoryData.SandStatsPinEmptyColor;
            outlineColor = clubCategoryData.SandTitleOutline;
        }
        else if (ClubObj.Config.Terrain == TerrainType.Ice)
        {
            statsTextColor = clubCategoryData.IceStatsTextColor;
            statsPinEmptyColor = clubCategoryData.IceStatsPinEmptyColor;
            outlineColor = clubCategoryData.IceTitleOutline;
        }

        Stat1.stats_background.color = statsPinEmptyColor;
        Stat2.stats_background.color = statsPinEmptyColor;
        Stat3.stats_background.color = statsPinEmptyColor;

        // A level-0 club shown as force-unlocked displays the stats it would have after its first
        // upgrade, taken from the NextUpgrade values.
        var forceUnlock = ClubObj.Level == 0 && forceUnlocked;

        Stat1.stats_active.color = statsPinFillColor;
        var spVal = forceUnlock ? ClubObj.NextUpgradePower(0) : ClubObj.SkillPower;
        float value = Mathf.Clamp(spVal * 0.20f, 0f, 1f);
        Stat1.stats_active.fillAmount = value;
        Stat1.stats_background.fillAmount = (1f - value);

        Stat2.stats_active.color = statsPinFillColor;
        spVal = forceUnlock ? ClubObj.NextUpgradeAccuracy(0) : ClubObj.SkillAccuracy;
        value = Mathf.Clamp(spVal * 0.20f, 0f, 1f);
        Stat2.stats_active.fillAmount = value;
        Stat2.stats_background.fillAmount = (1f - value);

        Stat3.stats_active.color = statsPinFillColor;
        spVal = forceUnlock ? ClubObj.NextUpgradeGuideline(0) : ClubObj.SkillGuideline;
        value = Mathf.Clamp(spVal * 0.20f, 0f, 1f);
        Stat3.stats_active.fillAmount = value;
        Stat3.stats_background.fillAmount = (1f - value);

        tfStat1Label.text = LocalizationManager.Instance.GetLocaleString("stat_power");
        tfStat2Label.text = LocalizationManager.Instance.GetLocaleString("stat_accuracy");
        tfStat3Label.text = LocalizationManager.Instance.GetLocaleString("stat_guideline");

        tfStat1Label.color = statsTextColor;
        tfStat2Label.color = statsTextColor;
        tfStat3Label.color = statsTextColor;

        tfStat1Label.GetComponent<Outline>().effectColor = outlineColor;
        tfStat2Label.GetComponent<Outline>().effectColor = outlineColor;
        tfStat3Label.GetComponent<Outline>().effectColor = outlineColor;
    }

    /// <summary>
    /// Shows the equipped badge only for an unlocked club that PlayerCustomizationDataManager
    /// reports as equipped. Section placeholder tiles never show it.
    /// </summary>
    public void UpdateEquippedStatus(bool unlocked = true)
    {
        if (!unlocked)
        {
            if (EquippedObj != null)
                EquippedObj.SetActive(false);
        }
        else
        {
            var isEquipped = Manager<PlayerCustomizationDataManager>.Get().IsEquipped(2, ClubObj.ID);
            if (EquippedObj != null)
                EquippedObj.SetActive(isEquipped && !IsSectionPlaceholder);
        }
    }

    /// <summary>
    /// Animates the bar by the difference between the current and previous quantity. AddExp's
    /// default statQType of -1 makes the count start from the previous quantity.
    /// </summary>
    public void AnimateExpFromPrevToCurrent()
    {
        StartCoroutine(AddExp(ClubObj, ClubObj.Quantity - ClubObj.PrevQuantity));
    }

    /// <summary>
    /// Animates from the quantity the bar shows (statQType 0 starts at currentQ) up to the real
    /// quantity. While an upgrade or another experience animation runs, the call is deferred
    /// instead of stopping it.
    /// </summary>
    public void AnimateExpFromCurrentToActual()
    {
        if (upgradingClub || addingExp)
            StartCoroutine(AnimateExpFromCurrentToActualDelayed());
        else
        {
            StopAllCoroutines();
            StartCoroutine(AddExp(ClubObj, ClubObj.getQuantity(false) - currentQ, 0));
        }
    }

    /// <summary>
    /// Polls once per frame until both animation flags clear. The difference is computed only
    /// afterwards, so it uses the currentQ left by the finished animation.
    /// </summary>
    private IEnumerator AnimateExpFromCurrentToActualDelayed()
    {
        while (upgradingClub || addingExp)
        {
            yield return null;
        }

        StartCoroutine(AddExp(ClubObj, ClubObj.getQuantity(false) - currentQ, 0));
    }

    /// <summary>
    /// Shows or hides every upgrade element together: the cost, the stat preview pins, the upgrade
    /// button, its tap handler, the arrow and the empty bar background. Nothing happens unless the
    /// second stat row exists and there is a cost label. showAnim plays the "ready" sound and the
    /// button entry animation.
    /// </summary>
    private void ToggleUpgradeUi(bool canUpgrade, bool showAnim = true)
    {
        if (Stat2.isThere && TfUpgradeButtonCost != null)
        {
            if (canUpgrade)
            {
                if (ExpBar != null) 
                    ExpBar.sprite = UpgradableBar;
                TfUpgradeButtonCost.text = ClubObj.UpgradeCost.ToString();

                if (IsInShop)
                {
                    CurrencyIcon.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -25f);
                }

                UpgradeBtnEnterAnim.GetComponent<CanvasGroup>().alpha = 0f;
                if (showAnim) GameAudioManager.Instance.PlaySound("menu_stats_upgrade_ready");
                hasUpdated = true;
            }

            if (Stat2.isThere)
            {
                Transform stat1Info = Stat1.stats_upgrade;
                stat1Info.GetComponent<Animation>().enabled = canUpgrade;
                if (canUpgrade) stat1Info.GetComponent<Animation>().Play();
                // Each stat's upgrade row has five pin images. Pin i lights up only when it lies
                // between the current value and the value after the next upgrade. For example,
                // SkillPower 2 and NextUpgradePower 4 light pins 2 and 3. The enabled flag is
                // written only when it changes.
                for (var i = 0; i < 5; i++)
                {
                    var pin = stat1Info.GetChild(i).GetComponent<Image>();
                    pin.color = statsPinFillColor;
                    var showPin = i >= ClubObj.SkillPower && i < ClubObj.NextUpgradePower(0) && canUpgrade;
                    if (showPin != pin.enabled)
                    {
                        pin.enabled = showPin;
                    }
                }

                Transform stat2Info = Stat2.stats_upgrade;
                stat2Info.GetComponent<Animation>().enabled = canUpgrade;
                if (canUpgrade) stat2Info.GetComponent<Animation>().Play();
                for (var i = 0; i < 5; i++)
                {
                    var pin = stat2Info.GetChild(i).GetComponent<Image>();
                    pin.color = statsPinFillColor;
                    var showPin = i >= ClubObj.SkillAccuracy && i < ClubObj.NextUpgradeAccuracy(0) && canUpgrade;
                    if (showPin != pin.enabled)
                    {
                        pin.enabled = showPin;
                    }
                }

                Transform stat3Info = Stat3.stats_upgrade;
                stat3Info.GetComponent<Animation>().enabled = canUpgrade;
                if (canUpgrade) stat3Info.GetComponent<Animation>().Play();
                for (var i = 0; i < 5; i++)
                {
                    var pin = stat3Info.GetChild(i).GetComponent<Image>();
                    pin.color = statsPinFillColor;
                    var showPin = i >= ClubObj.SkillGuideline && i < ClubObj.NextUpgradeGuideline(0) && canUpgrade;
                    if (showPin != pin.enabled)
                    {
                        pin.enabled = showPin;
                    }
                }
            }

            // Stops the light sweep that AddExp may have left on the bar. The mask is disabled and
            // the sweep group is hidden by force.
            BarLightFX.transform.parent.GetComponent<RectMask2D>().enabled = false;
            ToggleCanvasGroup(BarLightFX, false, true);
            ToggleCanvasGroup(UpgradeButton, canUpgrade, true);
            // The empty bar background is hidden while an upgrade is offered and shown otherwise.
            // It is toggled only when its state differs.
            if (ExpBarBg.gameObject.activeSelf == canUpgrade)
                ExpBarBg.gameObject.SetActive(!canUpgrade);
            ToggleCanvasGroup(UpgradeGO, canUpgrade);
            var tap = UpgradeButton.GetComponent<OnTapEvent>();
            if (tap != null) tap.enabled = canUpgrade;

            if (showAnim)
            {
                UpgradeBtnEnterAnim["upgrade_show"].speed = 1f;
                UpgradeBtnEnterAnim.Rewind();
                UpgradeBtnEnterAnim.Play();
            }

            ToggleCanvasGroup(upgradeArrow, canUpgrade, true);
        }
    }


    public void Signal_OnPlusOneCheatRelease()
    {
    }

    public void Signal_OnPlusFiveCheatRelease()
    {
    }

    /// <summary>
    /// Handles the upgrade button press. The press is ignored while an upgrade is running or at max
    /// level. If the cost for the current level cannot be afforded, the shop opens at the soft or
    /// hard currency section, matching the club's cost type. Otherwise, the hard currency amount
    /// configured for the next level and rarity is added, the upgrade is sent to ClubsManager, and
    /// the upgrade animation starts. The animation calls ShowUpgradeGemFeedback once the level
    /// animation begins. OnUpgradeClick is raised at once, before the animation ends.
    /// </summary>
    public void Signal_OnClubUpgradeRelease()
    {
        if (!canUpgradeButton ||
            ClubObj.Level == ClubObj.Config.MaxLevel) return;

        if (!PlayerData.Instance.CurrenciesData.CanAfford(ClubObj.CostType, ClubObj.Config.UpgradeCosts[ClubObj.Level - 1]))
        {
            if (ClubObj.CostType == EnumPB.CurrencyType.SOFT)
                UIManager.Instance.Get<UIHeader>().GoToShopSection("SoftCurrency");
            else
                UIManager.Instance.Get<UIHeader>().GoToShopSection("HardCurrency");

            return;
        }
        
        int gemsQuantityForUpgrade = ConfigurationManager.Instance.ClubConfigs.GetGemsQuantityForUpgrade(ClubObj.Level + 1, ClubObj.Config.Rarity);
        PlayerData.Instance.CurrenciesData.AddHardCurrency(gemsQuantityForUpgrade);

        GameAudioManager.Instance.PlaySound("menu_stats_upgrade_pressed");
        canUpgradeButton = false;

        if (UpgradeFX != null)
        {
            UpgradeFX.Play();
        }

        Manager<ClubsManager>.Get().SendUpgradeItem(ClubObj);
        
        // Stops any experience animation so that it cannot write to the bar while UpgradingClub
        // drains it.
        StopAllCoroutines();
        ExpBarBg.gameObject.SetActive(true);
        feedbackGiven = false;
        upgradeWithCurrencyFeedbackCoroutine = StartCoroutine(UpgradingClub(() => 
        {
            ShowUpgradeGemFeedback(); 
        }));

        if (OnUpgradeClick != null)
            OnUpgradeClick(this);
    }
    
    /// <summary>
    /// Plays the same upgrade animation for an upgrade started elsewhere. It grants no currency,
    /// plays no press sound, does not lock canUpgradeButton and raises no event.
    /// </summary>
    public void Signal_UpgradeClubRemote()
    {
        if (UpgradeFX != null)
        {
            UpgradeFX.Play();
        }

        StopAllCoroutines();
        ExpBarBg.gameObject.SetActive(true);
        StartCoroutine(UpgradingClub());
    }

    /// <summary>
    /// Does nothing for clubs that are not owned. Inside a card, a press toggles equipment.
    /// Unequipping while the open-box page is active equips the club that page returns for the same
    /// terrain, if any. Outside a card, the equipment is not changed here. In both cases the tile
    /// is refreshed and OnClick is raised.
    /// </summary>
    public void Signal_OnEquipRelease()
    {
        if (!ClubObj.IsOwned()) return;

        UIManager.Instance.Get<UIHeader>().UpdateCurrency();
        GameAudioManager.Instance.PlaySound("click");

        PlayerData.Instance.UserProducts.UpdateNewItems(ClubObj.ID);
        if (cardClubItem != null)
        {
            LuckyShotManager.Instance.EquipFromCardItem = true;

            if (Manager<ClubsManager>.Instance.IsEquipped(ClubObj.ID))
            {
                Manager<ClubsManager>.Instance.UnequipClub(ClubObj.ID);
                UIOpenBoxPage openBoxPage = UIManager.Instance.Get<UIOpenBoxPage>();
                if (openBoxPage != null && openBoxPage.gameObject.activeSelf)
                {
                    Club club = openBoxPage.GetClubOnEnter(ClubObj.Terrain);
                    if (club != null)
                    {
                        Manager<ClubsManager>.Instance.EquipClub(club.ID);
                    }
                }
            }
            else
            {
                Manager<ClubsManager>.Instance.EquipClub(ClubObj.ID);
            }

            cardClubItem.OnEquipRelease();
        }

        SetupStatus();
        SetupStats();

        if (OnClick != null)
            OnClick(this);
    }

    /// <summary>
    /// Closes all popups and opens the shop page. The static start area is set before Show so that
    /// the shop opens at "Boxes".
    /// </summary>
    public void Signal_OnCardLockedRelease()
    {
        UIManager.Instance.HideAll<UIPopup>();
        UIShopPopup.AreaToBeShownAtStartup = "Boxes";
        UIManager.Instance.Show<UIShopPage>();
    }

    /// <summary>
    /// Counts the bar up by amount, one unit per 0.42 seconds, and refreshes the tile at the end.
    /// statQType picks the start value: 0 starts at currentQ, -1 starts at the previous quantity,
    /// and anything else at the current one. An amount of zero exits at once with no refresh. At
    /// max level there is no animation, only the refresh. A negative amount fails the loop
    /// condition at once.
    /// </summary>
    private IEnumerator AddExp(Club club, int amount, int statQType = -1)
    {
        if (amount == 0) yield break;

        if (club.Level != club.Config.MaxLevel)
        {
            addingExp = true;
            float addingTime = 0.42f;
            float t = addingTime;

            int q = statQType == 0 ? currentQ : club.getQuantity(statQType == -1);
            int tq = club.getQuantityForTheNextLevel(0);

            TfExp.color = Color.white;
            if (TfLevel != null)
                TfLevel.color = Color.white;
            currentQ = q;

            // A bar that already starts at or above the requirement gets the upgradable sprites
            // before counting starts.
            if (currentQ >= tq)
            {
                ExpBar.sprite = UpgradableBar;
                if (ExpCircle != null)
                    ExpCircle.sprite = QuadUpgradableBar;
            }

            while (currentQ < q + amount && t > 0 && currentQ + amount > 0)
            {
                // The timer equals its start value only at the beginning of a unit. The text pulse
                // and, when this unit reaches the requirement, the bar pulse are restarted once
                // per unit.
                if (t == addingTime)
                {
                    GameUtils.Reset(TfExp.transform.parent.GetComponent<Animation>());
                    TfExp.transform.parent.GetComponent<Animation>().Stop();
                    TfExp.transform.parent.GetComponent<Animation>().Play();

                    if (currentQ + 1 >= tq)
                    {
                        GameUtils.Reset(ExpBar.transform.parent.GetComponent<Animation>());
                        ExpBar.transform.parent.GetComponent<Animation>().Stop();
                        ExpBar.transform.parent.GetComponent<Animation>().Play();
                    }
                }

                t -= TimeManager.deltaTime;

                // The Lerp moves from the current unit's ratio to the next one's. Its parameter is
                // 0 at t = 0.42, 0.5 at t = 0.36 and 1 at t = 0.3, and Lerp holds it at 1 until t
                // = 0.2. After that the bar is not rewritten for the rest of the unit. For
                // example, with tq = 10 and currentQ = 4, the bar goes from 0.4 to 0.5.
                if (t > 0.2f)
                {
                    float value = Mathf.Lerp((float) (currentQ) / (float) tq, (float) (currentQ + 1) / (float) tq,
                        1f - ((t - 0.3f) / (addingTime - 0.3f)));
                    ExpBar.transform.localScale = new Vector3(Mathf.Clamp01(value), 1, 1);
                }

                // The number is updated once the text pulse animation is 12% through, so the
                // change lines up with the pulse.
                if (TfExp.transform.parent.GetComponent<Animation>()["increase_exp_text"].normalizedTime >= 0.12f)
                {
                    if (currentQ + 1 >= tq)
                    {
                        ExpBar.sprite = UpgradableBar;
                        if (ExpCircle != null) ExpCircle.sprite = QuadUpgradableBar;
                    }

                    TfExp.text = (currentQ + 1) + "/" + tq;
                }

                // A unit has finished. Reaching the requirement plays a light sweep along the bar
                // for 0.45 seconds, then pauses 0.1 seconds before the next unit. For example, q =
                // 8, amount = 3 and tq = 10 counts 8→9, then 9→10 with the sweep, then 10→11.
                if (t < 0)
                {
                    currentQ += 1;
                    t = addingTime;

                    if (currentQ == tq || (q > tq && currentQ == q))
                    {
                        ExpBar.sprite = UpgradableBar;
                        if (ExpCircle != null) ExpCircle.sprite = QuadUpgradableBar;

                        ToggleCanvasGroup(BarLightFX, true, true);
                        BarLightFX.transform.parent.GetComponent<RectMask2D>().enabled = true;
                        BarLightFX.GetComponent<Animation>()["lightEffectMovingOnX"].speed = 1.2f;
                        BarLightFX.GetComponent<Animation>().Stop();
                        GameUtils.Reset(BarLightFX.GetComponent<Animation>());
                        BarLightFX.GetComponent<Animation>().Play();

                        yield return new WaitForSeconds(0.45f);

                        BarLightFX.GetComponent<Animation>().Stop();
                        ToggleCanvasGroup(BarLightFX, false, true);
                        BarLightFX.transform.parent.GetComponent<RectMask2D>().enabled = false;

                        yield return new WaitForSeconds(0.1f);
                    }
                }

                yield return null;
            }

            // If the final count reaches the requirement, the upgrade UI is shown after a short
            // pause. The tile is then rebuilt from the model and addingExp is cleared last.
            if (q + amount >= tq)
            {
                yield return new WaitForSeconds(0.45f);

                ToggleUpgradeUi(true);
            }
        }

        hasUpdated = true;
        SetupStatus();
        if (Stat2.isThere)
            SetupStats();
        addingExp = false;
    }

    private IEnumerator AddingLevel()
    {
        yield return null;

        float t = 0.5f;
        float duration = t;

        while (t > 0)
        {
            t -= Time.deltaTime;
            yield return null;
        }
    }


    /// <summary>
    /// The upgrade animation, in order: an optional button nudge and fade, hiding the upgrade UI,
    /// an arrow bounce, draining the bar, playing the level animation and swapping the number,
    /// waiting for ClubsManager's data, refilling the bar to the new quantity, and a full refresh.
    /// showFeedbackFunc runs when the level animation starts. upgradingClub stays true throughout
    /// and canUpgradeButton turns true again at the very end.
    /// </summary>
    private IEnumerator UpgradingClub(UnityAction showFeedbackFunc = null)
    {
        upgradingClub = true;
        var buttonGroup = UpgradeButton.GetComponent<CanvasGroup>();
        var upgradeGroup = UpgradeGO.GetComponent<CanvasGroup>();

        if (UpgradeFX != null)
        {
            UpgradeBtnEnterAnim["upgrade_show"].speed = 1f;
            UpgradeBtnEnterAnim.Play();
            yield return new WaitForSeconds(0.05f);
            UpgradeBtnEnterAnim["upgrade_show"].speed = 0f;
            yield return new WaitForSeconds(0.08f);
            UpgradeFX.Play();

            // Fades the button and the upgrade group together over 0.2 seconds. The alpha is the
            // remaining time times 5, so it falls from 1 to 0.
            float p = 0.2f;
            while (p > 0f)
            {
                p -= TimeManager.deltaTime;
                buttonGroup.alpha = (p) * 5f;
                upgradeGroup.alpha = (p) * 5f;
                yield return null;
            }

            UpgradeBtnEnterAnim["upgrade_show"].speed = 1f;
        }

        // The alpha is put back to 1 before hiding. ToggleCanvasGroup is then forced, because it
        // only compares alpha against 1.
        buttonGroup.alpha = 1f;
        upgradeGroup.alpha = 1f;
        buttonGroup.interactable = false;

        var tap = buttonGroup.GetComponent<OnTapEvent>();
        if (tap != null) tap.enabled = false;

        TfExp.color = Color.white;
        TfLevel.color = Color.white;

        BarLightFX.transform.parent.GetComponent<RectMask2D>().enabled = false;
        ToggleCanvasGroup(BarLightFX, false, true);
        ToggleCanvasGroup(UpgradeButton, false, true);
        ToggleCanvasGroup(UpgradeGO, false, true);
        ToggleCanvasGroup(upgradeArrow, true, true);

        upgradeArrow.transform.localScale = Vector3.one;

        // The old requirement is read before waiting for ClubsManager. The drain below counts down
        // against it, for example "5/10" halfway through a requirement of 10.
        int oldQuantity = ClubObj.getQuantityForTheNextLevel(0);

        float t = 0.15f;
        float duration = t;
        float scaleX = 1;

        while (t > 0)
        {
            t -= Time.deltaTime;
            yield return null;

            // The easing goes from 1 to 0 over 0.15 seconds (start 1, change -1), shrinking the
            // arrow with a bounce before it is hidden.
            scaleX = SBSEasing.EaseInBounce(duration - t, 1, -1, duration);
            upgradeArrow.transform.localScale = Vector3.one * scaleX;
        }

        ToggleCanvasGroup(upgradeArrow, false, true);
        upgradeArrow.transform.localScale = Vector3.one;

        duration = 0.45f;
        t = duration;
        scaleX = 1;

        while (t > 0)
        {
            t -= Time.deltaTime;
            scaleX = Mathf.Clamp01(Mathf.Lerp(1, 0, (duration - (t)) / duration));
            ExpBar.transform.localScale = new Vector3(scaleX, 1, 1);
            int value = (int) (scaleX * oldQuantity);
            TfExp.text = ClubObj.getCurrentLevel() == ClubObj.Config.MaxLevel
                ? LocalizationManager.Instance.GetLocaleString("stats_max")
                : value + "/" + oldQuantity;
            yield return null;
        }

        ExpBar.transform.localScale = new Vector3(0, 1, 1);

        var animDuration = LevelAnim.clip.length;
        var animT = animDuration;

        duration = .2f;
        bool changed = false;

        GameAudioManager.Instance.PlaySoundDelayed("menu_number_stats", .2f);

        LevelAnim.enabled = true;
        GameUtils.Reset(LevelAnim);
        LevelAnim.Play();

        if (showFeedbackFunc != null)
            showFeedbackFunc();

        // The loop runs until half a second of the level clip remains. The level label takes the
        // new value 0.2 seconds into the clip, once only, thanks to the changed flag.
        while (animT > .5f)
        {
            animT -= Time.deltaTime;
            yield return null;

            if (!changed && animT <= animDuration - duration)
            {
                changed = true;
                TfLevel.text = ClubObj.Level.ToString();
            }
        }

        // Waits until ClubsManager reports its update data has arrived, so the quantities read
        // next reflect the upgrade.
        while (Manager<ClubsManager>.Get().WaitingUpdateData)
        {
            yield return null;
        }

        ExpBar.transform.localScale = new Vector3(0, 1, 1);

        // At max level both values are forced to 1, so the refill is a full bar over 0.2 seconds
        // showing "stats_max". Otherwise the refill takes 0.05 seconds per unit of quantity; for
        // example, 6 of 20 takes 0.3 seconds and ends at 0.3. A quantity of zero skips the refill.
        int quantity = ClubObj.getCurrentLevel() == ClubObj.Config.MaxLevel ? 1 : ClubObj.getQuantity(false);
        int newQuantity =
            ClubObj.getCurrentLevel() == ClubObj.Config.MaxLevel ? 1 : ClubObj.getQuantityForTheNextLevel(0);

        if (quantity > 0)
        {
            ToggleCanvasGroup(upgradeArrow, false, true);
            UpgradeGO.alpha = 0;
            ToggleCanvasGroup(UpgradeButton, false, true);

            duration = (ClubObj.getCurrentLevel() == ClubObj.Config.MaxLevel ? .2f : 0.05f) * quantity;
            t = duration;

            while (t > 0)
            {
                t -= Time.deltaTime;
                yield return null;
                // The text value is taken before clamping, so a quantity above the requirement
                // still counts all the way up in the label while the bar stops at full.
                scaleX = Mathf.Lerp(0, (float) quantity / (float) newQuantity, (duration - (t)) / duration);
                int value = (int) (scaleX * newQuantity);
                scaleX = Mathf.Clamp01(scaleX);
                ExpBar.transform.localScale = new Vector3(scaleX, 1, 1);
                TfExp.text = ClubObj.getCurrentLevel() == ClubObj.Config.MaxLevel
                    ? LocalizationManager.Instance.GetLocaleString("stats_max")
                    : value + "/" + newQuantity;
            }
        }

        // If enough quantity is already held for another upgrade below max level, the upgrade UI
        // is shown again after 0.35 seconds.
        if (quantity >= newQuantity && ClubObj.getCurrentLevel() < ClubObj.Config.MaxLevel)
        {
            if (ExpBar != null) 
                ExpBar.sprite = UpgradableBar;
            yield return new WaitForSeconds(0.35f);
            ToggleUpgradeUi(true);
            yield return null;
        }

        SetupStatus(false, false, true);
        SetupStats();

        canUpgradeButton = true;
        upgradingClub = false;
    }


    /// <summary>
    /// Shows or hides a canvas group by setting its alpha to 1 or 0, its active state, its
    /// interactable flag (only when a Button sits on the same object), and the animations beneath
    /// it. Without force, nothing changes when the group's "alpha is 1" state already matches the
    /// request. For example, a half-faded group with alpha 0.5 asked to hide is left as it is.
    /// blocksRaycasts is set on every call for a non-null group, and a null group is ignored.
    /// </summary>
    public static void ToggleCanvasGroup(CanvasGroup group, bool active, bool force = false)
    {
        if (group == null)
            return;

        if (((group.alpha == 1f) != active) || force)
        {
            group.alpha = active ? 1f : 0f;
            group.gameObject.SetActive(active);
            if (group.GetComponent<Button>()) group.interactable = active;
            ToggleAllChildrenAnim(group.transform, active);
        }

        group.blocksRaycasts = active;
    }

    /// <summary>
    /// Walks the hierarchy depth-first and enables or disables each Animation. An animation whose
    /// state changes is rewound first, so it restarts from the beginning when shown again.
    /// </summary>
    private static void ToggleAllChildrenAnim(Transform trans, bool active)
    {
        var anim = trans.GetComponent<Animation>();
        if (anim != null)
        {
            if (anim.enabled != active)
            {
                anim.Rewind();
            }

            anim.enabled = active;
        }

        for (var i = 0; i < trans.childCount; i++)
        {
            ToggleAllChildrenAnim(trans.GetChild(i), active);
        }
    }

    /// <summary>
    /// Shows the hard currency gain from an upgrade press. The start value is the balance minus the
    /// granted amount, because Signal_OnClubUpgradeRelease has already added it. Inside a UICard,
    /// the button position is converted from the 3D camera's screen space to the UI foreground
    /// camera's world space, so the feedback starts at the button.
    /// </summary>
    void ShowUpgradeGemFeedback()
    {
        ulong previousHardAmount = PlayerData.Instance.CurrenciesData.HardCurrency;
        int gemsQuantityForUpgrade = ConfigurationManager.Instance.ClubConfigs.GetGemsQuantityForUpgrade(ClubObj.Level + 1, ClubObj.Config.Rarity);

        bool isInCard = GetComponentInParent<UICard>() != null;
        Vector3 upgradeButtonPos = UpgradeButton.transform.position;
        if(isInCard)
        {
            upgradeButtonPos = UIManager.Instance.UIForegroundCamera.ScreenToWorldPoint(GameManager.Instance.Elements3DRef.Cam.WorldToScreenPoint(UpgradeButton.transform.position));
        }

        UIManager.Instance.Show<UICurrencyFeedback>().AddCurrency((int)previousHardAmount - gemsQuantityForUpgrade, gemsQuantityForUpgrade, UICurrency.CurrencyTypes.Hard, upgradeButtonPos, true);
        feedbackGiven = true;        
    }

    /// <summary>
    /// Stops the press-started upgrade animation when the tile is disabled before its currency
    /// feedback has been shown.
    /// </summary>
    void OnDisable()
    {
        if (upgradeWithCurrencyFeedbackCoroutine != null && !feedbackGiven)
        {
            StopCoroutine(upgradeWithCurrencyFeedbackCoroutine);
        }
    }

    /// <summary>
    /// References for one stat row. isThere marks rows that exist in this layout and gates stat
    /// work in SetupStatus, ToggleUpgradeUi and AddExp. stats_upgrade must have five Image children
    /// at indexes 0 to 4 for the upgrade preview pins.
    /// </summary>
    [Serializable]
    struct UIStats
    {
        public bool isThere;
        public GameObject container;
        public Image stats_active;
        public Image stats_background;
        public Transform stats_upgrade;
        public Text stats_label;
    }
}

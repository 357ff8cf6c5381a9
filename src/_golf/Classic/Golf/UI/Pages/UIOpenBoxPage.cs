/*
 * Runs the box-opening screen: it shows a 3D box, sends the open request that matches how the box
 * was reached, then deals reward cards into preset slots as the result arrives. Callers set the
 * static fields (category, IsTimedBox, timedBoxConfigRef, FromPrize, fromShop) before the page
 * shows. InvokeShowStart saves lighting and the equipped items, and SetupPage brings the box in. A
 * tap on the box leads to OpenBox, which starts BoxReward to spawn placeholder cards;
 * ReceivedItems or OpenBox then runs WillSetupAfterSpawn to trim, place and fill them.
 * InvokeHideEnd credits any uncollected currency and restores lighting and header state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIOpenBoxPage : UICardsSpawnPage
{
    /// <summary>
    /// Chooses the bag type sent in OpenBox, the default card rarity and the stock count shown by
    /// the open-another button.
    /// </summary>
    public static BoxCategory category;
    public static TimedBoxConfig timedBoxConfigRef;
    /// <summary>
    /// When true, the card count comes from timedBoxConfigRef, rarity defaults to common, the stock
    /// button is hidden and OpenBox sends a timed-bag request.
    /// </summary>
    public static bool IsTimedBox = false;

    public enum FromPrizeSituation
    {
        NONE,
        ProgressiveReward,
        GoldenShot,
        Pom
    }

    /// <summary>
    /// ProgressiveReward and GoldenShot open without sending any request, Pom claims the final
    /// prize first, and every branch that reads a non-NONE value sets it back to NONE.
    /// </summary>
    public static FromPrizeSituation FromPrize;
    /// <summary>
    /// Checked by OnBtBackRelease to return to the shop instead of the main page, then cleared.
    /// </summary>
    public static bool fromShop;

    [SerializeField] private GameObject tapToOpen;
    [SerializeField] private Text tfTapToOpen;
    [SerializeField] private GameObject collectAll;
    [SerializeField] private Text tfCollectAll;

    [SerializeField] private UIEnhancedButton btBack;

    [SerializeField] private GameObject stockRoot;

    [SerializeField] private UIEnhancedButton btStock;
    [SerializeField] private Text tfStock;
    [SerializeField] private GameObject stockBadge;
    [SerializeField] private Text tfStockBadgeLabel;
    [SerializeField] private Image stockImage;

    /// <summary>
    /// Distance and mask limit the tap raycast in Update.
    /// </summary>
    [SerializeField] private float Distance;
    [SerializeField] private LayerMask mask;

    private UIManager uiManager;
    private GameManager gameManager;
    private UIHeader uiHeader;
    private UIShared3DBackground backGround;

    private bool boxOpened;
    /// <summary>
    /// TimeManager.time when OpenBox ran, used by the 10-second wait in Update.
    /// </summary>
    private float openTime;

    private bool itemsReceived;
    private bool errorShown;

    private Box3d box3d;

    Coroutine boxRewardCoroutine;

    Camera cam;

    /// <summary>
    /// Equipped items captured in InvokeShowStart and exposed through the properties and
    /// GetClubOnEnter below.
    /// </summary>
    private CustomizationItemData skinOnEnter;
    private CustomizationItemData holeEffectOnEnter;
    private CustomizationItemData trailOnEnter;
    private List<Club> clubsOnEnter;

    protected override void Update()
    {
        base.Update();
        // A tap advances the cards unless it hits a collider with an OnTapEvent, which handles the
        // tap itself; a tap that hits nothing within Distance on mask also advances them.
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = cam.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, Distance, mask))
            {
                OnTapEvent tapEventComponent = hit.collider.gameObject.GetComponent<OnTapEvent>();
                if (tapEventComponent == null)
                {
                    TapCards();
                }
            }
            else
            {
                TapCards();
            }
        }

        if (boxOpened)
        {
            // If 10 seconds pass after opening without items arriving, input and the back button
            // are re-enabled once; errorShown stops this from repeating each frame.
            if (TimeManager.time - openTime >= 10 && !itemsReceived && !errorShown)
            {
                errorShown = true;

                inputsEnabled = true;
                btBack.gameObject.SetActive(true);
            }
        }
    }

    private LightingSettings lightSettings;
    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();

        // The current lighting is saved here and put back in InvokeHideEnd after default lighting
        // is used on this page.
        lightSettings = StageManager.Instance.GetLightingSettings();
        StageManager.Instance.SetDefaultLightingSettings();

        SetCamera(GameManager.Instance.Elements3DRef.Cam);

        uiManager = UIManager.Instance;
        gameManager = GameManager.Instance;

        LocalizationManager localMgr = LocalizationManager.Instance;

        uiManager.Hide<UISharedBackground>();

        // The 3D background is looked up only once and then reused on later shows.
        if (backGround == null)
        {
            backGround = uiManager.Get<UIShared3DBackground>();
        }

        backGround.transform.SetParent(uiManager.CanvasBackground);
        backGround.SkipAnimation = true;
        uiManager.Show<UIShared3DBackground>();
        gameManager.Elements3DRef.OnOpenBoxEnter();
        uiManager.Hide<UIFooter>();

        uiHeader = uiManager.Get<UIHeader>();
        uiHeader.SetupLayout(UIHeader.Layout.ShowPageName);
        uiHeader.SetPageDescriptionText(LocalizationManager.Instance.GetLocaleString("box_title"));
        uiHeader.EnableCurrencyButtons(false);

        tfTapToOpen.text = localMgr.GetLocaleString("tap_to_open");
        tfCollectAll.text = localMgr.GetLocaleString("collect_all");

        box3d = gameManager.Elements3DRef.Boxes3DElements.Box3DRef;
        box3d.SetPage(this);
        // The box stays hidden until SetupPageCoroutine finishes its delays and calls Setup.
        box3d.gameObject.SetActive(false);

        CardsPositions = gameManager.Elements3DRef.Boxes3DElements.CardsPositions;
        CardsRoot = gameManager.Elements3DRef.Boxes3DElements.CardsRoot;

        SetupPage();

        // The first equipped item of each type is taken from the special-skin slot handler; it
        // stays null if the list is empty.
        List<CustomizationItemData> skin = Manager<PlayerCustomizationDataManager>.Get().GetCustomizationHandlerForSlot(CustomizationSlotEnum.SPECIAL_SKIN).GetEquippedItemsOfType((int)CustomizationTypeEnum.SPECIAL_SKIN);
        if (skin.Count > 0) { skinOnEnter = skin[0]; }

        List<CustomizationItemData> holeEffect = Manager<PlayerCustomizationDataManager>.Get().GetCustomizationHandlerForSlot(CustomizationSlotEnum.SPECIAL_SKIN).GetEquippedItemsOfType((int)CustomizationTypeEnum.HOLE_EFFECT);
        if (holeEffect.Count > 0) { holeEffectOnEnter = holeEffect[0]; }

        List<CustomizationItemData> trail = Manager<PlayerCustomizationDataManager>.Get().GetCustomizationHandlerForSlot(CustomizationSlotEnum.SPECIAL_SKIN).GetEquippedItemsOfType((int)CustomizationTypeEnum.TRAIL);
        if (trail.Count > 0) { trailOnEnter = trail[0]; }

        clubsOnEnter = new List<Club>();
        List<int> clubs = Manager<PlayerCustomizationDataManager>.Get().GetCustomizationHandlerForSlot(CustomizationSlotEnum.CLUBS).GetEquippedItems();
        if (clubs.Count > 0)
        {
            // Clubs whose ids ClubsManager cannot resolve are skipped, so the list may hold fewer
            // entries than the equipped ids.
            for(int i = 0; i < clubs.Count; i++)
            {
                int itemId = clubs[i];
                Club toEquip = ClubsManager.Instance.GetClub(itemId);
                if (toEquip != null)
                {
                    clubsOnEnter.Add(toEquip);
                }
            }
        }

        GolfNotification.NotificationsManager.Instance.RemoveNotificationsOfType(GolfNotification.NotificationType.FriendOnline);
        GolfNotification.NotificationsManager.Instance.RemoveNotificationsOfType(GolfNotification.NotificationType.FriendChallange);
    }

    public CustomizationItemData SkinOnEnter { get { return skinOnEnter; } }
    public CustomizationItemData HoleEffectOnEnter { get { return holeEffectOnEnter; } }
    public CustomizationItemData TrailOnEnter { get { return trailOnEnter; } }
    /// <summary>
    /// Returns the first club recorded on entry whose terrain matches, or null when none does.
    /// </summary>
    public Club GetClubOnEnter(TerrainType terrain)
    {
        for (int i = 0; i < clubsOnEnter.Count; i++)
        {
            if (clubsOnEnter[i].Terrain == terrain)
            {
                return clubsOnEnter[i];
            }
        }

        return null;
    }

    protected override void InvokeShowEnd()
    {
        base.InvokeShowEnd();

        uiManager.Hide<UIInputBlockingPopup>();
    }

    protected override void InvokeHideEnd()
    {
        if (GameManager.Instance.SelectedGameplayType == GameManager.GameplayTypes.luckyshot)
            UIManager.Instance.Get<UICurrencyFeedback>().StopFeedbackAnimation();

        base.InvokeHideEnd();
        StageManager.Instance.ApplyLightingSettings(lightSettings);

        // Currency cards the player did not collect are credited here; any prize type other than
        // hardCurr is added as soft currency, and the header is refreshed after each one.
        for(int i = 0; i < nonCollectedPrizes.Count; i++)
        {
            if(nonCollectedPrizes[i].cardContent is UICardCurrency)
            {
                UICardCurrency currencyToCollect = nonCollectedPrizes[i].cardContent as UICardCurrency;
                BoxItem prize = currencyToCollect.GetPrize();

                if(prize.type == BoxItem.BoxItemType.hardCurr)
                {
                    PlayerData.Instance.CurrenciesData.AddHardCurrency(prize.quantity);
                }
                else
                {
                    PlayerData.Instance.CurrenciesData.AddSoftCurrency(prize.quantity);
                }

                uiManager.Get<UIHeader>().UpdateCurrency();
            }
        }
        nonCollectedPrizes.Clear();

        // Clearing the open state here lets the next show start with a box that can be opened
        // again.
        Reset();
        ClearEquipTokens();

        // During lucky shot play the header is hidden instead of getting its currency buttons
        // back.
        if (gameManager.CurrentGameState != GameState.GameStateTypes.PlayingLuckyShot)
        {
            uiHeader.EnableCurrencyButtons(true);
        }
        else
        {
            uiManager.Hide<UIHeader>();
        }

        if (GameManager.Instance.CurrentGameState != GameState.GameStateTypes.PlayingLuckyShot)
        {
            uiManager.Get<UISharedBackground>().SkipAnimation = true;
        }

        uiManager.Hide<UIShared3DBackground>();

        Manager<UICamera3DManager>.Instance.OnMain();

        if (!TutorialManager.Instance.IsInTutorial())
        {
            UICustomizationTabsPage.FirstShow = false;
        }
    }

    public override void OnBackButton()
    {
        // Back first opens an unopened box, then reveals cards while some are still hidden, and
        // only then leaves the page.
        if (ShouldOpenBagOnBack())
        {
            box3d.OnTap();
        }
        else if(ShouldTapCardsOnBack())
        {
            TapCards();
        }
        else
        {
            OnBtBackRelease();
        }
    }

    /// <summary>
    /// Runs as a coroutine because the open-another path waits for the old cards and box to be
    /// removed.
    /// </summary>
    public void SetupPage(bool openingAnother = false)
    {
        StartCoroutine(SetupPageCoroutine(openingAnother));
    }

    private IEnumerator SetupPageCoroutine(bool openingAnother)
    {
        btBack.gameObject.SetActive(false);
        inputsEnabled = false;

        // With 3 old cards, removal takes 3 × 0.15 s, then 0.25 s, the box is destroyed, then 0.25
        // s more, about 0.95 s before the reset steps below.
        if (openingAnother)
        {
            UpdateEquippedItems();
            Reset();

            for (int i = 0; i < cards.Count; i++)
            {
                cards[i].DestroyWithEffect();
                yield return new WaitForSeconds(0.15f);
            }

            yield return new WaitForSeconds(0.25f);

            box3d.DestroyWithEffect();

            yield return new WaitForSeconds(0.25f);
        }

        equippedItemsUpdated = false;
        allTokenShown = false;

        ClearEquipTokens();

        // Turning the prompt off and on again re-runs its enable callbacks each time the page is
        // set up.
        tapToOpen.SetActive(false);
        tapToOpen.SetActive(true);

        collectAll.SetActive(false);
        stockRoot.SetActive(false);
        SetupStockButton();

        yield return new WaitForSeconds(0.05f);
        Manager<UICamera3DManager>.Instance.OnBoxAppear();

        box3d.gameObject.SetActive(true);

        // The box appears 0.05 s after the reset steps, once the 3D camera has switched to its box
        // view.
        box3d.Setup(category);
    }

    public override bool ShouldTapCardsOnBack()
    {
        return IsBoxOpened() && AreAllTokensReady() && !AreAllTokensShown();
    }

    public bool ShouldOpenBagOnBack()
    {
        return !IsBoxOpened();
    }

    public override bool ShouldExitOnBack()
    {
        // Leaving also needs the back button to be visible, which happens after all tokens are
        // shown or after the 10-second wait.
        return IsBoxOpened() && AreAllTokensShown() && btBack.IsActive();
    }

    public bool IsBoxOpened()
    {
        return boxOpened;
    }

    protected override bool AreAllTokensReady()
    {
        return base.AreAllTokensReady();
    }

    protected override CardsSpawnSetup DefineSpawnSetup()
    {
        // Non-timed boxes and timed boxes without a config always use two cards; a config
        // ItemNumber other than 2, 3 or 4 gives Invalid.
        if(!IsTimedBox)
        {
            return CardsSpawnSetup._2Card;
        }

        if(timedBoxConfigRef == null)
        {
            return CardsSpawnSetup._2Card;
        }

        if (timedBoxConfigRef.ItemNumber == 2)
        {
            return CardsSpawnSetup._2Card;
        }
        else if (timedBoxConfigRef.ItemNumber == 3)
        {
            return CardsSpawnSetup._3Card;
        }
        else if (timedBoxConfigRef.ItemNumber == 4)
        {
            return CardsSpawnSetup._4Card;
        }

        return CardsSpawnSetup.Invalid;
    }

    protected override void OnAllTokensShown()
    {
        collectAll.SetActive(false);
        // Once every card is revealed, input and the back button return, and the stock panel is
        // shown except during lucky shot play.
        inputsEnabled = true;
        btBack.gameObject.SetActive(true);

        if (gameManager.CurrentGameState != GameState.GameStateTypes.PlayingLuckyShot)
        {
            stockRoot.SetActive(true);
        }
    }

    public void OpenBox()
    {
        if (boxOpened)//don't allow re-open
        {
            return;
        }

        tapToOpen.SetActive(false);
        btBack.gameObject.SetActive(false);
        // The card index and spawn positions are reset before any cards are dealt for this
        // opening.
        index = 0;
        RetrieveTokensSpawnPositions();
        golf.bag_request.page_type page_type = golf.bag_request.page_type.free;

        // Prize-driven openings skip the server request because their items come another way; if
        // they already arrived through ReceiveItemsEarlier, card setup starts here.
        if (FromPrize != FromPrizeSituation.ProgressiveReward && FromPrize != FromPrizeSituation.GoldenShot)
        {
            if (FromPrize == FromPrizeSituation.Pom)
            {
                GolfPom.Instance.ClaimFinalPrize();
                FromPrize = FromPrizeSituation.NONE;
            }
            else if (IsTimedBox)
            {
                // The selected timed box is identified by its slot id plus one.
                OnTimedBagRequest.SendOpenBag(BoxesManager.Instance.currentSelectedTimedBox.slotId + 1);
            }
            else if (category == BoxCategory.free)
            {
                OnGetFreeCoins.Send(golf.collect_free_bonus_request.game_type_enum.free_box);
            }
            else
            {
                // Any category other than premium or vip, including ones not listed, is sent as a
                // common bag.
                golf.bag_request.bag_type bagType = golf.bag_request.bag_type.common;
                if (category == BoxCategory.premium)
                {
                    bagType = golf.bag_request.bag_type.premium;
                }
                else if (category == BoxCategory.vip)
                {
                    bagType = golf.bag_request.bag_type.vip;
                }

                OnBagRequest.Send(bagType, page_type);
            }
        }
        else
        {
            FromPrize = FromPrizeSituation.NONE;

            if (itemsReceived)
                StartCoroutine(WillSetupAfterSpawn());
        }

        boxOpened = true;
        openTime = TimeManager.time;

        // BoxReward is only started while the page object is active.
        if (this.gameObject.activeSelf)
            boxRewardCoroutine = StartCoroutine(BoxReward());
    }

    private void SendOpenChestAchievement()
    {
        Dictionary<string, object> context = new Dictionary<string, object>();
        context.Add("chestOpen", 1);
        context.Add("chestCategory", (int)category);
        AchievementsManager.Instance.AchievementEvent<open_chest>(context);
    }

    /// <summary>
    /// Items delivered after the box was opened: they are stored, the achievement event is sent and
    /// card setup starts.
    /// </summary>
    public void ReceivedItems(List<BoxItem> items)
    {
        TimedBoxTutorial.OnOpenBoxReceivedItems();

        m_kReceivedItems = items;
        itemsReceived = true;

        SendOpenChestAchievement();

        StartCoroutine(WillSetupAfterSpawn());
    }

    /// <summary>
    /// Stores items and sends the achievement without starting card setup; OpenBox starts it later
    /// for prize openings.
    /// </summary>
    public void ReceiveItemsEarlier(List<BoxItem> items)//When the items arrived even before the box appearance animation plays
    {
        m_kReceivedItems = items;
        itemsReceived = true;

        SendOpenChestAchievement();
    }

    private IEnumerator WillSetupAfterSpawn()
    {
        // Waits until BoxReward has spawned every placeholder card so the item count can be
        // compared with the cards that exist.
        while(cards == null) { yield return new WaitForEndOfFrame(); }
        while (cards.Count < GetTotalEquipTokensCount()) { yield return new WaitForEndOfFrame(); }

        // The item count is cast straight to the enum, so 3 items give the value 3; the matching
        // child of CardsPositions is then found by that value's name.
        currrentSpawnSetup = (CardsSpawnSetup)m_kReceivedItems.Count;

        // With no items the player is given the back button and input, and setup stops below.
        if(currrentSpawnSetup == 0)
        {
            btBack.gameObject.SetActive(true);
            inputsEnabled = true;
        }

        //Delete not used cards
        if(cards.Count > m_kReceivedItems.Count)
        {
            // Extra placeholders are removed from the end: with 4 cards and 2 items, cards 3 and 2
            // are destroyed.
            for(int i = (cards.Count - 1); i >= m_kReceivedItems.Count; i--)
            {
                cards[i].DestroyWithEffect();
            }
        }

        if(currrentSpawnSetup == CardsSpawnSetup.Invalid || currrentSpawnSetup == 0)
        {
            yield break;
        }

        //setup available positions for equip tokens
        Transform positions = CardsPositions.Find(currrentSpawnSetup.ToString());

        // Each child of the chosen layout becomes a destination slot, in child order.
        m_kEquipTokenPositions = new Transform[positions.childCount];
        for (int i = 0; i < m_kEquipTokenPositions.Length; i++)
        {
            m_kEquipTokenPositions[i] = positions.GetChild(i);
        }

        List<BoxItem> items = new List<BoxItem>();
        foreach(BoxItem item in m_kReceivedItems)
        {
            items.Add(item);
        }

        //randomize items
        GameUtils.Shuffle<BoxItem>(items);

        //setup cards
        for (int i = 0; i < items.Count; i++)
        {
            BoxItem item = items[i];

            // If there are more items than spawned cards, another card is spawned from the box
            // before it is indexed.
            if (cards.Count <= i)
            {
                UICard spawnedCard = SpawnCard(box3d.SpawnStartTr);
                if(spawnedCard != null)
                {
                    spawnedCard.FromTimedBox = IsTimedBox;
                }
            }

            cards[i].ChangeDest(m_kEquipTokenPositions[i]);
            // A card shows the item's duplicateItem when one is set, otherwise the item itself.
            cards[i].Setup(item.duplicateItem != null ? item.duplicateItem : item);
        }
    }

    protected override CustomizationItemRarity GetDefaultRarityType()
    {
        // Timed boxes always default to common; other boxes follow category, with anything not
        // premium or vip falling back to common.
        if (IsTimedBox)
        {
            return CustomizationItemRarity.common;
        }

        switch (category)
        {
            case (BoxCategory.premium):
                return CustomizationItemRarity.premium;

            case (BoxCategory.vip):
                return CustomizationItemRarity.vip;

            default:
                return CustomizationItemRarity.common;
        }
    }

    /// <summary>
    /// Clears only the open-state flags; cards and tokens are cleared separately by their callers.
    /// </summary>
    private void Reset()
    {
        boxOpened = false;
        errorShown = false;
        itemsReceived = false;
    }

    /// <summary>
    /// Deals the placeholder cards after the box spawn effect: with 3 tokens, cards appear at 0.25,
    /// 0.5 and 0.75 s and the collect prompt at about 1.0 s.
    /// </summary>
    IEnumerator BoxReward()
    {
        box3d.OnSpawn();

        yield return new WaitForSeconds(0.25f);

        allTokenShown = false;
        tokenShownCount = 0;

        for (int i = 0; i < GetTotalEquipTokensCount(); i++)
        {
            UICard spawnedCard = SpawnCard(box3d.SpawnStartTr);

            if (spawnedCard != null)
            {
                spawnedCard.FromTimedBox = IsTimedBox;
            }

            yield return new WaitForSeconds(0.25f);
        }

        collectAll.SetActive(true);
        boxRewardCoroutine = null;
    }

    private void StopBoxRewardCoroutine()
    {
        if (boxRewardCoroutine != null)
        {
            StopCoroutine(boxRewardCoroutine);
            boxRewardCoroutine = null;
        }
    }

    void SetupStockButton()
    {
        // Timed boxes never show the open-another button.
        if (IsTimedBox)
        {
            btStock.gameObject.SetActive(false);
            return;
        }

        int amount = BoxesManager.Instance.GetBoxAmount(category);
        // The button appears only when the stock count minus one is above zero, and the badge only
        // above one: a count of 3 shows the button with a badge of 2, and a count of 2 shows the
        // button without a badge.
        amount--;

        btStock.gameObject.SetActive(amount > 0);

        if (btStock.gameObject.activeSelf)
        {
            tfStock.text = LocalizationManager.Instance.GetLocaleString("boxes_open_another");

            stockBadge.SetActive(amount > 1);
            if (stockBadge.activeSelf)
            {
                tfStockBadgeLabel.text = amount.ToString();
            }

            // The button icon comes from the box database entry whose key is the category name.
            BoxData currentBoxData = DatabaseHandler.GetDatabaseOfType<BoxDatabase>().Get<BoxData>(category.ToString());
            stockImage.sprite = currentBoxData.icon;
        }
    }

    public void OnBtBackRelease()
    {
        // Ignored while inputs are disabled, such as during dealing or before the 10-second wait
        // ends.
        if (!inputsEnabled)
        {
            return;
        }

        uiManager.HideAll<UIPage>();

        // During lucky shot play all pages are hidden and no page is shown in their place.
        if (gameManager.CurrentGameState != GameState.GameStateTypes.PlayingLuckyShot)
        {
            if (fromShop)
            {
                uiManager.Show<UIShopPage>();
                fromShop = false;
            }
            else
            {
                uiManager.Show<UIMain>();
            }
        }
    }

    public void OnBtStockRelease()
    {
        if (!inputsEnabled)
        {
            return;
        }

        // Opening another box goes through the full setup, which removes the current cards and box
        // first.
        SetupPage(true);
    }

    public void SetCamera(Camera cam)
    {
        this.cam = cam;
    }
}

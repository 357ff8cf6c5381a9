/*
 * Main menu page: when shown it starts the shop particles, puts the 3D scene into menu mode, shows
 * the header and footer, fills in localized button texts and sets up the user, free-coins, boxes
 * and lucky-shot widgets. Only after that does it run the base show logic and turn input on. Its
 * button handlers either send the choice to the GameManager or open another page through the
 * UIManager. While the page is visible it listens to GolfGifts, so the gift badge updates as gifts
 * arrive. The uiManager, uiFooter and gameManager fields are set only during show, so the handlers
 * that use them assume the page has been shown at least once.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMain : UIPage, GolfGifts.UiRefreshRequestListener
{
    public UIUserElement UIUserElement;
    public UIBoxesBar boxesBar;
    public UIFreeCoinsButton FreeCoinsButton;

    [SerializeField]
    private Text TfStandardButton;

    [SerializeField]
    private Text TfRushButton;

    [SerializeField]
    private Text TfExtraButton;

    [SerializeField]
    private Text TfGiftButton;

	[SerializeField]
	private GameObject GiftCounterGo;

	[SerializeField]
	private Text TfGiftCounter;

    [SerializeField]
    private UILuckyShotButton btLuckyShot;
    
    public UILuckyShotButton LuckyShotButton { get { return btLuckyShot; } }
	
	[SerializeField]
	private Button btnTest;

    private UIManager uiManager;
    private UIHeader uiHeader;
    private UIFooter uiFooter;
    private GameManager gameManager;
    private string[] ignoreShowSoundComingFromPages = new string[]{ "UITiersPage", "UIOptionsPopup", "UIUserProfilePanel", "UIRoomPage" };

    /// <summary>
    /// Unity calls Reset in the editor when the component is added or reset, and it caches the
    /// RectTransform into MyRectTransform.
    /// </summary>
    private void Reset()
    {
        MyRectTransform = GetComponent<RectTransform>();
        Button[] buttons = GetComponentsInChildren<Button>();
    }

    protected override void InvokeShowStart()
    {       
        // Offset is worked out again from BaseOffset on every show, so showing the page many times
        // never builds up the -6.
        Offset = (int)BaseOffset - 6;
        Manager<UIParticlesManager>.Instance.PlayAllParticles(ParticleType.Shop);
        GameManager.Instance.Elements3DRef.OnGameMenuEnter();
        // Registered before the first UpdateGiftsUI so that refresh requests arriving later reach
        // this page; InvokeHideEnd removes it again.
        GolfGifts.Instance.UiRefreshRequestEvents.AddListener(this);
        UpdateGiftsUI();
        // Cached here, and OnPlayClickRush, OnPlayClickStandard, OnLeaderboard and the lucky-shot
        // handler read this field, not UIManager.Instance.
        this.uiManager = UIManager.Instance;
        this.uiManager.Hide<UISharedBackground>();
        this.uiManager.UIBackgroundCamera.enabled = true;
        this.uiHeader = uiManager.Show<UIHeader>();
        this.uiFooter = uiManager.Show<UIFooter>();
        this.SetupTexts();
        this.gameManager = GameManager.Instance;
        this.UIUserElement.Initialize();
        this.FreeCoinsButton.SetupFreeCoins();
        boxesBar.Setup();
        this.uiFooter.SelectButton(FooterButtonIds.Home);
        this.uiHeader.UpdateCurrency();
        this.uiHeader.SetupLayout(UIHeader.Layout.AllButtons);
        TimedBoxTutorial.OnMainEntered();
        this.btLuckyShot.OnShow();
		// The base show runs after all widgets are filled in, and input is enabled last, so
		// nothing can be tapped before setup is done.
		base.InvokeShowStart();
        InputProvider.Instance.enabled = true;
    }

    private void SetupTexts()
    {
        LocalizationManager lm = LocalizationManager.Instance;
        this.TfStandardButton.text = lm.GetLocaleString("menu_classic");
        this.TfRushButton.text = lm.GetLocaleString("menu_rush");
        this.TfExtraButton.text = lm.GetLocaleString("lucky_shot");
        this.TfGiftButton.text = lm.GetLocaleString("menu_gifts");
    }

    private void OnPlayerAvatarReceived()
    {
        this.UIUserElement.Initialize();
    }

    private void OnUserInfoReceived()
    {
        this.UIUserElement.Initialize();
    }

    protected override void InvokeShowEnd()
    {
		base.InvokeShowEnd();
    }

    protected override void InvokeHideEnd()
    {
        // Closes the boxes bar and leaves 3D menu mode before the base hide, then stops listening
        // for gift refreshes.
        boxesBar.OnClose();
        GameManager.Instance.Elements3DRef.OnMenuExit();
        base.InvokeHideEnd();
		GolfGifts.Instance.UiRefreshRequestEvents.RemoveListener (this);
    }

    /// <summary>
    /// Left empty, so showing and hiding this page plays no sound.
    /// </summary>
    public override void PlayShowSound()
    {
    }

    public override void PlayHideSound()
    {

    }

    /// <summary>
    /// On this page the back button quits the game instead of going back.
    /// </summary>
    public override void OnBackButton()
    {
        GolfBackButton.Instance.QuitGame();
    }

    /// <summary>
    /// Applies the current language again to this page's texts, the footer and the coin and boxes
    /// widgets; it uses uiFooter, which is only set once the page has been shown.
    /// </summary>
    public void OnChangeLanguage()
    {
        SetupTexts();
        uiFooter.SetupTexts();
        FreeCoinsButton.SetupFreeCoins();
        boxesBar.Setup(true);
    }

    public void OnPlayClick()
    {
        gameManager.StartGame();
    }

	public void OnPlayClickRush()
	{
		// The gameplay type is stored on the GameManager before UITiersPage opens, so the tiers
		// page opens with the mode already chosen.
		this.gameManager.SelectedGameplayType = GameManager.GameplayTypes.rush;
        this.uiManager.Show<UITiersPage>();
	}

	public void OnPlayClickStandard()
	{
		this.gameManager.SelectedGameplayType = GameManager.GameplayTypes.standard;
        this.uiManager.Show<UITiersPage>();
	}

    public void OnMatchmakingCancel()
    {
        gameManager.LeaveMatch();
    }

    public void OnQuitClick()
    {
        gameManager.QuitGame();
    }

    public void Signal_OnExtraRelease()
    {
        UIManager.Instance.Show<UIExtraPopup>();
    }

    public void OnOpenSpinAndWinPanel()
    {
    }

    public void OnBtLeaderboardRelease()
    {
        this.uiManager.Show<UIComingSoonPopup>();
    }

    /// <summary>
    /// UILuckyShotButton.IsClicked is a static flag that this handler shares with
    /// OnLuckyShotUpdateResponse, so a second tap is ignored while a request is pending; the
    /// blocking popup stops other input while the update request is out.
    /// </summary>
    public void OnBtLuckyShotRelease()
    {
        if(UILuckyShotButton.IsClicked)
            return;
        Manager<UIParticlesManager>.Instance.StopAllParticles(ParticleType.Shop);
        UILuckyShotButton.IsClicked = true;
        uiManager.Show<UIInputBlockingPopup>();
        OnLuckyShot.UpdateRequest();
    }

    /// <summary>
    /// Static, so the response path can call it without an instance; it starts the lucky shot only
    /// when a click is pending, so a response that no click asked for does nothing.
    /// </summary>
    public static void OnLuckyShotUpdateResponse()
    {
        if(UILuckyShotButton.IsClicked)
        {
            UILuckyShotButton.IsClicked = false;
            LuckyShotManager.Instance.StartGameLuckyShot();
        }
    }

    public void OnBtGiftingRelease()
    {
        // Without a login it shows the login popup and stops; with one, it sets the static
        // SocialTab to Inbox before Show so the social page opens on the inbox, with its back
        // button hidden.
        if (!GolfFacebook.Instance.IsLoggedIn)
        {
            UIManager.Instance.Show<UIFacebookInviteLoginPopup>();

            return;
        }

        UISocialPage.SocialTab = UISocialPage.SocialTabs.Inbox;
        UIManager.Instance.Show<UISocialPage>().ToggleBackButton( false );
    }
	
	/// <summary>
	/// Shows the currency feedback and adds soft currency at btnTest's position; OnTESTCLICK2 does
	/// the same with hard currency.
	/// </summary>
	public void OnTESTCLICK()
	{
        var x = UIManager.Instance.Show<UICurrencyFeedback>();

        Debug.Log("CurrencyFeedback == null? " + (x == null) + " , btnTest is Null? " + (btnTest == null));

		x.AddCurrency( 5000, 80, UICurrency.CurrencyTypes.Soft, btnTest.transform.position, false );
	}
	
	public void OnTESTCLICK2()
	{
        var x = UIManager.Instance.Show<UICurrencyFeedback>();

        Debug.Log("CurrencyFeedback == null? " + (x == null) + " , btnTest is Null? " + (btnTest == null));

        x.AddCurrency( 5000, 80, UICurrency.CurrencyTypes.Hard, btnTest.transform.position, false );
	}

	/// <summary>
	/// Explicit interface implementation called by GolfGifts, and all it does is rebuild the gift
	/// badge.
	/// </summary>
	void GolfGifts.UiRefreshRequestListener.OnUiRefreshRequested()
	{
		UpdateGiftsUI ();
	}
	
	/// <summary>
	/// The badge count is received gifts plus gift requests that can be fulfilled, or 0 when logged
	/// out; for example, 3 gifts and 2 requests show "5", while 0 hides the badge and leaves its
	/// old text untouched.
	/// </summary>
	private void UpdateGiftsUI()
	{
		uint totalReceivedGifts = GolfFacebook.Instance.IsLoggedIn 
			? (uint)(GolfGifts.Instance.GetAllReceivedGifts().Count
			+ GolfGifts.Instance.GetAllFullfillableGiftRequests().Count)
			: 0;
		
		GiftCounterGo.SetActive (totalReceivedGifts > 0);

        if (totalReceivedGifts > 0)
		{
			TfGiftCounter.text = totalReceivedGifts.ToString();
		}
	}
}

/*
 * Drives one pooled tier card in the tier carousel. Setup fills the card from a TierConfig:
 * colours, prize, fee, online count, XP, lock text, new-holes badge and images. It also decides
 * whether the download overlay starts visible. When play is pressed, the card checks the level
 * lock; for tiers not bundled locally, it starts environment/hole and monkey database downloads
 * before handing the tier ID to UITiersPage. While downloading, the card listens to both download
 * managers, Update polls combined progress, and OnPackageDownloadEnded hides the overlay or shows
 * the retry panel; subscriptions are dropped on each Setup and on disable, since cards are reused
 * for other tiers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.UI;
using DALTETEC.Core;

//this class refers to each item on the scroller view
public class UITierItem : MonoBehaviour, AssetBundleDownloadsManager.IListener
{
	/// <summary>
	/// Prefix of the PlayerPrefs key for the new-holes timestamp, and also the default returned
	/// when nothing is stored, which Setup reads as no timestamp saved.
	/// </summary>
	public static string headerTime = "time";

	public Image TierSnap;                      //Snap reference 
	public Image TierLogo;                      //Logo reference
	public Image ImgBg;                         //Background reference
	public Image[] ImgBoxBgs; 	                //Background for the boxes in metal tiers
	public Image ImgTierImageStroke;            //Logo's stroke reference
    public Image BgLock;
    public Image BgDownloading;
	public GameObject RootFeeGO;
	public GameObject RootOnlineGO;
  public GameObject RootPrizeGO;
  public Text tfPrizeLabel;

  public Text TfPrizeValue;
  public Text TfOnlineLabel;
  public Text TfOnlineValue;
  public Text TfFeeLabel;
  public Text TfFeeValue;
	public Text TfNewHoles;

    public Shadow[] ShadowsList;        

    public Button Button;
    public Animation anim;
	public AnimationClip flipForInfoClip;
	public AnimationClip flipForPlayClip;
	public Animation lockedGoAnimation;
	public GameObject newHoleObj;
	public GameObject infoContent;
	public GameObject content;
	/// <summary>
	/// Set by the scroller; true only on the card showing the centered tier, and the play handler
	/// ignores presses while it is false.
	/// </summary>
	public bool BtnsEnabled;
  public RectTransform titleRT;
  /// <summary>
  /// Tier currently shown; assigned in Setup and null on a pooled card that has never been set up.
  /// </summary>
  public TierConfig InternalTierConfig { get; internal set; }

	//Information Content references
	[Header("Information Content references")]
	[SerializeField]
	private Text BestPrizeLabel;
	[SerializeField]
	private Text BestPrizeText;
	[SerializeField]
	private Text BestXpText;
	[SerializeField]
	private Text BestXpLabel;
	public Gradient infoBg;
	public Text tfMode;
	public Text tfModeDescription;
	public Image modeIcon;
	public Text tfDescription;
	public Text tfWinLabel;
	public Text tfRemainingStars;
	public Text tfForNextRankLabel;
	public Text tfTierRankLabel;
	public List<Image> starsImage;
	public Color filledStarColor;
	public Color emptyStarColor;
	public RectTransform progressBG;
	public RectTransform progressFill;

	[SerializeField]
	private GameObject downloadingRoot;
	[SerializeField]
	private Image downloadingProgress;
	[SerializeField]
	private Image downloadingProgressStroke;
	[SerializeField]
	private Text tfDownloadingProgress;
	[SerializeField]
	private Text tfLoading;
	[SerializeField]
	private GameObject downloadingErrorRoot;
	[SerializeField]
	private Text tfDownloadingErrorBtnLabel;
	[SerializeField]
	private GameObject iconLoadingImages;

	[SerializeField]
	private GameObject lockedRoot;
	[SerializeField]
	private Text tfLocked;

	private UIManager uiManager;
	/// <summary>
	/// True while the info face is showing after the flip; OnItemChanged uses it so only cards on
	/// the info side are flipped back.
	/// </summary>
	private bool isDisplayingInfo;
	/// <summary>
	/// Package awaited for the logo and snap sprites; empty when the images are already available.
	/// </summary>
	private string imagesBundleName;
	/// <summary>
	/// Environment scene name; finished package names starting with it are treated as this tier's
	/// environment downloads.
	/// </summary>
	private string bundleName;


	/// <summary>
	/// Editor-time wiring by child path under anim/content and anim/infoContent; the prize, online
	/// and fee roots must already be assigned, because their texts are looked up beneath them.
	/// </summary>
	void Reset()
	{
		TierSnap = transform.Find("anim/content/TierSnap").GetComponent<Image>();
		TierLogo = transform.Find("anim/content/TierLogo").GetComponent<Image>();
	  TfPrizeValue = RootPrizeGO.transform.Find("TfPrizeValueRoot/TfPrizeValue").GetComponent<Text>();
		tfPrizeLabel = RootPrizeGO.transform.Find("TfPrizeValueRoot/TfPrizeLabel").GetComponent<Text>();
		TfOnlineLabel = RootOnlineGO.transform.Find("TfOnlineLabel").GetComponent<Text>();
		TfFeeLabel = RootFeeGO.transform.Find("TfFeeLabel").GetComponent<Text>();
		Button = transform.Find("anim/content/Bt").GetComponent<Button>();
		content = transform.Find("anim/content").gameObject;
		infoContent = transform.Find("anim/infoContent").gameObject;
	}

  private void Update()
  {
    // Spins the loading icon at 150 degrees per second of the master time source while tier images
    // are pending.
    if (iconLoadingImages.activeSelf)
    {
      iconLoadingImages.transform.Rotate(-Vector3.forward, TimeManager.Instance.MasterSource.DeltaTime * 150);
    }

	  // Polls combined progress each frame while the overlay is visible; 0.123 shows as 13%
	  // because of the ceiling, and reaching 1.0 hides the overlay.
	  if (downloadingRoot.activeInHierarchy)
		{
			List<int> holes = GetHolesRequired();
			float progress = EnvAndHolesDownloadsManager.Get()
				.GetAssetBundlesLoadProgressWithMonkeys(InternalTierConfig.Environment, holes);
			downloadingProgress.fillAmount = progress;
		  tfDownloadingProgress.text = Mathf.CeilToInt(progress * 100).ToString() + "%";

			if (progress >= 1.0f)
			{
				downloadingRoot.SetActive(false);
			}
		}
  }

	//On disable, ensure that the object is no longer subscribed to the download managers
	void OnDisable()
	{
		// Each manager is null-checked before use, so disabling works even when a manager instance
		// is absent.
		if (EnvAndHolesDownloadsManager.Get() != null && EnvAndHolesDownloadsManager.Get().IsSubscribed(this))
		{
			EnvAndHolesDownloadsManager.Get().Unsubscribe(this);
		}

		if (MonkeyDatabasesDownloadManager.Get() != null && MonkeyDatabasesDownloadManager.Get().IsSubscribed(this))
		{
			MonkeyDatabasesDownloadManager.Get().Unsubscribe(this);
		}
	}

	/// <summary>
	/// Holes scheduled for download at the player's current level, filtered to this tier's
	/// environment; the same list feeds progress, download start and completion checks, and is
	/// empty when none match.
	/// </summary>
	private List<int> GetHolesRequired()
	{
		List<int> result = new List<int>();

		List<HoleConfig> holesToDownload = ConfigurationManager.Instance.StageDownloadHelperConfigs.GetHolesToDownloadForLevel(PlayerData.Instance.ActivityDetails.Level);
		for (int i = 0; i < holesToDownload.Count; i++)
		{
			if (holesToDownload[i].EnvironemntId == InternalTierConfig.Environment)
			{
				result.Add(holesToDownload[i].ID);
			}
		}

		return result;
	}
  
	//Locked view play animation
	public void Signal_OnLockedTierRelease()
	{
		// Cards without a locked animation ignore the tap, and an animation already playing is not
		// restarted.
		if (lockedGoAnimation == null)
			return;

		if (lockedGoAnimation.isPlaying == false)
		{
			lockedGoAnimation.Play();
		}
	}

	//The play button calls this method. If this tier environment bundles are not downloaded yet, start downloading them,
	//otherwise continue to play
  public void Signal_OnBtTierRelease()
	{
		// Only the centered card accepts presses.
		if (!BtnsEnabled)
			return;

		EnvironmentConfig envConfig = ConfigurationManager.Instance.HolesConfigs.GetEnvConfig(InternalTierConfig.Environment);

		// A tier still locked by level returns before any download starts.
		if (InternalTierConfig.LevelLock > PlayerData.Instance.ActivityDetails.Level)
		{
			return;
		}

		// Nothing starts while the download manager reports changed bundles.
		if (EnvAndHolesDownloadsManager.AreBundlesChanged())
			return;

		// Local tiers go straight to play. Otherwise both managers are asked to start, and play
		// proceeds only if both report the environment and the required holes as downloaded; if
		// not, the overlay is shown and the card waits for completion events.
		if (envConfig.DownloadRule != AssetBundles.BundleDownloadRule.Local)
		{
			List<int> holesConfig = GetHolesRequired();

			EnvAndHolesDownloadsManager.Get().StartDownloadAssetBundles(InternalTierConfig.Environment, holesConfig);
			MonkeyDatabasesDownloadManager.Get().StartDownloadAssetBundles(InternalTierConfig.Environment, holesConfig);
			bool isDownloaded = EnvAndHolesDownloadsManager.Get().AreAssetBundlesDownloaded(InternalTierConfig.Environment, holesConfig)
			                    && MonkeyDatabasesDownloadManager.Get().AreAssetBundlesDownloaded(InternalTierConfig.Environment, holesConfig);
			if (!isDownloaded)
			{
				ShowDownloading();
				return;
			}
		}
			
		// Hands the tier ID to the tiers page's play handler.
		uiManager.Get<UITiersPage>().OnBtPlayRelease(InternalTierConfig.ID);
		
	}
  
	//The icon info button calls this method. We play the fliper animation to show the infoContent
	public void Signal_OnBtInfoRelease()
	{
		// Swapping the clip on the same Animation before Play picks the flip direction.
		anim.clip = flipForInfoClip;
		anim.Play();
		isDisplayingInfo = true;
	}
  
  public void Signal_OnBtBackToPlayRelease()
  {
    anim.clip = flipForPlayClip;
    anim.Play();
		isDisplayingInfo = false;
	}

	//This method setups the tiers views with the information, its called by the UITiersScroller class in the ItemsPool
	public void Setup(TierConfig tierConfig, GameObject scrollerGo)
	{
		// Cards are pooled and set up again for other tiers, so subscriptions left from a previous
		// tier are dropped first.
		if (EnvAndHolesDownloadsManager.Get().IsSubscribed(this))
		{
			EnvAndHolesDownloadsManager.Get().Unsubscribe(this);
		}
		if (MonkeyDatabasesDownloadManager.Get().IsSubscribed(this))
		{
			MonkeyDatabasesDownloadManager.Get().Unsubscribe(this);
		}

		uiManager = UIManager.Instance;
		Button.gameObject.SetActive(true);

		// Stops and resets the locked animation so a reused card does not keep the previous tier's
		// animation state.
		if (lockedGoAnimation != null)
		{
			lockedGoAnimation.Stop();
			GameUtils.Reset(lockedGoAnimation);
		}
	    InternalTierConfig = tierConfig;

		// Both overlays start hidden; the progress overlay reopens only if this tier's bundles are
		// already downloading.
		downloadingRoot.SetActive(false);
		downloadingErrorRoot.SetActive(false);
		bundleName = string.Empty;

		EnvironmentConfig envConfig = ConfigurationManager.Instance.HolesConfigs.GetEnvConfig(InternalTierConfig.Environment);

		if (envConfig.DownloadRule != AssetBundles.BundleDownloadRule.Local)
		{
			List<int> holesConfigs = GetHolesRequired();

			if (EnvAndHolesDownloadsManager.Get().AreAssetBundlesDownloading(InternalTierConfig.Environment, holesConfigs)
			|| MonkeyDatabasesDownloadManager.Get().AreAssetBundlesDownloading(InternalTierConfig.Environment, holesConfigs)
			)
			{
				ShowDownloading();
			}

			tfDownloadingErrorBtnLabel.text = LocalizationManager.Instance.GetLocaleString("network_error_retry");
		}

		// OnPackageDownloadEnded matches finished packages against this name by prefix.
		bundleName = envConfig.SceneName;

		lockedRoot.SetActive(false);

		//checking if the tier is locked by level
		if (InternalTierConfig.LevelLock > PlayerData.Instance.ActivityDetails.Level)
		{
			lockedRoot.SetActive(true);
			tfLocked.text = LocalizationManager.Instance.GetLocaleString("unlocks_at_level")
				.Replace("$1", InternalTierConfig.LevelLock.ToString());
		}

	  SetupTierImages();

		ImgBg.color = InternalTierConfig.BgColor;
		ImgTierImageStroke.color = InternalTierConfig.ImgStrokeColor;
	  BgLock.color = InternalTierConfig.BgBoxColor;
	  BgDownloading.color = InternalTierConfig.BgBoxColor;

		for (int i = 0; i < ImgBoxBgs.Length; i++)
		{
			ImgBoxBgs[i].color = InternalTierConfig.BgBoxColor;
		}

		for (int i = 0; i < ShadowsList.Length; i++)
		{
			ShadowsList[i].effectColor = InternalTierConfig.FontShadowColor;
		}

		// Substituting the "$" template leaves just the group-separated first prize, reused below
		// for BestPrizeText.
		string prizeString = "$";
		prizeString = prizeString.Replace("$", StringUtils.FormatGroupSeparator(InternalTierConfig.Prizes[0]));

	  if (TfPrizeValue != null)
	  {
	    TfPrizeValue.text = prizeString;
	  }

	  if (tfPrizeLabel != null)
	  {
			// Any "$" in the localized prize label becomes a space.
			tfPrizeLabel.text = LocalizationManager.Instance.GetLocaleString("tier_prize")
				.Replace("$", " ");		
	  }

		if (tfLoading != null)
		{
			tfLoading.text = LocalizationManager.Instance.GetLocaleString("menu_downloading_new_levels");
		}

		TfFeeLabel.text = LocalizationManager.Instance.GetLocaleString("tier_fee") + ": ";
		TfFeeValue.text = StringUtils.FormatGroupSeparator(InternalTierConfig.Fee);

		if (TfOnlineLabel != null)
		{
			TfOnlineLabel.text = LocalizationManager.Instance.GetLocaleString("tier_players_online") + ": ";
			TfOnlineValue.text = StringUtils.FormatGroupSeparator(InternalTierConfig.GetTierDisplayPopulation());
		}

		if(BestPrizeLabel != null)
		{
			BestPrizeLabel.text = LocalizationManager.Instance.GetLocaleString("tier_best_prizes");
		}

		if(BestPrizeText != null)
		{
			BestPrizeText.text = prizeString;
		}

		if(BestXpText != null)
		{
			BestXpText.text = StringUtils.FormatGroupSeparator(InternalTierConfig.RewardXpWin[0]);
		}

		if(BestXpLabel != null)
		{
			BestXpLabel.text = LocalizationManager.Instance.GetLocaleString("tier_xp");
		}


    //set the content as active and hide the info content
    if (content != null)
      content.SetActive(true);

    if (infoContent != null)
      infoContent.SetActive(false);

		isDisplayingInfo = false;

		if (newHoleObj != null)
		{
			// Key is headerTime + player ID + tier ID; with nothing stored, the default headerTime
			// comes back and the badge stays hidden.
			String savedTicks = PlayerPrefs.GetString(headerTime + PlayerData.Instance.Id + tierConfig.ID, headerTime);
			
			if (!savedTicks.Equals(headerTime))
			{
				// The stored value is parsed as DateTime ticks, and the badge shows while elapsed
				// time is under newHolesBadgeTime seconds: 3600 s elapsed against 86400 shows it.
				// With the config default of 0, it stays hidden for any past timestamp.
				var ticks = (DateTime.Now.Ticks - Int64.Parse(savedTicks));
				TimeSpan elapsedSpan = new TimeSpan(ticks);
				 
				if (elapsedSpan.TotalSeconds < ConfigurationManager.Instance.GeneralConfigs.GetIntValue("newHolesBadgeTime", 0))
				{
					newHoleObj.SetActive(true);
					TfNewHoles.text = LocalizationManager.Instance.GetLocaleString("new_holes");
				}
				else
				{
					newHoleObj.SetActive(false);
				}
			}
			else
			{
				newHoleObj.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Called by the scroller with whether this card is centered; a card on its info face flips
	/// back once it leaves the center.
	/// </summary>
	public void OnItemChanged(bool isCurrentlyActive)
	{
		if (!isDisplayingInfo)
		{
			return;
		}

    if (!isCurrentlyActive)
    {
      Signal_OnBtBackToPlayRelease();
    }
	}

	/// <summary>
	/// Sprites come from a downloaded package when the tier has a package name, otherwise from the
	/// local SpriteDatabase by sprite name. While the package's logo is unavailable, both images
	/// hide, a spinner shows, and imagesBundleName records the package so OnPackageDownloadEnded
	/// can rerun this. TierSnap is optional; TierLogo is used without a null check.
	/// </summary>
	private void SetupTierImages()
	{
		imagesBundleName = string.Empty;
		iconLoadingImages.SetActive(false);

		bool hasPackageName = false;
		if (ConfigurationManager.Instance.TiersConfigs.TiersConfigByID.ContainsKey(InternalTierConfig.ID)
			&& ConfigurationManager.Instance.TiersConfigs.TiersConfigByID[InternalTierConfig.ID].PackageName != string.Empty)
		{
			hasPackageName = true;
			if (TierImagesDownloadsManager.Get().GetLogoSprite(InternalTierConfig.PackageName) == null)
			{
				if(TierSnap !=null)
					TierSnap.gameObject.SetActive(false);
				TierLogo.gameObject.SetActive(false);
				iconLoadingImages.gameObject.SetActive(true);
				imagesBundleName = ConfigurationManager.Instance.TiersConfigs.TiersConfigByID[InternalTierConfig.ID].PackageName;
				return;
			}
		}
		iconLoadingImages.SetActive(false);

		Sprite tierSnap;
		Sprite tierLogo;
		if (hasPackageName)
		{
			tierSnap = TierImagesDownloadsManager.Get().GetSnapSprite(InternalTierConfig.PackageName);
			tierLogo = TierImagesDownloadsManager.Get().GetLogoSprite(InternalTierConfig.PackageName);
		}
		else
		{
			tierSnap = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>(InternalTierConfig.InternalTierSnapSpriteName);
			tierLogo = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>(InternalTierConfig.InternalTierLogoSpriteName);
		}

		if (TierSnap != null)
			TierSnap.gameObject.SetActive(true);
		TierLogo.gameObject.SetActive(true);

		if (TierSnap != null)
			TierSnap.sprite = tierSnap;
		TierLogo.sprite = tierLogo;
	}

	/// <summary>
	/// Tints the progress bar in the tier colour, empties it and subscribes to both managers; the
	/// next Setup or OnDisable removes these subscriptions.
	/// </summary>
	private void ShowDownloading()
	{
		downloadingProgress.color = InternalTierConfig.BgColor;
		downloadingProgressStroke.color = InternalTierConfig.BgColor;
		downloadingErrorRoot.SetActive(false);
		downloadingRoot.SetActive(true);
		downloadingProgress.fillAmount = 0f;
		tfDownloadingProgress.text = String.Empty;

		EnvAndHolesDownloadsManager.Get().Subscribe(this);
		MonkeyDatabasesDownloadManager.Get().Subscribe(this);
	}

  private void SetupInfoContent()
  {
  }

	private bool CheckNewVersionTier()
	{
		return false;
	}

  public int GetPriority()
  {
    return 0;
  }

  public void OnRequestReceived()
  {
    
  }

	public void OnPackageDownloadStarted(string packageName)
	{

	}

	/// <summary>
	/// For the image package, success reloads the sprites and failure leaves the spinner; either
	/// way the method returns. For environment packages, success hides the overlay only once both
	/// managers report every required bundle downloaded, since other packages of the set may still
	/// be pending. An error swaps the overlay for the retry panel.
	/// </summary>
	public void OnPackageDownloadEnded(string packageName, string error)
  {
	  if (packageName.Equals(imagesBundleName))
    {
      if (string.IsNullOrEmpty(error))
      {
        SetupTierImages();
      }
	    return;
    }

    if (packageName.StartsWith(bundleName))
    {
			if (string.IsNullOrEmpty(error))
			{
				List<int> holes = GetHolesRequired();
				if (EnvAndHolesDownloadsManager.Get().AreAssetBundlesDownloaded(InternalTierConfig.Environment, holes)
					&& MonkeyDatabasesDownloadManager.Get().AreAssetBundlesDownloaded(InternalTierConfig.Environment, holes))
				{
					downloadingRoot.SetActive(false);
				}
			}
			else
			{
				downloadingRoot.SetActive(false);
				downloadingErrorRoot.SetActive(true);
			}
	  }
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

	}

	public void OnUpdateContentAllowed()
	{
		
	}
}

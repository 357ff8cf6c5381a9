/*
 * Plugs the game into the shared GDPR manager. Awake registers three nested implementations: one
 * showing and dismissing consent popups, one forwarding consent events to GolfAnalytics, and one
 * reading and setting ad state in GolfVideoAds. Start subscribes to the configuration event, whose
 * handler builds privacy-policy and ad-consent parameters with defaults for missing keys. When
 * session state arrives, the GDPR token is extracted and Initialize chooses the production or
 * development endpoint from the server category before the base initialization runs.
 */
using Mit_McServices.CompanyInfo;

public class GolfGDPR : GDPRManager
{
    public class UserInterface : GDPRUserInterface
    {
        public void ShowPrivacyPolicyPopup()
        {
            UIPrivacyPolicyPopup.PrivacyPolicyType privacyPolicyToShow;

            // With the ad-consent variation on, the popup asks for ad consent in an
            // interstitials-only or rewards form depending on video ad state; otherwise it shows
            // only the policy.
            if ( GolfGDPR.Instance.ShouldUseVariationPolicyWithAdConsent )
            {
                if ( GolfVideoAds.Instance.JustInterstitialsAreEnabled )
                {
                    privacyPolicyToShow = UIPrivacyPolicyPopup.PrivacyPolicyType.AdConsentJustInterstitials;
                }
                else
                { 
                    privacyPolicyToShow = UIPrivacyPolicyPopup.PrivacyPolicyType.AdConsentWithRewards;
                }
            }
            else
            {
                privacyPolicyToShow = UIPrivacyPolicyPopup.PrivacyPolicyType.JustPrivacyPolicy;
            }

            // Show returns the panel, which is then configured with the chosen type.
            UIPrivacyPolicyPopup popup = UIManager.Instance.Show<UIPrivacyPolicyPopup>();
            popup.Setup( privacyPolicyToShow );
        }

        public void DismissPrivacyPolicyPopup()
        {
            UIPrivacyPolicyPopup popup = UIManager.Instance.Get<UIPrivacyPolicyPopup>();
            // Get yields null when the popup is not present, in which case nothing is dismissed.
            if ( popup != null )
            {
                popup.DismissPanel();
            }
        }

        public void ShowTargetedAdsPopup( bool isRevokingConsent )
        {
            // Revoking consent uses the dedicated targeted-ads popup; granting reuses the privacy
            // popup in its TargetedAds mode.
            if ( isRevokingConsent )
            {
                UITargetAdsPopup popup = UIManager.Instance.Show<UITargetAdsPopup>();
                popup.Setup( isRevokingConsent );
                return;
            }

            UIPrivacyPolicyPopup privacyPolicyPopup = UIManager.Instance.Show<UIPrivacyPolicyPopup>();
            privacyPolicyPopup.Setup( UIPrivacyPolicyPopup.PrivacyPolicyType.TargetedAds );
        }

        public void DismissTargetedAdsPopup()
        {
            // Both panels are checked because ShowTargetedAdsPopup may have opened either.
            UIPrivacyPolicyPopup privacyPolicyPopup = UIManager.Instance.Get<UIPrivacyPolicyPopup>();
            if ( privacyPolicyPopup != null )
            {
                privacyPolicyPopup.DismissPanel();
            }
            UITargetAdsPopup targetAdsPopup = UIManager.Instance.Get<UITargetAdsPopup>();
            if ( targetAdsPopup != null )
            {
                targetAdsPopup.DismissPanel();
            }
        }

        public void ShowAdCannotBeTriggeredPopup()
        {
            UIManager.Instance.Show<UITargetAdsNegativePopup>();
            
            // The free-coins popup is told only if it is currently present.
            UIFreeCoinsPopup freeCoinsPopup = UIManager.Instance.Get<UIFreeCoinsPopup>();
            if ( freeCoinsPopup != null )
            {
                freeCoinsPopup.OnAdCannotBeTriggeredPopupShown();
            }
        }
    }

    public class Analytics : GDPRAnalytics
    {
        public void TrackUserSawPrivacyPolicyPopup()
        {
            GolfAnalytics.Instance.OnGdprPrivacyPolicyPopupSeen();
        }

        public void TrackPrivacyPolicyAdPermission( bool adConsentIsGiven )
        {
            GolfAnalytics.Instance.OnGdprPrivacyPolicyAdPermission( adConsentIsGiven );
        }

        public void TrackOptionsTargetedAdsAllowed()
        {
            GolfAnalytics.Instance.OnGdprOptionsTargetedAdsAllowed();
        }

        public void TrackUserSawTargetedAdsPopup( bool isRevokingConsent )
        {
            GolfAnalytics.Instance.OnUserSawTargetedAdsPopup( isRevokingConsent );
        }

        public void TrackAdConsentPopupChoice( bool isRevokingConsent, bool adConsentIsGiven )
        {
            GolfAnalytics.Instance.OnAdConsentPopupChoice( isRevokingConsent, adConsentIsGiven );
        }
    }

    public class GameInteractions : GDPRGameInteractions
    {
        public void UpdateTargetedAdsConsentChoice( bool adConsentIsGiven )
        {
            GolfVideoAds.Instance.SetTargetedAdsConsentState( adConsentIsGiven );
        }

        public bool GetVideoAdsAreEnabled()
        {
            return GolfVideoAds.Instance.VideoAdsAreEnabled;
        }

        public bool GetInterstitialsAreEnabled()
        {
            // Interstitials count as enabled only when video ads enable them and the user is not a
            // purchaser.
            return GolfVideoAds.Instance.InterstitialsAreEnalbed && !GolfInApps.Instance.UserIsPurchaser;
        }
    }

    
    public static new GolfGDPR Instance
    {
        get { return ( GolfGDPR )GDPRManager.instance ; }
    }

    //  Unity methods -----------------------------------------------
    void Awake()
    {
        base.Awake();
        // Implementations are set right after base setup, before Start and any configuration
        // callback.
        SetImplementations( new Analytics(), new UserInterface(), new GameInteractions() );
    }

    void Start()
    {
        // Requires ConfigurationManager.Instance to exist by the time Start runs.
        ConfigurationManager.Instance.ConfigurationFileProcessed += OnConfigDataParsed;
    }

    /// <summary>
    /// Hides, not overrides, the base Initialize: only calls made through a GolfGDPR reference pick
    /// the endpoint here.
    /// </summary>
    public new void Initialize( string userId, string countryCode, string token )
    {
        // Only the Live server category uses the production endpoint; every other category uses
        // development.
        if( GolfNetworkManager.Instance.CurrentServerData.Category == ServerData.ServerCategory.Live )
        {
            endpointUrl = endpointUrl_Production;
        }
        else
        {
            endpointUrl = endpointUrl_Development;
        }

        base.Initialize( userId, countryCode, token );
    }

    void OnConfigDataParsed()
    {
        // Without GDPR configuration the handler returns and sets no parameters.
        if( ConfigurationManager.Instance == null || ConfigurationManager.Instance.GdprConfigs == null )
        {
            return;
        }

        GdprConfigHandler gdprConfigHandler = ConfigurationManager.Instance.GdprConfigs;

        // Missing keys fall back to the defaults given, so an empty config gives an enabled popup
        // with the ad-consent variation, shown at most 5 times every 2 sessions, and an ad-consent
        // request interval of 1.
        PrivacyPolicyParameters privacyPolicyParameters = new PrivacyPolicyParameters
        {
            isEnabled                           = gdprConfigHandler.GetBoolValue( "privacyPolicyPopupIsEnabled", true ),
            variationJustPolicyIsEnabled        = gdprConfigHandler.GetBoolValue( "enableVariationJustPrivacyPolicy", false ),
            variationPolicyWithAdConsentIsEnabled = gdprConfigHandler.GetBoolValue( "EnableVariationPolicyWithAdConsent", true ),
            repetitionsMaxTimes                 = gdprConfigHandler.GetIntValue( "privacyPolicyPopupRepetitionsMaxTimes", 5 ),
            repetitionsSessionsInterval         = gdprConfigHandler.GetIntValue( "privacyPolicyPopupRepetitionsSessionsInterval", 2 )
        };

        AdConsentParameters adConsentParameters = new AdConsentParameters()
        {
            denialTakesToVideo                  = gdprConfigHandler.GetBoolValue( "adConsentDenialTakesToVideo", false ),
            repetitionsRequestsInterval         = gdprConfigHandler.GetIntValue( "adConsentPopupRepetitionsRequestsInterval", 1 )
        };

        Instance.SetConfigurationParameters( privacyPolicyParameters, adConsentParameters );
    }

    public void OnSessionStateReceived( golf.session_state data )
    {
        string token = string.Empty;
        // The first GDPR entry wins; with none the token stays empty and is still passed on.
        foreach ( var sessionData in data.subsystem_auth_token_data )
        {
            if( sessionData.type == golf.subsystem_auth_token.subsystem_type.GDPR )
            {
                token = sessionData.token;
                break;
            }
        }

        // Calls this class's Initialize, so the endpoint is chosen before the base one runs.
        Initialize( PlayerData.Instance.Id, PlayerData.Instance.ActivityDetails.CountryCode, token );
    }

    public void OpenLinkToPrivacyPolicy()
    {
        CompanyInfoManager.Instance.DisplayPrivacyPolicy();

        GolfAnalytics.Instance.OnGdprPrivacyPolicyLink();
    }
}

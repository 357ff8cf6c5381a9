using UnityEngine.UI;

// Options: music, sounds, language, the friends-status switches and the store's restore.
public class UIOptionsPage : UIPage
{
    public Button BtMusic;
    public Text TfMusic;
    public Button BtSounds;
    public Text TfSounds;
    public Button BtLanguage;
    public Text TfLanguage;
    public Button BtReceiveFriendsStatus;
    public Text TfReceiveFriendsStatus;
    public Button BtSendMyStatus;
    public Text TfSendMyStatus;

    // The choices of the language button, in order; "system" follows the device.
    public string[] Languages = { "system", "en", "es" };

    protected override void Awake()
    {
        base.Awake();
        BtMusic.onClick.AddListener(Signal_OnMusicRelease);
        BtSounds.onClick.AddListener(Signal_OnSoundsRelease);
        BtLanguage.onClick.AddListener(Signal_OnLanguageRelease);
        BtReceiveFriendsStatus.onClick.AddListener(Signal_OnReceiveFriendsStatusRelease);
        BtSendMyStatus.onClick.AddListener(Signal_OnSendMyStatusRelease);
    }

    protected override void InvokeShowStart()
    {
        RefreshTexts();
        base.InvokeShowStart();
    }

    public void OnChangeLanguage()
    {
        RefreshTexts();
    }

    public void Signal_OnMusicRelease()
    {
        GameAudioManager audio = GameAudioManager.Instance;
        if (audio.MusicsEnabled)
        {
            audio.DisableMusics();
        }
        else
        {
            audio.EnableMusics();
        }
        RefreshTexts();
    }

    public void Signal_OnSoundsRelease()
    {
        GameAudioManager audio = GameAudioManager.Instance;
        if (audio.SoundsEnabled)
        {
            audio.DisableSounds();
        }
        else
        {
            audio.EnableSounds();
        }
        RefreshTexts();
    }

    public void Signal_OnLanguageRelease()
    {
        LocalizationManager localization = LocalizationManager.Instance;
        int current = System.Array.IndexOf(Languages, localization.SavedLangId);
        for (int i = 1; i <= Languages.Length; i++)
        {
            string next = Languages[(current + i) % Languages.Length];
            if (next == "system" || localization.LanguageIsDefined(next))
            {
                localization.ChangeLanguage(next);
                return;
            }
        }
    }

    public void Signal_OnReceiveFriendsStatusRelease()
    {
        FriendsNotificationsSettings settings = FriendsManager.Instance.NotificationSettings;
        settings.SetReceiveFriendsStatus(!settings.ShouldReceiveFriendsStatus);
        RefreshTexts();
    }

    public void Signal_OnSendMyStatusRelease()
    {
        FriendsNotificationsSettings settings = FriendsManager.Instance.NotificationSettings;
        settings.SetSendMyStatus(!settings.ShouldSendMyStatus);
        RefreshTexts();
    }

    // The store's restore: what it gives back goes through GolfInApps, which shows the result
    public void Signal_OnRestorePurchasesRelease()
    {
        GolfInApps.Instance.RestorePurchases();
    }

    private void RefreshTexts()
    {
        LocalizationManager localization = LocalizationManager.Instance;
        FriendsNotificationsSettings settings = FriendsManager.Instance.NotificationSettings;

        TfMusic.text = localization.GetLocaleString("options_music") + ": " + OnOff(GameAudioManager.Instance.MusicsEnabled);
        TfSounds.text = localization.GetLocaleString("options_sounds") + ": " + OnOff(GameAudioManager.Instance.SoundsEnabled);
        TfLanguage.text = localization.GetLocaleString("options_language") + ": "
            + (localization.SavedLangId == "system" ? localization.GetLocaleString("options_language_system") : localization.GetLocaleString("language_name"));
        TfReceiveFriendsStatus.text = localization.GetLocaleString("options_receive_friends_status") + ": " + OnOff(settings.ShouldReceiveFriendsStatus);
        TfSendMyStatus.text = localization.GetLocaleString("options_send_my_status") + ": " + OnOff(settings.ShouldSendMyStatus);
    }

    private static string OnOff(bool value)
    {
        return LocalizationManager.Instance.GetLocaleString(value ? "options_on" : "options_off");
    }
}

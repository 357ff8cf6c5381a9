/*
 * Shows a Facebook invite-login popup after a won match at configured levels. It applies only to
 * players logged in with the CASUAL realm who have no saved CONNECT-realm token, and only once per
 * user and level. The level list is parsed from the general config value facebookInviteLoginLevels
 * each time the configuration file is processed. Start subscribes to that event, so OnMatchWon
 * relies on the parse having run. The shown flag lives in PlayerPrefs, and only
 * SetFacebookInviteLoginAlreadyShown writes it.
 */
using UnityEngine;

public class FacebookInviteLogin : Manager<FacebookInviteLogin>
{
    private int[] facebookInviteLoginLevelsConfig;

    public static new FacebookInviteLogin Instance => Get();

    private void Start()
    {
        ConfigurationManager.Instance.ConfigurationFileProcessed +=
            () => OnConfigDataParsed();
    }

    private void OnConfigDataParsed()
    {
        // Reset to empty first, so an empty or "none" value disables the popup; for example,
        // "3,7,12" becomes [3, 7, 12].
        facebookInviteLoginLevelsConfig = new int[0];

        string facebookInviteLoginLevels =
            ConfigurationManager.Instance.GeneralConfigs.GetStringValue("facebookInviteLoginLevels", string.Empty);

        if (!string.IsNullOrEmpty(facebookInviteLoginLevels)
            && facebookInviteLoginLevels != "none")
        {
            string[] facebookInviteLoginLevelsConfigTokens = facebookInviteLoginLevels.Split(',');

            int numFacebookInviteLoginLevels = facebookInviteLoginLevelsConfigTokens.Length;
            facebookInviteLoginLevelsConfig = new int[facebookInviteLoginLevelsConfigTokens.Length];
            for (int i = 0; i < numFacebookInviteLoginLevels; i++)
            {
                facebookInviteLoginLevelsConfig[i] = int.Parse(facebookInviteLoginLevelsConfigTokens[i]);
            }
        }
    }

    private bool FacebookInviteLoginAlreadyShown(int level)
    {
        string userId = PlayerData.Instance.Id;
        // The key is the user id plus "_fb_InviteLogin_" plus the level; a stored 1 means shown,
        // and a missing key reads as 0.
        int showedAlreadyPerUser = PlayerPrefs.GetInt(userId + "_fb_InviteLogin_" + level, 0);
        return showedAlreadyPerUser == 1;
    }

    public void OnMatchWon(int level)
    {

        bool loggedInAnonymously =
            LoginManager.Instance.PlayerLoginData.realm == golf.create_session.realm_enum.CASUAL;
        bool hasNoFacebookSession = LoginDataPersistence.GetSavedToken(golf.create_session.realm_enum.CONNECT) ==
                                    string.Empty;
        if (loggedInAnonymously && hasNoFacebookSession)
        {
            int numFacebookInviteLoginLevels = facebookInviteLoginLevelsConfig.Length;
            for (int i = 0; i < numFacebookInviteLoginLevels; i++)
            {
                // Stops at the first matching entry, so a level listed twice still gives at most
                // one popup.
                if (level == facebookInviteLoginLevelsConfig[i])
                {
                    if (!FacebookInviteLoginAlreadyShown(level))
                    {
                        UIManager.Instance.UIPopupPriorityManager.ShowFacebookInviteLogin();
                    }

                    break;
                }
            }
        }
    }

    public void SetFacebookInviteLoginAlreadyShown(int level)
    {
        string userId = PlayerData.Instance.Id;
        PlayerPrefs.SetInt(userId + "_fb_InviteLogin_" + level, 1);
        // Save writes the flag to storage right away rather than waiting for application quit.
        PlayerPrefs.Save();
    }
}

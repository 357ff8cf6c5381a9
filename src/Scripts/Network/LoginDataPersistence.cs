/*
 * Keeps login state in PlayerPrefs: the chosen realm, a token per realm kind, an alternate token
 * and the last login choice. Enum values are stored by name and parsed back, with FREETOPLAY and
 * Guest returned when nothing is saved; some methods commit to disk at once and others leave the
 * write pending.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;

using golf;
using UnityEngine;

internal static class LoginDataPersistence
{
    const string pprefsKey_TokenGuestID = "token_guest_id";
    const string pprefsKey_tokenFBID 	= "token_fb_id";
    const string pprefsKey_alternateTokenID = "alternate_token_id";

    const string pprefsKey_realmID 		= "realm_id";
    
    const string pprefsKey_lastLoginChoice = "last_login_choice";

    /// <summary>
    /// Both setters get false so the two keys are committed by a single Save.
    /// </summary>
    public static void SaveRealmAndToken(create_session.realm_enum realm, string token)
    {
        SaveRealm(realm, false);
        SaveToken(realm, token, false);
        PlayerPrefs.Save();
    }
    public static void SaveRealm(create_session.realm_enum realm, bool commitSave = true)
    {
        PlayerPrefs.SetString(pprefsKey_realmID, realm.ToString());
        if (commitSave)
            PlayerPrefs.Save();
    }

    public static void SaveToken(create_session.realm_enum realm, string token, bool commitSave = true)
    {
        // FREETOPLAY uses the guest key; every other realm shares the second token key.
        if (realm == create_session.realm_enum.FREETOPLAY)
            PlayerPrefs.SetString(pprefsKey_TokenGuestID, token);
        else
            PlayerPrefs.SetString(pprefsKey_tokenFBID, token);
        
        if (commitSave)
            PlayerPrefs.Save();
    }

	public static void SaveAlternateToken(string alternate_token) {
		// No Save here, so the value stays pending until a later PlayerPrefs.Save.
		PlayerPrefs.SetString(pprefsKey_alternateTokenID, alternate_token);
	}

    public static void SaveLastLoginChoice(LoginManager.LoginChoice choice)
    {
        PlayerPrefs.SetString(pprefsKey_lastLoginChoice, choice.ToString());
        PlayerPrefs.Save();
    }

    public static create_session.realm_enum GetSavedRealm()
    {
        string realm = PlayerPrefs.GetString(pprefsKey_realmID, string.Empty);

        if (string.IsNullOrEmpty(realm))
            return create_session.realm_enum.FREETOPLAY;

        // Enum.Parse throws ArgumentException if the stored text is not a member name of the enum.
        return (create_session.realm_enum)Enum.Parse(typeof(create_session.realm_enum), realm);
    }

    public static LoginManager.LoginChoice GetLastLoginChoice()
    {
        string lastChoice = PlayerPrefs.GetString(pprefsKey_lastLoginChoice, string.Empty);

        if (string.IsNullOrEmpty(lastChoice))
            return LoginManager.LoginChoice.Guest;

        return (LoginManager.LoginChoice)Enum.Parse(typeof(LoginManager.LoginChoice), lastChoice);
    }
    /// <summary>
    /// Returns an empty string when no token is saved for that realm kind.
    /// </summary>
    public static string GetSavedToken(create_session.realm_enum realm)
    {
        if (realm == create_session.realm_enum.FREETOPLAY)
            return PlayerPrefs.GetString(pprefsKey_TokenGuestID, string.Empty);
        else
            return PlayerPrefs.GetString(pprefsKey_tokenFBID, string.Empty);
    }

    public static string GetSavedAlternateToken() {
        return PlayerPrefs.GetString(pprefsKey_alternateTokenID, string.Empty);
    }

    public static void DeleteRalm() {
        PlayerPrefs.DeleteKey(pprefsKey_realmID);
    }

    /// <summary>
    /// Removes all three token keys; like the other delete methods it does not call Save.
    /// </summary>
    public static void DeleteTokens() {
        DeleteGuestToken();
        DeleteAlternateToken();
        PlayerPrefs.DeleteKey(pprefsKey_tokenFBID);
    }

    public static void DeleteGuestToken() {
        PlayerPrefs.DeleteKey(pprefsKey_TokenGuestID);
    }

    public static void DeleteAlternateToken() {
        PlayerPrefs.DeleteKey(pprefsKey_alternateTokenID);
    }
}

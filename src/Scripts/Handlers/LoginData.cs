/*
 * Collects the realm, tokens, credentials and ban state for starting a session.
 */
using UnityEngine;

public struct LoginData
{
	public golf.create_session.realm_enum realm;

	public string push_notification_token;

	public string authentication_token;

	public string alternate_token;

	public string username;

	public string password;

	public bool offlineMode;

	public bool banned;

	public string bannedDisplayName;

	/// <summary>
	/// A struct constructor must assign every field, so credentials start null, the offline and ban
	/// flags false, and the banned name empty. The stored alternate token and push token are
	/// fetched here.
	/// </summary>
	public LoginData(golf.create_session.realm_enum realm, string token)
	{
		this.realm = realm;
		authentication_token = token;
		alternate_token = LoginDataPersistence.GetSavedAlternateToken();
		push_notification_token = PluginsUtils.GetRemoteNotificationToken();
		username = null;
		password = null;
		offlineMode = false;
		banned = false;
		bannedDisplayName = string.Empty;
	}
}

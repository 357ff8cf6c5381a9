/// <summary>
/// Implemented by code that must react when receiving friends status updates is turned off in
/// settings.
/// </summary>
public interface SettingsChangesListener
{
    void OnFriendsStatusReceptionDisabled();
}

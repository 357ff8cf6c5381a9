using UnityEngine;

/// <summary>
/// Asks the player to rate the game, once the main menu is up with no other popup, in a session the server
/// allows it (session state "rate_it_enabled"), until the player answers. The answer is kept; yes opens the store.
/// </summary>
public class GolfRateIt : Manager<GolfRateIt>
{
    const string AnswerKey = "rate_it_answer";

    bool askInThisSession;

    public void OnSessionState(bool rateItEnabled)
    {
        askInThisSession = rateItEnabled && !PlayerPrefs.HasKey(AnswerKey);
    }

    void Update()
    {
        if (!askInThisSession || GameManager.Instance == null || GameManager.Instance.CurrentGameState != GameState.GameStateTypes.Menu
            || UIManager.Instance.GetAllActiveObjects().Exists(o => o is UIPopup))
        {
            return;
        }

        askInThisSession = false;
        LocalizationManager texts = LocalizationManager.Instance;
        UIUserRatePopup.SetupAndShow(texts.GetLocaleString("rate_it_description"), texts.GetLocaleString("rate_it_yes"),
            texts.GetLocaleString("rate_it_no"), OnRateYes, OnRateNo, true);
    }

    void OnRateYes()
    {
        KeepAnswer("yes");
        Application.OpenURL("market://details?id=" + Application.identifier);
    }

    void OnRateNo()
    {
        KeepAnswer("no");
    }

    void KeepAnswer(string answer)
    {
        PlayerPrefs.SetString(AnswerKey, answer);
        PlayerPrefs.Save();
    }

    public void OnPopupAppears()
    {
        askInThisSession = false;
    }

    public void OnPopupAppeared()
    {
    }

    public void OnPopupDisappears()
    {
    }

    public void OnPopupDisappeared()
    {
        Debug.Log("[RateIt] answer: " + PlayerPrefs.GetString(AnswerKey, "none"));
    }
}

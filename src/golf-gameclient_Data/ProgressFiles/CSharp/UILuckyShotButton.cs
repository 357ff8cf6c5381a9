using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main menu's lucky shot button: the wait for the next free lucky shot, counted down from what the server
/// last said, or that the free shot is ready (with a badge when the settings want one).
/// </summary>
public class UILuckyShotButton : MonoBehaviour
{
    /// <summary>Pressed, and the lucky shot not started yet: another press waits.</summary>
    public static bool IsClicked;

    [SerializeField]
    private Text tfTimer;

    [SerializeField]
    private GameObject badge;

    private float nextFreeShotTime;

    public float SecondsToNextFreeShot
    {
        get { return Mathf.Max(0f, nextFreeShotTime - Time.realtimeSinceStartup); }
    }

    public void OnShow()
    {
        Refresh();
    }

    /// <summary>The server told the seconds to the next free shot: the countdown starts again from them.</summary>
    public void UpdateTime()
    {
        nextFreeShotTime = Time.realtimeSinceStartup + LuckyShotManager.Instance.TimeReceivedToNextShot;
        Refresh();
    }

    private void Update()
    {
        Refresh();
    }

    private void Refresh()
    {
        LuckyShotManager luckyShot = LuckyShotManager.Instance;
        bool free = luckyShot.IsFreeShotAvailable || SecondsToNextFreeShot <= 0f;
        tfTimer.text = free ? LocalizationManager.Instance.GetLocaleString("lucky_shot_free") : UIUtils.SecondsToTimeString(SecondsToNextFreeShot, string.Empty);
        badge.SetActive(free && luckyShot.LuckyShotButtonHasBadge);
    }
}

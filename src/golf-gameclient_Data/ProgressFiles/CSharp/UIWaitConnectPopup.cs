/*
 * Shared waiting popup with a spinning icon. ShowUpdatingMessage and ShowConnectingMessage get the
 * instance with Get, set a localized message and then show it.
 * CloseFacebookLoginErrorMessageWithDelay only changes the text to the login-failure message and
 * starts a one-second timer that hides the popup, without calling Show. The timer runs as a
 * coroutine on this component.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIWaitConnectPopup : UIPopup
{
    public Text TfConnectingLabel;

    [SerializeField]
    private GameObject loadingIcon;
    private float loadingRotZ;
        
    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();
    }

    public static void ShowUpdatingMessage()
    {
        UIManager manager = UIManager.Instance;
        UIWaitConnectPopup uiWaitConnectPopup = manager.Get<UIWaitConnectPopup>();
        uiWaitConnectPopup.SetText(LocalizationManager.Instance.GetLocaleString("update_config_file"));
        manager.Show<UIWaitConnectPopup>();
    }

    public static void ShowConnectingMessage()
    {
        UIManager manager = UIManager.Instance;
        UIWaitConnectPopup uiWaitConnectPopup = manager.Get<UIWaitConnectPopup>();
        uiWaitConnectPopup.SetText(LocalizationManager.Instance.GetLocaleString("waiting_connecting"));
        manager.Show<UIWaitConnectPopup>();
    }

    public static void CloseFacebookLoginErrorMessageWithDelay()
    {
        UIWaitConnectPopup uiWaitConnectPopup = UIManager.Instance.Get<UIWaitConnectPopup>();
        uiWaitConnectPopup.SetText(LocalizationManager.Instance.GetLocaleString("fb_login_failed"));
        uiWaitConnectPopup.CloseAfterDelaySeconds(1f);
    }

    /// <summary>
    /// A missing label is skipped, so the message is dropped instead of throwing.
    /// </summary>
    private void SetText(string text)
    {
        if (TfConnectingLabel != null)
        {
            TfConnectingLabel.text = text;
        }
    }

    public void CloseAfterDelaySeconds(float delay)
    {
        StartCoroutine(CloseDelayed(delay));
    }

    private IEnumerator CloseDelayed(float delay)
    {
        yield return new WaitForSeconds(delay);
        UIManager.Instance.Hide<UIWaitConnectPopup>();
    }

    public override void PlayHideSound()
    {        
    }

    public override void PlayShowSound()
    {    
    }

    private void Reset()
    {
    }

    /// <summary>
    /// While the icon is active it spins at about 150 degrees per second, so a 0.02 s frame adds 3
    /// degrees; the negative Z angle turns it clockwise. Time comes from TimeManager's master
    /// source, not Unity's Time.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        
        if (loadingIcon.activeInHierarchy)
        {
            loadingRotZ += TimeManager.Instance.MasterSource.DeltaTime * 150f % 360;
            loadingIcon.transform.eulerAngles = new Vector3(0, 0, -loadingRotZ);
        }
    }
}

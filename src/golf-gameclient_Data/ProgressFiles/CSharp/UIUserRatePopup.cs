/*
 * Rating prompt that callers open through the static SetupAndShow, which shows the popup and then
 * writes the given strings straight into the labels (they are not looked up as locale keys here)
 * and stores the yes/no callbacks. Each show uses the Android background and hides the
 * Android-disabled items, whatever the platform. When notify is true, show and hide report their
 * stages to GolfRateIt.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIUserRatePopup : UIPopup
{
    [SerializeField]
    private Text TfDescription;
    [SerializeField]
    private Text TfDescriptionAndroid;
    [SerializeField]
    private Text TfYesButtonLabel;
    [SerializeField]
    private Text TfNoButtonLabel;
    [SerializeField]
    private GameObject[] AndroidDisabledItems;
    [SerializeField]
    private GameObject bgInternalIOS;
    [SerializeField]
    private GameObject bgInternalAndroid;

    private Action yesCallback;
    private Action noCallback;
    private bool notify;

    /// <summary>
    /// Holds the instance returned by the latest SetupAndShow call.
    /// </summary>
    private static UIUserRatePopup reference;

    public static void SetupAndShow(String descriptionTag, String yesBtnTag, String noBtnTag, Action yesCallback, Action noCallback, bool notifyManager = false)
    {
        reference = UIManager.Instance.Show<UIUserRatePopup>();
        reference.TfDescription.text = descriptionTag;
        reference.TfDescriptionAndroid.text = descriptionTag;
        reference.TfYesButtonLabel.text = yesBtnTag;
        reference.TfNoButtonLabel.text = noBtnTag;
        reference.yesCallback = yesCallback;
        reference.noCallback = noCallback;
        reference.notify = notifyManager;
    }

    /// <summary>
    /// The back button does the same as pressing No, including running noCallback.
    /// </summary>
    public override void OnBackButton()
    {
        OnBtNoRelease();
    }

    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();
        bgInternalAndroid.SetActive(true);
        bgInternalIOS.SetActive(false);
        foreach (GameObject go in AndroidDisabledItems)
        {
            go.SetActive(false);
        }
        // The two appear notifications are sent one after the other here, while the disappear ones
        // are split between hide start and hide end.
        if(notify)
        {
            GolfRateIt.Instance.OnPopupAppears();
            GolfRateIt.Instance.OnPopupAppeared();
        }
    }

    protected override void InvokeHideStart()
    {
        base.InvokeHideStart();
        if (notify)
        {
            GolfRateIt.Instance.OnPopupDisappears();
        }
    }

    protected override void InvokeHideEnd()
    {
        base.InvokeHideEnd();
        if (notify)
        {
            GolfRateIt.Instance.OnPopupDisappeared();
        }
    }

    public void OnBtYesRelease()
    {
        // Presses during the show or hide animation are ignored so a callback cannot fire twice;
        // the callback runs before the hide starts.
        if (IsAnimating)
            return;
        if (yesCallback != null)
            yesCallback();
        UIManager.Instance.Hide<UIUserRatePopup>();
    }

    public void OnBtNoRelease()
    {
        if (IsAnimating)
            return;
        if (noCallback != null)
            noCallback();
        UIManager.Instance.Hide<UIUserRatePopup>();
    }
}

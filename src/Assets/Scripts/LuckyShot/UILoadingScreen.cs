using UnityEngine;
using UnityEngine.UI;

/// <summary>The screen shown while a hole's bundles download: its progress bar and percentage.</summary>
public class UILoadingScreen : UIPage
{
    [SerializeField]
    private Text tfTitle;

    [SerializeField]
    private Image progressBar;

    [SerializeField]
    private Text tfProgress;

    public override OffsetType BaseOffset
    {
        get { return OffsetType.Popup; }
    }

    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();
        tfTitle.text = LocalizationManager.Instance.GetLocaleString("menu_downloading_new_levels");
        LoadingUpdate(0f);
    }

    /// <summary>The share downloaded, from 0 to 1.</summary>
    public void LoadingUpdate(float progress)
    {
        progress = Mathf.Clamp01(progress);
        progressBar.fillAmount = progress;
        tfProgress.text = Mathf.RoundToInt(progress * 100f) + "%";
    }

    public override void OnBackButton()
    {
    }
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A timed box's options: start its unlock timer (a locked box, when no other is opening) or open it
/// now for gems (the server takes them, or refuses).
/// </summary>
public class UIUnlockBoxPopup : UIPopup
{
    [SerializeField]
    private RectTransform content;

    [SerializeField]
    private Text tfTitle;

    [SerializeField]
    private Text tfTime;

    [SerializeField]
    private Text tfOpenNowCost;

    [SerializeField]
    private Button btUnlock;

    [SerializeField]
    private Button btOpenNow;

    [SerializeField]
    private Button btClose;

    private TimedBox timedBox;

    protected override void Awake()
    {
        base.Awake();
        btUnlock.onClick.AddListener(Signal_OnUnlockRelease);
        btOpenNow.onClick.AddListener(Signal_OnOpenNowRelease);
        btClose.onClick.AddListener(Signal_OnCloseRelease);
    }

    public void Setup(TimedBox box, Vector3 position)
    {
        timedBox = box;
        content.position = position;
        tfTitle.text = LocalizationManager.Instance.GetLocaleString("timed_bag_" + box.timedBoxConfig.Category.ToString().ToLower());
        btUnlock.gameObject.SetActive(box.state == TimedBox.TimedBoxState.collected && !Manager<BoxesManager>.Get().IsThereTimedBoxOpening());
        btOpenNow.gameObject.SetActive(box.state != TimedBox.TimedBoxState.ready);
        UpdateTexts();
    }

    protected override void Update()
    {
        base.Update();
        if (timedBox != null)
        {
            UpdateTexts();
        }
    }

    public void Signal_OnUnlockRelease()
    {
        Manager<BoxesManager>.Get().SendStartTimedBoxRequest(timedBox);
        UIManager.Instance.Hide<UIUnlockBoxPopup>();
    }

    public void Signal_OnOpenNowRelease()
    {
        BoxesManager boxes = Manager<BoxesManager>.Get();
        boxes.currentSelectedTimedBox = timedBox;
        boxes.SendOpenWaitingTimedBoxRequest(timedBox.slotId);
        UIManager.Instance.Hide<UIUnlockBoxPopup>();
    }

    public void Signal_OnCloseRelease()
    {
        UIManager.Instance.Hide<UIUnlockBoxPopup>();
    }

    private void UpdateTexts()
    {
        BoxesManager boxes = Manager<BoxesManager>.Get();
        if (timedBox.state == TimedBox.TimedBoxState.waiting && boxes.getCurrentOpeningTimedBox() == timedBox)
        {
            tfTime.text = UIUtils.SecondsToTimeString(boxes.CurrentOpeningTimedBoxTimer(), "0");
            tfOpenNowCost.text = boxes.CurrentOpeningPrice().ToString();
        }
        else
        {
            tfTime.text = UIUtils.SecondsToTimeStringOnlyHours(timedBox.timeMax);
            tfOpenNowCost.text = timedBox.timedBoxConfig.MaxPriceToOpen().ToString();
        }
    }
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Coins or gems flying from where they were won to the header, their counter running up to the new total.
/// </summary>
public class UICurrencyFeedback : UIObject
{
    private const float Duration = 1f;

    [SerializeField]
    private RectTransform flyingIcon;

    [SerializeField]
    private Text tfAmount;

    [SerializeField]
    private Text tfTotal;

    private Vector3 fromPosition;
    private int fromTotal;
    private int amount;
    private bool updateHeader;
    private float elapsed;
    private bool animating;

    public override OffsetType BaseOffset
    {
        get { return OffsetType.Fader; }
    }

    /// <summary>A collected prize: the amount goes to the player's coins or gems and flies from where it was collected to the header.</summary>
    public static void CollectPrize(int amount, bool isHardCurrency, Vector3 position)
    {
        CurrenciesData currencies = PlayerData.Instance.CurrenciesData;
        int previous = (int)(isHardCurrency ? currencies.HardCurrency : currencies.SoftCurrency);
        if (isHardCurrency)
        {
            currencies.AddHardCurrency(amount);
        }
        else
        {
            currencies.AddSoftCurrency(amount);
        }
        UIManager.Instance.Show<UICurrencyFeedback>().AddCurrency(previous, amount, isHardCurrency ? UICurrency.CurrencyTypes.Hard : UICurrency.CurrencyTypes.Soft, position);
    }

    public void AddCurrency(int previousAmount, int amount, UICurrency.CurrencyTypes currencyType, Vector3 position, bool updateHeaderAtEnd = true)
    {
        fromTotal = previousAmount;
        this.amount = amount;
        fromPosition = position;
        updateHeader = updateHeaderAtEnd;
        elapsed = 0f;
        animating = true;

        flyingIcon.name = currencyType == UICurrency.CurrencyTypes.Hard ? "HardCurrency" : "SoftCurrency";
        flyingIcon.position = position;
        tfAmount.text = "+" + amount.FormatGroupSeparator();
        tfTotal.text = previousAmount.FormatGroupSeparator();
    }

    public void StopFeedbackAnimation()
    {
        if (animating)
        {
            Finish();
        }
    }

    protected override void Update()
    {
        base.Update();
        if (!animating)
        {
            return;
        }

        elapsed += Time.deltaTime;
        float t = Mathf.Clamp01(elapsed / Duration);
        flyingIcon.position = Vector3.Lerp(fromPosition, transform.position, t);
        tfTotal.text = (fromTotal + Mathf.RoundToInt(amount * t)).FormatGroupSeparator();

        if (t >= 1f)
        {
            Finish();
        }
    }

    private void Finish()
    {
        animating = false;
        tfTotal.text = (fromTotal + amount).FormatGroupSeparator();
        if (updateHeader)
        {
            UIManager.Instance.Get<UIHeader>().UpdateCurrency();
        }
        UIManager.Instance.Hide(this);
    }
}

/*
 * Shows one prize marker, which is either a currency amount or a chest. SetCurrency and SetChest
 * both reset IsAchieved, show the prize icon and fit the label through SetPrizeLabel. They then
 * colour the circle, load the icon sprite by name from SpriteDatabase and subscribe the child
 * particle system to UIParticlesManager. SetAchieved swaps in the check icon, hides the label and
 * particles, and unsubscribes. OnEnable and OnDisable subscribe and unsubscribe the same particle
 * system as the component is enabled and disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using DALTETEC.Core;

public class UIPrizeLuckyShot : MonoBehaviour {

    /// <summary>
    /// Only SetAchieved sets this to true, and either prize setter sets it back to false.
    /// </summary>
    public bool IsAchieved { get; private set; }

    [SerializeField] private GameObject PrizeText;
    [SerializeField] private GameObject PrizeContainer;
    [SerializeField] private GameObject PrizeIcon;
    [SerializeField] private GameObject CheckIcon;

    [SerializeField] private UICircleItem Circle;

    [SerializeField] private Transform particles;
    private ParticleSystem ps;

    /// <summary>
    /// Static, so every instance shares this one value, which is the horizontal padding used by
    /// SetPrizeLabel.
    /// </summary>
    [SerializeField] static float Padding = 20;

    public void SetCurrency(int amount, bool IsSoft, int iconID, int AreaIndex)
    {
        IsAchieved = false;

        PrizeIcon.SetActive(true);
        CheckIcon.SetActive(false);

        string icoStr;

        // The sprite name combines the currency type and iconID, so a soft prize with iconID 2
        // looks up "sp_SoftCurrency_2".
        if (IsSoft)
            icoStr = "sp_SoftCurrency_" + iconID;
        else
            icoStr = "sp_HardCurrency_" + iconID;

        SetPrizeLabel(amount.FormatGroupSeparator());
        Sprite ico = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>(icoStr);

        PrizeIcon.GetComponent<Image>().sprite = ico;

        SetColor(AreaIndex, true);

        if (particles != null)
        {
            particles.gameObject.SetActive(true);
            // The particle system sits on the first child of particles, and GetComponent on a
            // ParticleSystem returns that same component.
            ps = particles.GetChild(0).GetComponent<ParticleSystem>();

            // Synchronize color with UIINgame manager
            Manager<UIParticlesManager>.Instance.SubscribeParticleSystem(ps.GetComponent<ParticleSystem>(), ParticleType.LuckyShot);
        }

        // The icon offset depends on AreaIndex: area 0 gets (-8, -1) and every other area gets
        // (-12, 0).
        if (AreaIndex == 0)
            PrizeIcon.transform.localPosition = new Vector3(-8f, -1, 0);
        else
            PrizeIcon.transform.localPosition = new Vector3(-12f, 0, 0);
    }

    public void SetChest(BoxCategory category, int AreaIndex)
    {
        IsAchieved = false;

        // The label always starts with the count "1 ", followed by the localized chest name.
        string message = "1 ";

        PrizeIcon.SetActive(true);
        CheckIcon.SetActive(false);

        string iconName;

        switch (category)
        {
            case BoxCategory.common:
                iconName = "sp_BoxCommon";
                message += LocalizationManager.Instance.GetLocaleString("chest_premium");
                break;
            case BoxCategory.timedCommon:
                iconName = "sp_BoxTimedCommon";
                message += LocalizationManager.Instance.GetLocaleString("timed_bag_timedcommon");
                break;
            case BoxCategory.premium:
                iconName = "sp_BoxPremium";
                message += LocalizationManager.Instance.GetLocaleString("chest_champion");
                break;
            case BoxCategory.timedPremium:
                iconName = "sp_BoxTimedPremium";
                message += LocalizationManager.Instance.GetLocaleString("timed_bag_timedpremium");
                break;
            case BoxCategory.vip:
                iconName = "sp_BoxVip";
                message += LocalizationManager.Instance.GetLocaleString("chest_vip");
                break;
            case BoxCategory.timedVip:
                iconName = "sp_BoxTimedVip";
                message += LocalizationManager.Instance.GetLocaleString("timed_bag_timedvip");
                break;
            // An unrecognised category falls back to the close sprite and the localized error
            // text.
            default:
                iconName = "sp_Close";
                message += LocalizationManager.Instance.GetLocaleString("error");
                break;
        }

        SetPrizeLabel(message);
        SetColor(AreaIndex, true);

        Sprite ico = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>(iconName);

        PrizeIcon.GetComponent<Image>().sprite = ico;

        if (particles != null)
        {
            particles.gameObject.SetActive(true);
            ps = particles.GetChild(0).GetComponent<ParticleSystem>();

            // Synchronize color with UIINgame manager
            Manager<UIParticlesManager>.Instance.SubscribeParticleSystem(ps.GetComponent<ParticleSystem>(), ParticleType.LuckyShot);
        }

        if (AreaIndex == 0)
            PrizeIcon.transform.localPosition = new Vector3(-13f, -1, 0);
        else
            PrizeIcon.transform.localPosition = new Vector3(-12f, 0, 0);

    }

    public void SetAchieved()
    {
        PrizeIcon.SetActive(false);
        CheckIcon.SetActive(true);

        if (particles != null)
        {
            particles.gameObject.SetActive(false);
            ps = particles.GetChild(0).GetComponent<ParticleSystem>();
            // Unsubscribing stops the manager from driving particles that are now hidden.
            Manager<UIParticlesManager>.Instance.UnSubscribeParticleSystem(ps, ParticleType.LuckyShot);
        }

        IsAchieved = true;

        PrizeText.SetActive(false);
        PrizeContainer.SetActive(false);
    }

    /// <summary>
    /// IsOn is inverted before it reaches the circle, so true passes false to both SetBorderAlpha
    /// and SetAchieved; without a Circle the call does nothing.
    /// </summary>
    public void SetColor(int index, bool IsOn)
    {
        if(Circle != null)
        {
            Circle.SetBorderColor(index);
            Circle.SetBorderAlpha(!IsOn);
            Circle.SetAchieved(!IsOn);
        }
    }

    void SetPrizeLabel(string s)
    {
        PrizeContainer.SetActive(true);

        PrizeText.SetActive(true);

        PrizeText.GetComponent<Text>().text = s;

        // Set position of the text container:
        PrizeText.GetComponent<RectTransform>().localPosition = new Vector2(-Padding, PrizeText.transform.localPosition.y);

        // Calculate padding which corrects prize container size using other size vector
        float maxWidth = PrizeText.GetComponent<RectTransform>().sizeDelta.x + Padding * 2;
        // The container width is the preferred text width plus padding on both sides, capped at
        // the text rect width plus the same padding. With Padding 20 and a text rect 200 wide,
        // text 90 wide gives 130, and text 250 wide gives 290, which is clamped to 240.
        float currentWidth = PrizeText.GetComponent<Text>().preferredWidth + Padding * 2;

        currentWidth = currentWidth > maxWidth ? maxWidth : currentWidth;

        RectTransform prizeContainerRect = PrizeContainer.GetComponent<RectTransform>();
        prizeContainerRect.sizeDelta = new Vector2(currentWidth, prizeContainerRect.sizeDelta.y);
    }

    private void OnDisable()
    {
        if (particles != null)
        {
            // This unsubscribes on every disable, including after SetAchieved has already
            // unsubscribed.
            ps  = particles.GetChild(0).GetComponent<ParticleSystem>();
            Manager<UIParticlesManager>.Instance.UnSubscribeParticleSystem(ps.GetComponent<ParticleSystem>(), ParticleType.LuckyShot);
        }
    }

    private void OnEnable()
    {
        if (particles != null)
        {
            // This resubscribes whenever the component is enabled, whatever the value of
            // IsAchieved.
            ps = particles.GetChild(0).GetComponent<ParticleSystem>();
            Manager<UIParticlesManager>.Instance.SubscribeParticleSystem(ps.GetComponent<ParticleSystem>(), ParticleType.LuckyShot);
        }
    }
}

/*
 * Fills one reward row from a user_info_update. Setup hides every icon and card, then shows the
 * single visual that matches the update's currency type or product kind, writes the description
 * and sets the LayoutElement's preferred height. Collect later plays the gain effect and sound for
 * currency rewards, and IsCurrency reports the same two types that Collect reacts to. The update
 * is stored by Setup, so Collect and IsCurrency need Setup to have run first.
 */
using DALTETEC.Core;
using UnityEngine;
using UnityEngine.UI;


public class UIPrizeItem : MonoBehaviour {

    [SerializeField]
    private Image icon = null;

    [SerializeField]
    private Text tfDescr = null;
    [SerializeField]
    private GameObject clubCardIce = null;

    [SerializeField]
    private Image iconClubCardIce = null;

    [SerializeField]
    private Text tfCardIceName = null;

    [SerializeField]
    private GameObject clubCardGrass = null;

    [SerializeField]
    private Image iconClubCardGrass = null;

    [SerializeField]
    private Text tfCardGrassName = null;

    [SerializeField]
    private GameObject clubCardSand = null;

    [SerializeField]
    private Image iconClubCardSand = null;

    [SerializeField]
    private Text tfCardSandName = null;

    [SerializeField]
    private GameObject cardBall = null;

    [SerializeField]
    private Image ballIcon = null;

    private golf.user_info_update userInfoUpdate;

    public void Setup(golf.user_info_update userInfoUpdate)
    {
        this.userInfoUpdate = userInfoUpdate;

        SpriteDatabase db = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>();
        string rewardDescr = string.Empty;

        // Everything starts hidden so a reused item shows only the one visual chosen below.
        clubCardIce.SetActive(false);
        clubCardGrass.SetActive(false);
        clubCardSand.SetActive(false);
        cardBall.SetActive(false);
        icon.gameObject.SetActive(false);

        // Values to calculate the final height of each box
        float itemHeight = 150f;

        // Currency rewards use the plain icon, the amount formatted with group separators followed
        // by the localized currency name, and the shorter 115 height.
        if (userInfoUpdate.type == golf.user_info_update.type_enum.hard_currency)
        {
            icon.gameObject.SetActive(true);
            icon.sprite = db.Get<Sprite>("sp_HardCurrency_3");
            rewardDescr = StringUtils.FormatGroupSeparator(userInfoUpdate.delta_amount) + " " + LocalizationManager.Instance.GetLocaleString("shop_hardcurrency");
            itemHeight = 115f;
        }
        else if (userInfoUpdate.type == golf.user_info_update.type_enum.soft_currency)
        {
            icon.gameObject.SetActive(true);
            icon.sprite = db.Get<Sprite>("sp_SoftCurrency_3");
            rewardDescr = StringUtils.FormatGroupSeparator(userInfoUpdate.delta_amount) + " " + LocalizationManager.Instance.GetLocaleString("shop_softcurrency");
            itemHeight = 115f;
        }
        else if (ProductIdsMapper.ProductIsBag(userInfoUpdate.product_id))
        {
            icon.gameObject.SetActive(true);
            BoxConfig boxConfig = ConfigurationManager.Instance.BoxesConfigs.GetBoxConfig(userInfoUpdate.product_id);
            // Without a box config the icon is still shown with whatever sprite it had and the
            // description stays empty; the height is 150 either way.
            if (boxConfig != null)
            {
                switch (boxConfig.Category)
                {
                    case BoxCategory.common: icon.sprite = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>("sp_BoxCommon"); break;
                    case BoxCategory.premium: icon.sprite = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>("sp_BoxPremium"); break;
                    case BoxCategory.vip: icon.sprite = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>("sp_BoxVip"); break;
                }

                rewardDescr = "x" + userInfoUpdate.delta_amount;              
            }
            itemHeight = 150f;
        }
        else if (ProductIdsMapper.ProductIsClubQuantity(userInfoUpdate.product_id))
        {
            // The card matching the club's terrain is shown; a terrain other than grass, sand or
            // ice leaves all three cards hidden but still sets the description.
            Club club = Manager<ClubsManager>.Instance.GetClubByQuantityId(userInfoUpdate.product_id);

            if (club.Terrain == TerrainType.Grass)
            {
                clubCardGrass.gameObject.SetActive(true);
                iconClubCardGrass.sprite = club.GetClubIconForUi();
                tfCardGrassName.text = LocalizationManager.Instance.GetLocaleString("card_grass");

            }
            else if (club.Terrain == TerrainType.Sand)
            {
                clubCardSand.gameObject.SetActive(true);
                iconClubCardSand.sprite = club.GetClubIconForUi();
                tfCardSandName.text = LocalizationManager.Instance.GetLocaleString("card_sand");
            }
            else if (club.Terrain == TerrainType.Ice)
            {
                clubCardIce.gameObject.SetActive(true);
                iconClubCardIce.sprite = club.GetClubIconForUi();
                tfCardIceName.text = LocalizationManager.Instance.GetLocaleString("card_ice");
            }
            // Example: delta_amount 3 gives "x3 " followed by the localized text for the club's
            // Tag plus "_name".
            rewardDescr = "x" + userInfoUpdate.delta_amount + " " + LocalizationManager.Instance.GetLocaleString(club.Config.Tag + "_name");
            
            itemHeight = 160f;
        }
        else if (ProductIdsMapper.ProductIsCustomizationItem(userInfoUpdate.product_id))
        {
            cardBall.SetActive(true);
            CustomizationItemData item = Manager<CharacterCustomizationManager>.Get().GetCustomizationItem(userInfoUpdate.product_id);

            // The ball icon falls back from Model to OtherModel and is null when neither exists.
            ballIcon.sprite = item.Model != null ? item.Model.EquipIcon : item.OtherModel != null ? item.OtherModel.EquipIcon : null;
            rewardDescr = LocalizationManager.Instance.GetLocaleString(item.Tag);

            itemHeight = 190f;
        }
        else if (ProductIdsMapper.ProductIsLuckyShot(userInfoUpdate.product_id))
        {
            icon.gameObject.SetActive(true);
            icon.sprite = db.Get<Sprite>("sp_ModeExtra");
            rewardDescr = "x" + userInfoUpdate.delta_amount;
            itemHeight = 150f;
        }

        // An update that matches no branch ends with an empty description and the default 150
        // height.
        tfDescr.text = rewardDescr;
        GetComponent<LayoutElement>().preferredHeight = itemHeight;
    }

    public float Collect()
    {
        float correctionFactor = 0f;

        // The feedback counts up from the previous currency amount by delta_amount, starting at
        // the icon's screen position.
        if (userInfoUpdate.type == golf.user_info_update.type_enum.hard_currency)
        {
            int prevCurrency = (int)PlayerData.Instance.CurrenciesData.PrevHardCurrency;
            UIManager.Instance.Show<UICurrencyFeedback>().AddCurrency(prevCurrency, userInfoUpdate.delta_amount,
                    UICurrency.CurrencyTypes.Hard,
                    icon.transform.position);
            GameAudioManager.Instance.PlaySound("collect_gems", false);
            correctionFactor = .4f;
        }
        else
            
            if (userInfoUpdate.type == golf.user_info_update.type_enum.soft_currency)
        {
            int prevCurrency = (int)PlayerData.Instance.CurrenciesData.PrevSoftCurrency;
            UIManager.Instance.Show<UICurrencyFeedback>().AddCurrency(prevCurrency, userInfoUpdate.delta_amount,
                UICurrency.CurrencyTypes.Soft,
                icon.transform.position);
            GameAudioManager.Instance.PlaySound("collect_coins", false);
            correctionFactor = .4f;
        }

        // 0.4 for the two currency types, 0 for every other reward.
        return correctionFactor;
    }

    public bool IsCurrency()
    {
        // Matches exactly the two types for which Collect plays feedback.
        if (userInfoUpdate.type == golf.user_info_update.type_enum.hard_currency ||
                userInfoUpdate.type == golf.user_info_update.type_enum.soft_currency) return true;
        return false;
    }
}

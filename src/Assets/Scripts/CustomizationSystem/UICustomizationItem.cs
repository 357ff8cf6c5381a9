/*
 * Shows one customization item tile. Setup casts the data to CustomizationItemData, colours the
 * name and corner images from the rarity entry, chooses the icon and the premium or vip badge,
 * then calls SetupStatus. SetupStatus works out the equipped, new and locked markers from player
 * data, but skips them when the tile sits on a card whose box item is a duplicate.
 * Signal_OnRelease clears the new flag, plays a click, invokes OnClick, refreshes the status and
 * forwards the release to the card. Setup must run first, because the other methods read ItemData.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UICustomizationItem : MonoBehaviour
{
    public Text tfName;

    // Generic item controls
    public Image IcoImage;

    [SerializeField] private Image LeftImage;
    [SerializeField] private Image TopImage;
    [SerializeField] private Image VipBG;
    [SerializeField] private Image PremiumBG;

    public bool IsInShop;
    public bool IsToken;

    public GameObject LockedObj;
    public GameObject EquippedObj;
    public GameObject DuplicateObj;

    public GameObject PremiumGO;
    public GameObject VipGo;
    public GameObject IsNewGO;

    public Text TfDuplicate;

    public Text findMoreInChestTf;
    [SerializeField] private Text tfNew;
    public GameObject tfNewBg;
    [SerializeField] private Text lockedTf;

    [SerializeField] private Text tfEquipped;
    public GameObject tfEquippedBg;

    [HideInInspector]
    public int IndexInScroller;

    private CharacterCustomizationModelSO CustomizationModelSO;

    public System.Action<UICustomizationItem> OnClick;
    public System.Action<UICustomizationItem> OnUpgradeClick;

    public CustomizationItemData ItemData;

    public bool IsSectionPlaceholder;

    UICardCustomizationItem cardCustomizationItem;

    /// <summary>
    /// Only SetupStatus writes this, so calling SetupAsLocked before SetupStatus leaves the locked
    /// overlay hidden.
    /// </summary>
    private bool IsLocked;

    public void Setup(object itemData, UICardCustomizationItem cardCustomizationItem = null)
    {
        // The explicit cast throws InvalidCastException for any other type, and a null argument
        // fails on the next line's ItemData.Rarity.
        ItemData = (CustomizationItemData)itemData;
        this.cardCustomizationItem = cardCustomizationItem;

        // The rarity enum's name is the lookup key, so CustomizationItemRarity.premium reads the
        // entry named "premium".
        var rarityColors = DatabaseHandler.GetDatabaseOfType<UICustomizationsDatabase>().Get<UICustomizationData>(ItemData.Rarity.ToString());

        tfName.color = rarityColors.TitleTextColor;
        tfName.text = LocalizationManager.Instance.GetLocaleString(ItemData.Tag);

        // Model takes priority over OtherModel; with neither, the icon stays null and the image
        // below is made fully transparent.
        Sprite ico = ItemData.Model ? ItemData.Model.EquipIcon : ItemData.OtherModel ? ItemData.OtherModel.EquipIcon : null;
        if (ico != null)
        {
            IcoImage.sprite = ico;
            IcoImage.color = Color.white;
        }
        else
            IcoImage.color = new Color(0, 0, 0, 0);

        IcoImage.preserveAspect = true;

        if (ItemData.Model == null && ItemData.OtherModel == null)
            Debug.LogError("model is null " + ItemData.ID);

        if (DuplicateObj != null)
            DuplicateObj.SetActive(false);

        if (TfDuplicate != null)
            TfDuplicate.text = LocalizationManager.Instance.GetLocaleString("duplicate");

        // The lock overlay is cleared here, and SetupStatus turns it back on only if the item is
        // still locked.
        if (LockedObj != null && LockedObj.activeSelf)
            LockedObj.SetActive(false);


        LeftImage.color = rarityColors.LeftCornerColor;
        TopImage.color = rarityColors.TopCornerColor;

        // The premium and vip badges are mutually exclusive, and both are off for any other
        // rarity; the activeSelf checks skip redundant SetActive calls.
        if (ItemData.Rarity == CustomizationItemRarity.premium)
        {
            if (VipGo.activeSelf)
                VipGo.SetActive(false);

            if (!PremiumGO.activeSelf)
                PremiumGO.SetActive(true);

            PremiumBG.color = rarityColors.LeftCornerColor;
        }
        else if (ItemData.Rarity == CustomizationItemRarity.vip)
        {
            if (!VipGo.activeSelf)
                VipGo.SetActive(true);

            if (PremiumGO.activeSelf)
                PremiumGO.SetActive(false);

            VipBG.color = rarityColors.LeftCornerColor;
        }
        else
        {
            if (VipGo.activeSelf)
                VipGo.SetActive(false);

            if (PremiumGO.activeSelf)
                PremiumGO.SetActive(false);
        }


        SetupStatus();
    }

    public void SetupForCard(UICardCustomizationItem cardCustomizationItem)
    {
        transform.localPosition = Vector3.zero;
        transform.localScale = new Vector3(0.8f, 0.8f, 1.2f);
        transform.localRotation = Quaternion.identity;

        RectTransform rt = GetComponent<RectTransform>();
        // A centred pivot with a zero anchored position centres the tile on its anchors inside the
        // card.
        rt.pivot = Vector2.one * 0.5f;

        rt.anchoredPosition = new Vector2(0f, 0f);
    }

    public void SetupAsLocked()
    {
        if (IsLocked)
        {
            if (LockedObj != null && !LockedObj.activeSelf)
                LockedObj.SetActive(true);

            if (lockedTf != null)
                lockedTf.text = LocalizationManager.Instance.GetLocaleString("menu_locked");

            if (findMoreInChestTf != null)
                findMoreInChestTf.text = LocalizationManager.Instance.GetLocaleString("equipment_locked");
        }
    }

    public void SetupStatus()
    {
        // On a duplicate card the method returns early, so the new badge, IsLocked and the lock
        // overlay keep their previous state.
        bool isDuplicated = cardCustomizationItem != null && cardCustomizationItem.BoxItemRef.IsDuplicate;

        if (isDuplicated)
        {
            //Force deactivation of equip tag if duplicate.
            if (EquippedObj != null)
                EquippedObj.SetActive(false);

            return;
        }

        var IsEquipped = Manager<PlayerCustomizationDataManager>.Get().IsEquipped(1, ItemData.ID);

        if (IsNewGO != null)
            IsNewGO.SetActive(PlayerData.Instance.UserProducts.IsNewItem(ItemData.ID));

        // Section placeholders never show the equipped tag, even when the item is equipped.
        if (EquippedObj != null)
            EquippedObj.SetActive(IsEquipped && !IsSectionPlaceholder);

        if (tfEquipped != null)
        {
            tfEquipped.text = LocalizationManager.Instance.GetLocaleString("item_equipped").ToUpper();
            // The tag background is sized to the text plus 25, so a label 80 wide gets a
            // background 105 wide.
            tfEquippedBg.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, tfEquipped.preferredWidth + 25);
        }

        if (tfNew != null)
        {
            tfNew.text = LocalizationManager.Instance.GetLocaleString("label_new").ToUpper();
            tfNewBg.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, tfNew.preferredWidth + 25);
        }

        // Items shown on a card are never locked; anywhere else an item is locked when the player
        // doesn't own it.
        IsLocked = !PlayerData.Instance.UserProducts.IsProductOwned(ItemData.ID) && cardCustomizationItem == null;

        SetupAsLocked();
    }

    public void ShowDuplicate()
    {
        DuplicateObj.SetActive(true);
    }

    public void Signal_OnRelease()
    {
        PlayerData.Instance.UserProducts.UpdateNewItems(ItemData.ID);
        GameAudioManager.Instance.PlaySound("click", false);

        if (OnClick != null)
            OnClick(this);

        // Status is refreshed after the OnClick callback, so the badges reflect any change the
        // handler made.
        SetupStatus();

        if(cardCustomizationItem != null)
            cardCustomizationItem.OnRelease();
    }
}

/*
 * Shows one ball power in a list and lets the player equip or unequip it by releasing the item.
 * Setup stores the power id and an optional card, reads the power's data from BallPowerManager,
 * and sets the quantity, the localized name and which visuals are shown. OnItemRelease reads the
 * stored id again, so Setup must run first. It then asks the manager to toggle the equip state and
 * passes the release on to the card, if there is one.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(RectTransform))]
public class UIBallPowerItem : MonoBehaviour
{
    [SerializeField] UnityEngine.UI.Text TfQuantity;
    [SerializeField] UnityEngine.UI.Text TfName;
    [SerializeField] UnityEngine.UI.Image EquippedIcon;
    [SerializeField] GameObject DisableObj;
    [SerializeField] GameObject EquippedGO;
    [SerializeField] GameObject CountObject;
    [SerializeField] GameObject DuplicateObj;
    [SerializeField] UnityEngine.UI.Text TfDuplicate;

    [SerializeField] GameObject bg;

    [SerializeField] GameObject shadow;

    private int powerId;
    UICardBallPower cardBallPower;

    public void Setup(int id, UICardBallPower cardBallPower = null)
    {
        this.powerId = id;
        this.cardBallPower = cardBallPower;
        var ballPower = Manager<BallPowerManager>.Instance.GetBallPower(id);
        TfQuantity.text = "x" + ballPower.Quantity;
        TfName.text = LocalizationManager.Instance.GetLocaleString(ballPower.config.DisplayName);
        EquippedIcon.gameObject.SetActive(ballPower.IsEquipped);

        // A quantity of zero or less shows the disabled overlay and hides the equipped and count
        // objects.
        if (ballPower.Quantity <= 0)
        {
            DisableObj.SetActive(true);
            EquippedGO.SetActive(false);
            CountObject.SetActive(false);
        }
        else
        {
            DisableObj.SetActive(false);
            EquippedGO.SetActive(true);
            CountObject.SetActive(true);
        }

        // Inside a card, the count is hidden even when the branch above just showed it.
        if (cardBallPower != null)
        {
            bg.SetActive(false);
            shadow.SetActive(false);
            CountObject.SetActive(false);
        }

        // Setup hides the duplicate marker each time it runs, so ShowDuplicate has to be called
        // after Setup.
        DuplicateObj.SetActive(false);
        TfDuplicate.text = LocalizationManager.Instance.GetLocaleString("duplicate");
    }

    public void ShowDuplicate()
    {
        DuplicateObj.SetActive(true);
    }

    public void OnItemRelease()
    {
        BallPowerData ballPower = Manager<BallPowerManager>.Instance.GetBallPower(powerId);
        // Equip runs only for an unequipped power with stock left. Every other case unequips,
        // including an unequipped power whose quantity is zero.
        if (ballPower.IsEquipped == false && ballPower.Quantity > 0)
        {
            bool result = Manager<BallPowerManager>.Instance.Equip(powerId);
            // The icon turns on only when the manager reports that the equip succeeded.
            if (result == true)
            {
                EquippedIcon.gameObject.SetActive(true);
            }
        }
        else
        {
            Manager<BallPowerManager>.Instance.Unequip(powerId);
            EquippedIcon.gameObject.SetActive(false);
        }

        // The card is told about every release, whichever branch ran.
        if(cardBallPower!=null)
        {
            cardBallPower.OnItemRelease();
        }
    }
}

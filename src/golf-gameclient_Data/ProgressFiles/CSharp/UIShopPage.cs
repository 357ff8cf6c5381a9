/*
 * Shop page that mostly hosts UIShopPopup. On show it shows the footer, gets the popup from
 * UIManager the first time only, turns off the popup's own extra footer, shows it and highlights
 * the footer's Shop button. When the hide ends it hides the popup, and both sounds are silenced.
 */
using UnityEngine;
using UnityEngine.UI;

using GolfCondition = GolfZoneCondition_Behaviour;
using PhysicsComponent = GolfElementPhysics;

public class UIShopPage : UIPage
{
    private UIFooter uiFooter;
    private UIShopPopup shopPopup;

    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();        
        this.uiFooter = UIManager.Instance.Show<UIFooter>();
        if(shopPopup == null)
        {
            shopPopup = UIManager.Instance.Get<UIShopPopup>();
        }
        // The page supplies the shared footer, so the popup's own added footer is turned off to
        // avoid showing two.
        shopPopup.ToggleAddedFooter( false );
        UIManager.Instance.Show<UIShopPopup>();
        this.uiFooter.SelectButton(FooterButtonIds.Shop);
    }

    protected override void InvokeHideEnd()
    {
        UIManager.Instance.Hide<UIShopPopup>();
        base.InvokeHideEnd();        
    }

    public override void PlayHideSound()
    {        
    }

    public override void PlayShowSound()
    {
    }
}

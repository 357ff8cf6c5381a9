/*
 * Declares a promo badge view that is configured through setters for product prices, language
 * contents, a remaining-time countdown, a button action and graphics, and is driven by enter, exit
 * and forced-idle animation calls.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public interface McPromoBadgeShopInterface
{
    void SetupPrices(string productId);

    void SetupIdleEnterAnimationEvent(Action action);

    void SetButtonUnlockedState(bool value);

    void SetupLanguageContents();

    void SetupTimer(double remainingTime);

    void SetupButtonAction(Action action);

    void SetPromoGfx(UIPromoGfx promoGfx);

    void SetupCustomGfx();

    bool IsInIdleState { get; }

    float ExitAnimationDuration { get; }

    void ForceIdleState();

    void TriggerEnterAnimation(bool advanceForward);

    void TriggerExitAnimation(bool advanceForward);
}

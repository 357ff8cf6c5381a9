/*
 * Declares a promo button whose promo system id, offer id, string click callback, click sound,
 * badge type and sibling-index transform are set through setters, alongside Setup, enable, active
 * and bundle-unload calls.
 */
using System;
using UnityEngine;

public interface McPromoBtnInterface
{
    void SetPromoSystemId(string promoSystemId);

    string GetPromoSystemId();

    void SetOfferId(string offerId);

    string GetOfferId();

    void SetClickCallback(Action<string> clickCallback);

    void SetClickSoundName(string clickSndName);

    void SetBadgeType(UIPromoBadgeController.BadgeType badgeType);

    void SetTransformForSiblingIndex(Transform transformForSiblingIndex);

    void Setup();

    void SetEnabled(bool value);

    bool IsActive();

    void OnUnloadBundle();
}

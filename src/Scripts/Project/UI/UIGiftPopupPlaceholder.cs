// Stand-in for the gift popup prefab's nested parts: the friends' couple item with its friend item prefab, built in code.
using UnityEngine;

/// <summary>
/// Gives the gift popup's couple item prefab the friend item its prefab held (a UISendGiftItem), in place of the blank items the engine's wiring makes.
/// </summary>
public static class UIGiftPopupPlaceholder
{
    public static void Build(UIGiftPopup popup)
    {
        UISendGiftCoupleItem couple = popup.FriendsCoupleItemPrefab;
        Object.DestroyImmediate(couple.FriendInviteItem1.gameObject);
        Object.DestroyImmediate(couple.FriendInviteItem2.gameObject);
        couple.FriendInviteItem1 = null;
        couple.FriendInviteItem2 = null;
        couple.FriendInviteItemPrefab.AddComponent<UISendGiftItem>();
    }
}

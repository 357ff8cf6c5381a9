// Stand-in for the UI prefabs' editor-made parts: the lists, nested parts and item prefabs the engine's wiring cannot guess, built in code.
using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Gives a page or popup, as UIManager makes it, the parts its prefab held beyond what the engine wires (before it wakes).
/// </summary>
public static class UIPrefabsPlaceholder
{
    public static void Build(UIObject obj)
    {
        if (obj is UICustomizationTabsPage)
        {
            UICustomizationTabsPagePlaceholder.Build((UICustomizationTabsPage)obj);
        }
        else if (obj is UITiersPage)
        {
            UITiersPagePlaceholder.Build((UITiersPage)obj);
        }
        else if (obj is UIIngame)
        {
            UIIngamePlaceholder.Build((UIIngame)obj);
        }
        else if (obj is UIUserProfilePage)
        {
            UIUserDataContentPlaceholder.Build(((UIUserProfilePage)obj).Content);
        }
        else if (obj is UIUserProfilePopup)
        {
            UIUserProfilePopupPlaceholder.Build((UIUserProfilePopup)obj);
        }
        else if (obj is GolfNotification.NotificationsManager)
        {
            GolfNotification.NotificationsPlaceholder.Build((GolfNotification.NotificationsManager)obj);
        }
        else if (obj is UIGiftPopup)
        {
            UIGiftPopupPlaceholder.Build((UIGiftPopup)obj);
        }
        else if (obj is UIShopPopup)
        {
            UIShopPlaceholder.Build((UIShopPopup)obj);
        }
        else if (obj is UIShopDealDescriptionPopup)
        {
            UIShopPlaceholder.Build((UIShopDealDescriptionPopup)obj);
        }
        else if (obj is UIOpenBoxPage)
        {
            UIOpenBoxPagePlaceholder.Build((UIOpenBoxPage)obj);
        }
        else if (obj is UIFreeCoinsPopup)
        {
            UIFreeCoinsPopupPlaceholder.Build((UIFreeCoinsPopup)obj);
        }
        else if (obj is UIRewardPage)
        {
            UIRewardPagePlaceholder.Build((UIRewardPage)obj);
        }
    }

    /// <summary>Sets a serialized field as the editor wired it.</summary>
    public static void Wire(object target, string field, object value)
    {
        Field(target.GetType(), field).SetValue(target, value);
    }

    public static object Read(object target, string field)
    {
        return Field(target.GetType(), field).GetValue(target);
    }

    /// <summary>A blank child object (under an existing one of that name when there is one).</summary>
    public static GameObject Part(Transform parent, string name)
    {
        Transform existing = parent.Find(name);
        if (existing != null)
        {
            return existing.gameObject;
        }
        GameObject part = new GameObject(name);
        part.transform.SetParent(parent, false);
        return part;
    }

    public static T Part<T>(Transform parent, string name) where T : Component
    {
        GameObject part = Part(parent, name);
        return part.GetComponent<T>() ?? part.AddComponent<T>();
    }

    /// <summary>Puts the owner's wired parts (objects or components) under the object wired as the holder, so they show with it.</summary>
    public static void Under(object owner, string holder, params string[] parts)
    {
        Transform parent = ((GameObject)Read(owner, holder)).transform;
        foreach (string part in parts)
        {
            object wired = Read(owner, part);
            (wired is GameObject ? ((GameObject)wired).transform : ((Component)wired).transform).SetParent(parent, false);
        }
    }

    /// <summary>An inactive holder for prefabs, out of the screen.</summary>
    public static Transform PrefabsHolder(Transform owner)
    {
        GameObject holder = Part(owner, "Prefabs");
        holder.SetActive(false);
        return holder.transform;
    }

    private static FieldInfo Field(Type type, string name)
    {
        for (Type t = type; t != null; t = t.BaseType)
        {
            FieldInfo field = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
            if (field != null)
            {
                return field;
            }
        }
        throw new MissingFieldException(type.Name, name);
    }
}

// Stand-in for the club card prefab (its art and nested parts): what UIClubItem reaches beyond its wired fields, built in code.
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds a club card as its prefab held it: the outlined texts, the equipped, new and locked labels in their marks, the exp bar and its text under an animated group,
/// the bar's light under a mask, the three stats (bar, background, five upgrade pins, outlined label) and the
/// upgrade button (its handler's button, shown only when the club can go up a level).
/// </summary>
public static class UIClubItemPlaceholder
{
    public static UIClubItem Build(Transform parent, string name)
    {
        GameObject root = new GameObject(name);
        root.SetActive(false);
        root.transform.SetParent(parent, false);
        UIClubItem item = root.AddComponent<UIClubItem>();
        Transform t = root.transform;

        Outline(Get<Text>(item, "TfName"));
        Text tfExp = Get<Text>(item, "TfExp");
        Outline(tfExp);
        GameObject exp = UIPrefabsPlaceholder.Part(t, "Exp");
        exp.AddComponent<Animation>();
        tfExp.transform.SetParent(exp.transform, false);
        Get<Image>(item, "ExpBar").transform.SetParent(exp.transform, false);

        CanvasGroup barLight = Get<CanvasGroup>(item, "BarLightFX");
        barLight.gameObject.AddComponent<Animation>();
        barLight.transform.SetParent(UIPrefabsPlaceholder.Part<RectMask2D>(exp.transform, "BarMask").transform, false);
        Get<Animation>(item, "UpgradeBtnEnterAnim").gameObject.AddComponent<CanvasGroup>();
        // the upgrade button is its handler's button (its copies are wired to it by name)
        UnityEngine.Object.DestroyImmediate(Get<CanvasGroup>(item, "UpgradeButton").gameObject);
        UIPrefabsPlaceholder.Wire(item, "UpgradeButton", t.Find("Signal_OnClubUpgradeRelease").gameObject.AddComponent<CanvasGroup>());

        // the labels of a state show with it
        UIPrefabsPlaceholder.Under(item, "EquippedObj", "TfEquippedLabel", "TfEquippedBg");
        UIPrefabsPlaceholder.Under(item, "IsNewGO", "TfNewLabel", "TfNewBg");
        UIPrefabsPlaceholder.Under(item, "LockedObj", "TfLockedLabel", "TfUnlockLabel");

        Transform stats = UIPrefabsPlaceholder.Part(t, "Stats").transform;
        for (int i = 1; i <= 3; i++)
        {
            object blank = UIPrefabsPlaceholder.Read(item, "Stat" + i);
            foreach (string part in new[] { "container", "stats_active", "stats_background", "stats_upgrade", "stats_label" })
            {
                UnityEngine.Object wired = UIPrefabsPlaceholder.Read(blank, part) as UnityEngine.Object;
                if (wired != null)
                {
                    UnityEngine.Object.DestroyImmediate(wired is Component ? ((Component)wired).gameObject : wired);
                }
            }
            UIPrefabsPlaceholder.Wire(item, "Stat" + i, Stat(blank.GetType(), stats, "Stat" + i));
        }

        root.SetActive(true);
        return item;
    }

    // A stat: its fill and background bars, the five pins lit by an upgrade (animated) and its outlined label
    private static object Stat(Type type, Transform parent, string name)
    {
        GameObject container = UIPrefabsPlaceholder.Part(parent, name);
        Transform upgrade = UIPrefabsPlaceholder.Part(container.transform, "Upgrade").transform;
        upgrade.gameObject.AddComponent<Animation>();
        for (int i = 0; i < 5; i++)
        {
            UIPrefabsPlaceholder.Part<Image>(upgrade, "Pin" + i);
        }
        Text label = UIPrefabsPlaceholder.Part<Text>(container.transform, "Label");
        Outline(label);

        object stat = Activator.CreateInstance(type);
        UIPrefabsPlaceholder.Wire(stat, "isThere", true);
        UIPrefabsPlaceholder.Wire(stat, "container", container);
        UIPrefabsPlaceholder.Wire(stat, "stats_active", UIPrefabsPlaceholder.Part<Image>(container.transform, "Active"));
        UIPrefabsPlaceholder.Wire(stat, "stats_background", UIPrefabsPlaceholder.Part<Image>(container.transform, "Background"));
        UIPrefabsPlaceholder.Wire(stat, "stats_upgrade", upgrade);
        UIPrefabsPlaceholder.Wire(stat, "stats_label", label);
        return stat;
    }

    private static void Outline(Text text)
    {
        text.gameObject.AddComponent<Outline>();
    }

    private static T Get<T>(UIClubItem item, string field) where T : Component
    {
        return (T)UIPrefabsPlaceholder.Read(item, field);
    }
}

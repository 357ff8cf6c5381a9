// Stand-in for the lucky shot page's prize item prefab (its art): the parts UIPrizeLuckyShot looks up, built in code.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds a prize item as its prefab held it: the prize's text and icon, the tick shown once it is won, the ring's
/// circle (its inner disc and border) and the glow particles.
/// </summary>
public static class UIPrizeLuckyShotPlaceholder
{
    public static UIPrizeLuckyShot Build(Transform parent, string name)
    {
        GameObject root = new GameObject(name);
        root.SetActive(false);
        root.transform.SetParent(parent, false);

        // the wired parts the engine made for the prefab's fields get what the prefab gave them
        UIPrizeLuckyShot item = root.AddComponent<UIPrizeLuckyShot>();
        Transform t = root.transform;
        UIPrefabsPlaceholder.Part<Text>(t, "PrizeText");
        UIPrefabsPlaceholder.Part<Image>(t, "PrizeIcon");
        UIPrefabsPlaceholder.Part<Image>(t, "CheckIcon");
        Transform circle = t.Find("Circle");
        UIPrefabsPlaceholder.Part<Image>(circle, "Inner");
        UIPrefabsPlaceholder.Part<Image>(circle.Find("BorderContainer"), "Border");
        UIPrefabsPlaceholder.Part<ParticleSystem>(t.Find("particles"), "Glow");

        root.SetActive(true);
        return item;
    }
}

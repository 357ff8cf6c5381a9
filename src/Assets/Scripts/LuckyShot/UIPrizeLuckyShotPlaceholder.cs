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
        t.Find("PrizeText").gameObject.AddComponent<Text>();
        t.Find("PrizeIcon").gameObject.AddComponent<Image>();
        t.Find("CheckIcon").gameObject.AddComponent<Image>();
        Transform circle = t.Find("Circle");
        circle.Find("Inner").gameObject.AddComponent<Image>();
        Part(circle.Find("BorderContainer"), "Border").AddComponent<Image>();
        Part(t.Find("particles"), "Glow").AddComponent<ParticleSystem>();

        root.SetActive(true);
        return item;
    }

    private static GameObject Part(Transform parent, string name)
    {
        GameObject part = new GameObject(name);
        part.transform.SetParent(parent, false);
        return part;
    }
}

// Stand-in for the open-box page's card prefab as the editor made it: a card is UI in the 3D stage, on its own world-space canvas.
using UnityEngine;

/// <summary>
/// Gives the open-box page's card prefab (the engine's blank UICard) the world-space canvas its buttons and texts are drawn on.
/// </summary>
public static class UIOpenBoxPagePlaceholder
{
    public static void Build(UIOpenBoxPage page)
    {
        UICard card = (UICard)UIPrefabsPlaceholder.Read(page, "cardPrefab");
        Canvas canvas = card.gameObject.AddComponent<Canvas>();
        canvas.renderMode = RenderMode.WorldSpace;
    }
}

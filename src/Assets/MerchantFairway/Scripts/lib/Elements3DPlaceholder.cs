// Stand-in for the menu's 3D elements as the editor wired them: the open-box stage prefab holds its OpenBoxes3DElements.
using UnityEngine;

/// <summary>
/// Gives Elements3D's open-box stage prefab (a blank object from the engine's wiring) the component the prefab held.
/// </summary>
public static class Elements3DPlaceholder
{
    public static void Build(Elements3D elements)
    {
        GameObject prefab = (GameObject)UIPrefabsPlaceholder.Read(elements, "OpenBoxes3DElementsPrefab");
        if (prefab.GetComponent<OpenBoxes3DElements>() == null)
        {
            prefab.AddComponent<OpenBoxes3DElements>();
        }
    }
}

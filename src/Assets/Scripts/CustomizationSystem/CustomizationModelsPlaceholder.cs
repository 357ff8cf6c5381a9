// Stand-in for the customization items' model assets the scene's CharacterCustomizationManager held: one per item's tag, its icon a blank placeholder.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gives CharacterCustomizationManager its models as the editor listed them: the ball items' and the clubs' (named by their tags).
/// </summary>
public static class CustomizationModelsPlaceholder
{
    private static readonly string[] Tags =
    {
        "item_1", "item_2", "item_100", "item_101",
        "club_grass_basic", "club_grass_pro", "club_sand_basic", "club_sand_pro", "club_ice_basic", "club_ice_legend"
    };

    public static void Build(CharacterCustomizationManager manager)
    {
        List<CharacterCustomizationModelSO> models = new List<CharacterCustomizationModelSO>();
        foreach (string tag in Tags)
        {
            CharacterCustomizationModelSO model = ScriptableObject.CreateInstance<CharacterCustomizationModelSO>();
            model.name = tag;
            model.EquipIcon.name = tag + "_icon";
            models.Add(model);
        }
        UIPrefabsPlaceholder.Wire(manager, "models", models);
    }
}

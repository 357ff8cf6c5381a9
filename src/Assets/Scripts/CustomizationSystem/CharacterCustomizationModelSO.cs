using UnityEngine;

/// <summary>
/// The look of a customization item: its icon in the menus and, for effects, what is spawned and for how long.
/// </summary>
public class CharacterCustomizationModelSO : ScriptableObject
{
    public enum EquipmentUIGroups
    {
        skins,
        ballTrail,
        holeEffect
    }

    public Sprite EquipIcon;
    public GameObject apparence;
    public float duration = 1f;
}

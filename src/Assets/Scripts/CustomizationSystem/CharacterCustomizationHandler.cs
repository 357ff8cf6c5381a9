using UnityEngine;

/// <summary>
/// Dresses a player's ball with its equipped items; turned off where the ball is only shown.
/// </summary>
public class CharacterCustomizationHandler : MonoBehaviour
{
}

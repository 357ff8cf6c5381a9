using UnityEngine.UI;

/// <summary>
/// A button of the game's UI.
/// </summary>
public class UIEnhancedButton : Button
{
}

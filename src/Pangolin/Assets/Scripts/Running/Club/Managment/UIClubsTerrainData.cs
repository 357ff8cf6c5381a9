using UnityEngine;

/// <summary>
/// The icon and colours of a terrain on the club cards.
/// </summary>
public class UIClubsTerrainData : ScriptableObject
{
    public Sprite TerrainIcon;
    public Color TerrainBgColor = Color.white;
    public Color TerrainBgColorLine = Color.white;
}

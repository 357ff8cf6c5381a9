using UnityEngine;

/// <summary>
/// Colours and backgrounds of a club card for one rarity, per terrain.
/// </summary>
public class UIClubsCategoryData : ScriptableObject
{
    public CustomizationItemRarity Rarity;

    [Header("Grass")]
    public Sprite GrassBgSprite;
    public Color GrassTitleOutline = Color.white;
    public Color GrassStatsPinFillColor = Color.white;
    public Color GrassStatsPinEmptyColor = Color.white;
    public Color GrassStatsTextColor = Color.white;
    public Color GrassEmptyBarColor = Color.white;
    public Color GrassTopColor = Color.white;
    public Color GrassLeftColor = Color.white;
    public Color GrassExpOutlineColor = Color.white;

    [Header("Sand")]
    public Sprite SandBgSprite;
    public Color SandTitleOutline = Color.white;
    public Color SandStatsPinFillColor = Color.white;
    public Color SandStatsPinEmptyColor = Color.white;
    public Color SandStatsTextColor = Color.white;
    public Color SandEmptyBarColor = Color.white;
    public Color SandTopColor = Color.white;
    public Color SandLeftColor = Color.white;
    public Color SandExpOutlineColor = Color.white;

    [Header("Ice")]
    public Sprite IceBgSprite;
    public Color IceTitleOutline = Color.white;
    public Color IceStatsPinFillColor = Color.white;
    public Color IceStatsPinEmptyColor = Color.white;
    public Color IceStatsTextColor = Color.white;
    public Color IceEmptyBarColor = Color.white;
    public Color IceTopColor = Color.white;
    public Color IceLeftColor = Color.white;
    public Color IceExpOutlineColor = Color.white;
}

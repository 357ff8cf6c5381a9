using UnityEngine;

/// <summary>The flyer for a lucky shot's result: won or lost.</summary>
public class UIFlyerLuckyShot : UIFlyer
{
    public enum ShotResultType
    {
        Win,
        Lose
    }

    public GameObject WinGO;
    public GameObject LoseGO;

    public void Setup(ShotResultType result)
    {
        WinGO.SetActive(result == ShotResultType.Win);
        LoseGO.SetActive(result == ShotResultType.Lose);
    }
}

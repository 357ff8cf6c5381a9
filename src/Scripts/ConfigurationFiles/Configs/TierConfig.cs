using UnityEngine;

public class TierConfig
{
    public int ID;
    public string DisplayName;
    public int Environment;
    public TerrainType TerrainType;
    public int ScrollIdx;
    public string StageName;
    public string PackageName;
    public int HolesCount;
    public int Fee;
    public int[] Prizes;
    public int[] UnlockDifficulties;
    public int Taxes;
    public GameManager.GameplayTypes GameplayType;
    public int[] RewardXpWin;
    public int MatchDuration;
    public int[] PopulationThresholds;
    public float[] PopulationMultipliers;
    public int[] PopulationRandomPlusPerc;
    public string AmbienceSoundName;
    public float AmbienceSoundVolume;
    public bool PlayerLightEnabled;
    public int LevelLock;
    public bool AvailableForChallenge;
    public int MaxPlayer;
    public float BloomThreshold;
    public float BloomIntensity;
    public Color BgColor;
    public Color BgBoxColor;
    public Color ImgStrokeColor;
    public Color FontShadowColor;
    public string InternalTierLogoSpriteName;
    public string InternalTierSnapSpriteName;

    // The players online shown for the tier: the server's count, scaled by the multiplier of the first
    // threshold it does not pass, plus a random share of up to that bracket's percentage.
    public int GetTierDisplayPopulation()
    {
        int population = PlayerData.Instance.GetTierInfo(ID).population;
        int bracket = 0;
        while (bracket < PopulationThresholds.Length - 1 && population > PopulationThresholds[bracket])
        {
            bracket++;
        }

        float multiplier = bracket < PopulationMultipliers.Length ? PopulationMultipliers[bracket] : 1f;
        int randomPlusPerc = bracket < PopulationRandomPlusPerc.Length ? PopulationRandomPlusPerc[bracket] : 0;
        float shown = population * multiplier;
        return Mathf.RoundToInt(shown + shown * Random.Range(0, randomPlusPerc + 1) / 100f);
    }
}

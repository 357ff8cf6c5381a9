/*
 * Keeps the active stat configs for a club, with a regular and a parabolic variant per stat plus
 * two control configs, taken from serialized ScriptableObject lists. Awake selects entry 0 of
 * every list, so the properties hold a value from Awake on. SetClubConfig switches one stat's
 * regular and parabolic configs to the same index, and IndexOf reports the index of the current
 * regular config. The owning GolfPlayer is looked up in Start.
 */
using UnityEngine;

public class ClubStatHandler : MonoBehaviour
{
    public ClubStatPowerConfig PowerConfig { get; private set; }

    public ClubStatAccuracyConfig AccuracyConfig { get; private set; }

    public ClubStatGuideLineConfig GuideLineConfig { get; private set; }

    public ClubStatParabolicAccuracyConfig ParabolicAccuracyConfig { get; private set; }

    public ClubStatParabolicPowerConfig ParabolicPowerConfig { get; private set; }

    public ClubStatParabolicGuideLineConfig ParabolicGuideLineConfig { get; private set; }

    public ClubStatControlConfig ControlConfig { get; private set; }

    public NewClubStatControlConfig NewControlConfig { get; private set; }

    [SerializeField]
    private ClubStatAccuracyConfigList accuracyConfigList;

    [SerializeField]
    private ClubStatParabolicAccuracyConfigList parabolicAccuracyConfigList;

    [SerializeField]
    private ClubStatParabolicGuideLineConfigList parabolicGuideLineConfigList;

    [SerializeField]
    private ClubStatGuideLineConfigList guideLineConfigList;

    [SerializeField]
    private ClubStatParabolicPowerConfigList parabolicPowerConfigList;

    [SerializeField]
    private ClubStatPowerConfigList powerConfigList;

    [SerializeField]
    private ClubStatControlConfigList controlConfigList;

    [SerializeField]
    private NewClubStatControlConfigList newControlConfigList;

    private GolfPlayer player;

    private void Awake()
    {
        // Every list asset must be assigned in the inspector, since a null list throws here; a
        // list with no entries leaves its property null.
        PowerConfig = powerConfigList.GetConfigByIndex(0);
        AccuracyConfig = accuracyConfigList.GetConfigByIndex(0);
        GuideLineConfig = guideLineConfigList.GetConfigByIndex(0);

        ParabolicAccuracyConfig = parabolicAccuracyConfigList.GetConfigByIndex(0);
        ParabolicPowerConfig = parabolicPowerConfigList.GetConfigByIndex(0);
        ParabolicGuideLineConfig = parabolicGuideLineConfigList.GetConfigByIndex(0);

        // Control configs stay at index 0; SetClubConfig never changes them.
        ControlConfig = controlConfigList.GetConfigByIndex(0);
        NewControlConfig = newControlConfigList.GetConfigByIndex(0);
    }

    private void Start()
    {
        // Searches this object and its parents; player stays null before Start or when none is
        // found.
        player = GetComponentInParent<GolfPlayer>();
    }

    private void Update()
    {
    }

    /// <summary>
    /// Accuracy, Power and Guideline each update two properties from the same index. An index past
    /// a list's end leaves that property unchanged, so the regular and parabolic configs can come
    /// from different indexes when the lists differ in length. Any other ClubStatType value does
    /// nothing.
    /// </summary>
    public void SetClubConfig(ClubStatType type, int index)
    {
        switch (type)
        {
            case ClubStatType.Accuracy:
                {
                    ClubStatAccuracyConfig config = accuracyConfigList.GetConfigByIndex(index);

                    if (config != null)
                    {
                        AccuracyConfig = config;
                    }

                    ClubStatParabolicAccuracyConfig pConfig = parabolicAccuracyConfigList.GetConfigByIndex(index);

                    if (pConfig != null)
                    {
                        ParabolicAccuracyConfig = pConfig;
                    }
                }
                break;
            case ClubStatType.Power:
                {
                    ClubStatPowerConfig config = powerConfigList.GetConfigByIndex(index);

                    if (config != null)
                    {
                        PowerConfig = config;
                    }

                    ClubStatParabolicPowerConfig pConfig = parabolicPowerConfigList.GetConfigByIndex(index);

                    if (pConfig != null)
                    {
                        ParabolicPowerConfig = pConfig;
                    }
                }
                break;
            case ClubStatType.Guideline:
                {
                    ClubStatGuideLineConfig config = guideLineConfigList.GetConfigByIndex(index);

                    if (config != null)
                    {
                        GuideLineConfig = config;
                    }

                    ClubStatParabolicGuideLineConfig pConfig = parabolicGuideLineConfigList.GetConfigByIndex(index);

                    if (pConfig != null)
                    {
                        ParabolicGuideLineConfig = pConfig;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Only the regular configs are looked up; -1 means the current config is not in its list, and
    /// other stat types return 0.
    /// </summary>
    public int IndexOf(ClubStatType type)
    {
        switch (type)
        {
            case ClubStatType.Accuracy:
                return accuracyConfigList.IndexOf(AccuracyConfig);
            case ClubStatType.Power:
                return powerConfigList.IndexOf(PowerConfig);
            case ClubStatType.Guideline:
                return guideLineConfigList.IndexOf(GuideLineConfig);
        }
        return 0;
    }
}

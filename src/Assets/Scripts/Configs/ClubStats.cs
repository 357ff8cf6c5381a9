/*
 * Defines per-stat tuning configs for clubs and ScriptableObject lists that hold them, selected by
 * index. ClubStatConfigList starts with one default entry so that index 0 exists on a new asset,
 * and it returns default(T) for an index past the end instead of throwing. Each config exposes its
 * key binding only through an explicit IClubStatConfig implementation. Each empty subclass gives
 * Unity a concrete, non-generic type to create assets from.
 */
using System.Collections.Generic;
using UnityEngine;

public class ClubStatConfigList<T> : ScriptableObject where T : IClubStatConfig, new()
{
    [SerializeField]
    protected List<T> configs = new List<T>() { new T() };

    public T GetConfigByIndex(int index)
    {
        // For these class configs an index past the end yields null, which
        // ClubStatHandler.SetClubConfig treats as keep the current config.
        if (index < configs.Count) return configs[index];
        return default(T);
    }
    
    public int IndexOf(T config)
    {
        // These classes do not override Equals, so only the stored instance itself is found; any
        // other object gives -1.
        return configs.IndexOf(config);
    }
}

[System.Serializable]
public class ClubStatControlConfig : IClubStatConfig
{
    [Range(0.0f, 1.0f)] public float PowerThreshold = 0.79f;
    public float MinHalfAngle = 10.0f;
    public float MaxHalfAngle = 30.0f;
    public float MinSpeed = 4.0f;
    public float MaxSpeed = 8.0f;

    /// <summary>
    /// Private but serialized, so it is set in the inspector and read only through the interface;
    /// every config type defaults to Alpha1.
    /// </summary>
    [SerializeField]
    private KeyCode keyBinding = KeyCode.Alpha1;

    KeyCode IClubStatConfig.KeyBinding
    {
        get
        {
            return keyBinding;
        }
    }
}

public class ClubStatControlConfigList : ClubStatConfigList<ClubStatControlConfig> { }

[System.Serializable]
public class ClubStatAccuracyConfig : IClubStatConfig
{
    public float Value;

    [SerializeField]
    private KeyCode keyBinding = KeyCode.Alpha1;

    KeyCode IClubStatConfig.KeyBinding
    {
        get
        {
            return keyBinding;
        }
    }
}

public class ClubStatAccuracyConfigList : ClubStatConfigList<ClubStatAccuracyConfig> { }

[System.Serializable]
public class ClubStatParabolicAccuracyConfig : IClubStatConfig
{
    public float ParabolicCurveMultiplier;

    [SerializeField]
    private KeyCode keyBinding = KeyCode.Alpha1;

    KeyCode IClubStatConfig.KeyBinding
    {
        get
        {
            return keyBinding;
        }
    }
}

public class ClubStatParabolicAccuracyConfigList : ClubStatConfigList<ClubStatParabolicAccuracyConfig> { }

[System.Serializable]
public class ClubStatParabolicPowerConfig : IClubStatConfig
{
    public AnimationCurve AnimationCurve;

    [SerializeField]
    private KeyCode keyBinding = KeyCode.Alpha1;

    KeyCode IClubStatConfig.KeyBinding
    {
        get
        {
            return keyBinding;
        }
    }
}

public class ClubStatParabolicPowerConfigList : ClubStatConfigList<ClubStatParabolicPowerConfig> { }

[System.Serializable]
public class ClubStatPowerConfig : IClubStatConfig
{
    public AnimationCurve AnimationCurve;
    public float Amplitude = 1.0f;

    [SerializeField]
    private KeyCode keyBinding = KeyCode.Alpha1;

    KeyCode IClubStatConfig.KeyBinding
    {
        get
        {
            return keyBinding;
        }
    }
}

public class ClubStatPowerConfigList : ClubStatConfigList<ClubStatPowerConfig> { }

[System.Serializable]
public class ClubStatGuideLineConfig : IClubStatConfig
{
    public AnimationCurve Curve;
    public float MaxLenghtAt = 0.8f;

    [SerializeField]
    private KeyCode keyBinding = KeyCode.Alpha1;

    KeyCode IClubStatConfig.KeyBinding
    {
        get
        {
            return keyBinding;
        }
    }
}

public class ClubStatGuideLineConfigList : ClubStatConfigList<ClubStatGuideLineConfig> { }

[System.Serializable]
public class ClubStatParabolicGuideLineConfig : IClubStatConfig
{
    public float ParabolicCurveMultiplier;

    [SerializeField]
    private KeyCode keyBinding = KeyCode.Alpha1;

    KeyCode IClubStatConfig.KeyBinding
    {
        get
        {
            return keyBinding;
        }
    }
}

public class ClubStatParabolicGuideLineConfigList : ClubStatConfigList<ClubStatParabolicGuideLineConfig> { }

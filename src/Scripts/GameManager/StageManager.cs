using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The match's stage: loads the environment and the holes of the match's sequence (as their asset bundles bring
/// them), says which hole the player is on, and keeps the scene's lighting.
/// </summary>
public class StageManager : MonoBehaviour
{
    public static StageManager Instance { get; private set; }

    public event Action<bool> AllHolesLoaded;
    public event Action<bool> CurrentHoleAssigned;
    public event Action OnFadeForLoadingNextHole;

    public GameObject FlagPrefab;

    /// <summary>Each hole stands at its own place, its id times this far along x (the bots' records hold world positions).</summary>
    public float HolesDistance = 100f;

    private readonly List<Hole> holes = new List<Hole>();
    private readonly List<GameObject> loadedObjects = new List<GameObject>();
    private LightingSettings defaultLightingSettings;
    private Coroutine loadRoutine;
    private List<string> botBundles = new List<string>();

    public int CurrentHolesCount
    {
        get { return holes.Count; }
    }

    public Hole CurrentHole { get; private set; }

    public bool HoleLoaded { get; private set; }

    private void Awake()
    {
        Instance = this;
        defaultLightingSettings = GetLightingSettings();
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public void Load(int environmentId, int[] holeIds)
    {
        EnvironmentConfig environment = ConfigurationManager.Instance.HolesConfigs.GetEnvConfig(environmentId);
        Load(environment != null ? environment.SceneName : string.Empty, holeIds);

        // the bots' databases of these holes load with them
        MonkeyDatabasesDownloadManager bots = MonkeyDatabasesDownloadManager.Get();
        List<int> holeIdList = new List<int>(holeIds);
        bots.StartDownloadAssetBundles(environmentId, holeIdList);
        botBundles = bots.GetBundleNames(environmentId, holeIdList);
    }

    /// <summary>Unloads the stage, then loads the environment's scene and the holes in the given order; AllHolesLoaded tells how it went.</summary>
    public void Load(string sceneName, int[] holeIds)
    {
        if (loadRoutine != null)
        {
            StopCoroutine(loadRoutine);
        }
        UnloadHolesRef();
        botBundles = new List<string>();
        loadRoutine = StartCoroutine(LoadRoutine(sceneName, holeIds));
    }

    private IEnumerator LoadRoutine(string sceneName, int[] holeIds)
    {
        // the bundles load in the background
        yield return null;
        while (botBundles.Exists(bundle => MonkeyDatabasesDownloadManager.Get().GetIsPackOnDownloading(bundle, true)))
        {
            yield return null;
        }

        bool success = !string.IsNullOrEmpty(sceneName) && holeIds.Length > 0;
        if (success)
        {
            RegisterPrefab(HolePlaceholder.BuildEnvironment(sceneName, transform));
        }

        for (int i = 0; i < holeIds.Length && success; i++)
        {
            HoleConfig config = ConfigurationManager.Instance.HolesConfigs.GetHoleConfig(holeIds[i]);
            if (config == null)
            {
                Debug.LogError("StageManager: no hole " + holeIds[i] + " in the configuration");
                success = false;
                break;
            }

            Hole hole = HolePlaceholder.Build(config, transform, Vector3.right * HolesDistance * holeIds[i]);
            hole.Initialize(config);
            holes.Add(hole);

            // each hole's bundle comes out in a frame of its own
            yield return null;
        }

        loadRoutine = null;

        if (!success)
        {
            UnloadHolesRef();
        }
        else
        {
            CurrentHole = holes[0];
            HoleLoaded = true;
        }

        if (AllHolesLoaded != null)
        {
            AllHolesLoaded(success);
        }
        if (success && CurrentHoleAssigned != null)
        {
            CurrentHoleAssigned(true);
        }
    }

    /// <summary>The hole at that place of the match's sequence; null past the last one.</summary>
    public Hole CurrentHoleById(int index)
    {
        return index >= 0 && index < holes.Count ? holes[index] : null;
    }

    /// <summary>Under the fade between holes: the hole at that place of the sequence becomes the current one.</summary>
    public void AssignCurrentHole(int index)
    {
        if (OnFadeForLoadingNextHole != null)
        {
            OnFadeForLoadingNextHole();
        }

        CurrentHole = CurrentHoleById(index);
        HoleLoaded = CurrentHole != null;

        if (CurrentHoleAssigned != null)
        {
            CurrentHoleAssigned(HoleLoaded);
        }
    }

    /// <summary>A loaded hole or environment: it belongs to the stage until the stage unloads.</summary>
    public void RegisterPrefab(GameObject loaded)
    {
        if (!loadedObjects.Contains(loaded))
        {
            loadedObjects.Add(loaded);
        }
    }

    /// <summary>Forgets the loaded holes and environment (the bundles they came from changed or the match is over).</summary>
    public void UnloadHolesRef()
    {
        foreach (GameObject loaded in loadedObjects)
        {
            if (loaded != null)
            {
                loaded.SetActive(false);
                Destroy(loaded);
            }
        }
        loadedObjects.Clear();
        holes.Clear();
        CurrentHole = null;
        HoleLoaded = false;
        ApplyLightingSettings(defaultLightingSettings);
    }

    /// <summary>A new session: a match that was on is over.</summary>
    public void OnSessionStateReceived()
    {
        UnloadHolesRef();
    }

    public LightingSettings GetLightingSettings()
    {
        LightingSettings settings = new LightingSettings();
        settings.AmbColors[0] = RenderSettings.ambientLight;
        settings.AmbColors[1] = RenderSettings.ambientSkyColor;
        settings.AmbColors[2] = RenderSettings.ambientEquatorColor;
        settings.AmbColors[3] = RenderSettings.ambientGroundColor;
        settings.AmbMode = RenderSettings.ambientMode;
        settings.AmbIntencity = RenderSettings.ambientIntensity;
        settings.AmbProbe = RenderSettings.ambientProbe;
        settings.RefMode = RenderSettings.defaultReflectionMode;
        settings.CustomRef = RenderSettings.customReflection;
        settings.ReflectIntencity = RenderSettings.reflectionIntensity;
        settings.SkyBoxMat = RenderSettings.skybox;
        settings.Fog = RenderSettings.fog;
        return settings;
    }

    public void ApplyLightingSettings(LightingSettings settings)
    {
        RenderSettings.ambientLight = settings.AmbColors[0];
        RenderSettings.ambientSkyColor = settings.AmbColors[1];
        RenderSettings.ambientEquatorColor = settings.AmbColors[2];
        RenderSettings.ambientGroundColor = settings.AmbColors[3];
        RenderSettings.ambientMode = settings.AmbMode;
        RenderSettings.ambientIntensity = settings.AmbIntencity;
        RenderSettings.ambientProbe = settings.AmbProbe;
        RenderSettings.defaultReflectionMode = settings.RefMode;
        RenderSettings.customReflection = settings.CustomRef;
        RenderSettings.reflectionIntensity = settings.ReflectIntencity;
        RenderSettings.skybox = settings.SkyBoxMat;
        RenderSettings.fog = settings.Fog;
    }

    /// <summary>The lighting the game starts with (the menus'), as for the 3D scenes over the menus.</summary>
    public void SetDefaultLightingSettings()
    {
        ApplyLightingSettings(defaultLightingSettings);
    }
}

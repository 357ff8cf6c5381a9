/*
 * Decides which environment and hole asset bundles to fetch, and drives their download, loading
 * and unloading through the AssetBundleDownloadsManager base. Bundle names are built from
 * configuration as "<scene>/<scene>" plus "<scene>/<holeprefab>" in lower case. Shared bundles are
 * "shared" and "<scene>/<scene>_shared". When configuration finishes processing, environments
 * whose rule asks for it are queued automatically. A bundle change reported through the static
 * OnBundlesChangedForEnvs is only recorded, and the unload work runs later, when
 * CheckIfBundlesAreChanged is called. Progress helpers combine this manager's progress with
 * MonkeyDatabasesDownloadManager's for the same environment.
 */
using AssetBundles;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnvAndHolesDownloadsManager : AssetBundleDownloadsManager
{
    private static EnvAndHolesDownloadsManager instance = null;

    /// <summary>
    /// Error-point criteria copied into each new pack state. The initial values match
    /// SetCustomErrorPointsCriteriaDefault.
    /// </summary>
    private int maxConsecutiveErrorsPoints = 4;

    private int smallErrorPoints = 1;

    private int bigErrorPoints = 2;

    /// <summary>
    /// Static so the deferred change notice survives without an instance reference; it is set by
    /// OnBundlesChangedForEnvs and cleared by CheckIfBundlesAreChanged.
    /// </summary>
    private static bool flagOnBundlesChangedForEnvs;

    private static string cachedCommaSeparatedEnvIDs = null;

    /// <summary>
    /// The two defaults are assigned before base.Awake, so they are already in place when the base
    /// class's Awake runs.
    /// </summary>
    private void Awake()
    {
        EnvAndHolesDownloadsManager.instance = this;
        this.defaultLoadPackageInRam = false;
        this.defaultDownloadPackage = false;
        base.Awake();
    }

    private void Start()
    {
        ConfigurationManager.Instance.ConfigurationFileProcessed += new Action(this.OnConfigurationFileProcessed);
        this.SetCustomErrorPointsCriteriaDefault();
    }

    protected void OnDestroy()
    {
        EnvAndHolesDownloadsManager.instance = null;
    }

    /// <summary>
    /// Returns the instance recorded in Awake. If that is null, it falls back to a scene search,
    /// which can still return null when no such component exists.
    /// </summary>
    public static EnvAndHolesDownloadsManager Get()
    {
        if (null == EnvAndHolesDownloadsManager.instance)
        {
            EnvAndHolesDownloadsManager.instance = (EnvAndHolesDownloadsManager)UnityEngine.Object.FindObjectOfType(typeof(EnvAndHolesDownloadsManager));
        }
        return EnvAndHolesDownloadsManager.instance;
    }

    /// <summary>
    /// Computed once and cached in _kManifestName, e.g. platform name "Android" gives
    /// "Android_tiers". The shared-bundle methods read _kManifestName directly rather than calling
    /// this method.
    /// </summary>
    protected override string GetManifestName()
    {
        if (this._kManifestName == null)
        {
            this._kManifestName = Utility.GetPlatformName() + "_tiers";
        }
        return this._kManifestName;
    }

    /// <summary>
    /// Handler for ConfigurationFileProcessed, subscribed in Start. It gathers the bundles of every
    /// environment marked always-download, plus wifi-only environments when the device is on a
    /// local area network. It then queues them all in one request and marks them downloadable.
    /// </summary>
    private void OnConfigurationFileProcessed()
    {
        bool onWifi = Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork;
        List<string> bundleNames = new List<string>();
        foreach (KeyValuePair<int, EnvironmentConfig> current in ConfigurationManager.Instance.HolesConfigs.EnvConfigByID)
        {
            if (current.Value.DownloadRule == BundleDownloadRule.ExternalAutoDownloadAlways)
            {
                bundleNames.AddRange(EnvAndHolesDownloadsManager.Get().GetBundleNames(current.Value.ID, null));
            }
            else if (current.Value.DownloadRule == BundleDownloadRule.ExternalAutoDownloadWifi && onWifi)
            {
                bundleNames.AddRange(EnvAndHolesDownloadsManager.Get().GetBundleNames(current.Value.ID, null));
            }
        }
        if (bundleNames.Count > 0)
        {
            base.LoadRequest(bundleNames);
            base.SetRequestsAsDownloadable(bundleNames, true);
        }
    }

    /// <summary>
    /// For SceneName "Forest" with hole prefabs "HoleA" and "HoleB", and holesList [idOfHoleA], the
    /// result is ["forest/forest", "forest/holea"]. A null holesList includes every hole. A missing
    /// config or rule None gives an empty list.
    /// </summary>
    public List<string> GetBundleNames(int envId, List<int> holesList = null)
    {
        List<string> bundleNames = new List<string>();
        EnvironmentConfig envConfig = ConfigurationManager.Instance.HolesConfigs.GetEnvConfig(envId);
        if (envConfig != null && envConfig.DownloadRule != BundleDownloadRule.None)
        {
            string sceneFolder = envConfig.SceneName.ToLowerInvariant();
            bundleNames.Add(sceneFolder + "/" + sceneFolder);
            List<HoleConfig> holeConfigsByEnvId = ConfigurationManager.Instance.HolesConfigs.GetHoleConfigsByEnvId(envId);
            if (holeConfigsByEnvId != null)
            {
                using (List<HoleConfig>.Enumerator enumerator = holeConfigsByEnvId.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        HoleConfig current = enumerator.Current;
                        if (holesList == null || holesList.Contains(current.ID))
                        {
                            bundleNames.Add(sceneFolder + "/" + current.HolePrefabName.ToLowerInvariant());
                        }
                    }
                }
            }
        }
        return bundleNames;
    }

    /// <summary>
    /// Empty for a missing config or rule None; otherwise exactly two names, the global "shared"
    /// bundle first and then the environment's own shared bundle.
    /// </summary>
    public List<string> GetSharedBundleNames(int envId)
    {
        List<string> sharedBundleNames = new List<string>();
        EnvironmentConfig envConfig = ConfigurationManager.Instance.HolesConfigs.GetEnvConfig(envId);
        if (envConfig != null && envConfig.DownloadRule != BundleDownloadRule.None)
        {
            sharedBundleNames.Add("shared");
            string sceneFolder = envConfig.SceneName.ToLowerInvariant();
            sharedBundleNames.Add(sceneFolder + "/" + sceneFolder + "_shared");
        }
        return sharedBundleNames;
    }

    /// <summary>
    /// Only records the change while an instance exists. The unload work is deferred to
    /// CheckIfBundlesAreChanged, and a later call replaces the cached ID list instead of appending
    /// to it.
    /// </summary>
    public static void OnBundlesChangedForEnvs(string commaSeparatedEnvIDs)
    {
        if (EnvAndHolesDownloadsManager.instance == null)
        {
            return;
        }
        EnvAndHolesDownloadsManager.cachedCommaSeparatedEnvIDs = commaSeparatedEnvIDs;
        Debug.Log("DEFERRED FLAGGING --> EnvAndHolesDownloadsManager::OnBundleChangedForEnvs " + commaSeparatedEnvIDs);
        EnvAndHolesDownloadsManager.flagOnBundlesChangedForEnvs = true;
    }

    /// <summary>
    /// For each environment ID in the cached list, this unloads its monkey database, takes its
    /// bundles out of the download queue and out of RAM in both managers, and finally drops stage
    /// hole references and invalidates both manifests.
    /// </summary>
    private void OnBundlesChanged()
    {
        if (string.IsNullOrEmpty(EnvAndHolesDownloadsManager.cachedCommaSeparatedEnvIDs))
        {
            return;
        }
        Debug.Log("EnvAndHolesDownloadsManager::OnBundleChangedForEnvs " + EnvAndHolesDownloadsManager.cachedCommaSeparatedEnvIDs);
        MonkeyDatabaseByHoleList monkeyDatabase = DatabaseHandler.GetDatabaseOfType<MonkeyDatabaseByHoleList>();
        string[] envIDs = EnvAndHolesDownloadsManager.cachedCommaSeparatedEnvIDs.Split(new char[]
        {
            ','
        });
        for (int i = 0; i < envIDs.Length; i++)
        {
            int envId = -1;
            // A failed parse leaves envId at 0 (TryParse overwrites the -1), so only explicitly
            // negative IDs are skipped here.
            int.TryParse(envIDs[i], out envId);
            if (envId >= 0)
            {
                EnvironmentConfig envConfig = ConfigurationManager.Instance.HolesConfigs.GetEnvConfig(envId);
                monkeyDatabase.UnloadForEnv(envConfig.SceneName);
                List<string> bundleNames = EnvAndHolesDownloadsManager.instance.GetBundleNames(envId, null);
                for (int j = 0; j < bundleNames.Count; j++)
                {
                    Debug.Log("unloading bundle .. " + bundleNames[j]);
                    EnvAndHolesDownloadsManager.instance.SetRequestAsDownloadable(bundleNames[j], false);
                    EnvAndHolesDownloadsManager.instance.SetRequestLoadInRam(bundleNames[j], false, true);
                }
                List<string> monkeyBundleNames = MonkeyDatabasesDownloadManager.Instance.GetBundleNames(envId, null);
                for (int k = 0; k < monkeyBundleNames.Count; k++)
                {
                    string monkeyBundleName = monkeyBundleNames[k];
                    Debug.Log("unloading monkeyBundle .. " + monkeyBundleName);
                    MonkeyDatabasesDownloadManager.Instance.SetRequestAsDownloadable(monkeyBundleName, false);
                    MonkeyDatabasesDownloadManager.Instance.SetRequestLoadInRam(monkeyBundleName, false, false);
                }
            }
        }
        StageManager.Instance.UnloadHolesRef();
        EnvAndHolesDownloadsManager.instance.InvalidateManifest();
        MonkeyDatabasesDownloadManager.Instance.InvalidateManifest();
    }

    public static bool AreBundlesChanged()
    {
        return EnvAndHolesDownloadsManager.flagOnBundlesChangedForEnvs;
    }

    /// <summary>
    /// The flag is cleared only after OnBundlesChanged returns, so a change is still pending if
    /// that method throws.
    /// </summary>
    public void CheckIfBundlesAreChanged()
    {
        Debug.Log("??? CheckIfBundlesAreChanged");
        if (EnvAndHolesDownloadsManager.flagOnBundlesChangedForEnvs)
        {
            Debug.Log(">>>>>>>> Bundles have changed!");
            this.OnBundlesChanged();
            EnvAndHolesDownloadsManager.flagOnBundlesChangedForEnvs = false;
        }
    }

    /// <summary>
    /// Unlike the automatic path, this ignores the download rule's wifi and always conditions,
    /// though environments with rule None still produce no bundles.
    /// </summary>
    public void StartDownloadAssetBundles(int envId, List<int> holesList = null)
    {
        List<string> bundleNames = this.GetBundleNames(envId, holesList);
        if (bundleNames.Count > 0)
        {
            base.LoadRequest(bundleNames);
            base.SetRequestsAsDownloadable(bundleNames, true);
        }
    }

    /// <summary>
    /// The name list includes the environment's scene bundle as well as the single hole's bundle,
    /// so both get the priority change.
    /// </summary>
    public void PrioritizeLuckyShotHole(int envID, int holeID)
    {
        List<int> holeIds = new List<int>();
        holeIds.Add(holeID);
        List<string> bundleNames = this.GetBundleNames(envID, holeIds);
        if (bundleNames.Count > 0)
        {
            base.SetRequestsPriority(null, bundleNames, false);
        }
    }

    public bool IsDownloaded(string bundleName)
    {
        return base.GetIsPackDownLoaded(bundleName);
    }

    /// <summary>
    /// Coroutine that preloads shared bundles one at a time and yields a frame while each is still
    /// loading, so "shared" is loaded before the environment's own shared bundle.
    /// </summary>
    public IEnumerator LoadSharedAssetBundlesSequentially(int envId)
    {
        List<string> sharedBundleNames = this.GetSharedBundleNames(envId);
        if (sharedBundleNames.Count > 0)
        {
            int i = 0;
            int count = sharedBundleNames.Count;
            while (i < count)
            {
                string bundleName = sharedBundleNames[i];
                AssetBundleManager.PreLoadAssetBundle(this._kManifestName, bundleName);
                while (!AssetBundleManager.IsAssetBundleLoaded(this._kManifestName, bundleName))
                {
                    yield return null;
                }
                i++;
            }
        }
    }

    /// <summary>
    /// Starts the preload of every shared bundle at once without waiting, in contrast to the
    /// sequential coroutine above.
    /// </summary>
    public void PreLoadSharedAssetBundles(int envId)
    {
        List<string> sharedBundleNames = this.GetSharedBundleNames(envId);
        if (sharedBundleNames.Count > 0)
        {
            int i = 0;
            int count = sharedBundleNames.Count;
            while (i < count)
            {
                AssetBundleManager.PreLoadAssetBundle(this._kManifestName, sharedBundleNames[i]);
                i++;
            }
        }
    }

    /// <summary>
    /// Returns true for environments without a config or with rule None, since they have no shared
    /// bundles to wait for.
    /// </summary>
    public bool AreSharedAssetBundlesLoadedInRam(int envId)
    {
        EnvironmentConfig envConfig = ConfigurationManager.Instance.HolesConfigs.GetEnvConfig(envId);
        if (envConfig != null && envConfig.DownloadRule != BundleDownloadRule.None)
        {
            List<string> sharedBundleNames = this.GetSharedBundleNames(envId);
            int i = 0;
            int count = sharedBundleNames.Count;
            while (i < count)
            {
                if (!AssetBundleManager.IsAssetBundleLoaded(this._kManifestName, sharedBundleNames[i]))
                {
                    return false;
                }
                i++;
            }
        }
        return true;
    }

    public void UnloadSharedBundles(int envId)
    {
        EnvironmentConfig envConfig = ConfigurationManager.Instance.HolesConfigs.GetEnvConfig(envId);
        if (envConfig != null && envConfig.DownloadRule != BundleDownloadRule.None)
        {
            List<string> sharedBundleNames = this.GetSharedBundleNames(envId);
            int i = 0;
            int count = sharedBundleNames.Count;
            while (i < count)
            {
                AssetBundleManager.UnloadAssetBundle(this._kManifestName, sharedBundleNames[i]);
                i++;
            }
        }
    }

    public void SetCustomErrorPointsCriteriaDefault()
    {
        this.SetCustomErrorPointsCriteria(4, 1, 2);
    }

    /// <summary>
    /// Raises the consecutive-error limit to 1000, against 4 by default, and each big error to 100
    /// points.
    /// </summary>
    public void SetCustomErrorPointsCriteriaTutorial()
    {
        this.SetCustomErrorPointsCriteria(1000, 1, 100);
    }

    private void SetCustomErrorPointsCriteria(int maxConsecutiveErrorsPoints, int smallErrorPoints, int bigErrorPoints)
    {
        this.maxConsecutiveErrorsPoints = maxConsecutiveErrorsPoints;
        this.smallErrorPoints = smallErrorPoints;
        this.bigErrorPoints = bigErrorPoints;
    }

    /// <summary>
    /// Only pack states created after a criteria change receive the new values from this class.
    /// </summary>
    protected override void NewAssetBundlePackStateCreated(AssetBundleDownloadsManager.AssetBundlePackState packState)
    {
        packState.SetCustomErrorPointsCriteria(this.maxConsecutiveErrorsPoints, this.smallErrorPoints, this.bigErrorPoints);
        base.NewAssetBundlePackStateCreated(packState);
    }

    /// <summary>
    /// Vacuously true for environments with no config or rule None; otherwise every named bundle
    /// must report downloaded.
    /// </summary>
    public bool AreAssetBundlesDownloaded(int envId, List<int> holesList = null)
    {
        EnvironmentConfig envConfig = ConfigurationManager.Instance.HolesConfigs.GetEnvConfig(envId);
        if (envConfig != null && envConfig.DownloadRule != BundleDownloadRule.None)
        {
            List<string> bundleNames = this.GetBundleNames(envId, holesList);
            int i = 0;
            int count = bundleNames.Count;
            while (i < count)
            {
                if (!this.IsDownloaded(bundleNames[i]))
                {
                    return false;
                }
                i++;
            }
        }
        return true;
    }

    /// <summary>
    /// Mean of the per-bundle download progress: bundles at 1, 0.5 and 0 give 1.5 / 3 = 0.5.
    /// Environments with nothing to download report 1 so they never block.
    /// </summary>
    public float GetAssetBundlesLoadProgress(int envId, List<int> holesList = null)
    {
        EnvironmentConfig envConfig = ConfigurationManager.Instance.HolesConfigs.GetEnvConfig(envId);
        if (envConfig != null && envConfig.DownloadRule != BundleDownloadRule.None)
        {
            List<string> bundleNames = this.GetBundleNames(envId, holesList);
            if (bundleNames.Count == 0)
            {
                return 1f;
            }
            float progress = 0f;
            int count = bundleNames.Count;
            for (int i = 0; i < count; i++)
            {
                progress += base.GetPackageDownloadProgress(bundleNames[i]);
            }
            return progress / count;
        }
        return 1f;
    }

    public bool HasBundles(int envId, List<int> holesList = null)
    {
        List<string> bundleNames = this.GetBundleNames(envId, holesList);
        return bundleNames.Count > 0;
    }

    /// <summary>
    /// Hole bundles count for 75% when both kinds exist: holes at 0.5 and monkeys at 1 give 0.5 ×
    /// 0.75 + 1 × 0.25 = 0.625. With only monkey bundles, holes count 0; otherwise holes count
    /// 100%.
    /// </summary>
    public float GetAssetBundlesLoadProgressWithMonkeys(int envId, List<int> holesList = null)
    {
        float holesWeight = 0f;
        float holesProgress = 0f;
        float monkeysProgress = 0f;
        bool hasHoleBundles = this.HasBundles(envId, holesList);
        bool hasMonkeyBundles = MonkeyDatabasesDownloadManager.Get().HasBundles(envId, holesList);
        if (hasHoleBundles && hasMonkeyBundles)
        {
            holesWeight = 0.75f;
        }
        else if (hasMonkeyBundles)
        {
            holesWeight = 0f;
        }
        else
        {
            holesWeight = 1f;
        }
        holesProgress = this.GetAssetBundlesLoadProgress(envId, holesList);
        monkeysProgress = MonkeyDatabasesDownloadManager.Get().GetAssetBundlesLoadProgress(envId, holesList);
        return holesProgress * holesWeight + monkeysProgress * (1f - holesWeight);
    }

    /// <summary>
    /// True as soon as any one of the environment's bundles is downloading, and false for
    /// environments with no config or rule None.
    /// </summary>
    public bool AreAssetBundlesDownloading(int envId, List<int> holesList = null)
    {
        EnvironmentConfig envConfig = ConfigurationManager.Instance.HolesConfigs.GetEnvConfig(envId);
        if (envConfig != null && envConfig.DownloadRule != BundleDownloadRule.None)
        {
            List<string> bundleNames = this.GetBundleNames(envId, holesList);
            int i = 0;
            int count = bundleNames.Count;
            while (i < count)
            {
                if (base.GetIsPackOnDownloading(bundleNames[i], false))
                {
                    return true;
                }
                i++;
            }
        }
        return false;
    }
}

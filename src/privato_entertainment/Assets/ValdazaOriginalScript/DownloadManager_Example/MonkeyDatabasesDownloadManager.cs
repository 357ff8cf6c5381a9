using System.Collections.Generic;
using AssetBundles;
using UnityEngine;

public class MonkeyDatabasesDownloadManager : AssetBundleDownloadsManager 
{
	private static MonkeyDatabasesDownloadManager instance = null;

	public static MonkeyDatabasesDownloadManager Instance
	{
		get { return instance; }
	}

	private MonkeyDatabaseByHoleList db;

	private void Awake()
	{
		instance = this;

		// These defaults are set before base.Awake() runs: packages load into RAM but are not
		// downloaded unless StartDownloadAssetBundles marks them.
		defaultLoadPackageInRam = true;
		defaultDownloadPackage = false;

		base.Awake();
	}

	private void Start()
	{
		ConfigurationManager.Instance.ConfigurationFileProcessed += OnConfigurationFileProcessed;
		// If I don't this on Start() and do it on Awake() an NPE is thrown because the monkey database supported by this component is not ready.
		db = DatabaseHandler.GetDatabaseOfType<MonkeyDatabaseByHoleList>();
		// The shared database is emptied here and on destroy. FinalizeLoading refills it from
		// loaded packs.
		db.Clear();
	}

	protected void OnDestroy()
	{
		instance = null;
		db.Clear();
	}

	public static MonkeyDatabasesDownloadManager Get()
	{
		if (null == instance)
		{
			instance = FindObjectOfType<MonkeyDatabasesDownloadManager>();
		}

		return instance;
	}

	protected override void FinalizeLoading(AssetBundleDownloadsManager.AssetBundlePackState packState)
	{
		// Only MonkeyDatabaseByHole assets are added and other asset types are skipped. The base
		// call runs even when packState or its assets are null.
		if (packState != null && packState.loadingOp != null && packState.loadingOp.allAssets != null)
		{
			MonkeyDatabaseByHole item = null;
			foreach (var o in packState.loadingOp.allAssets)
			{
				if (o is MonkeyDatabaseByHole)
				{
					item = o as MonkeyDatabaseByHole;
					db.Add(item);
				}
			}
		}
		base.FinalizeLoading(packState);
	}	

	/// <summary>
	/// Returns the name of the manifest file. 
	/// </summary>
	/// <remarks>
	/// Note: The manifest name must be overridden in each child class, depending on the specific platform.
	/// </remarks>
	protected override string GetManifestName() {
		if (_kManifestName == null) {
			// For example, a platform name "Android" gives "Android_tiers_ai".
			_kManifestName = Utility.GetPlatformName() + "_tiers_ai";
		}
		return _kManifestName;
	}

	/// <summary>
	/// Called when the ConfigurationManager finished processing a configuration file.
	/// </summary>
	private void OnConfigurationFileProcessed()
	{
	}

	/// <summary>
	/// Bundle paths are "&lt;scene name&gt;/&lt;bundle name&gt;", both lowercased. For example,
	/// scene "Forest" and prefab "Hole3" with no BotsAssetBundleName give "forest/hole3_mdb".
	/// Returns an empty list for an unknown envId, no holes, or no hole with bot bundles enabled.
	/// </summary>
	public List<string> GetBundleNames( int envId, List<int> holesList = null)
	{
		List<string> result = new List<string>();

		EnvironmentConfig envConfig = ConfigurationManager.Instance.HolesConfigs.GetEnvConfig(envId);
		if (envConfig != null)
		{
			string assetsFolder = envConfig.SceneName.ToLowerInvariant();

			List<HoleConfig> holesConfigs = ConfigurationManager.Instance.HolesConfigs.GetHoleConfigsByEnvId( envId);
			if (holesConfigs != null)
			{
				foreach( HoleConfig holeConfig in holesConfigs)
				{
					// only download if it has been enabled
					if (holeConfig.DownloadBotsAssetBundle)
					{
						// only download if the input list is null or if this hole is in the list.
						if (holesList == null || holesList.Contains( holeConfig.ID))
						{
							if (string.IsNullOrEmpty(holeConfig.BotsAssetBundleName))
							{
								// Use default bundle name if not defined
								result.Add( assetsFolder + "/" + holeConfig.HolePrefabName.ToLowerInvariant() + "_mdb" );
							}
							else
							{
								// Use bundle name indicated in config file
								result.Add( assetsFolder + "/" + holeConfig.BotsAssetBundleName.ToLowerInvariant() );
							}
						}
					}
				}
			}
		}
		return result;
	}

	public bool HasBundles( int envId, List<int> holesList = null)
	{
		return GetBundleNames( envId, holesList).Count > 0;
	}

	public void StartDownloadAssetBundles( int envId, List<int> holesList = null)
	{
		List<string> bundlesList = GetBundleNames( envId, holesList);
		if (bundlesList.Count > 0)
		{
			// Requests are created first, and the download and RAM flags are then applied to the
			// same names.
			LoadRequest ( bundlesList);
			SetRequestsAsDownloadable( bundlesList, true);
			SetRequestsLoadInRam (bundlesList, true, false);
		}
	}

	public bool AreAssetBundlesLoaded(int envId, List<int> holesList = null)
	{
		return GetArePacksLoaded( GetBundleNames( envId, holesList));
	}

	/// <summary>
	/// Returns true when there are no bundles.
	/// </summary>
	public bool AreAssetBundlesDownloaded(int envId, List<int> holesList = null)
	{
		List<string> bundlesList = GetBundleNames(envId, holesList);
		int count = bundlesList.Count;
		for (int o = 0; o < count; o++)
		{
			if (!GetIsPackDownLoaded(bundlesList[o]))
			{
				return false;
			}
		}
		return true;
	}

	public float GetAssetBundlesLoadProgress(int envId, List<int> holesList = null)
	{
		List<string> bundlesList = GetBundleNames(envId, holesList);
		// No bundles counts as fully loaded, which also avoids dividing by zero. Otherwise this is
		// the mean of per-pack progress, so 0.5 and 1.0 give 0.75.
		if (bundlesList.Count == 0)
		{
			return 1f;
		}

		float result = 0f;
		int count = bundlesList.Count;
		for (int o=0; o<count; o++ )
		{
			result += GetPackageDownloadProgress(bundlesList[o]);
		}

		return result / count;
	}

	public bool AreAssetBundlesDownloading(int envId, List<int> holesList = null)
	{
		List<string> bundlesList = GetBundleNames(envId, holesList);
		int count = bundlesList.Count;
		for (int o = 0; o < count; o++)
		{
			if (GetIsPackOnDownloading(bundlesList[o], false))
			{
				return true;
			}
		}
		return false;
	}
}

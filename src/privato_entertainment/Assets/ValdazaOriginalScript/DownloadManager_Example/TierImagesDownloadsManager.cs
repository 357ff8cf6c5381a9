using System;
using System.Collections.Generic;
using AssetBundles;
using UnityEngine;

public class TierImagesDownloadsManager : AssetBundleDownloadsManager
{
	private static TierImagesDownloadsManager instance = null;

	private void Awake()
	{
		instance = this;
		base.Awake();
	}

	private void Start()
	{
		ConfigurationManager.Instance.ConfigurationFileProcessed += OnConfigurationFileProcessed;
	}

	protected void OnDestroy()
	{
		instance = null;
	}

	public static TierImagesDownloadsManager Get()
	{
		if (null == instance)
		{
			instance = FindObjectOfType<TierImagesDownloadsManager>();
		}

		return instance;
	}

	/// <summary>
	/// Returns the name of the manifest file. 
	/// </summary>
	/// <remarks>
	/// Note: The manifest name must be overridden in each child class, depending on the specific platform.
	/// </remarks>
	protected override string GetManifestName()
	{
		if (_kManifestName == null)
		{
			// For example, "iOS" gives "iOS_tiers_img".
			_kManifestName = Utility.GetPlatformName() + "_tiers_img";
		}
		return _kManifestName;
	}

	/// <summary>
	/// Let's child classes handle the data from the loaded asset bundle package.
	/// </summary>
	/// <remarks>
	/// Note: Children overridings must call this base method
	/// </remarks>
	protected override void FinalizeLoading(AssetBundleDownloadsManager.AssetBundlePackState packState)
	{
		// Keeps the last TierImagesBundleData found in the pack, keyed by its asset name. A later
		// load with the same name replaces the entry.
		if (packState != null && packState.loadingOp != null && packState.loadingOp.allAssets != null)
		{
			TierImagesBundleData item = null;
			foreach (var o in packState.loadingOp.allAssets)
			{
				if (o is TierImagesBundleData) 
				{
					item = o as TierImagesBundleData;
				}
			}

			// Packs without such data still reach the base call exactly once.
			if (item == null)
			{
				base.FinalizeLoading(packState);
				return;
			}

			if (!bundlesData.ContainsKey(item.name))
			{
				bundlesData.Add(item.name, null);
			}

			bundlesData[item.name] = item;
		}
		base.FinalizeLoading(packState);
	}

	/// <summary>
	/// Called when the ConfigurationManager finished processing a configuration file.
	/// </summary>
	private void OnConfigurationFileProcessed()
	{
		List<string> bundlesToDownload = new List<string>();

		foreach ( KeyValuePair<int, TierConfig> tierKeyValue in ConfigurationManager.Instance.TiersConfigs.TiersConfigByID)
		{
			// Collects distinct non-empty package names, since several tiers may share one
			// package.
			if ( tierKeyValue.Value.PackageName != string.Empty && !bundlesToDownload.Contains(tierKeyValue.Value.PackageName) )
			{
				bundlesToDownload.Add(tierKeyValue.Value.PackageName);
			}
		}

		if (bundlesToDownload.Count > 0)
		{
			LoadRequest( bundlesToDownload);
		}
		else
		{
			// Tell the parent class that is not expecting more loading requests.
			SetNoNewRequests();
		}
	}

	private Dictionary<string, TierImagesBundleData> bundlesData = new Dictionary<string, TierImagesBundleData>();

	/// <summary>
	/// Looked up by the asset name stored in FinalizeLoading. Returns null until that pack has
	/// loaded.
	/// </summary>
	public Sprite GetLogoSprite(string tierImageBundleName)
	{
		if (bundlesData.ContainsKey(tierImageBundleName))
		{
			return bundlesData[tierImageBundleName].Logo;
		}
		return null;
	}

	public Sprite GetSnapSprite(string tierImageBundleName)
	{
		if (bundlesData.ContainsKey(tierImageBundleName))
		{
			return bundlesData[tierImageBundleName].Snap;
		}
		return null;
	}

}

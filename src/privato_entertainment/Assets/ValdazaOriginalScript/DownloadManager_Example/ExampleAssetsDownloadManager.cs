using AssetBundles;
using UnityEngine;

/// <summary>
/// This class only serves as an example of how to use the generic 
/// AssetBundleDownloadsManager class.
/// </summary>
public class ExampleAssetsDownloadManager : AssetBundleDownloadsManager
{
	private static ExampleAssetsDownloadManager instance = null;

	private static bool isDestroyed;

	private void Awake()
	{
		// The static instance is set before base.Awake() runs, and isDestroyed is reset so an
		// instance created after a destroyed one reads as live.
		instance = this;
		isDestroyed = false;

		base.Awake();
	}

	protected void OnDestroy ()
	{
		instance = null;
		isDestroyed = true;
	}

	/// <summary>
	/// Falls back to a scene search when Awake has not run yet or the instance was destroyed.
	/// Returns null if none exists.
	/// </summary>
	public static ExampleAssetsDownloadManager Get()
	{
		if (null == instance) {
			instance = FindObjectOfType<ExampleAssetsDownloadManager>();
		}

		return instance;
	}

	/// <summary>
	/// Returns the name of the manifest file. 
	/// </summary>
	/// <remarks>
	/// Note: The manifest name must be overridden in each child class, depending on the specific platform.
	/// </remarks>
	protected override string GetManifestName ()
	{
		// Computed once and then reused. This manager's manifest is the bare platform name.
		if (_kManifestName == null) {
			_kManifestName = Utility.GetPlatformName ();
		}
		return _kManifestName;
	}

	/// <summary>
	/// Let's child classes handle the data from the loaded asset bundle package.
	/// </summary>
	/// <remarks>
	/// Note: Children overridings must call this base method
	/// </remarks>
	protected override void FinalizeLoading (AssetBundleDownloadsManager.AssetBundlePackState packState)
	{
		base.FinalizeLoading (packState);
	}
}

using AssetBundles;
using UnityEngine;

/// <summary>
/// The customization items' bundles (manifest "&lt;platform&gt;_customization"). On a session after the first, the bundles'
/// ids are taken from the server's manifest again, so that the kept ones are checked against it before they are used.
/// </summary>
public class CustomizationDownloadsManager : AssetBundleDownloadsManager
{
    private static CustomizationDownloadsManager instance = null;

    private void Awake()
    {
        instance = this;
        base.Awake();
    }

    protected void OnDestroy()
    {
        instance = null;
    }

    public static CustomizationDownloadsManager Get()
    {
        if (null == instance)
        {
            instance = FindObjectOfType<CustomizationDownloadsManager>();
        }
        return instance;
    }

    protected override string GetManifestName()
    {
        if (_kManifestName == null)
        {
            _kManifestName = Utility.GetPlatformName() + "_customization";
        }
        return _kManifestName;
    }

    public void SynchBundleIdsWithServer()
    {
        InvalidateManifest();
    }
}

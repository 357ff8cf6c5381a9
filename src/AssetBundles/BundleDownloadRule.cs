/*
 * Lists the download rules a bundle can use: local, external, external with Wi-Fi-only or always
 * auto-download, or none.
 */
namespace AssetBundles
{
    public enum BundleDownloadRule
    {
        Local,
        External,
        ExternalAutoDownloadWifi,
        ExternalAutoDownloadAlways,
        None
    }
}

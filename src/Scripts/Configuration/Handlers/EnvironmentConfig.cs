using AssetBundles;

public class EnvironmentConfig
{
    public int ID;
    public string SceneName;
    public BundleDownloadRule DownloadRule;
}

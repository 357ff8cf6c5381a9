public class HoleConfig
{
    public int ID;
    public int EnvironemntId;
    public string HolePrefabName;
    public int Difficulty;
    public int Par;
    public bool DownloadBotsAssetBundle;
    public string BotsAssetBundleName;
}

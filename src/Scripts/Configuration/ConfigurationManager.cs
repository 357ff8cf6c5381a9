using System;
using UnityEngine;

// Holds the game's configuration: the server sends its text in the session state, each handler reads its lists from it.
public class ConfigurationManager : Manager<ConfigurationManager>
{
    public event Action ConfigurationFileProcessed;

    public GeneralConfigHandler GeneralConfigs { get; private set; }
    public GdprConfigHandler GdprConfigs { get; private set; }
    public ProductsDataConfigHandler ProductsDataConfigs { get; private set; }
    public ExtraProductsConfigHandler ExtraProductsConfigs { get; private set; }
    public CustomizationConfigHandler CustomizationConfigs { get; private set; }
    public HolesConfigurationHandler HolesConfigs { get; private set; }
    public TiersConfigurationHandler TiersConfigs { get; private set; }
    public XPProgressionConfigurationHandler XpProgressionConfigs { get; private set; }
    public BoxesConfigurationHandler BoxesConfigs { get; private set; }
    public ClubConfigurationHandler ClubConfigs { get; private set; }
    public BallPowersConfigsHandler BallPowersConfigs { get; private set; }
    public LuckyShotConfigHandler LuckyShotConfigs { get; private set; }
    public MonkeyConfigHandler MonkeyConfigs { get; private set; }
    public ShopConfigurationHandler ShopConfigs { get; private set; }
    public LeaderboardsConfigurationHandler LeaderboardsConfigs { get; private set; }
    public AchievementsConfigurationHandler AchievementsConfigs { get; private set; }
    public SocialConfigurationHandler SocialConfigHandler { get; private set; }
    public StageDownloadHelperConfigurationHandler StageDownloadHelperConfigs { get; private set; }

    // The text the handlers were made from
    private string configurationText;

    // The game ships its configuration, so the handlers hold the tables before the first session state, which the player's data, clubs and ball powers read on login.
    protected override void Awake()
    {
        base.Awake();
        TextAsset shipped = Resources.Load<TextAsset>("GameConfiguration");
        if (shipped != null)
        {
            ConfigurationParser.Parse(configurationText = shipped.text);
        }
        CreateHandlers();
    }

    // The session's configuration, read as the session state arrives, before the clubs, ball powers, timed boxes and free chest are set up from it; a text the handlers hold already is not read again.
    public void Load(string latestConfiguration)
    {
        if (!string.IsNullOrEmpty(latestConfiguration) && latestConfiguration != configurationText)
        {
            ConfigurationParser.Parse(configurationText = latestConfiguration);
            CreateHandlers();
        }
    }

    public void OnSessionStateReceived(string latestConfiguration)
    {
        if (string.IsNullOrEmpty(latestConfiguration))
        {
            return;
        }

        Load(latestConfiguration);
        // the promotions' tables go to their managers, which the scene holds by the first session state
        new PromoExtraDataHandler();
        new PomConfigurationHandler();

        if (ConfigurationFileProcessed != null)
        {
            ConfigurationFileProcessed();
        }
    }

    // Each handler reads its lists when made; clubs read the customization items, the shop reads the products.
    private void CreateHandlers()
    {
        GeneralConfigs = new GeneralConfigHandler();
        GdprConfigs = new GdprConfigHandler();
        ProductsDataConfigs = new ProductsDataConfigHandler();
        ExtraProductsConfigs = new ExtraProductsConfigHandler();
        CustomizationConfigs = new CustomizationConfigHandler();
        HolesConfigs = new HolesConfigurationHandler();
        TiersConfigs = new TiersConfigurationHandler();
        XpProgressionConfigs = new XPProgressionConfigurationHandler();
        BoxesConfigs = new BoxesConfigurationHandler();
        ClubConfigs = new ClubConfigurationHandler();
        BallPowersConfigs = new BallPowersConfigsHandler();
        LuckyShotConfigs = new LuckyShotConfigHandler();
        MonkeyConfigs = new MonkeyConfigHandler();
        ShopConfigs = new ShopConfigurationHandler();
        LeaderboardsConfigs = new LeaderboardsConfigurationHandler();
        AchievementsConfigs = new AchievementsConfigurationHandler();
        SocialConfigHandler = new SocialConfigurationHandler();
        StageDownloadHelperConfigs = new StageDownloadHelperConfigurationHandler();
    }

    // The id of a client version in the list "clientVersionsList" (columns "id", "version"); 0 for a version not listed.
    public int GetClientVersionId(string clientVersion)
    {
        foreach (ConfigurationRow row in ConfigurationParser.GetList("clientVersionsList"))
        {
            if (row.GetString("version") == clientVersion)
            {
                return row.GetInt("id");
            }
        }
        return 0;
    }
}

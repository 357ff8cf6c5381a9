public class XpProgressionConfig
{
    public int ID;
    public int XpNeededForNextLevel;
    public int RankingId;
    public int SoftCurrencyAward;
    public int HardCurrencyAward;
}

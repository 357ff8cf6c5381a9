using System;

public class Achievement
{
    public class AchiReward
    {
        public int Amount;
        public bool IsHardCurrency;

        public AchiReward(int amount, bool isHardCurrency)
        {
            Amount = amount;
            IsHardCurrency = isHardCurrency;
        }
    }

    public int ID;
    public string[] AndroidIds;
    public bool IsHidden;
    public Type ActionType;
    public string ActionData;
    public bool HasProgressBar;
    public string TitleTag;
    public string DescriptionTag;
    public int[] LevelIds;
    public int[] LevelObjectives;
    public AchiReward[] Rewards;
    public int SortingOrder;
    public int MinVersion;
    public int MaxVersion;

    public Achievement(int id, string[] androidIds, bool isHidden, Type actionType, string actionData, bool hasProgressBar,
                       string titleTag, string descriptionTag, int[] levelIds, int[] levelObjectives, AchiReward[] rewards,
                       int sortingOrder, int minVersion, int maxVersion)
    {
        ID = id;
        AndroidIds = androidIds;
        IsHidden = isHidden;
        ActionType = actionType;
        ActionData = actionData;
        HasProgressBar = hasProgressBar;
        TitleTag = titleTag;
        DescriptionTag = descriptionTag;
        LevelIds = levelIds;
        LevelObjectives = levelObjectives;
        Rewards = rewards;
        SortingOrder = sortingOrder;
        MinVersion = minVersion;
        MaxVersion = maxVersion;
    }
}

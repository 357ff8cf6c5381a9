using System.Collections.Generic;

/// <summary>
/// The equipment of each opponent of the match, by player id, once the match's players arrived.
/// </summary>
public class GolfOpponentsCustomizationManager : Manager<GolfOpponentsCustomizationManager>
{
    public Dictionary<int, OpponentCustomizationDataManager> opponentCustomizationManagers = new Dictionary<int, OpponentCustomizationDataManager>();

    public void OpponentDataArrived()
    {
        opponentCustomizationManagers.Clear();
        foreach (KeyValuePair<int, Dictionary<int, CustomizationDataFormats>> opponent in Manager<CustomizationDataHolder>.Get().GetOpponentsData())
        {
            opponentCustomizationManagers.Add(opponent.Key, new OpponentCustomizationDataManager(opponent.Value));
        }
    }
}

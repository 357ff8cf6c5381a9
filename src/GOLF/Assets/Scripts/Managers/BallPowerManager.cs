using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's ball powers (the "perksList" table): quantities and the one equipped for the next match.
/// Products 9000-9999 are ball powers: the table's ids are their product ids.
/// </summary>
public class BallPowerManager : Manager<BallPowerManager>
{
    private Dictionary<int, BallPowerData> ballPowers = new Dictionary<int, BallPowerData>();

    public void initialize()
    {
        ballPowers = new Dictionary<int, BallPowerData>();
        foreach (BallPowerConfig config in ConfigurationManager.Instance.BallPowersConfigs.AllBallPowerList())
        {
            ballPowers[config.ID] = new BallPowerData { Id = config.ID, config = config };
        }
    }

    /// <summary>By its id (its product id); null for a power the table lacks.</summary>
    public BallPowerData GetBallPower(int id)
    {
        BallPowerData data;
        ballPowers.TryGetValue(id, out data);
        return data;
    }

    public void UpdateBallPowerQuantity(int id, int delta)
    {
        BallPowerData data = GetBallPower(id);
        if (data == null)
        {
            return;
        }
        data.Quantity = Mathf.Max(0, data.Quantity + delta);
        if (data.Quantity == 0)
        {
            data.IsEquipped = false;
        }
    }

    /// <summary>Only one power goes into a match: equipping one takes off the other.</summary>
    public bool Equip(int id)
    {
        BallPowerData data = GetBallPower(id);
        if (data == null || data.Quantity <= 0)
        {
            return false;
        }
        foreach (BallPowerData other in ballPowers.Values)
        {
            other.IsEquipped = false;
        }
        data.IsEquipped = true;
        return true;
    }

    public void Unequip(int id)
    {
        BallPowerData data = GetBallPower(id);
        if (data != null)
        {
            data.IsEquipped = false;
        }
    }
}

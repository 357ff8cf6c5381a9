/*
 * Collects club upgrade records keyed by club id, each marked as proposed or purchased. The first
 * record for an id is kept; later records with the same id, and null records, are dropped, so the
 * order of Add calls decides which record survives.
 */
using System.Collections.Generic;

namespace GolfAnalyticsUtils.EventsData
{
    public class UpgradableItemsData
    {
        public Dictionary<int, UpgradeData> DataByItemId = new Dictionary<int, UpgradeData>();

        public bool HasAny
        {
            get { return DataByItemId.Count > 0; }
        }

        public void Clear()
        {
            DataByItemId.Clear();
        }

        public void Add(UpgradeData upgrade)
        {
            if (upgrade == null)
            {
                return;
            }

            if (!DataByItemId.ContainsKey(upgrade.Id))
            {
                DataByItemId.Add(upgrade.Id, upgrade);
            }
        }
    }

    /// <summary>
    /// Built only through CreateProposed and CreatePurchased, since the constructor is private; the
    /// two differ only in WasPurchased.
    /// </summary>
    public class UpgradeData
    {
        UpgradeData(int id, int level, int experience, bool wasPurchased)
        {
            Id = id;
            Level = level;
            Experience = experience;
            WasPurchased = wasPurchased;
        }

        public int Id { get; private set; }
        public int Level { get; private set; }
        public int Experience { get; private set; }
        public bool WasPurchased { get; private set; }

        public static UpgradeData CreateProposed(int id, int level, int experience)
        {
            return new UpgradeData(id, level, experience, false);
        }

        public static UpgradeData CreatePurchased(int id, int level, int experience)
        {
            return new UpgradeData(id, level, experience, true);
        }
    }
}

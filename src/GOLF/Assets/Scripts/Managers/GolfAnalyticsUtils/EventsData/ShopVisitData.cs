/*
 * Accumulates one shop visit: the origin page, the starting section, the time spent, and the
 * distinct in-app and virtual purchase event ids seen meanwhile. OnShopEnter clears the record and
 * stamps the entry time, OnShopExit computes Duration, and the pending-chest flag lets the owner
 * delay posting until a purchase result arrives.
 */
using System.Collections.Generic;

namespace GolfAnalyticsUtils.EventsData
{
    public class ShopVisitData
    {
        public ShopVisitData()
        {
            // The lists are created only here; Clear empties them without replacing them.
            InAppPurchaseEventIds = new List<ulong>();
            VirtualPurchaseEventIds = new List<ulong>();
        }

        public string Origin { get; private set; }
        public string SectionEntry { get; private set; }
        public float Duration { get; private set; }
        public List<ulong> InAppPurchaseEventIds { get; private set; }
        public List<ulong> VirtualPurchaseEventIds { get; private set; }
        public bool IsWaitingForChestPurchaseResponse { get; private set; }

        float entryTimeStamp;

        public void Clear()
        {
            Origin = string.Empty;
            SectionEntry = string.Empty;
            Duration = 0.0f;

            entryTimeStamp = 0.0f;

            InAppPurchaseEventIds.Clear();
            VirtualPurchaseEventIds.Clear();
            IsWaitingForChestPurchaseResponse = false;
        }

        public void OnShopEnter(string origin, string sectionEntry)
        {
            // Clear runs first, dropping ids and the pending flag left from before entry.
            Clear();

            entryTimeStamp = PluginsUtils.GetNativeRealtimeSinceStartup();
            // Null page names become empty strings.
            Origin = origin ?? string.Empty;
            SectionEntry = sectionEntry ?? string.Empty;
        }

        public void OnInAppPurchaseEventId(ulong eventId)
        {
            // Ids are kept once each, in arrival order; a repeated id is ignored.
            if (!InAppPurchaseEventIds.Contains(eventId))
            {
                InAppPurchaseEventIds.Add(eventId);
            }
        }

        public void OnVirtualPurchaseEventId(ulong eventId)
        {
            if (!VirtualPurchaseEventIds.Contains(eventId))
            {
                VirtualPurchaseEventIds.Add(eventId);
            }
        }

        public void OnShopExit()
        {
            // Example: entering at 100.0 s and exiting at 130.5 s gives a Duration of 30.5.
            Duration = PluginsUtils.GetNativeRealtimeSinceStartup() - entryTimeStamp;
        }

        public void OnWaitingForChestPurchase()
        {
            IsWaitingForChestPurchaseResponse = true;
        }
    }
}

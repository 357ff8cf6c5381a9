/*
 * Tracks for analytics what free rewards a screen offered and what the player took. Coins, chest
 * and each progressive ad reward hold a status of Proposed, Clicked or NotAvailable. OnEnter
 * clears state, records the placement and reads bonus readiness. The collect and not-available
 * callbacks then overwrite single statuses, and OnRewardReady only promotes items to Proposed.
 * Clear leaves Placement untouched.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GolfAnalyticsUtils.EventsData
{
	public class FreeItemsData
	{
		public FreeItemsData()
		{
			Clear();
		}

		public enum ItemStatus
		{
			Proposed,
			Clicked,
			NotAvailable
		}
		
		public string Placement { get; private set; }
		public ItemStatus FreeCoins { get; private set; }
		public int FreeCoinsAmount { get; private set; }
        public ItemStatus FreeChest { get; private set; }
		public Dictionary<int, ItemStatus> ProgressiveRewards { get; private set; }
		/// <summary>
		/// Stores one status per progressive reward, keyed by list index, and returns unchanged
		/// when video ads or the progressive prize are disabled. Indexes already present are
		/// skipped, so a Clicked set by OnProgressiveVideoAdWatched survives. Null entries and
		/// Collected or Disabled states count as NotAvailable, and Idle counts as Proposed.
		/// </summary>
		public void SetProgressivesStates(List<ProgressiveRewardAdContent> progressiveRewards)
		{
			if (!GolfVideoAds.Instance.VideoAdsAreEnabled || !GolfVideoAds.Instance.GetVideoAdsConfig().progressivePrizeConfig.IsEnabled)
				return;

			for (int i = 0, imax = progressiveRewards.Count; i < imax; ++i)
			{
				if (ProgressiveRewards.ContainsKey(i)) 
					continue;

				ItemStatus itemState = ItemStatus.NotAvailable;
				if (progressiveRewards[i] != null)
				{
					switch (progressiveRewards[i].GetCurrentState())
					{
						case ProgressiveRewardAdContent.State.Collected:
							itemState = ItemStatus.NotAvailable;
							break;
						case ProgressiveRewardAdContent.State.Disabled:
							itemState = ItemStatus.NotAvailable;
							break;
						case ProgressiveRewardAdContent.State.Idle:
							itemState = ItemStatus.Proposed;
							break;
					}
				}
				ProgressiveRewards.Add(i, itemState);
			}
		}

		public void Clear()
		{
			FreeCoins = ItemStatus.NotAvailable;
			FreeCoinsAmount = 0;
            FreeChest = ItemStatus.NotAvailable;
			ProgressiveRewards = new Dictionary<int, ItemStatus>();
		}
		public void OnEnter(string placement)
		{
			Clear();
			Placement = placement;

			if (FreeCoinsDataHandler.Instance.IsFreeCoinsBonusReady( false ))
				FreeCoins = ItemStatus.Proposed;
			else
				FreeCoins = ItemStatus.NotAvailable;

			if (FreeCoinsDataHandler.Instance.IsFreeChestBonusReady( false ))
				FreeChest = ItemStatus.Proposed;
			else
				FreeChest = ItemStatus.NotAvailable;
		}

		public void OnFreeCoinsCollected(int amount)
		{
			FreeCoins = ItemStatus.Clicked;
			FreeCoinsAmount = amount;
		}
		public void OnFreeCoinsNotAvailable()
		{
			FreeCoins = ItemStatus.NotAvailable;
		}

		public void OnFreeChestCollected()
		{
            FreeChest = ItemStatus.Clicked;
		}
		public void OnFreeChestNotAvailable()
		{
            FreeChest = ItemStatus.NotAvailable;
        }

		/// <summary>
		/// Marks the step Clicked, adding the step if SetProgressivesStates has not recorded it.
		/// </summary>
		public void OnProgressiveVideoAdWatched (int step)
		{
			if(ProgressiveRewards.ContainsKey(step))
				ProgressiveRewards[step] = ItemStatus.Clicked;
			else
				ProgressiveRewards.Add(step, ItemStatus.Clicked);
		}

		/// <summary>
		/// Only upgrades to Proposed. An item that is not ready keeps its current status, including
		/// Clicked.
		/// </summary>
		public void OnRewardReady()
		{
			bool isFreeCoinsReady = FreeCoinsDataHandler.Instance.IsFreeCoinsBonusReady (false);
			bool isFreeChestReady = FreeCoinsDataHandler.Instance.IsFreeChestBonusReady (false);

			if (isFreeCoinsReady)
				FreeCoins = ItemStatus.Proposed;
			if (isFreeChestReady)
				FreeChest = ItemStatus.Proposed;
		}
	}
}

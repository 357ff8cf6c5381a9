/*
 * Collects analytics data for one chest opening. OnOpened stores the placement and category, then
 * appends one ChestOpeningItem per box item. For ball powers and club quantities, the item's
 * ItemId is translated from the product id. Clear resets Placement and Items but leaves
 * ChestCategory as it was. OnOpened appends rather than replaces, so call Clear before reusing an
 * instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using golf;

namespace GolfAnalyticsUtils.EventsData
{
	public class ChestOpeningData
	{
		public ChestOpeningData()
		{
			Clear();
		}

		public BoxCategory ChestCategory { get; private set; }
		public string Placement { get; private set; }
		public List<ChestOpeningItem> Items { get; private set; }
		public List<int> GetItemIds() {
			var ls = new List<int>();
			foreach (var item in Items)
				ls.Add(item.ItemId);
			return ls;
		}

		public void Clear()
		{
			Placement = string.Empty;
			Items = new List<ChestOpeningItem>();
		}
		public void OnOpened(string placement, BoxCategory chestCategory, List<BoxItem> chestItems)
		{
			Placement = placement;
			ChestCategory = chestCategory;
			CreateChestOpeningItems(chestItems);
		}

		private void CreateChestOpeningItems(List<BoxItem> chestItems)
		{
			for (int i = 0, imax = chestItems.Count; i < imax; ++i)
				Items.Add( new ChestOpeningItem(chestItems[i]) );
		}

		public class ChestOpeningItem
		{
			public ChestOpeningItem(BoxItem chestItem)
			{
				ItemId = GetItemId(chestItem);
				Quantity = chestItem.quantity;
				Type = chestItem.type;
			}

			public int ItemId { get; private set; }
			public int Quantity { get; private set; }
			public BoxItem.BoxItemType Type { get; private set; }

			/// <summary>
			/// Ball-power and club-quantity product ids map to the id held by their manager. Any
			/// other product id is returned unchanged.
			/// </summary>
			private static int GetItemId(BoxItem chestItem)
			{
				int productId = chestItem.id;
				if( ProductIdsMapper.ProductIsBallPower(productId) )
					return Manager<BallPowerManager>.Get().GetBallPower(productId).Id;
				if( ProductIdsMapper.ProductIsClubQuantity (productId) )
					return Manager<ClubsManager>.Get().GetClubByQuantityId(productId).ID;
				return productId;
			}
		}
	}
}

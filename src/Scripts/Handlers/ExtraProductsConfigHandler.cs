/*
 * Reads pack purchase definitions from configuration and answers whether a product id is a pack
 * and which bundled products and amounts it lists.
 */
using System;
using System.Collections.Generic;

public class ExtraProductsConfigHandler : ConfigHandler
{
	private List<string> extraProductsList;

	private Dictionary<string, ProductExtraData> extraProductsDictionary;

	private List<ConfigurationRow> currentList;

	public override void OnConfigFileProcessed()
	{
		// Both collections are rebuilt on each call, so reprocessing the config drops old entries.
		extraProductsList = new List<string>();
		extraProductsDictionary = new Dictionary<string, ProductExtraData>();
		List<ConfigurationRow> list = ConfigurationParser.GetList("purchasesExtraProducts");
		foreach (ConfigurationRow item in list)
		{
			ProductExtraData productExtraData = new ProductExtraData();
			productExtraData.ID = item.GetString("id");
			productExtraData.NumberOfProducts = item.GetInt("numberOfProducts");
			// Columns are numbered from 1: NumberOfProducts 2 reads bundleProductID1 with
			// bundleProductAmount1 and bundleProductID2 with bundleProductAmount2. A repeated
			// bundle id within one row throws.
			for (int i = 0; i < productExtraData.NumberOfProducts; i++)
			{
				productExtraData.ExtraProducts.Add(item.GetString("bundleProductID" + (i + 1)), item.GetInt("bundleProductAmount" + (i + 1)));
			}
			extraProductsList.Add(productExtraData.ID);
			extraProductsDictionary.Add(productExtraData.ID, productExtraData);
		}
	}

	public bool ProductIsPackPurchase(string productId)
	{
		return extraProductsList.Contains(productId);
	}

	/// <summary>
	/// Returns null for ids that are not packs; it needs OnConfigFileProcessed to have run first.
	/// </summary>
	public ProductExtraData GetExtraProductsForPurchase(string productId)
	{
		if (ProductIsPackPurchase(productId))
		{
			return extraProductsDictionary[productId];
		}
		return null;
	}
}

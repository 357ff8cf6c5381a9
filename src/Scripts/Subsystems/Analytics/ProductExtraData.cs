/*
 * Holds a pack id, its bundled product count and a product-to-amount map. Clone shares the same
 * dictionary, so later edits show in both copies.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProductExtraData
{
	public string ID;

	public int NumberOfProducts;

	public Dictionary<string, int> ExtraProducts = new Dictionary<string, int>();

	public void Clone(ref ProductExtraData clone)
	{
		if (clone == null)
		{
			clone = new ProductExtraData();
		}
		clone.ID = ID;
		clone.NumberOfProducts = NumberOfProducts;
		clone.ExtraProducts = ExtraProducts;
	}

	public void PrintDatas()
	{
	}
}

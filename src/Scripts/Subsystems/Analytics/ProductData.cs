/*
 * Describes a shop product for analytics: ids, prices, amounts, shop section and promotion
 * details.
 */
using UnityEngine;

public class ProductData
{
	public string ID;

	public string PurchaseType;

	public string ShopSection;

	public int PurchasePrice;

	public int PreviousPrice;

	public string PurchaseCurrency;

	public int ProductId;

	public string ProductType;

	public int Amount;

	public int PreviousAmount;

	public int FreePercentage;

	public string PurchaseImage;

	public string PromotionType;

	public string PurchaseUIParticles;

	/// <summary>
	/// Fills the given instance, creating one when it is null. PurchaseImage and
	/// PurchaseUIParticles are not copied, so an existing target keeps its own values for them.
	/// </summary>
	public void Clone(ref ProductData clone)
	{
		if (clone == null)
		{
			clone = new ProductData();
		}
		clone.Amount = Amount;
		clone.PurchaseCurrency = PurchaseCurrency;
		clone.ID = ID;
		clone.PurchasePrice = PurchasePrice;
		clone.ProductId = ProductId;
		clone.ProductType = ProductType;
		clone.PurchaseType = PurchaseType;
		clone.PromotionType = PromotionType;
		clone.ShopSection = ShopSection;
		clone.PreviousPrice = PreviousPrice;
		clone.PreviousAmount = PreviousAmount;
		clone.FreePercentage = FreePercentage;
	}

	public void PrintDatas()
	{
	}
}

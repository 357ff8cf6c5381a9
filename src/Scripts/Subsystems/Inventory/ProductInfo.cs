/// <summary>
/// Inventory entry state; id and quantity are -1 until set.
/// </summary>
public class ProductInfo
{
	public bool isEquipped;

	public bool isNew;

	public int id = -1;

	public int quantity = -1;
}

/// <summary>
/// Plain fields for a box's id, category, item count and card counts.
/// </summary>
public class BoxConfig
{
	public int ID;
	public BoxCategory Category;
	public int ItemsNumber;
	public int PremiumCards;
	public int VipCards;

	public void Trace()
	{
	}
}

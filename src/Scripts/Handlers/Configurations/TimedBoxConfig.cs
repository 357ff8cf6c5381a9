/*
 * Holds the configuration of a timed box: its timer, the price of opening it early, the mapping
 * from regular to timed categories, and a text dump of its fields.
 */
using System.Text;

public class TimedBoxConfig
{
	public int ID;
	public int ItemNumber;
	public BoxCategory Category;
	public int TimeMax;
	public string OpenPriceType;
	public int OpenPricePerTime;
	public int TimePerPrice;
	public int TierId;
	public string coinsPrizeDesc;
	public string cardsPrizeDesc;
	public string cashPrizeDesc;
	public bool canGetPremium;
	public bool canGetVip;

	/// <summary>
	/// Scales the per-slice price to the full timer: TimeMax 3600, OpenPricePerTime 10 and
	/// TimePerPrice 600 give 3600*10/600 = 60. Multiplying first keeps integer division from
	/// dropping partial slices, and a zero TimePerPrice returns 0 instead of dividing by zero.
	/// </summary>
	public int MaxPriceToOpen()
	{
		if (TimePerPrice == 0)
		{
			return 0;
		}
		return TimeMax * OpenPricePerTime / TimePerPrice;
	}

	public void SetCategory(BoxCategory category)
	{
		// Categories other than the four listed leave Category unchanged; tutorial keeps its own
		// value.
		switch (category)
		{
		case BoxCategory.common:
			Category = BoxCategory.timedCommon;
			break;
		case BoxCategory.premium:
			Category = BoxCategory.timedPremium;
			break;
		case BoxCategory.vip:
			Category = BoxCategory.timedVip;
			break;
		case BoxCategory.tutorial:
			Category = BoxCategory.tutorial;
			break;
		}
	}

	public void Trace()
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append("TimedBoxData - id:");
		stringBuilder.Append(ID);
		stringBuilder.Append(" Category:");
		stringBuilder.Append(Category);
		stringBuilder.Append(" OpenPriceType:");
		stringBuilder.Append(OpenPriceType);
		stringBuilder.Append(" OpenPricePerTime:");
		stringBuilder.Append(OpenPricePerTime);
		stringBuilder.Append(" TimePerPrice:");
		stringBuilder.Append(TimePerPrice);
		stringBuilder.Append(" TierId:");
		stringBuilder.Append(TierId);
		stringBuilder.Append(" coinsPrizeDesc:");
		stringBuilder.Append(coinsPrizeDesc);
		stringBuilder.Append(" cardsPrizeDesc:");
		stringBuilder.Append(cardsPrizeDesc);
		stringBuilder.Append(" cashPrizeDesc:");
		stringBuilder.Append(cashPrizeDesc);
		stringBuilder.Append(" canGetPremium:");
		stringBuilder.Append(canGetPremium);
		stringBuilder.Append(" canGetVip:");
		stringBuilder.Append(canGetVip);
	}
}

/// <summary>
/// Explicit values 0 to 8 keep each category's number fixed even if members are reordered.
/// </summary>
public enum BoxCategory
{
	common = 0,
	premium = 1,
	vip = 2,
	timedCommon = 3,
	timedPremium = 4,
	timedVip = 5,
	tutorial = 6,
	free = 7,
	legendary = 8
}

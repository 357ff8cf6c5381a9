public static class ProductIdsMapper
{
	private const int MIN_CUSTOMIZATION_ITEM_ID = 0;

	private const int MAX_CUSTOMIZATION_ITEM_ID = 3000;

	private const int MIN_BOX_ID = 3000;

	private const int MAX_BOX_ID = 3100;

	private const int MIN_TIMED_BOX_ID = 3100;

	private const int MAX_TIMED_BOX_ID = 4000;

	private const int SOFT_CURRENCY_ID = 8000;

	private const int HARD_CURRENCY_ID = 8001;

	private const int MIN_CLUB_ID = 500;

	private const int MAX_CLUB_ID = 1000;

	private const int MIN_CLUBQUANTITY_ID = 6000;

	private const int MAX_CLUBQUANTITY_ID = 7000;

	private const int MIN_SKIN_ID = 0;

	private const int MAX_SKIN_ID = 499;

	private const int MIN_BALLPERKS_ID = 9000;

	private const int MAX_BALLPERKS_ID = 10000;

	private const int GOLDEN_SHOT_ID = 99990;

	private const int PROMO_PACK_ID_MIN = 60000;

	private const int PROMO_PACK_ID_MAX = 62000;

	private const int POM_PACK_ID_MIN = 40000;

	private const int POM_PACK_ID_MAX = 50000;

	public static bool ProductIsCustomizationItem(int id)
	{
		return id >= 0 && id < 3000;
	}

	public static bool ProductIsSoftCurrency(int id)
	{
		return id == 8000;
	}

	public static bool ProductIsHardCurrency(int id)
	{
		return id == 8001;
	}

	public static bool ProductIsBag(int id)
	{
		return id >= 3000 && id < 3100;
	}

	public static bool ProductIsTimedBag(int id)
	{
		return id >= 3100 && id < 4000;
	}

	public static bool ProductIsClub(int id)
	{
		return id >= 500 && id < 1000;
	}

	public static bool ProductIsClubQuantity(int id)
	{
		return id >= 6000 && id < 7000;
	}

	public static bool ProductIsSkin(int id)
	{
		return id >= 0 && id <= 499;
	}

	public static bool ProductIsBallPower(int id)
	{
		return id >= 9000 && id < 10000;
	}

	public static bool ProductIsLuckyShot(int id)
	{
		return id == 99990;
	}

	public static bool ProductIsPromotion(int id)
	{
		return id >= 60000 && id < 62000;
	}

	public static bool ProductIsPomItem(int id)
	{
		return id >= 40000 && id < 50000;
	}
}

/// <summary>
/// Classifies a numeric product id by the range it falls in. Most ranges are half-open:
/// customization items 0–2999, clubs 500–999, bags 3000–3099, timed bags 3100–3999, club quantities
/// 6000–6999, ball powers 9000–9999, POM packs 40000–49999 and promotions 60000–61999. Skins use an
/// inclusive 0–499. Soft currency, hard currency and lucky shot each match a single id: 8000, 8001
/// and 99990. Ranges overlap, so one id can pass several checks: 250 is both a skin and a
/// customization item, and 700 is both a club and a customization item. Id 3000 is a bag but not a
/// customization item.
/// </summary>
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
		return id >= MIN_CUSTOMIZATION_ITEM_ID && id < MAX_CUSTOMIZATION_ITEM_ID;
	}

	public static bool ProductIsSoftCurrency(int id)
	{
		return id == SOFT_CURRENCY_ID;
	}

	public static bool ProductIsHardCurrency(int id)
	{
		return id == HARD_CURRENCY_ID;
	}

	public static bool ProductIsBag(int id)
	{
		return id >= MIN_BOX_ID && id < MAX_BOX_ID;
	}

	public static bool ProductIsTimedBag(int id)
	{
		return id >= MIN_TIMED_BOX_ID && id < MAX_TIMED_BOX_ID;
	}

	public static bool ProductIsClub(int id)
	{
		return id >= MIN_CLUB_ID && id < MAX_CLUB_ID;
	}

	public static bool ProductIsClubQuantity(int id)
	{
		return id >= MIN_CLUBQUANTITY_ID && id < MAX_CLUBQUANTITY_ID;
	}

	public static bool ProductIsSkin(int id)
	{
		return id >= MIN_SKIN_ID && id <= MAX_SKIN_ID;
	}

	public static bool ProductIsBallPower(int id)
	{
		return id >= MIN_BALLPERKS_ID && id < MAX_BALLPERKS_ID;
	}

	public static bool ProductIsLuckyShot(int id)
	{
		return id == GOLDEN_SHOT_ID;
	}

	public static bool ProductIsPromotion(int id)
	{
		return id >= PROMO_PACK_ID_MIN && id < PROMO_PACK_ID_MAX;
	}

	public static bool ProductIsPomItem(int id)
	{
		return id >= POM_PACK_ID_MIN && id < POM_PACK_ID_MAX;
	}
}

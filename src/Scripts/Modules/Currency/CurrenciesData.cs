/*
 * Keeps the player's hard and soft currency balances, each with the value it held before its last
 * change, so the header receives both old and new amounts. Balances start from the session state
 * and are later overwritten by server updates.
 */
using UnityEngine;

public class CurrenciesData
{
	public ulong HardCurrency;

	public ulong SoftCurrency;

	public ulong PrevSoftCurrency;

	public ulong PrevHardCurrency;

	private int hardCurrenctRewardStillToBeCollected;

	private int softCurrencyRewardStillToBeCollected;

	public CurrenciesData(ref golf.session_state data)
	{
		// Previous and current values start equal, so there is no change to show at creation.
		HardCurrency = (PrevHardCurrency = data.user_bucks);
		SoftCurrency = (PrevSoftCurrency = data.user_coins);
	}

	public void AddSoftCurrency(int quantity)
	{
		PrevSoftCurrency = SoftCurrency;
		SoftCurrency += (ulong)quantity;
	}

	public void SpendSoftCurrency(int quantity)
	{
		PrevSoftCurrency = SoftCurrency;
		SoftCurrency -= (ulong)quantity;
		UIManager.Instance.Get<UIHeader>().RemoveSoftCurrency(PrevSoftCurrency, SoftCurrency);
	}

	public void AddHardCurrency(int quantity)
	{
		PrevHardCurrency = HardCurrency;
		HardCurrency += (ulong)quantity;
		HardCurrency = (ulong)Mathf.Clamp((int)HardCurrency, 0, int.MaxValue);
	}

	public void SpendHardCurrency(int quantity)
	{
		PrevHardCurrency = HardCurrency;
		HardCurrency -= (ulong)quantity;
		// Casting through int floors a wrapped result at zero: spending 10 from 5 wraps the ulong,
		// the unchecked cast gives -5, and Clamp returns 0.
		HardCurrency = (ulong)Mathf.Clamp((int)HardCurrency, 0, int.MaxValue);
		UIManager.Instance.Get<UIHeader>().RemoveHardCurrency(PrevHardCurrency, HardCurrency);
	}

	public bool CanAfford(CostData.CurrencyTypes currencyType, int amount)
	{
		if (currencyType == CostData.CurrencyTypes.HardCurrency)
		{
			return (ulong)amount <= HardCurrency;
		}
		if (currencyType == CostData.CurrencyTypes.SoftCurrency)
		{
			// A soft balance outside the 0 to 2,000,000,000 range counts as affording any price;
			// Matrix and any other type return false.
			return DataUtils.IsCurrencyOver(SoftCurrency) || (ulong)amount <= SoftCurrency;
		}
		return false;
	}

	public void Initialize()
	{
		softCurrencyRewardStillToBeCollected = 0;
		hardCurrenctRewardStillToBeCollected = 0;
	}

	public void UpdateData(string productId, golf.user_info_update.type_enum type, int finalAmount)
	{
		switch (type)
		{
		case golf.user_info_update.type_enum.coin:
		{
			// Pending reward amounts are subtracted, but in this class Initialize is the only code
			// that sets them, always to zero. Previous and current are set equal, so the update
			// carries no change to display.
			ulong softAmount = (PrevSoftCurrency = (ulong)((long)finalAmount - (long)softCurrencyRewardStillToBeCollected));
			SoftCurrency = softAmount;
			break;
		}
		case golf.user_info_update.type_enum.bucks:
		{
			ulong hardAmount = (PrevHardCurrency = (ulong)((long)finalAmount - (long)hardCurrenctRewardStillToBeCollected));
			HardCurrency = hardAmount;
			break;
		}
		}
	}
}

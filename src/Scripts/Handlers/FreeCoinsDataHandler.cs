/*
 * Tracks the server's free coin and free chest bonus timers and tells listeners when either one's
 * ready state changes. UpdateData stores each bonus with the local time it arrived. The remaining
 * time is the server interval minus the seconds already elapsed at arrival and the local seconds
 * since then. Update polls only in the menu state, reads the chest switch from configuration once,
 * and raises OnRewardReadyListeners when a ready flag flips.
 */
using System.Collections.Generic;
using UnityEngine;

public class FreeCoinsDataHandler : MonoBehaviour
{
	public delegate void OnRewardReady();

	private static FreeCoinsDataHandler instance;

	/// <summary>
	/// Zero means no coin bonus data has arrived yet; every check treats a positive value as data
	/// received.
	/// </summary>
	private float freeCoinsBonusDataReceiveTime;

	private float freeChestBonusDataReceiveTime;

	private bool freeCoinsBonusReady;

	private bool freeChestBonusReady;

	private bool read;

	/// <summary>
	/// Stays true until ReadData loads the configured flag on the first menu-state Update.
	/// </summary>
	private bool freeChestActive = true;

	public static FreeCoinsDataHandler Instance
	{
		get
		{
			return instance;
		}
	}

	public float FreeCoinsBonusDataReceiveTime
	{
		get
		{
			return freeCoinsBonusDataReceiveTime;
		}
		set
		{
			freeCoinsBonusDataReceiveTime = value;
		}
	}

	public float FreeChestBonusDataReceiveTime
	{
		get
		{
			return freeChestBonusDataReceiveTime;
		}
		set
		{
			freeChestBonusDataReceiveTime = value;
		}
	}

	public golf.free_bonus FreeCoinsBonusData { get; internal set; }

	public golf.free_bonus FreeChestBonusData { get; internal set; }

	public bool IsFreeChestActive
	{
		get
		{
			return freeChestActive;
		}
	}

	public event OnRewardReady OnRewardReadyListeners;

	private void Awake()
	{
		instance = this;
	}

	public void UpdateData(List<golf.free_bonus> data)
	{
		for (int i = 0; i < data.Count; i++)
		{
			golf.free_bonus bonus = data[i];
			if (bonus.type == golf.free_bonus.game_type_enum.coins)
			{
				FreeCoinsBonusData = bonus;
				FreeCoinsBonusDataReceiveTime = PluginsUtils.GetNativeRealtimeSinceStartup();
			}
			else if (bonus.type == golf.free_bonus.game_type_enum.mystery_chest)
			{
				FreeChestBonusData = bonus;
				FreeChestBonusDataReceiveTime = PluginsUtils.GetNativeRealtimeSinceStartup();
			}
		}
		// Clearing both cached flags makes the next Update fire listeners if either bonus is now
		// ready.
		freeCoinsBonusReady = (freeChestBonusReady = false);
	}

	public bool IsFreeCoinsBonusReady(bool checkingInternetAvaiable = false)
	{
		bool result = false;
		// Requires a connection and received data; without the data check, the -1 no-data result
		// would count as ready.
		if (GolfNetworkManager.Instance.IsConnected() && FreeCoinsBonusDataReceiveTime > 0f)
		{
			result = TimeToNextFreeCoinsBonus() <= 0f;
		}
		return result;
	}

	public float TimeToNextFreeCoinsBonus()
	{
		float remainingTime = -1f;
		if (FreeCoinsBonusDataReceiveTime > 0f)
		{
			// Example: an interval of 3600, 3000 seconds since the last claim at arrival, and 500
			// seconds since arrival leave 100 seconds. Once the value goes negative it becomes -1,
			// so any result at or below zero means ready.
			remainingTime = FreeCoinsBonusData.interval_in_secs - (FreeCoinsBonusData.secs_since_last + (PluginsUtils.GetNativeRealtimeSinceStartup() - FreeCoinsBonusDataReceiveTime));
			if (remainingTime < 0f)
			{
				remainingTime = -1f;
			}
		}
		return remainingTime;
	}

	public bool IsFreeChestBonusReady(bool checkingInternetAvaiable = false)
	{
		bool result = false;
		if (!freeChestActive)
		{
			return false;
		}
		if (GolfNetworkManager.Instance.IsConnected() && FreeChestBonusDataReceiveTime > 0f)
		{
			result = TimeToNextFreeChestBonus() <= 0f;
		}
		return result;
	}

	public float TimeToNextFreeChestBonus()
	{
		if (!freeChestActive)
		{
			// A disabled chest reports an effectively endless wait rather than -1, which would
			// read as ready.
			return float.MaxValue;
		}
		float remainingTime = -1f;
		if (FreeChestBonusDataReceiveTime > 0f)
		{
			remainingTime = FreeChestBonusData.interval_in_secs - (FreeChestBonusData.secs_since_last + (PluginsUtils.GetNativeRealtimeSinceStartup() - FreeChestBonusDataReceiveTime));
			if (remainingTime < 0f)
			{
				remainingTime = -1f;
			}
		}
		return remainingTime;
	}

	public int FreeCoinsBonusAmount()
	{
		int amount = 0;
		if (FreeCoinsBonusDataReceiveTime > 0f)
		{
			amount = FreeCoinsBonusData.delta_amount;
		}
		// The configured freeCoinsBonus (500 if absent) is a floor: a server amount of 300 still
		// yields 500.
		return Mathf.Max(amount, ConfigurationManager.Instance.GeneralConfigs.GetIntValue("freeCoinsBonus", 500));
	}

	private void Update()
	{
		if (GameManager.Instance == null || GameManager.Instance.CurrentGameState != GameState.GameStateTypes.Menu)
		{
			return;
		}
		if (!read)
		{
			ReadData();
		}
		bool coinsReady = IsFreeCoinsBonusReady(true);
		bool chestReady = IsFreeChestBonusReady(true);
		// Listeners hear only transitions, not every frame.
		if (freeCoinsBonusReady != coinsReady || freeChestBonusReady != chestReady)
		{
			freeCoinsBonusReady = coinsReady;
			freeChestBonusReady = chestReady;
			if (this.OnRewardReadyListeners != null)
			{
				this.OnRewardReadyListeners();
			}
		}
	}

	private void ReadData()
	{
		read = true;
		freeChestActive = ConfigurationManager.Instance.GeneralConfigs.GetBoolValue("isFreeChestEnabled", false);
	}
}

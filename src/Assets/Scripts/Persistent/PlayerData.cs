/*
 * Keeps the logged-in player's client state as a scene singleton: currencies, products, identity,
 * activity stats, avatar, per-tier match results and the Facebook prizes. Awake registers the
 * instance and gives UserAvatar its default sprite. Initialize then rebuilds everything from a
 * session_state and sets DataAreReady, while OnDisconnectReceived clears the ready flags. Per-tier
 * match counts are parsed from a JSON-like string into MatchesStatus, and each change recomputes
 * TiersMaxRank against the tier configs. Avatar and user-info arrivals are broadcast to the
 * foreground canvas so UI objects can refresh.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using golf;

/// <summary>
/// Holds any data stored on the client and related to the player.
/// Shouldn't hold any long term stats, since those can get stale.
/// </summary>
public class PlayerData : MonoBehaviour
{
	private const int FACEBOOK_PICTURE_RESOLUTION = 161;
	protected static PlayerData instance = null;
	
	public Sprite DefaultAvatarSprite;
	public CurrenciesData CurrenciesData = null;
	public UserProducts UserProducts = null;
	public CoreUserDetails CoreDetails = null;
	public GameActivityUserDetails ActivityDetails = null;
	public LoginPrize FacebookLoginPrize = new LoginPrize();
	public ReferralPrize FacebookReferralPrize;
	
	[HideInInspector]
	public string CountryCode = string.Empty;
	[HideInInspector]
	public bool AvatarReceived = false;
	[HideInInspector]
	public bool DataAreReady = false;
	[HideInInspector]
	public bool UserInfoReady = false;
	
	private UIManager uiManager = null;
	private UserAvatar userAvatar = null;
	
	/// <summary>
	/// Set by Initialize and consumed once by the next Update.
	/// </summary>
	private bool isFacebookLoginPrizeAvailable = false;
	private int facebookLoginBonusAmount = 0;
	
	private List<tier_info> tiersInfo = null;
	
	public ulong SessionId { get; private set; }
	public string Id { get { return CoreDetails.Id; } }
	public Sprite AvatarSprite { get { return userAvatar == null ? null : userAvatar.AvatarSprite; } }
	public Dictionary<int, List<int>> MatchesStatus { get; private set; }
	public Dictionary<int, int> TiersMaxRank { get; private set; }
	private int luckyShotsOwned;

	public static PlayerData Instance
	{
		get { return instance; }
	}
	
	private void Awake()
    {
		instance = this;
		
		UserAvatar.SetDefaultAvatarSprite(DefaultAvatarSprite);
    }

	private void Update()
	{
		//Note: this is only done here in order to wait for the UI to populate with the previous value before changing it to the new value.
		if (isFacebookLoginPrizeAvailable)
		{
			// The flag is cleared right after, so the bonus amount reaches SpendHardCurrency only
			// once per Initialize.
			CurrenciesData.SpendHardCurrency(facebookLoginBonusAmount);
            isFacebookLoginPrizeAvailable = false;
        }
	}
	
	/// <summary>
	/// Order matters: OnImageReceived uses uiManager and SetupFacebookReferralPrizes uses
	/// CurrenciesData, so both are assigned before they are needed. Members that read CoreDetails,
	/// ActivityDetails or MatchesStatus need this to have run.
	/// </summary>
	public void Initialize(session_state data)
	{
		uiManager = UIManager.Instance;
		
		AvatarReceived = false;
		UserInfoReady = false;
		
		CurrenciesData = new CurrenciesData(ref data);
		UserProducts = new UserProducts(data);
		CoreDetails = new CoreUserDetails(data.user_id, data.user_display_name);
		ActivityDetails = new GameActivityUserDetails(data);
		
		SetMatchesStatus(data.matches_status);
		
		CountryCode = string.Empty;
		SessionId = data.session_id;
		
		bool isGuest = LoginManager.Instance.PlayerLoginData.realm == create_session.realm_enum.GUEST;
		userAvatar = new UserAvatar(CoreDetails.Id, isGuest, OnImageReceived);
		
		SetupFacebookLoginPrize(isGuest, data.facebook_bonus);
		SetupFacebookReferralPrizes(isGuest, data);
		
		tiersInfo = data.tier_population;
		
		DataAreReady = true;

		UserProducts.ParseNewItem();
	}
	
	private void SetupFacebookLoginPrize(bool isGuest, user_info_update facebookBonus)
	{
		// Only non-guests with a bonus record get the prize; otherwise the amount is forced to 0.
		isFacebookLoginPrizeAvailable = !isGuest && facebookBonus != null;
		facebookLoginBonusAmount = isFacebookLoginPrizeAvailable == true ? facebookBonus.delta_amount : 0;
		FacebookLoginPrize = new LoginPrize()
		{
			IsAvailable = isFacebookLoginPrizeAvailable,
			Amount = facebookLoginBonusAmount
		};
	}
	
	private void SetupFacebookReferralPrizes(bool isGuest, session_state data)
	{
		FacebookReferralPrize = new ReferralPrize();
		// Guests keep the empty, unavailable prize created above.
		if (isGuest == true) return;
		
		FacebookReferralPrize.Setup(data.facebook_referral_rewards, data.facebook_referral_products);
		if (FacebookReferralPrize.IsAvailable == true)
		{
			CurrenciesData.SpendSoftCurrency(FacebookReferralPrize.TotalReward);
		}
	}
	
	public void InvalidateFacebookLoginPrize()
	{
		FacebookLoginPrize = new LoginPrize()
		{
			IsAvailable = false,
			Amount = 0
		};
	}
	
	public void InvalidateFacebookInvitePrize()
	{
		FacebookReferralPrize = new ReferralPrize();
	}
	
	private void OnImageReceived()
	{
		AvatarReceived = true;
		
		uiManager.CanvasForeground.BroadcastMessage("OnPlayerAvatarReceived", SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// Only the readiness flags are reset; the data objects stay in place.
	/// </summary>
	public void OnDisconnectReceived()
	{
		AvatarReceived = false;
		DataAreReady = false;
		UserInfoReady = false; 
		
	}
	
	public void OnUserInfoResponse(user_data data)
	{
		// Responses about other users are ignored.
		if (Id.Equals(data.user_id) == false) return;
		ActivityDetails.OnUserInfoResponse(data);
		
		uiManager.CanvasForeground.BroadcastMessage("OnUserInfoReceived", SendMessageOptions.DontRequireReceiver);
		
		StageDownloadHelper.DownloadBundlesInBackground();
	}
	
	public void UpdateXp(bool isLevelUp, int xpIncrease)
	{
		if (isLevelUp)
		{
			// The leftover is computed before IncreaseLevel because
			// CalculateRemainingXpAfterLevelUp looks up the threshold of the current level.
			int leftoverXp = CalculateRemainingXpAfterLevelUp(xpIncrease);
			Instance.ActivityDetails.IncreaseLevel();
			
			Instance.ActivityDetails.SetXp(leftoverXp);
		}
		else
			ActivityDetails.IncreaseXp(xpIncrease);
	}
	
	/// <summary>
	/// Expects text like {"1":[0,2],"2":[1,0]}. Stripping braces and quotes gives 1:[0,2],2:[1,0],
	/// and splitting on ':' gives "1", "[0,2],2" and "[1,0]". The first piece opens tier 1. Each
	/// middle piece fills the previous tier before ']' and names the next tier after it. The last
	/// piece, with its brackets trimmed, fills the final tier, giving {1:[0,2], 2:[1,0]}. An empty
	/// string yields an empty map.
	/// </summary>
	public void SetMatchesStatus(string matchesStatus)
	{
		MatchesStatus = new Dictionary<int, List<int>>();
		
		string newMatchesStatus = matchesStatus.Replace("{", string.Empty);
		newMatchesStatus = newMatchesStatus.Replace("}", string.Empty);
		newMatchesStatus = newMatchesStatus.Replace("\"", string.Empty);
		
		string[] components = newMatchesStatus.Split(new char[1] { ':' });
		
		int nextTierID = 0;
		for (int i = 0; i < components.Length; i++)
		{
			if (i == 0)
			{
				if (int.TryParse(components[i], out int firstTier))
				{
					MatchesStatus.Add(firstTier, new List<int>());
					nextTierID = firstTier;
				}
			}
			else if (i == components.Length - 1)
			{
				if (MatchesStatus.ContainsKey(nextTierID))
				{
					// Drops the surrounding '[' and ']'.
					components[i] = components[i].Remove(0, 1);
					components[i] = components[i].Remove(components[i].Length - 1, 1);
					
					string[] matchBools = components[i].Split(new char[1] { ',' });
					for (int j = 0; j < matchBools.Length; j++)
					{
						if (int.TryParse(matchBools[j], out int matchWon))
						{
							MatchesStatus[nextTierID].Add(matchWon);
						}
					}
				}
			}
			else
			{
				string[] matchBools = components[i].Split(new char[1] { ']' });
				// Strips the '[' opening the list and the ',' before the next tier id.
				matchBools[0] = matchBools[0].Remove(0, 1);
				matchBools[1] = matchBools[1].Remove(0, 1);
				
				if (MatchesStatus.ContainsKey(nextTierID))
				{
					string[] matchesWon = matchBools[0].Split(new char[1] { ',' });
					for (int j = 0; j < matchesWon.Length; j++)
					{
						if (int.TryParse(matchesWon[j], out int matchValue))
						{
							MatchesStatus[nextTierID].Add(matchValue);
						}
					}
				}
				
				if (int.TryParse(matchBools[1], out int nextTier))
				{
					MatchesStatus.Add(nextTier, new List<int>());
					nextTierID = nextTier;
				}
			}
		}
		
		
		UpdateTiersMaxRank();
	}

	/// <summary>
	/// Increments the win count at the tier's current rank, found as in UpdateTiersMaxRank, then
	/// refreshes TiersMaxRank.
	/// </summary>
	public void AddMatchWonForTier(TierConfig tierConfig)
	{
		//The tier was not added yet, update tiers max rank will do that
		if (MatchesStatus.ContainsKey(tierConfig.ID) == false) return;

		List<int> matchesWon = MatchesStatus[tierConfig.ID];
		int[] difficulties = tierConfig.UnlockDifficulties;
		
		int rank = 0;

		while (difficulties[rank] <= matchesWon[rank])
		{
			rank++;

			if (rank >= difficulties.Length || rank >= matchesWon.Count)
			{
				rank--;
				break;
			}
		}

		matchesWon[rank]++;

		MatchesStatus[tierConfig.ID] = matchesWon;

		UpdateTiersMaxRank();
	}

	private void UpdateTiersMaxRank()
	{
		if (TiersMaxRank == null)
		{
			TiersMaxRank = new Dictionary<int, int>();
		}

		foreach (KeyValuePair<int, List<int>> item in MatchesStatus)
		{
			if (ConfigurationManager.Instance.TiersConfigs.TiersConfigByID.ContainsKey(item.Key) == false) continue; //id not present in config yet - map not compiled yet probably

			TierConfig tierConfig = ConfigurationManager.Instance.TiersConfigs.TiersConfigByID[item.Key];
			int[] difficulties = tierConfig.UnlockDifficulties;
			int rank = 0;

			// rank is the first index whose win count is below its unlock difficulty, capped at
			// the last index. With difficulties [3,5,7] and wins [4,2,0], 3<=4 moves to rank 1 and
			// 5>2 stops there. With wins [3,5,7] every step passes, and rank ends at 2.
			while (difficulties[rank] <= item.Value[rank])
			{
				rank++;

				if (rank >= difficulties.Length || rank >= item.Value.Count)
				{
					rank--;
					break;
				}
			}

			if (TiersMaxRank.ContainsKey(item.Key) == false) //safe guard
			{
				TiersMaxRank.Add(item.Key, 0);
			}

			TiersMaxRank[item.Key] = rank;

		}
	}
	
	/// <summary>
	/// Xps the remaining after level up.
	/// </summary>
	/// <param name="xpIncrease">Xp increase.</param>
	private int CalculateRemainingXpAfterLevelUp(int xpIncrease)
	{
		// Example: a threshold of 100 at the current level, current xp 80 and an increase of 30
		// leave 30 - (100 - 80) = 10 xp on the new level.
		int xpNeededForNextLevel = ConfigurationManager.Instance.XpProgressionConfigs.progressDictionary[ActivityDetails.Level].XpNeededForNextLevel;
		int xpNeededForNextLevelToAdjust = xpNeededForNextLevel - ActivityDetails.Xp;
		return xpIncrease - xpNeededForNextLevelToAdjust;
	}
	
	public string BuildUserRank(int level)
	{
		Dictionary<int, XpProgressionConfig> progress = ConfigurationManager.Instance.XpProgressionConfigs.progressDictionary;
		// The level is clamped to 0..Count-1 before being used as a key; a ranking id of 3 yields
		// the key rank_03_tag.
		level = Mathf.Clamp(level, 0, progress.Count - 1);
		int rankID = progress[level].RankingId;
		string rankKey = "rank_" + rankID.ToString("00") + "_tag";
		return LocalizationManager.Instance.GetLocaleString(rankKey);		
	}
	
	/// <summary>
	/// Returns the entry whose id matches, or the first entry when none does.
	/// </summary>
	public tier_info GetTierInfo(int tierIndex)
	{
		for (int i = 0; i < tiersInfo.Count; i++)
		{
			if (tiersInfo[i].id == tierIndex)
			{
				return tiersInfo[i];
			}
		}
		
		return tiersInfo[0];
	}

	public override string ToString()
	{
		return ("### " + Id + "\n### " + CoreDetails.DisplayName 
					+ "\n### lv: " + ActivityDetails.Level
					+ "\n### xp: " + ActivityDetails.Xp
					+ "\n### total w: "  	+ ActivityDetails.TotalWinnings
					+ "\n### GamesPlayed: "  + ActivityDetails.GamesPlayed
					+ "\n### GamesWon: "  	+ ActivityDetails.GamesWon
					+	"\n### WinStreak: " 	+ ActivityDetails.WinStreak
					+ "\n### BestWinStreak: "+ ActivityDetails.BestWinStreak
					+ "\n### LossStreak: "	+ ActivityDetails.LossStreak);
	}
	
	/// <summary>
	/// Referral rewards granted at login: coin amounts per referred user plus product ids. It
	/// becomes available if either list is non-empty.
	/// </summary>
	public class ReferralPrize
	{
		public ReferralPrize()
		{
			IsAvailable = false;
			
			TotalReward = 0;
			RewardInfos = new List<RewardInfo>();
			
			RewardProducts = new List<uint>();
		}
		
		public class RewardInfo{
			public CoreUserDetails UserDetails;
			public int Amount;
		}
		
		public bool IsAvailable { get; private set; }
		public int TotalReward { get; private set; }
		public List<RewardInfo> RewardInfos { get; private set; }
		public List<uint> RewardProducts { get; private set; }
		
		public void Setup(List<referral_reward_info> rewards, List<uint> products)
		{
			SetupRewardInfos(rewards);
			SetupProducts(products);
		}
	
		private void SetupRewardInfos(List<referral_reward_info> rewards)
		{
			RewardInfos.Clear();
			if(rewards == null)
            {
				return;
            }
			
			int count = rewards.Count;
			// Using |= lets products also set availability and keeps it true once set.
			IsAvailable |= count > 0;
			
			for (int i = 0; i < count; i++)
			{
				referral_reward_info refInfo = rewards[i];
				int amount = refInfo.coins;
				
				// TotalReward is zeroed only in the constructor, so it adds onto whatever an
				// earlier Setup left.
				TotalReward += amount;
				RewardInfos.Add(new RewardInfo(){
					UserDetails = new CoreUserDetails(refInfo.referred_user_id, refInfo.referred_display_name),
					Amount = amount
				});
			}
		}
		private void SetupProducts(List<uint> products)
		{
			RewardProducts.Clear();
			if (products == null)
			{
				return;
			}

			IsAvailable |= products.Count > 0;
			// Stores a copy of the list, so RewardProducts does not share it with the caller.
			RewardProducts = new List<uint>(products);
		}
	}
	
	public struct LoginPrize
	{
		public bool IsAvailable;
		public int Amount;
	}
}

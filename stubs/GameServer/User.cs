// Stand-in for the game's server: a player as the server keeps it.
using System.Collections.Generic;

namespace GameServer
{
    public class User
    {
        public string Id { get; set; }
        public string DisplayName { get; set; }
        public string Token { get; set; }
        public string Realm { get; set; }
        public ulong Coins { get; set; }
        public ulong Gems { get; set; }
        public int Level { get; set; }
        public int Xp { get; set; }

        // Facebook: the linked id, the friends' ids its token named, the first-login bonus and referral rewards not yet shown
        public string FacebookId { get; set; }
        public List<string> FacebookFriends { get; set; } = new List<string>();
        public int FacebookBonusToShow { get; set; }
        public List<ReferralReward> ReferralRewardsToShow { get; set; } = new List<ReferralReward>();
        public List<string> ReferrersRewarded { get; set; } = new List<string>();

        // Product id -> quantity owned (a club's id holds its level, its quantity id the cards)
        public Dictionary<int, int> Products { get; set; } = new Dictionary<int, int>();
        public List<int> EquippedBallItems { get; set; } = new List<int>();
        public List<int> EquippedClubs { get; set; } = new List<int>();
        public List<TimedBagSlot> TimedBags { get; set; } = new List<TimedBagSlot>();
        public string DealsDay { get; set; }
        public List<DealCard> Deals { get; set; } = new List<DealCard>();
        public List<string> Transactions { get; set; } = new List<string>();
        public bool IsPayingCustomer { get; set; }

        // Unix seconds of the last collection (0: never)
        public long LastFreeCoins { get; set; }
        public long LastFreeChest { get; set; }
        public long LastFreeLuckyShot { get; set; }
        // The premium lucky shot's prizes won (1 each, hole first then the rings); a new set once all are won
        public List<int> LuckyShotPrizesWon { get; set; } = new List<int>();

        public bool HideMyStatus { get; set; }
        public bool HideFriendsStatus { get; set; }
        // Unix seconds when its last session closed (0: never)
        public long LastOnline { get; set; }

        // Gifts and gift requests waiting for this user; when this user last sent each friend one (unix seconds)
        public List<Gift> Gifts { get; set; } = new List<Gift>();
        public Dictionary<string, long> GiftsSent { get; set; } = new Dictionary<string, long>();
        public Dictionary<string, long> GiftRequestsSent { get; set; } = new Dictionary<string, long>();

        public int TutorialIndex { get; set; }
        public List<int> TutorialCompleted { get; set; } = new List<int>();
        public List<int> Achievements { get; set; } = new List<int>();
        public List<int> AchievementsToCollect { get; set; } = new List<int>();

        public string CountryCode { get; set; }
        public int GamesPlayed { get; set; }
        public int GamesWon { get; set; }
        public int WinStreak { get; set; }
        public int BestWinStreak { get; set; }
        public int LossStreak { get; set; }
        public int HolesInOne { get; set; }
        public int TotalWinnings { get; set; }
        public int BestRankGlobal { get; set; }
        public int BestRankCountry { get; set; }

        public int Product(int id)
        {
            int quantity;
            return Products.TryGetValue(id, out quantity) ? quantity : 0;
        }

        public class TimedBagSlot
        {
            public int Slot { get; set; }
            public int BagId { get; set; }
            // collected (locked in its slot), waiting (unlocking until UnlockAt), ready (opened early, paid)
            public string Status { get; set; }
            public long UnlockAt { get; set; }
        }

        public class DealCard
        {
            public string Deal { get; set; }
            public int ClubId { get; set; }
            public int Quantity { get; set; }
            public int Remaining { get; set; }
            public int MaxBuyable { get; set; }
            public int Price { get; set; }
            public string Currency { get; set; }
        }

        public class Gift
        {
            public string Id { get; set; }
            public string FromUserId { get; set; }
            public string FromName { get; set; }
            public uint Amount { get; set; }
            public bool IsRequest { get; set; }
        }

        public class ReferralReward
        {
            public int Coins { get; set; }
            public string UserId { get; set; }
            public string DisplayName { get; set; }
        }
    }
}

// Stand-in for the game's server: the player's state in the session state, profiles of users, the leaderboard and tutorial progress.
using System;
using System.Collections.Generic;
using System.Linq;
using golf;

namespace GameServer
{
    public partial class Server
    {
        GameConfiguration config;

        // The configuration data the clients were last sent
        GameConfiguration Config
        {
            get
            {
                if (config == null)
                {
                    config = new GameConfiguration(ReadConfiguration());
                }
                return config;
            }
        }

        // A user of the store, as it stands now (for a look from outside: tests, tools)
        public User FindUser(string id)
        {
            lock (sync)
            {
                return users.FindById(id);
            }
        }

        static long Now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        // What the session state carries of the user beyond its name, token and currencies
        session_state FillSessionState(session_state state, Session session, User user)
        {
            if (config == null || config.Text != state.latest_configuration)
            {
                config = new GameConfiguration(state.latest_configuration);
            }
            if (user.Products.Count == 0)
            {
                GrantStarterItems(user);
                AwardTimedBag(user, TimedBagFor(0, "tutorial")); // the tutorial's box waits in the first slot
            }

            state.user_xp = user.Xp;
            state.user_level = user.Level;
            foreach (GameConfiguration.Row tier in Config.List("playerMatchesList"))
            {
                int id = tier.Int("id");
                state.tier_population.Add(new tier_info { id = id, population = sessions.Count(s => s.User != null && s.TierId == id) });
            }
            state.settings.Add(Setting(setting.setting_enum.SHOULD_NOT_RECEIVE_FRIENDS_STATUS, user.HideFriendsStatus));
            state.settings.Add(Setting(setting.setting_enum.SHOULD_NOT_SEND_MY_STATUS, user.HideMyStatus));
            state.free_bonus_status.AddRange(FreeBonusStatus(user));
            state.user_timed_bags.AddRange(TimedBagsState(user));
            state.shop_deal_status = DealsState(user);
            foreach (KeyValuePair<int, int> product in user.Products)
            {
                state.user_products.Add(new user_product { id = product.Key, quantity = product.Value });
            }
            state.equipped_items = new equipped_items();
            state.equipped_items.ball_items.AddRange(user.EquippedBallItems);
            state.equipped_items.clubs.AddRange(user.EquippedClubs);
            state.lucky_shot_status = LuckyShotStatus(user);
            state.achievements.AddRange(user.Achievements);
            state.achievements_to_collect.AddRange(user.AchievementsToCollect);
            state.rate_it_enabled = user.GamesPlayed >= Config.General("rateItMinMatches", 3);
            FillServicesState(state, user);
            state.is_paying_customer = user.IsPayingCustomer;
            state.tutorial_data = new tutorial_shown { index = user.TutorialIndex };
            state.tutorial_data.completed_states.AddRange(user.TutorialCompleted);
            FillGifts(state, user);

            if (user.FacebookBonusToShow > 0)
            {
                state.facebook_bonus = CurrencyUpdate(user, true, user.FacebookBonusToShow);
                user.FacebookBonusToShow = 0;
            }
            if (!string.IsNullOrEmpty(user.FacebookId))
            {
                foreach (User.ReferralReward reward in user.ReferralRewardsToShow)
                {
                    state.facebook_referral_rewards.Add(new referral_reward_info { coins = reward.Coins, referred_user_id = reward.UserId, referred_display_name = reward.DisplayName });
                }
                user.ReferralRewardsToShow.Clear();
            }

            state.user_coins = user.Coins;
            state.user_bucks = user.Gems;
            users.Save();
            return state;
        }

        static setting Setting(setting.setting_enum name, bool value)
        {
            return new setting { name = name, value = new setting_value { bool_value = value } };
        }

        // The free lucky shot comes back luckyShotFreeInterval seconds after the last one; its prize set is the free one until then the premium one
        lucky_shot LuckyShotStatus(User user)
        {
            long left = Math.Max(0, user.LastFreeLuckyShot + Config.General("luckyShotFreeInterval", 86400) - Now());
            GameConfiguration.Row prizes = Config.Find("luckyShotPrizes", "PrizeTag", left > 0 ? "premium" : "daily_free");
            return new lucky_shot { secs_until_next_free_lucky_shot = left, prizeId = prizes != null ? prizes.Int("PrizeSetID") : 0 };
        }

        // Adds xp and goes up the levels of xpProgressionList (each level's xpNeeded), with each level's currency awards
        public void AddXp(User user, int xp)
        {
            user.Xp += xp;
            for (GameConfiguration.Row level = Config.Find("xpProgressionList", "id", user.Level.ToString());
                 level != null && level.Int("xpNeeded") > 0 && user.Xp >= level.Int("xpNeeded");
                 level = Config.Find("xpProgressionList", "id", user.Level.ToString()))
            {
                user.Xp -= level.Int("xpNeeded");
                user.Level++;
                GameConfiguration.Row reached = Config.Find("xpProgressionList", "id", user.Level.ToString());
                if (reached != null)
                {
                    AddCurrency(user, false, reached.Int("softCurrencyAward"));
                    AddCurrency(user, true, reached.Int("hardCurrencyAward"));
                }
            }
        }

        [Reply(req.type_enum.user_info_request)]
        void UserInfo(Session session, req request)
        {
            User user = users.FindById(request.user_info_request_data);
            if (user == null)
            {
                Send(session, new req { type = req.type_enum.user_info_response, user_info_response_data = new user_info_result { result = user_info_result.result_enum.not_found } });
                return;
            }

            user_data data = new user_data
            {
                user_id = user.Id,
                display_name = user.DisplayName,
                country_code = user.CountryCode ?? string.Empty,
                total_winnings = user.TotalWinnings,
                win_streak = user.WinStreak,
                best_win_streak = user.BestWinStreak,
                loss_streak = user.LossStreak,
                games_played = user.GamesPlayed,
                games_won = user.GamesWon,
                best_rank_global = user.BestRankGlobal,
                best_rank_country = user.BestRankCountry,
                holes_in_one = user.HolesInOne,
                level = user.Level,
                equipped_items = new equipped_items()
            };
            data.latest_achievements.AddRange(user.Achievements);
            data.equipped_items.ball_items.AddRange(user.EquippedBallItems);
            data.equipped_items.clubs.AddRange(user.EquippedClubs);
            foreach (int club in user.EquippedClubs)
            {
                data.equipped_items_level.Add(user.Product(club));
            }
            Send(session, new req { type = req.type_enum.user_info_response, user_info_response_data = new user_info_result { result = user_info_result.result_enum.ok, user_data = data } });
        }

        // The world board by total winnings: the places the world's prizes reach (leaderboardsPrizesBonus), and the asking player's place when lower
        [Reply(req.type_enum.get_leaderboard_request)]
        void Leaderboard(Session session, req request)
        {
            GameConfiguration.Row prizes = Config.Find("leaderboardsPrizesBonus", "name", "world");
            int size = prizes != null ? prizes.Int("fourth_bracket", 50) : 50;
            List<User> ranked = users.All().OrderByDescending(u => u.TotalWinnings).ThenByDescending(u => u.Level).ThenBy(u => u.Id, StringComparer.Ordinal).ToList();
            string playerId = string.IsNullOrEmpty(request.user_info_request_data) && session.User != null ? session.User.Id : request.user_info_request_data;
            leaderboard board = new leaderboard { name = "world" };
            for (int i = 0; i < ranked.Count; i++)
            {
                if (i < size || ranked[i].Id == playerId)
                {
                    board.entries.Add(new leaderboard_entry { position = i + 1, user_id = ranked[i].Id, display_name = ranked[i].DisplayName, score = ranked[i].TotalWinnings });
                }
            }
            Send(session, new req { type = req.type_enum.get_leaderboard_response, get_leaderboard_response_data = board });
        }

        [Reply(req.type_enum.TUTORIAL_SHOWN)]
        void TutorialShown(Session session, req request)
        {
            if (session.User == null || request.tutorial_shown_data == null)
            {
                return;
            }
            session.User.TutorialIndex = request.tutorial_shown_data.index;
            session.User.TutorialCompleted = new List<int>(request.tutorial_shown_data.completed_states);
            users.Save();
        }
    }
}

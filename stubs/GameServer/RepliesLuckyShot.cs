// Stand-in for the game's server: the lucky shot (its hole, prize set and the premium prizes already won), its shot paid by the free shot or a golden shot, and its prize drawn from luckyShotPrizes by the ring.
using System;
using System.Collections.Generic;
using System.Linq;
using golf;

namespace GameServer
{
    public partial class Server
    {
        const int GoldenShotId = 99990;
        const int LuckyShotPrizeCount = 4;
        const string LuckyShotFree = "daily_free";
        const string LuckyShotPremium = "premium";

        // The prize set (free or premium) of the shot each user has taken and not reported yet
        readonly Dictionary<string, string> luckyShotsTaken = new Dictionary<string, string>();

        // A hole of the environments the game holds (downloadRule Local), a spawn point, the set of the shot to come and the premium prizes won
        [Reply(req.type_enum.lucky_shot_update_request)]
        void LuckyShotUpdate(Session session, req request)
        {
            User user = session.User;
            if (user == null)
            {
                return;
            }
            lucky_shot shot = LuckyShotStatus(user);
            HashSet<string> local = new HashSet<string>(Config.List("environmentsList").FindAll(e => e.Str("downloadRule") == "Local").Select(e => e.Str("id")));
            List<GameConfiguration.Row> holes = Config.List("holesList").FindAll(h => local.Contains(h.Str("environmentId")));
            shot.holeId = holes.Count > 0 ? holes[random.Next(holes.Count)].Int("id") : 0;
            shot.spawnPointId = random.Next(1, 4);

            List<int> won = LuckyShotPrizesWon(user);
            if (won.All(w => w == 1))
            {
                won = new List<int>(new int[LuckyShotPrizeCount]);
                user.LuckyShotPrizesWon = won;
                users.Save();
            }
            bool free = shot.secs_until_next_free_lucky_shot == 0;
            shot.already_won.AddRange(free ? new List<int>(new int[LuckyShotPrizeCount]) : won);
            Send(session, new req { type = req.type_enum.lucky_shot_update_response, lucky_shot_update_response_data = shot });
        }

        List<int> LuckyShotPrizesWon(User user)
        {
            List<int> won = user.LuckyShotPrizesWon ?? new List<int>();
            while (won.Count < LuckyShotPrizeCount)
            {
                won.Add(0);
            }
            user.LuckyShotPrizesWon = won;
            return won;
        }

        // The shot uses up the free shot when it is ready (the next one a cooldown later), else one golden shot
        [Reply(req.type_enum.minigame_shot_taken)]
        void MinigameShotTaken(Session session, req request)
        {
            User user = session.User;
            if (user == null)
            {
                return;
            }
            if (LuckyShotStatus(user).secs_until_next_free_lucky_shot == 0)
            {
                user.LastFreeLuckyShot = Now();
                luckyShotsTaken[user.Id] = LuckyShotFree;
            }
            else if (user.Product(GoldenShotId) > 0)
            {
                AddProduct(user, GoldenShotId, -1);
                luckyShotsTaken[user.Id] = LuckyShotPremium;
            }
            else
            {
                luckyShotsTaken.Remove(user.Id);
            }
            users.Save();
            Console.WriteLine("session " + session.Id + ": lucky shot " + (luckyShotsTaken.ContainsKey(user.Id) ? luckyShotsTaken[user.Id] : "not paid"));
        }

        // The prize at the result's index (0 the hole, 1-3 the rings from the inside) of the shot's set; a miss, a premium prize won before or an unpaid shot win nothing
        [Reply(req.type_enum.minigame_result)]
        void MinigameResult(Session session, req request)
        {
            User user = session.User;
            if (user == null)
            {
                return;
            }
            int index = request.minigame_result_data != null ? request.minigame_result_data.result : -1;
            string set;
            luckyShotsTaken.Remove(user.Id, out set);

            minigame_response response = new minigame_response { result = minigame_response.result_enum.OK };
            GameConfiguration.Row prizes = set != null ? Config.Find("luckyShotPrizes", "PrizeTag", set) : null;
            List<int> won = LuckyShotPrizesWon(user);
            bool premium = set == LuckyShotPremium;
            if (prizes != null && index >= 0 && index < LuckyShotPrizeCount && !(premium && won[index] == 1))
            {
                List<string> types = prizes.List("PrizesType");
                List<int> amounts = prizes.IntList("PrizesAmount");
                if (index < types.Count && index < amounts.Count && GiveLuckyShotPrize(user, types[index], amounts[index], response) && premium)
                {
                    won[index] = 1;
                }
                users.Save();
            }
            if (response.prize == null)
            {
                response.prize = new user_info_update { type = user_info_update.type_enum.item };
            }
            Console.WriteLine("session " + session.Id + ": lucky shot result " + index + ", prize " + response.prize.type + " " + response.prize.delta_amount);
            Send(session, new req { type = req.type_enum.minigame_response, minigame_response_data = response });
        }

        // coins or cash (gems) are added; a box category (bagsList, or timedBagsList for timedCommon/timedPremium/timedVip) is opened, its items given
        bool GiveLuckyShotPrize(User user, string type, int amount, minigame_response response)
        {
            if (type == "coins" || type == "cash")
            {
                bool hard = type == "cash";
                AddCurrency(user, hard, amount);
                response.prize = new user_info_update
                {
                    product_id = hard ? HardCurrencyId : SoftCurrencyId,
                    delta_amount = amount,
                    final_amount = (int)Math.Min(int.MaxValue, hard ? user.Gems : user.Coins),
                    type = hard ? user_info_update.type_enum.GOLF_CASH : user_info_update.type_enum.COINS
                };
                return true;
            }

            string timed = type == "timedCommon" ? "common" : type == "timedPremium" ? "premium" : type == "timedVip" ? "vip" : null;
            GameConfiguration.Row bag = timed != null ? Config.Find("timedBagsList", "id", TimedBagFor(0, timed).ToString()) : Config.Find("bagsList", "itemsType", type);
            if (bag == null)
            {
                return false;
            }
            List<item_won> items = timed != null ? DrawTimedBag(user, bag) : DrawBag(user, bag);
            GiveItems(user, items);
            response.timed_bag_id = (uint)bag.Int("id");
            response.items_won.AddRange(items);
            response.prize = new user_info_update
            {
                product_id = bag.Int("id"),
                delta_amount = 1,
                final_amount = user.Product(bag.Int("id")),
                type = timed != null ? user_info_update.type_enum.TIME_BOX : user_info_update.type_enum.BOX
            };
            return true;
        }
    }
}

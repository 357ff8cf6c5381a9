// Stand-in for the game's server: club upgrades priced by purchasesUpgradesList, the equipment the player chose, and a new player's first club.
using System;
using System.Collections.Generic;
using golf;

namespace GameServer
{
    public partial class Server
    {
        // A club goes up one level when its cards reach the level's count (maxValuePerLevel), for its upgrade's price at that level
        [Reply(req.type_enum.UPGRADE_PRODUCT)]
        void UpgradeProduct(Session session, req request)
        {
            User user = session.User;
            if (user == null || request.upgrade_product_request_data == null)
            {
                return;
            }

            int clubId = request.upgrade_product_request_data.product_id;
            upgrade_product_result result = new upgrade_product_result { product_id = clubId };
            GameConfiguration.Row club = Config.Find("club", "id", clubId.ToString());
            GameConfiguration.Row item = Config.Find("customizationItemsList", "id", clubId.ToString());
            GameConfiguration.Row upgrade = item != null ? Config.Find("purchasesUpgradesList", "type", item.Str("upgradePurchaseTag")) : null;
            int level = user.Product(clubId);
            if (club == null || upgrade == null)
            {
                result.result = upgrade_product_result.result_enum.UNKNOWN_PRODUCT;
            }
            else
            {
                List<int> cardsPerLevel = club.IntList("maxValuePerLevel");
                List<int> prices = upgrade.IntList("priceList");
                List<string> currencies = upgrade.List("currencyList");
                if (level >= cardsPerLevel.Count || level > prices.Count)
                {
                    result.result = upgrade_product_result.result_enum.MAX_LEVEL;
                }
                else if (level < 1 || user.Product(club.Int("quantityId")) < cardsPerLevel[level])
                {
                    result.result = upgrade_product_result.result_enum.NOT_ENOUGH_CARDS;
                }
                else if (!Spend(user, IsHardCurrency(currencies[Math.Min(level - 1, currencies.Count - 1)]), prices[level - 1]))
                {
                    result.result = upgrade_product_result.result_enum.INSUFFICIENT_FUNDS;
                }
                else
                {
                    AddProduct(user, clubId, 1);
                    GameConfiguration.Row reward = Config.List("clubUpgradeRewards").Find(row => row.Str("Rarity") == item.Str("rarity") && row.Int("Level") == level + 1);
                    if (reward != null)
                    {
                        AddCurrency(user, true, reward.Int("RewardGemsAmount"));
                    }
                    users.Save();
                }
            }
            Console.WriteLine("session " + session.Id + ": upgrade club " + clubId + " " + result.result);
            Send(session, new req { type = req.type_enum.UPGRADE_PRODUCT_RESULT, upgrade_product_response_data = result });
        }

        // What the player wears: the ball items and clubs the player owns
        [Reply(req.type_enum.EQUIP_ITEMS)]
        void EquipItems(Session session, req request)
        {
            User user = session.User;
            if (user == null || request.equip_items_request_data == null)
            {
                return;
            }
            user.EquippedBallItems = request.equip_items_request_data.ball_items.FindAll(id => user.Product(id) > 0);
            user.EquippedClubs = request.equip_items_request_data.clubs.FindAll(id => user.Product(id) > 0);
            users.Save();
        }

        // A new player holds the clubs open from the first level (club.level), one card each, equipped
        void GrantStarterItems(User user)
        {
            List<string> terrains = new List<string>();
            foreach (GameConfiguration.Row club in Config.List("club"))
            {
                if (club.Int("level") > Math.Max(user.Level, 1))
                {
                    continue;
                }
                GiveClubCards(user, club.Int("id"), 1);
                if (!terrains.Contains(club.Str("type")))
                {
                    terrains.Add(club.Str("type"));
                    user.EquippedClubs.Add(club.Int("id"));
                }
            }
        }
    }
}

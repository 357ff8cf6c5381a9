// Stand-in for the game's server: the services' part of the session state (GDPR token, A/B test groups) and the player-of-the-match promotion's prize box (pomRewards), once its products are held.
using System;
using System.Collections.Generic;
using golf;

namespace GameServer
{
    public partial class Server
    {
        // The user's token at the GDPR service, and its group in each test of abTestsList (the groups in turn by user id)
        void FillServicesState(session_state state, User user)
        {
            state.subsystem_auth_token_data.Add(new subsystem_auth_token { type = subsystem_auth_token.subsystem_type.GDPR, token = "gdpr-" + user.Id });
            int number;
            int.TryParse(user.Id, out number);
            foreach (GameConfiguration.Row test in Config.List("abTestsList"))
            {
                List<string> groups = test.List("groups");
                state.user_abtests.Add(new abtest_registration { test_id = test.Str("testId"), test_group = groups[number % groups.Count] });
            }
        }

        // The promo's prize: promoBagCardsCount cards of promoBagCategory, when every product of pomProductsList is held in its needed quantity and the prize (rewardProductId) not yet won
        [Reply(req.type_enum.PROM_PLAYER_OF_THE_MATCH_REQ)]
        void PlayerOfTheMatchPrize(Session session, req request)
        {
            User user = session.User;
            if (user == null)
            {
                return;
            }

            bag_response response = new bag_response { result = bag_response.result_enum.NOT_ALLOWED };
            GameConfiguration.Row promo = Config.Find("pomRewards", "promoId", request.pom_id);
            bool complete = promo != null && user.Product(promo.Int("rewardProductId")) == 0
                && Config.List("pomProductsList").FindAll(row => row.Str("promoId") == request.pom_id)
                    .TrueForAll(row => user.Product(row.Int("productId")) >= row.Int("productNeededQuantity"));
            if (complete)
            {
                int cards = promo.Int("promoBagCardsCount");
                string category = promo.Str("promoBagCategory");
                bool vip = category == "vip" || category == "legendary";
                response.result = bag_response.result_enum.SUCCESS;
                DrawCards(user, cards, category == "premium" ? cards : 0, vip ? cards : 0, 4, response.items_won);
                GiveItems(user, response.items_won);
                AddProduct(user, promo.Int("rewardProductId"), 1);
                users.Save();
            }
            AddBagProducts(user, response);
            Console.WriteLine("session " + session.Id + ": player of the match prize " + request.pom_id + " " + response.result);
            Send(session, new req { type = req.type_enum.BAG_RESPONSE, bag_response_data = response });
        }
    }
}

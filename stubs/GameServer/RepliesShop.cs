// Stand-in for the game's server: the shop's soft purchases and daily deals priced by the configuration, and store receipts checked before their products are granted.
using System;
using System.Collections.Generic;
using System.Threading;
using golf;

namespace GameServer
{
    public partial class Server
    {
        const int SoftCurrencyId = 8000;
        const int HardCurrencyId = 8001;
        const string ReceiptKind = "standin-receipt";

        ulong lastVirtualPurchaseId;
        Timer dealsTimer;

        [Reply(req.type_enum.PURCHASE_PRODUCT)]
        void PurchaseProduct(Session session, req request)
        {
            User user = session.User;
            purchase_product data = request.purchase_product_request_data;
            if (user == null || data == null)
            {
                return;
            }

            purchase_product_result result = new purchase_product_result { purchase_id = data.purchase_id };
            GameConfiguration.Row product = Config.Find("purchasesList", "id", data.purchase_id);
            if (product != null && product.Str("productType") == "type_deal")
            {
                BuyDeal(user, data.purchase_id, result);
            }
            else if (product == null || product.Int("productId", -1) < 0)
            {
                result.result = purchase_product_result.result_enum.UNKNOWN_PRODUCT;
            }
            else if (product.Str("purchaseType") != "soft_purchase")
            {
                result.result = purchase_product_result.result_enum.NO_PRICE;
            }
            else
            {
                int quantity = Math.Max(1, data.quantity);
                int price = product.Int("purchasePrice") * quantity;
                bool hard = IsHardCurrency(product.Str("purchaseCurrency"));
                if (!Spend(user, hard, price))
                {
                    result.result = purchase_product_result.result_enum.INSUFFICIENT_FUNDS;
                }
                else
                {
                    int id = product.Int("productId");
                    AddProduct(user, id, product.Int("amount", 1) * quantity);
                    result.product_updates.Add(ProductUpdate(user, id, product.Int("amount", 1) * quantity));
                    result.product_updates.Add(CurrencyUpdate(user, hard, -price));
                }
            }

            if (result.result == purchase_product_result.result_enum.SUCCESS)
            {
                result.virtual_purchase_event_id = ++lastVirtualPurchaseId;
                users.Save();
            }
            Console.WriteLine("session " + session.Id + ": purchase " + data.purchase_id + " " + result.result);
            Send(session, new req { type = req.type_enum.PURCHASE_PRODUCT_RESULT, purchase_product_response_data = result });
            if (result.result == purchase_product_result.result_enum.SUCCESS && product.Str("productType") == "type_deal")
            {
                Send(session, new req { type = req.type_enum.SHOP_UPDATE_DEAL, shop_card_data = DealsState(user) });
            }
        }

        // One card of today's deal: its club's cards for the deal's price, while the deal has some left
        void BuyDeal(User user, string deal, purchase_product_result result)
        {
            EnsureDeals(user);
            User.DealCard card = user.Deals.Find(c => c.Deal == deal);
            if (card == null)
            {
                result.result = purchase_product_result.result_enum.UNKNOWN_PRODUCT;
                return;
            }
            if (card.Remaining <= 0)
            {
                result.result = purchase_product_result.result_enum.SOLD_OUT;
                return;
            }
            bool hard = IsHardCurrency(card.Currency);
            if (!Spend(user, hard, card.Price))
            {
                result.result = purchase_product_result.result_enum.INSUFFICIENT_FUNDS;
                return;
            }
            card.Remaining--;
            result.product_updates.AddRange(GiveClubCards(user, card.ClubId, card.Quantity));
            result.product_updates.Add(CurrencyUpdate(user, hard, -card.Price));
        }

        [Reply(req.type_enum.SHOP_UPDATE_DEAL)]
        void ShopUpdateDeal(Session session, req request)
        {
            if (session.User != null)
            {
                Send(session, new req { type = req.type_enum.SHOP_UPDATE_DEAL, shop_card_data = DealsState(session.User) });
                users.Save();
            }
        }

        // Today's deal cards (until midnight UTC), in the order of the deals in purchasesList
        shop_cards DealsState(User user)
        {
            EnsureDeals(user);
            DateTime now = DateTime.UtcNow;
            long secondsLeft = (long)(now.Date.AddDays(1) - now).TotalSeconds;
            shop_cards cards = new shop_cards { seconds_remaining = secondsLeft };
            foreach (User.DealCard card in user.Deals)
            {
                shop_card shopCard = new shop_card { id = card.ClubId, quantity = card.Quantity, remaining = card.Remaining, max_buyable = card.MaxBuyable };
                for (int i = 0; i < card.MaxBuyable; i++)
                {
                    shopCard.prizes.Add(card.Price);
                    shopCard.currencies.Add(card.Currency);
                }
                cards.cards.Add(shopCard);
            }

            if (dealsTimer == null)
            {
                dealsTimer = new Timer(OnNewDealsDay, null, TimeSpan.FromSeconds(secondsLeft + 1), Timeout.InfiniteTimeSpan);
            }
            return cards;
        }

        // Each deal of the day offers a club whose customization item names that deal (customizationItemsList.dealPurchaseTag)
        void EnsureDeals(User user)
        {
            string today = DateTime.UtcNow.ToString("yyyy-MM-dd");
            if (user.DealsDay == today)
            {
                return;
            }
            user.DealsDay = today;
            user.Deals = new List<User.DealCard>();
            int maxBuyable = Config.General("dealMaxBuyable", 3);
            foreach (GameConfiguration.Row deal in Config.List("purchasesList"))
            {
                if (deal.Str("productType") != "type_deal")
                {
                    continue;
                }
                List<int> clubs = new List<int>();
                foreach (GameConfiguration.Row item in Config.List("customizationItemsList"))
                {
                    if (item.Str("dealPurchaseTag") == deal.Str("id") && Config.Find("club", "id", item.Str("id")) != null)
                    {
                        clubs.Add(item.Int("id"));
                    }
                }
                if (clubs.Count == 0)
                {
                    continue;
                }
                user.Deals.Add(new User.DealCard
                {
                    Deal = deal.Str("id"),
                    ClubId = clubs[random.Next(clubs.Count)],
                    Quantity = deal.Int("amount", 1),
                    Remaining = maxBuyable,
                    MaxBuyable = maxBuyable,
                    Price = deal.Int("purchasePrice"),
                    Currency = deal.Str("purchaseCurrency")
                });
            }
        }

        // At midnight UTC every player online gets the new day's deals
        void OnNewDealsDay(object state)
        {
            lock (sync)
            {
                dealsTimer.Dispose();
                dealsTimer = null;
                if (!running)
                {
                    return;
                }
                foreach (Session session in sessions)
                {
                    if (session.User != null)
                    {
                        Send(session, new req { type = req.type_enum.SHOP_UPDATE_DEAL, shop_card_data = DealsState(session.User) });
                    }
                }
                users.Save();
            }
        }

        // A store receipt "standin-receipt;product=<full id>;transaction=<id>" for the product, not granted before, grants the product (or the pack's content)
        [Reply(req.type_enum.VALIDATE_PURCHASE)]
        void ValidatePurchase(Session session, req request)
        {
            User user = session.User;
            validate_purchase data = request.validate_purchase_request_data;
            if (user == null || data == null)
            {
                return;
            }

            validate_purchase_result result = new validate_purchase_result { product_id = data.product_id, result = validate_purchase_result.result_enum.INVALID_RECEIPT };
            Dictionary<string, string> receipt = ParseReceipt(data.receipt);
            GameConfiguration.Row product = Config.Find("purchasesList", "id", data.product_id);
            string fullId, transaction;
            bool valid = receipt != null && product != null && product.Str("purchaseType") == "inapp_purchase"
                && receipt.TryGetValue("product", out fullId) && (fullId == data.product_id || fullId.EndsWith("." + data.product_id))
                && receipt.TryGetValue("transaction", out transaction) && transaction.Length > 0
                && !users.All().Exists(u => u.Transactions.Contains(transaction));
            if (valid)
            {
                user.Transactions.Add(receipt["transaction"]);
                user.IsPayingCustomer = true;
                result.result = validate_purchase_result.result_enum.SUCCESS;
                GrantStoreProduct(user, product, result.product_updates);
                users.Save();
            }
            Console.WriteLine("session " + session.Id + ": receipt for " + data.product_id + " " + result.result);
            Send(session, new req { type = req.type_enum.VALIDATE_PURCHASE_RESULT, validate_purchase_response_data = result });
        }

        static Dictionary<string, string> ParseReceipt(string receipt)
        {
            string[] parts = (receipt ?? string.Empty).Split(';');
            if (parts[0] != ReceiptKind)
            {
                return null;
            }
            Dictionary<string, string> fields = new Dictionary<string, string>();
            for (int i = 1; i < parts.Length; i++)
            {
                int equals = parts[i].IndexOf('=');
                if (equals > 0)
                {
                    fields[parts[i].Substring(0, equals)] = parts[i].Substring(equals + 1);
                }
            }
            return fields;
        }

        // A currency pack adds its currency; a pack (purchasesExtraProducts) its own product and each of its contents; anything else its product
        void GrantStoreProduct(User user, GameConfiguration.Row product, List<user_info_update> updates)
        {
            int amount = product.Int("amount", 1);
            GameConfiguration.Row pack = Config.Find("purchasesExtraProducts", "id", product.Str("id"));
            if (pack != null)
            {
                AddProduct(user, product.Int("productId"), amount);
                updates.Add(ProductUpdate(user, product.Int("productId"), amount));
                for (int i = 1; i <= pack.Int("numberOfProducts"); i++)
                {
                    GrantContent(user, pack.Str("bundleProductID" + i), pack.Int("bundleProductAmount" + i), updates);
                }
            }
            else if (product.Str("productType") == "type_hard_currency")
            {
                GrantContent(user, "hardCurrency", amount, updates);
            }
            else if (product.Str("productType") == "type_soft_currency")
            {
                GrantContent(user, "softCurrency", amount, updates);
            }
            else
            {
                GrantContent(user, product.Str("productId"), amount, updates);
            }
        }

        void GrantContent(User user, string id, int amount, List<user_info_update> updates)
        {
            int productId;
            if (id == "softCurrency" || id == "hardCurrency")
            {
                bool hard = id == "hardCurrency";
                AddCurrency(user, hard, amount);
                updates.Add(CurrencyUpdate(user, hard, amount));
            }
            else if (int.TryParse(id, out productId) && amount > 0)
            {
                if (Config.Find("club", "quantityId", id) != null)
                {
                    updates.AddRange(GiveClubCards(user, Config.Find("club", "quantityId", id).Int("id"), amount).FindAll(u => u.product_id == productId));
                }
                else
                {
                    AddProduct(user, productId, amount);
                    updates.Add(ProductUpdate(user, productId, amount));
                }
            }
        }

        // Club cards: the cards add up, and a club not owned yet comes at level 1
        List<user_info_update> GiveClubCards(User user, int clubId, int cards)
        {
            List<user_info_update> updates = new List<user_info_update>();
            GameConfiguration.Row club = Config.Find("club", "id", clubId.ToString());
            if (club == null)
            {
                return updates;
            }
            int quantityId = club.Int("quantityId");
            AddProduct(user, quantityId, cards);
            updates.Add(ProductUpdate(user, quantityId, cards));
            if (user.Product(clubId) < 1)
            {
                AddProduct(user, clubId, 1);
                updates.Add(ProductUpdate(user, clubId, 1));
            }
            return updates;
        }

        static bool IsHardCurrency(string currency)
        {
            return currency == "cash";
        }

        static bool Spend(User user, bool hard, int price)
        {
            ulong cost = (ulong)Math.Max(0, price);
            if ((hard ? user.Gems : user.Coins) < cost)
            {
                return false;
            }
            if (hard)
            {
                user.Gems -= cost;
            }
            else
            {
                user.Coins -= cost;
            }
            return true;
        }

        static void AddCurrency(User user, bool hard, int amount)
        {
            if (hard)
            {
                user.Gems += (ulong)Math.Max(0, amount);
            }
            else
            {
                user.Coins += (ulong)Math.Max(0, amount);
            }
        }

        static void AddProduct(User user, int id, int delta)
        {
            user.Products[id] = Math.Max(0, user.Product(id) + delta);
        }

        static user_info_update CurrencyUpdate(User user, bool hard, int delta)
        {
            return new user_info_update
            {
                product_id = hard ? HardCurrencyId : SoftCurrencyId,
                delta_amount = delta,
                final_amount = (int)Math.Min(int.MaxValue, hard ? user.Gems : user.Coins),
                type = hard ? user_info_update.type_enum.HARD_CURRENCY : user_info_update.type_enum.SOFT_CURRENCY
            };
        }

        static user_info_update ProductUpdate(User user, int id, int delta)
        {
            return new user_info_update { product_id = id, delta_amount = delta, final_amount = user.Product(id), type = user_info_update.type_enum.PRODUCT };
        }

        // Currencies changed outside a purchase reach the client as a purchase result carrying their final amounts (its only way in)
        void PushCurrencies(Session session, string reason, int coinsDelta, int gemsDelta)
        {
            if (session == null || session.User == null)
            {
                return;
            }
            purchase_product_result result = new purchase_product_result { purchase_id = reason, virtual_purchase_event_id = ++lastVirtualPurchaseId };
            result.product_updates.Add(CurrencyUpdate(session.User, false, coinsDelta));
            result.product_updates.Add(CurrencyUpdate(session.User, true, gemsDelta));
            Send(session, new req { type = req.type_enum.PURCHASE_PRODUCT_RESULT, purchase_product_response_data = result });
        }
    }
}

// Stand-in for the game's server: boxes (bagsList, timedBagsList) opened with cards drawn from the customization items, the timed boxes' slots, and the free coins and free chest.
using System;
using System.Collections.Generic;
using golf;

namespace GameServer
{
    public partial class Server
    {
        const int TimedBagSlots = 4;
        const string BagCollected = "collected";
        const string BagWaiting = "waiting";
        const string BagReady = "ready";

        readonly Random random = new Random();

        // A box of the shop: one the player owns, else bought at its shop price, opened
        [Reply(req.type_enum.BAG_REQUEST)]
        void BagRequest(Session session, req request)
        {
            User user = session.User;
            if (user == null || request.bag_request_data == null)
            {
                return;
            }

            bag_response response = new bag_response();
            GameConfiguration.Row bag = Config.Find("bagsList", "itemsType", request.bag_request_data.type.ToString());
            int price = 0;
            bool hard = true;
            if (bag == null)
            {
                response.result = bag_response.result_enum.NOT_ALLOWED;
            }
            else if (user.Product(bag.Int("id")) > 0)
            {
                AddProduct(user, bag.Int("id"), -1);
            }
            else
            {
                GameConfiguration.Row product = Config.Find("purchasesList", "productId", bag.Str("id"));
                price = product != null && product.Str("purchaseType") == "soft_purchase" ? product.Int("purchasePrice") : -1;
                hard = product == null || IsHardCurrency(product.Str("purchaseCurrency"));
                if (price < 0 || !Spend(user, hard, price))
                {
                    response.result = bag_response.result_enum.INSUFFICIENT_FUNDS;
                }
            }

            if (response.result == bag_response.result_enum.SUCCESS)
            {
                response.items_won.AddRange(DrawBag(user, bag));
                GiveItems(user, response.items_won);
                users.Save();
            }
            AddBagProducts(user, response);
            Console.WriteLine("session " + session.Id + ": box " + request.bag_request_data.type + " " + response.result + " (" + response.items_won.Count + " items)");
            Send(session, new req { type = req.type_enum.BAG_RESPONSE, bag_response_data = response });
            if (response.result == bag_response.result_enum.SUCCESS && price > 0)
            {
                PushCurrencies(session, "bag_" + bag.Str("itemsType"), hard ? 0 : -price, hard ? -price : 0);
            }
        }

        // The boxes the player holds (the client's count of each is replaced by these)
        static void AddBagProducts(User user, bag_response response)
        {
            foreach (KeyValuePair<int, int> product in user.Products)
            {
                if (product.Key >= 3000 && product.Key < 4000)
                {
                    response.products.Add(new bag_product { id = product.Key, quantity = product.Value });
                }
            }
        }

        // The card pages show two to four different things
        static int EntriesFor(int itemsNumber)
        {
            return Math.Max(2, Math.Min(4, itemsNumber));
        }

        // cards cards: vip ones, premium ones, the rest common; a card is a club's card (they stack) or an item not owned yet;
        // two different things at least when there are, at most maxEntries, further cards go on the club cards drawn
        List<item_won> DrawCards(User user, int cards, int premium, int vip, int maxEntries, List<item_won> items)
        {
            for (int i = 0; i < cards; i++)
            {
                string rarity = i < vip ? "vip" : i < vip + premium ? "premium" : "common";
                List<item_won> clubCards = items.FindAll(item => Config.Find("club", "quantityId", item.items_id.ToString()) != null);
                bool clubsOnly = items.Count == maxEntries - 1 && i < cards - 1 && clubCards.Count == 0;
                int id = items.Count < 2 ? DrawCard(user, rarity, items, true, clubsOnly) : 0;
                if (id == 0 && items.Count < maxEntries)
                {
                    id = DrawCard(user, rarity, items, false, clubsOnly);
                }
                item_won entry = id != 0 ? items.Find(item => item.items_id == id) : null;
                if (id == 0)
                {
                    if (clubCards.Count == 0)
                    {
                        break;
                    }
                    entry = clubCards[random.Next(clubCards.Count)];
                }
                if (entry != null)
                {
                    entry.quantity++;
                }
                else
                {
                    items.Add(new item_won { items_id = id, quantity = 1 });
                }
            }
            return items;
        }

        // One card of the rarity (vip takes legendary too) from customizationItemsList, a common one may be a ball power (perksList), else of the rarity below (onlyNew: not drawn yet; clubsOnly: a club's card); 0 when none is left
        int DrawCard(User user, string rarity, List<item_won> drawn, bool onlyNew, bool clubsOnly)
        {
            List<int> candidates = new List<int>();
            foreach (GameConfiguration.Row item in Config.List("customizationItemsList"))
            {
                string itemRarity = item.Str("rarity");
                if (itemRarity != rarity && !(rarity == "vip" && itemRarity == "legendary"))
                {
                    continue;
                }
                int id = item.Int("id");
                GameConfiguration.Row club = Config.Find("club", "id", item.Str("id"));
                if (club != null && !(onlyNew && drawn.Exists(won => won.items_id == club.Int("quantityId"))))
                {
                    candidates.Add(club.Int("quantityId"));
                }
                else if (club == null && !clubsOnly && user.Product(id) == 0 && !drawn.Exists(won => won.items_id == id))
                {
                    candidates.Add(id);
                }
            }
            if (rarity == "common" && !clubsOnly)
            {
                // ball powers stack like club cards
                foreach (GameConfiguration.Row power in Config.List("perksList"))
                {
                    if (!(onlyNew && drawn.Exists(won => won.items_id == power.Int("id"))))
                    {
                        candidates.Add(power.Int("id"));
                    }
                }
            }
            if (candidates.Count == 0)
            {
                return rarity == "vip" ? DrawCard(user, "premium", drawn, onlyNew, clubsOnly) : rarity == "premium" ? DrawCard(user, "common", drawn, onlyNew, clubsOnly) : 0;
            }
            return candidates[random.Next(candidates.Count)];
        }

        // A box of bagsList: itemsNumber cards, premiumCards and vipCards of them premium and vip
        List<item_won> DrawBag(User user, GameConfiguration.Row bag)
        {
            return DrawCards(user, bag.Int("itemsNumber"), bag.Int("premiumCards"), bag.Int("vipCards"), EntriesFor(bag.Int("itemsNumber")), new List<item_won>());
        }

        // A timed box: its coins and gems (coinsPrizeDesc, cashPrizeDesc ranges) and its cards (cardsPrizeDesc), one premium/vip card by its category or by chance
        List<item_won> DrawTimedBag(User user, GameConfiguration.Row bag)
        {
            List<item_won> items = new List<item_won>();
            int maxEntries = EntriesFor(bag.Int("itemsNumber"));
            int min, max;
            bag.Range("coinsPrizeDesc", out min, out max);
            int coins = random.Next(min, max + 1);
            if (coins > 0)
            {
                items.Add(new item_won { items_id = SoftCurrencyId, quantity = coins });
            }
            bag.Range("cashPrizeDesc", out min, out max);
            int gems = random.Next(min, max + 1);
            if (gems > 0 && items.Count < maxEntries - 1)
            {
                items.Add(new item_won { items_id = HardCurrencyId, quantity = gems });
            }
            bag.Range("cardsPrizeDesc", out min, out max);
            string category = bag.Str("category");
            int premium = category == "premium" || (bag.Bool("canGetPremium") && random.Next(4) == 0) ? 1 : 0;
            int vip = category == "vip" || (bag.Bool("canGetVip") && random.Next(10) == 0) ? 1 : 0;
            return DrawCards(user, random.Next(min, max + 1), premium, vip, maxEntries, items);
        }

        // What was drawn goes to the player: coins, gems, club cards, items and ball powers (products)
        void GiveItems(User user, List<item_won> items)
        {
            foreach (item_won item in items)
            {
                GameConfiguration.Row club = Config.Find("club", "quantityId", item.items_id.ToString());
                if (item.items_id == SoftCurrencyId || item.items_id == HardCurrencyId)
                {
                    AddCurrency(user, item.items_id == HardCurrencyId, item.quantity);
                }
                else if (club != null)
                {
                    GiveClubCards(user, club.Int("id"), item.quantity);
                }
                else
                {
                    AddProduct(user, item.items_id, item.quantity);
                }
            }
        }

        // ---- free coins and free chest ----

        // Their settings (generalConfig), with the defaults
        int FreeCoinsInterval()
        {
            return Config.General("freeCoinsBonusInterval", 14400);
        }

        int FreeCoinsAmount()
        {
            return Config.General("freeCoinsBonus", 500);
        }

        int FreeChestInterval()
        {
            return Config.General("freeChestBonusInterval", 28800);
        }

        bool FreeChestEnabled()
        {
            return Config.GeneralBool("isFreeChestEnabled", false);
        }

        List<free_bonus> FreeBonusStatus(User user)
        {
            List<free_bonus> status = new List<free_bonus>();
            status.Add(FreeBonus(free_bonus.game_type_enum.coins, user.LastFreeCoins, FreeCoinsInterval()));
            status[0].delta_amount = FreeCoinsAmount();
            if (FreeChestEnabled())
            {
                status.Add(FreeBonus(free_bonus.game_type_enum.mystery_chest, user.LastFreeChest, FreeChestInterval()));
            }
            return status;
        }

        // Never collected: a whole interval has gone
        static free_bonus FreeBonus(free_bonus.game_type_enum type, long last, int interval)
        {
            return new free_bonus { type = type, interval_in_secs = interval, secs_since_last = last == 0 ? interval : Now() - last };
        }

        // The free coins or the free chest when their interval has gone by since the last one; else only the time left
        [Reply(req.type_enum.collect_free_bonus_request)]
        void CollectFreeBonus(Session session, req request)
        {
            User user = session.User;
            if (user == null || request.collect_free_bonus_request_data == null)
            {
                return;
            }

            free_bonus next;
            if (request.collect_free_bonus_request_data.type == collect_free_bonus_request.game_type_enum.coins)
            {
                int interval = FreeCoinsInterval();
                int amount = FreeCoinsAmount();
                if (user.LastFreeCoins == 0 || Now() - user.LastFreeCoins >= interval)
                {
                    AddCurrency(user, false, amount);
                    user.LastFreeCoins = Now();
                }
                next = FreeBonus(free_bonus.game_type_enum.coins, user.LastFreeCoins, interval);
                next.delta_amount = amount;
            }
            else
            {
                int interval = FreeChestInterval();
                GameConfiguration.Row bag = Config.Find("bagsList", "itemsType", "free");
                List<item_won> items = new List<item_won>();
                if (bag != null && FreeChestEnabled() && (user.LastFreeChest == 0 || Now() - user.LastFreeChest >= interval))
                {
                    items = DrawBag(user, bag);
                    GiveItems(user, items);
                    user.LastFreeChest = Now();
                }
                next = FreeBonus(free_bonus.game_type_enum.chest, user.LastFreeChest, interval);
                next.items_won.AddRange(items);
            }
            users.Save();
            Send(session, new req { type = req.type_enum.collect_free_bonus_response, collect_free_bonus_response_data = new collect_free_bonus_result { next_bonus = next } });
        }

        // ---- timed boxes ----

        // The four slots, empty ones included (a list without them turns the timed boxes off)
        List<user_timed_bag> TimedBagsState(User user)
        {
            List<user_timed_bag> slots = new List<user_timed_bag>();
            for (int slot = 1; slot <= TimedBagSlots; slot++)
            {
                User.TimedBagSlot bag = TimedBagAt(user, slot);
                slots.Add(bag != null ? TimedBag(bag) : new user_timed_bag { slot = slot, status = user_timed_bag.status_enum.EMPTY });
            }
            return slots;
        }

        static User.TimedBagSlot TimedBagAt(User user, int slot)
        {
            return user.TimedBags.Find(b => b.Slot == slot);
        }

        // The box's row of timedBagsList (null for no box)
        GameConfiguration.Row TimedBagRow(User.TimedBagSlot bag)
        {
            return bag != null ? Config.Find("timedBagsList", "id", bag.BagId.ToString()) : null;
        }

        // Seconds until an unlocking box opens (0 for one not unlocking)
        static long SecondsLeft(User.TimedBagSlot bag)
        {
            return bag.Status == BagWaiting ? Math.Max(0, bag.UnlockAt - Now()) : 0;
        }

        user_timed_bag TimedBag(User.TimedBagSlot bag)
        {
            long left = SecondsLeft(bag);
            GameConfiguration.Row config = TimedBagRow(bag);
            string category = config != null ? config.Str("category") : string.Empty;
            return new user_timed_bag
            {
                id = (uint)bag.BagId,
                slot = bag.Slot,
                status = bag.Status == BagCollected ? user_timed_bag.status_enum.collected : bag.Status == BagWaiting && left > 0 ? user_timed_bag.status_enum.waiting : user_timed_bag.status_enum.ready,
                category = category == "premium" ? 4 : category == "vip" ? 5 : category == "tutorial" ? 6 : 3,
                expiration_time = bag.Status == BagWaiting ? bag.UnlockAt : 0,
                seconds_remaining = left
            };
        }

        // Puts a timed box (a timedBagsList id) in the first empty slot, locked; the slot (1-4), or 0 when all are full
        public int AwardTimedBag(User user, int bagId)
        {
            for (int slot = 1; slot <= TimedBagSlots; slot++)
            {
                if (TimedBagAt(user, slot) == null)
                {
                    user.TimedBags.Add(new User.TimedBagSlot { Slot = slot, BagId = bagId, Status = BagCollected });
                    return slot;
                }
            }
            return 0;
        }

        // The timed box of a tier and category (common, premium, vip, tutorial); 0 when the table has none
        public int TimedBagFor(int tierId, string category)
        {
            GameConfiguration.Row bag = Config.List("timedBagsList").Find(row => row.Int("tierId") == tierId && row.Str("category") == category)
                ?? Config.Find("timedBagsList", "category", category);
            return bag != null ? bag.Int("id") : 0;
        }

        // Starts unlocking a locked box; one box unlocks at a time
        [Reply(req.type_enum.START_TIMED_BAG_FOR_SLOT)]
        void StartTimedBag(Session session, req request)
        {
            User user = session.User;
            if (user == null || request.start_timed_bag_for_slot_request_field == null)
            {
                return;
            }

            start_timed_bag_for_slot_response response = new start_timed_bag_for_slot_response { result = start_timed_bag_for_slot_response.result_enum.FAIL };
            User.TimedBagSlot bag = TimedBagAt(user, request.start_timed_bag_for_slot_request_field.slot);
            GameConfiguration.Row config = TimedBagRow(bag);
            if (config != null && bag.Status == BagCollected && !user.TimedBags.Exists(b => b.Status == BagWaiting && b.UnlockAt > Now()))
            {
                bag.Status = BagWaiting;
                bag.UnlockAt = Now() + config.Int("time");
                response.result = start_timed_bag_for_slot_response.result_enum.SUCCESS;
                response.user_timed_bags.Add(TimedBag(bag));
                users.Save();
            }
            Send(session, new req { type = req.type_enum.START_TIMED_BAG_FOR_SLOT_RESPONSE, start_timed_bag_for_slot_response_field = response });
        }

        // Opening a box before its time: pricePerTime for each timePerPrice seconds left (the whole time for a box not started)
        [Reply(req.type_enum.OPEN_TIMED_BAG)]
        void OpenTimedBagNow(Session session, req request)
        {
            User user = session.User;
            if (user == null || request.open_timed_bag_for_product_request_field == null)
            {
                return;
            }

            open_timed_bag_for_product_response response = new open_timed_bag_for_product_response { result = open_timed_bag_for_product_response.result_enum.FAIL };
            User.TimedBagSlot bag = TimedBagAt(user, request.open_timed_bag_for_product_request_field.slot);
            GameConfiguration.Row config = TimedBagRow(bag);
            if (config != null)
            {
                int perTime = config.Int("pricePerTime");
                int timePerPrice = Math.Max(1, config.Int("timePerPrice"));
                long left = bag.Status == BagCollected ? config.Int("time") : SecondsLeft(bag);
                int price = bag.Status == BagWaiting ? (int)Math.Ceiling((double)left * perTime / timePerPrice) : (int)(left * perTime / timePerPrice);
                if (!Spend(user, IsHardCurrency(config.Str("priceType")), price))
                {
                    response.result = open_timed_bag_for_product_response.result_enum.INSUFFICIENT_FUNDS;
                }
                else
                {
                    bag.Status = BagReady;
                    response.result = open_timed_bag_for_product_response.result_enum.SUCCESS;
                    users.Save();
                }
            }
            Console.WriteLine("session " + session.Id + ": open timed box now " + response.result);
            Send(session, new req { type = req.type_enum.OPEN_TIMED_BAG_RESPONSE, open_timed_bag_for_product_response_field = response });
        }

        // A box whose time has gone (or paid for) opens and leaves its slot
        [Reply(req.type_enum.OPEN_TIMED_BAG_FOR_SLOT)]
        void OpenTimedBag(Session session, req request)
        {
            User user = session.User;
            if (user == null || request.open_timed_bag_for_slot_request_field == null)
            {
                return;
            }

            open_timed_bag_for_slot_response response = new open_timed_bag_for_slot_response { result = open_timed_bag_for_slot_response.result_enum.NOT_READY };
            User.TimedBagSlot bag = TimedBagAt(user, request.open_timed_bag_for_slot_request_field.slot);
            GameConfiguration.Row config = TimedBagRow(bag);
            if (config != null && (bag.Status == BagReady || (bag.Status == BagWaiting && bag.UnlockAt <= Now())))
            {
                response.result = open_timed_bag_for_slot_response.result_enum.SUCCESS;
                response.items_won.AddRange(DrawTimedBag(user, config));
                GiveItems(user, response.items_won);
                user.TimedBags.Remove(bag);
                users.Save();
            }
            Console.WriteLine("session " + session.Id + ": open timed box " + response.result);
            Send(session, new req { type = req.type_enum.OPEN_TIMED_BAG_FOR_SLOT_RESPONSE, open_timed_bag_for_slot_response_field = response });
        }
    }
}

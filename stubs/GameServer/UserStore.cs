// Stand-in for the game's server: its users, kept in the JSON file that GOLF_SERVER_STORE names (in memory when unset).
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text.Json;

namespace GameServer
{
    public class UserStore
    {
        public const ulong StartCoins = 1000;
        public const ulong StartGems = 20;
        const int firstUserId = 1001;
        static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { WriteIndented = true };

        readonly string file;
        readonly List<User> users = new List<User>();

        public UserStore(string file)
        {
            this.file = file;
            if (!string.IsNullOrEmpty(file) && File.Exists(file))
            {
                users = JsonSerializer.Deserialize<List<User>>(File.ReadAllText(file)) ?? new List<User>();
            }
        }

        public User CreateGuest(string realm)
        {
            int id = firstUserId;
            foreach (User existing in users)
            {
                int number;
                if (int.TryParse(existing.Id, out number) && number >= id)
                {
                    id = number + 1;
                }
            }

            User user = new User
            {
                Id = id.ToString(),
                DisplayName = "Guest " + id,
                Token = Convert.ToHexString(RandomNumberGenerator.GetBytes(48)).ToLowerInvariant(),
                Realm = realm,
                Coins = StartCoins,
                Gems = StartGems,
                Level = 1
            };
            users.Add(user);
            return user;
        }

        public User FindByToken(string token)
        {
            return users.Find(u => u.Token == token);
        }

        public User FindById(string id)
        {
            return users.Find(u => u.Id == id);
        }

        public User FindByFacebookId(string facebookId)
        {
            return string.IsNullOrEmpty(facebookId) ? null : users.Find(u => u.FacebookId == facebookId);
        }

        public List<User> All()
        {
            return new List<User>(users);
        }

        public void Save()
        {
            if (!string.IsNullOrEmpty(file))
            {
                File.WriteAllText(file, JsonSerializer.Serialize(users, jsonOptions));
            }
        }
    }
}

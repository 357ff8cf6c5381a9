// Stand-in for the game's server: a player as the server keeps it.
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
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

// The game logged in with Facebook as "alice", with friends the server already knows
public static class FacebookRun
{
    // The server's users before the game starts (GOLF_SERVER_STORE): alice's Facebook friends, when each was last online
    public static GameRun StartAlice(params string[] friends)
    {
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        List<string> users = new List<string>();
        for (int i = 0; i < friends.Length; i++)
        {
            string[] parts = friends[i].Split(':');
            long lastOnline = parts.Length > 1 ? now - long.Parse(parts[1]) : 0;
            users.Add("{\"Id\":\"" + (2001 + i) + "\",\"DisplayName\":\"" + parts[0] + "\",\"Token\":\"token-" + parts[0] + "\",\"Realm\":\"Fb\",\"Coins\":1000,\"Level\":1,"
                + "\"FacebookId\":\"" + parts[0] + "\",\"FacebookFriends\":[\"alice\"],\"LastOnline\":" + lastOnline + "}");
        }
        string store = Path.Combine(Path.GetTempPath(), "golf-social-" + Guid.NewGuid().ToString("N") + ".json");
        File.WriteAllText(store, "[" + string.Join(",", users) + "]");
        Environment.SetEnvironmentVariable("GOLF_SERVER_STORE", store);
        Environment.SetEnvironmentVariable("GOLF_FB_USER", "alice");
        Environment.SetEnvironmentVariable("GOLF_FB_FRIENDS", string.Join(",", friends.Select(f => f.Split(':')[0])));
        GameRun run = new GameRun();
        Environment.SetEnvironmentVariable("GOLF_SERVER_STORE", null);
        Assert.True(run.Until(() => run.InMenu));
        LoginManager.Instance.LoginWithFacebook();
        Assert.True(run.Until(() => run.InMenu && PlayerData.Instance.CoreDetails.DisplayName == "alice" && FriendsManager.Instance.AllFriends.Count == friends.Length));
        return run;
    }
}

// Another player's client: a session on the server by its token, the messages it got
public sealed class RawPlayer : IDisposable
{
    readonly NetworkManager net = new NetworkManager();
    public readonly List<golf.req> Received = new List<golf.req>();

    public static RawPlayer Join(GameRun run, string token)
    {
        RawPlayer player = new RawPlayer();
        bool connected = false;
        player.net.RegisterToEvent(NetworkManager.EventType.ConnectionSuccess, (s, e) => connected = true);
        foreach (golf.req.type_enum type in Enum.GetValues(typeof(golf.req.type_enum)))
        {
            player.net.RegisterToEventByType(NetworkManager.EventType.Message, type, (s, e) => player.Received.Add(e.response));
        }
        player.net.InitializeConnection(NetworkManager.ConnectionType.Tcp, run.Port, "localhost", true);
        Assert.True(run.Until(() => connected));
        player.Send(new golf.req { type = golf.req.type_enum.CREATE_SESSION, create_session_data = new golf.create_session { realm = golf.create_session.realm_enum.Fb, authentication_token = token } });
        Assert.True(run.Until(() => player.Received.Any(r => r.type == golf.req.type_enum.SESSION_STATE)));
        return player;
    }

    public void Send(golf.req request)
    {
        net.SendRequest(NetworkManager.ConnectionType.Tcp, request);
    }

    public void Dispose()
    {
        net.CloseConnections();
    }
}

extern alias server;

using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using GameServer = server::GameServer.Server;

// The game as the host runs it: the stand-in server on a free loopback port, the game's start, frames stepped until a condition holds.
public sealed class GameRun : IDisposable
{
    public readonly GameServer Server;
    readonly bool ownsServer;

    public GameRun() : this(null, Path.Combine(Path.GetTempPath(), "golf-test-" + Guid.NewGuid().ToString("N") + ".prefs"))
    {
    }

    public GameRun(GameRun sameServer, string playerPrefsFile)
    {
        Engine.Reset();
        // a new run of the game: what the game keeps in static fields for the session starts afresh
        UITiersPage.ForceToTierId = -1;
        Debug.Quiet = true;
        Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", playerPrefsFile);
        PlayerPrefs.Reload();
        ownsServer = sameServer == null;
        Server = sameServer == null ? new GameServer() : sameServer.Server;
        int port = ownsServer ? Server.Start(0) : sameServer.Port;
        Port = port;
        Environment.SetEnvironmentVariable("GOLF_SERVER_PORT", port.ToString());
        new GameObject("GameStart").AddComponent<GameStart>();
    }

    public int Port { get; private set; }

    /// <summary>The game of a returning player: the server's store (GOLF_SERVER_STORE) holds these users (JSON objects), the saved login is the token's.</summary>
    public static GameRun ReturningPlayer(string token, params string[] users)
    {
        string store = Path.Combine(Path.GetTempPath(), "golf-store-" + Guid.NewGuid().ToString("N") + ".json");
        File.WriteAllText(store, "[" + string.Join(",", users) + "]");
        string prefs = Path.GetTempFileName();
        File.WriteAllText(prefs, "realm_id=FREETOPLAY\ntoken_guest_id=" + token + "\n");
        Environment.SetEnvironmentVariable("GOLF_SERVER_STORE", store);
        GameRun run = new GameRun(null, prefs);
        Environment.SetEnvironmentVariable("GOLF_SERVER_STORE", null);
        return run;
    }

    /// <summary>A part of a page or popup by its name, also an inactive one.</summary>
    public static T Part<T>(Component owner, string name) where T : Component
    {
        return owner.GetComponentsInChildren<T>(true).First(c => c.name == name);
    }

    /// <summary>The active button wired to a handler (or named so).</summary>
    public static Button HandlerButton(Component owner, string handler)
    {
        return owner.GetComponentsInChildren<Button>().First(b => b.name == handler);
    }

    public bool InMenu
    {
        get { return GameManager.Instance != null && GameManager.Instance.CurrentGameState == GameState.GameStateTypes.Menu; }
    }

    /// <summary>Steps frames until the condition holds or the seconds of real time (the server answers in real time) run out.</summary>
    public bool Until(Func<bool> condition, float seconds = 30f)
    {
        System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
        while (watch.Elapsed.TotalSeconds < seconds)
        {
            if (condition())
            {
                return true;
            }
            Engine.Frame();
            System.Threading.Thread.Sleep(1);
        }
        return condition();
    }

    /// <summary>Stops this game (its connection closed, its objects gone); the server goes on for another.</summary>
    public void StopGame()
    {
        if (GolfNetworkManager.Instance != null)
        {
            GolfNetworkManager.Instance.DisconnectFromServer(false, "test end");
        }
        PlayerPrefs.Save();
        Engine.Reset();
    }

    public void Dispose()
    {
        StopGame();
        if (ownsServer)
        {
            Server.Stop();
        }
    }
}

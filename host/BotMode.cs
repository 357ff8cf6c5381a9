using System;
using UnityEngine;

/// <summary>
/// The editor's learning automation, as a setting of the run (GOLF_BOT_MODE=Learning|Testing): once a match's
/// holes are in, before the bot's agent sets itself up, the host puts the agent in that mode on its tee,
/// with the run's database of records; testing, it gives the agent a record of its spawn point to replay.
/// The log tells when a learned record is kept, and whether a tested one passed or was discarded.
/// </summary>
public static class BotMode
{
    /// <summary>The records learned in the run.</summary>
    public static MonkeyDatabase Database;
    private static StageManager hooked;

    /// <summary>Called every frame: hooks the stage manager once it is there.</summary>
    public static void Hook()
    {
        if (StageManager.Instance == null || StageManager.Instance == hooked)
        {
            return;
        }
        hooked = StageManager.Instance;
        string setting = Environment.GetEnvironmentVariable("GOLF_BOT_MODE");
        if (string.IsNullOrEmpty(setting))
        {
            return;
        }
        MonkeyMode mode = (MonkeyMode)Enum.Parse(typeof(MonkeyMode), setting, true);
        if (Database == null)
        {
            Database = ScriptableObject.CreateInstance<MonkeyDatabase>();
        }
        MonkeyDatabase database = Database;
        hooked.AllHolesLoaded += success =>
        {
            foreach (GolfPlayer player in GameManager.Instance.GetPlayers())
            {
                MonkeyAgent bot = player.GetComponent<MonkeyAgent>();
                if (bot == null)
                {
                    continue;
                }
                bot.Mode = mode;
                bot.Database = database;
                bot.SpawnPoint = StageManager.Instance.CurrentHole.GetSpawnPoint(player.StartPositionID);
                bot.SnapPositionOnShoot = false;
                int before = database.RecordsCount;
                bot.DiscardedFromLearning += agent => Console.WriteLine(database.RecordsCount > before
                    ? "bot: learned record saved (spawn point " + database.GetRecordByIndex(database.RecordsCount - 1).SpawnPointId + ", " + database.GetRecordByIndex(database.RecordsCount - 1).Path.ShotsCount + " shots; " + database.RecordsCount + " in the database)"
                    : "bot: learning discarded (" + database.RecordsCount + " in the database)");
                bot.DiscardedFromTesting += agent => Console.WriteLine("bot: record discarded from testing");
                if (mode == MonkeyMode.Testing)
                {
                    // a record of its spawn point: one learned earlier in the run, else one of the hole's own database
                    bot.Record = database.GetRandomRecordBySpawnPointId(player.StartPositionID)
                        ?? DatabaseHandler.GetDatabaseOfType<MonkeyDatabaseByHoleList>().Get<MonkeyDatabaseByHole>("MonkeyDatabaseByHole_" + StageManager.Instance.CurrentHole.name)
                            .GetDatabaseByDifficulty(bot.Type).GetRandomRecordBySpawnPointId(player.StartPositionID);
                    bot.Record.Path.Init();
                    bot.HoleReached += agent => Console.WriteLine("bot: record passed testing (" + agent.Record.Path.ShotsCount + " shots)");
                }
                Console.WriteLine("bot: " + mode + " on spawn point " + bot.SpawnPoint.name);
            }
        };
    }
}

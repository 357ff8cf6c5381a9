using System;
using System.Collections.Generic;

/// <summary>
/// Follows the achievements of the "achievementsList" table: each game event (the type T of an
/// AchievementEvent) adds to the achievements of that action type, by the event's value named in the
/// table's actionData (1 when it names none); a level reached is completed and waits to be collected.
/// The levels already completed come from the server.
/// </summary>
public class AchievementsManager : Manager<AchievementsManager>
{
    public static List<int> completedAchiesLevels = new List<int>();
    public static List<int> achiLevelsToCollect = new List<int>();

    private readonly Dictionary<int, float> progress = new Dictionary<int, float>();

    public void Initialize()
    {
        progress.Clear();
        foreach (Achievement achievement in Achievements())
        {
            progress[achievement.ID] = 0f;
            for (int level = 0; level < achievement.LevelIds.Length; level++)
            {
                if (completedAchiesLevels.Contains(achievement.LevelIds[level]))
                {
                    ReportToSocialPlatform(achievement, level);
                }
            }
        }
    }

    public void AchievementEvent<T>(Dictionary<string, object> context)
    {
        foreach (Achievement achievement in Achievements())
        {
            if (achievement.ActionType != typeof(T))
            {
                continue;
            }

            float value = 1f;
            object data;
            if (!string.IsNullOrEmpty(achievement.ActionData) && context != null && context.TryGetValue(achievement.ActionData, out data))
            {
                value = data is bool ? ((bool)data ? 1f : 0f) : Convert.ToSingle(data);
            }

            float current;
            progress.TryGetValue(achievement.ID, out current);
            current += value;
            progress[achievement.ID] = current;

            for (int level = 0; level < achievement.LevelIds.Length && level < achievement.LevelObjectives.Length; level++)
            {
                int levelId = achievement.LevelIds[level];
                if (current >= achievement.LevelObjectives[level] && !completedAchiesLevels.Contains(levelId))
                {
                    completedAchiesLevels.Add(levelId);
                    achiLevelsToCollect.Add(levelId);
                    ReportToSocialPlatform(achievement, level);
                }
            }
        }
    }

    public void LoadFromServerLatestAchievements(List<int> latestAchievements)
    {
        foreach (int levelId in latestAchievements)
        {
            if (!completedAchiesLevels.Contains(levelId))
            {
                completedAchiesLevels.Add(levelId);
            }
        }
    }

    // Google Play keeps the levels completed, by their ids there (column "idAndroid")
    private static void ReportToSocialPlatform(Achievement achievement, int level)
    {
        string androidId = level < achievement.AndroidIds.Length ? achievement.AndroidIds[level] : null;
        if (!string.IsNullOrEmpty(androidId))
        {
            LorreLio.GolfSocialPlatformManager.Instance.UnlockAchievement(androidId, null);
        }
    }

    private static List<Achievement> Achievements()
    {
        return ConfigurationManager.Instance.AchievementsConfigs.GetAchievementsList();
    }
}

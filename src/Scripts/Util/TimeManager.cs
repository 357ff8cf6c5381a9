using UnityEngine;

/// <summary>
/// The game's clocks: the master source the UI animates with, and the game time (time, deltaTime).
/// </summary>
public class TimeManager
{
    public class TimeSource
    {
        public float DeltaTime
        {
            get { return Time.deltaTime; }
        }

        public float TotalTime
        {
            get { return Time.time; }
        }
    }

    public static readonly TimeManager Instance = new TimeManager();

    public readonly TimeSource MasterSource = new TimeSource();

    public static float time
    {
        get { return Time.time; }
    }

    public static float deltaTime
    {
        get { return Time.deltaTime; }
    }
}

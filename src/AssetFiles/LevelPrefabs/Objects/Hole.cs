/*
 * Per-hole level object. Awake spawns the flag under its placeholder, collects child spawn points
 * sorted by name, finds the hole trigger and AI graph, and registers with StageManager. Id and Par
 * come from the HoleConfig passed to Initialize, so they are valid only after it runs.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using UnityEngine;
using GamePB;

public class Hole : MonoBehaviour
{
    /// <summary>
    /// This is the hole's world height.
    /// </summary>
    public float CurrentLevelOffset { get { return this.transform.position.y; } }

    [Header("HOLE")]
    public Transform FlagPlaceholder;
    public Light DirLight;
    public AIGraph graph;

    [Header("MONKEYS")]
    public bool RepeatLastShotForMonkeys;

    public int ParForMonkeys;

    public bool HasSandForMonkeys;
    public bool HasIceForMonkeys;

    public int Id { get { return this.holeConfig.ID; } }
    public int Par { get { return this.holeConfig.Par; } }
    /// <summary>
    /// This returns Par as well.
    /// </summary>
    public int MaxShotsCount { get { return this.holeConfig.Par; } }

    private SpawnPoint[] spawnPoints;
    private HoleConfig holeConfig;
    private HoleTrigger holeTrigger;

    public bool ConsiderDistanceError = true;

    public void Awake()
    {
        if (StageManager.Instance && this.FlagPlaceholder != null)
        {
            GameObject g = GameObject.Instantiate(StageManager.Instance.FlagPrefab);
            g.transform.SetParent(this.FlagPlaceholder, false);
            g.transform.localScale = Vector3.one;
            g.transform.localPosition = Vector3.zero;
            g.transform.localRotation = Quaternion.identity;
        }
        // Sorting by name makes spawn indices stable across loads.
        this.spawnPoints = this.transform.GetAllComponents<SpawnPoint>().OrderBy(x => x.name).ToArray();
        this.holeTrigger = this.transform.GetComponentInChildren<HoleTrigger>();

        if (StageManager.Instance)
        {
            StageManager.Instance.RegisterPrefab(this.gameObject);
        }
        graph = GetComponentInChildren<AIGraph>();
    }

    public Vector3 GetHolePos()
    {
        // holeTrigger is null when no child HoleTrigger exists.
        return this.holeTrigger.transform.position;
    }

    public Transform GetHoleTrans()
    {
        return this.holeTrigger.transform;
    }

    public void Initialize(HoleConfig config)
    {
        this.holeConfig = config;
    }

    public SpawnPoint GetRandomSpawnPoint()
    {
        return GameUtils.Random<SpawnPoint>(this.spawnPoints);
    }

    public SpawnPoint GetSpawnPoint(int id)
    {
        SpawnPoint spawn;
        try
        {
            // Out-of-range ids are clamped: id 7 with three points gives index 2, and negatives
            // give 0. An empty array yields index -1, which the catch turns into null with an
            // error log.
            spawn = this.spawnPoints[Mathf.Clamp(id, 0, this.spawnPoints.Length-1)];
        }
        catch (Exception e)
        {
            spawn = null;
            Debug.LogError("spawnPoint with id" + id +" not found!" + e);
        }

        return spawn;
    }
}

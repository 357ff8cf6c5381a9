// Stand-in for the holes' and environments' art (their asset bundles): a blank placeholder with only what the code looks up.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds what a hole's bundle would bring: the Hole with its spawn points (named by number, facing the cup), the
/// cup's trigger a few metres ahead, the flag's place, a flat grass ground (layer Ground) over an out-of-course floor
/// (layer Environment), the camera's path and the AIGraph from the tee to the cup. Also the environment scene's root with its main light.
/// </summary>
public static class HolePlaceholder
{
    public const float CupDistance = 5f;
    public const int SpawnPointsCount = 4;

    public static Hole Build(HoleConfig config, Transform parent, Vector3 position)
    {
        GameObject root = new GameObject(string.IsNullOrEmpty(config.HolePrefabName) ? "Hole_" + config.ID : config.HolePrefabName);
        root.SetActive(false);
        root.transform.SetParent(parent, false);
        root.transform.position = position;

        Vector3 cup = new Vector3(0f, 0f, CupDistance);

        for (int i = 0; i < SpawnPointsCount; i++)
        {
            GameObject spawn = Part(root, (i + 1).ToString(), new Vector3(-0.75f + 0.5f * i, 0f, 0f));
            spawn.transform.rotation = Quaternion.LookRotation(cup - spawn.transform.localPosition);
            spawn.AddComponent<SpawnPoint>();
        }

        GameObject ground = Part(root, "Ground", new Vector3(0f, -0.5f, CupDistance * 0.5f));
        ground.layer = LayerMask.NameToLayer("Ground");
        ground.tag = "Grass";
        ground.AddComponent<BoxCollider>().size = new Vector3(10f, 1f, CupDistance + 10f);

        // wide enough to catch a full-power shot of the strongest club: (1 + 1.4) x 34.2 m/s flies some 79 m past the ground's edge in its 4.5 m fall
        GameObject outOfCourse = Part(root, "OutOfCourse", new Vector3(0f, -5f, CupDistance * 0.5f));
        outOfCourse.layer = LayerMask.NameToLayer("Environment");
        outOfCourse.AddComponent<BoxCollider>().size = new Vector3(180f, 1f, 180f);

        GameObject trigger = Part(root, "HoleTrigger", cup);
        BoxCollider cupCollider = trigger.AddComponent<BoxCollider>();
        cupCollider.isTrigger = true;
        cupCollider.size = new Vector3(0.24f, 0.2f, 0.24f);
        trigger.AddComponent<HoleTrigger>();

        // the flag's place, the light and the graph are the engine's wiring of the Hole's fields
        Hole hole = root.AddComponent<Hole>();
        hole.FlagPlaceholder.localPosition = cup;
        hole.ParForMonkeys = config.Par;

        // the camera's path from the tee to the cup (its goal and the point to look at are the engine's wiring of its fields)
        CameraPath cameraPath = Part(root, "CameraPath", Vector3.zero).AddComponent<CameraPath>();
        CameraPathNode start = Part(cameraPath.gameObject, "Node", Vector3.zero).AddComponent<CameraPathNode>();
        start.Next = cameraPath.Goal;
        cameraPath.Goal.transform.localPosition = cup;
        cameraPath.PointToLookAtWhenInHole.localPosition = cup * 2f;
        cameraPath.Waypoints = new List<CameraPathNode> { start, cameraPath.Goal };
        cameraPath.DeadZones = new List<CameraDeadZone>();

        // AIGraph reads its Graph when it wakes: filled while the hole is inactive
        AIGraph graph = hole.graph;
        graph.Initialize();
        POI tee = new POI { Position = position, Type = POI.NodeType.Path };
        POI middle = new POI { Position = position + cup * 0.5f, Type = POI.NodeType.Path };
        POI goal = new POI { Position = position + cup, Type = POI.NodeType.Goal };
        graph.Add(tee);
        graph.Add(middle);
        graph.Add(goal);
        graph.LinkTwoWay(tee, middle);
        graph.LinkTwoWay(middle, goal);

        root.SetActive(true);
        return hole;
    }

    /// <summary>The environment scene's root (its main light and scenery), loaded before its holes.</summary>
    public static GameObject BuildEnvironment(string sceneName, Transform parent)
    {
        GameObject root = new GameObject(sceneName);
        root.transform.SetParent(parent, false);
        EnvData env = root.AddComponent<EnvData>();
        env.MainLight.transform.rotation = Quaternion.Euler(50f, -30f, 0f);
        return root;
    }

    private static GameObject Part(GameObject root, string name, Vector3 localPosition)
    {
        GameObject part = new GameObject(name);
        part.transform.SetParent(root.transform, false);
        part.transform.localPosition = localPosition;
        return part;
    }
}

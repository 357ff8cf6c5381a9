using System.Collections.Generic;
using UnityEngine;

public class POI
{
    public enum NodeType
    {
        Path,
        Goal
    }

    public Vector3 Position;
    public NodeType Type;
    public float DistanceFromGoal;

    public readonly Dictionary<POI, float> Links = new Dictionary<POI, float>();

    public void Link(POI node, float distance)
    {
        Links[node] = distance;
    }

    public void Remove(POI node)
    {
        Links.Remove(node);
    }
}

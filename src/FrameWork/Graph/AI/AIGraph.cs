/*
 * Wraps a Graph of points of interest as a component and stores it as bytes through the
 * serialization callbacks. On Awake it moves every node to height 0, finds the goal node, and
 * gives each node the length of its shortest path to the goal. It also finds the nearest node and
 * links nodes with straight-line distances as weights.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AIGraph : MonoBehaviour, IEnumerable<POI>, ISerializationCallbackReceiver
{
    public Graph<POI> Graph;
    public POI Goal;

    [SerializeField, HideInInspector]
    byte[] m_hSaveData;

    public AIGraph(AIGraph script)
    {
        Graph = new Graph<POI>(script.Graph.Nodes);
    }

    void Awake()
    {
        List<POI> pois = Graph.Nodes;
        // Height is cleared before the distances are measured, so they count only horizontal
        // travel.
        pois.ForEach(x => x.Position = new Vector3(x.Position.x, 0, x.Position.z));
        Goal = pois.Find(x => x.Type == POI.NodeType.Goal);
        if (Goal == null)
            throw new UnityException("Set one node as 'Goal'");

        for (int i = 0; i < pois.Count; i++)
        {
            POI reference = pois[i];
            List<POI> dijkstraPath = Graph.Dijkstra(reference, Goal);     // shortest path
            float dist = 0;
            // Adds the segment lengths along the path, e.g. (0,0,0)→(3,0,4)→(3,0,10) gives 5 + 6 =
            // 11; a path of fewer than two nodes gives 0.
            for (int p = 0; p < dijkstraPath.Count - 1; p++)
            {
                dist += Vector3.Distance(dijkstraPath[p].Position, dijkstraPath[p + 1].Position);
            }
            reference.DistanceFromGoal = dist;
        }
    }

    public POI GetNearestNode(Vector3 worldPos)
    {
        // Linear scan over all nodes; returns null for an empty graph.
        return Graph.Nodes.OrderBy(x => Vector3.Distance(x.Position, worldPos)).FirstOrDefault();
    }
    public void Add(POI hNode)
    {
        Graph.Add(hNode);
    }
    public void Remove(int iId)
    {
        Graph.Remove(iId);
    }
    public void LinkOneWay(POI hA, POI hB)
    {
        float fDistance = Vector3.Distance(hA.Position, hB.Position);
        hA.Link(hB, fDistance);
    }
    public void LinkTwoWay(POI hA, POI hB)
    {
        float fDistance = Vector3.Distance(hA.Position, hB.Position);
        hA.Link(hB, fDistance);
        hB.Link(hA, fDistance);
    }
    public POI this[int iIndex]
    {
        get
        {
            // An index past the node count returns null instead of failing.
            if (iIndex < Graph.Nodes.Count)
                return Graph[iIndex];
            return null;
        }
    }
    public IEnumerator<POI> GetEnumerator()
    {
        return Graph.GetEnumerator();
    }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return Graph.GetEnumerator();
    }

    public byte[] GetSaveData()
    {
        return m_hSaveData;
    }

    public void OnBeforeSerialize()
    {
        // Rewrites the byte data from the live graph before Unity saves, so the two stay in step.
        m_hSaveData = Graph<POI>.ToBinary<POI>(Graph);
    }

    public void OnAfterDeserialize()
    {
        Graph = Graph<POI>.FromBinary<POI>(m_hSaveData);
    }

    /// <summary>
    /// True only when no graph object exists, not when it has zero nodes.
    /// </summary>
    public bool IsEmpty => Graph == null;

    public void Initialize()
    {
        Graph = new Graph<POI>();
    }

    /// <summary>
    /// Removes the link both ways.
    /// </summary>
    public void Unlink(POI firstNode, POI secondNode)
    {
        firstNode.Remove(secondNode);
        secondNode.Remove(firstNode);
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class Graph<T> : IEnumerable<T> where T : POI, new()
{
    public List<T> Nodes { get; private set; }

    public Graph()
    {
        Nodes = new List<T>();
    }

    public Graph(List<T> nodes)
    {
        Nodes = new List<T>(nodes);
    }

    public T this[int index]
    {
        get { return Nodes[index]; }
    }

    public void Add(T node)
    {
        Nodes.Add(node);
    }

    public void Remove(int index)
    {
        T node = Nodes[index];
        Nodes.RemoveAt(index);
        foreach (T other in Nodes)
        {
            other.Remove(node);
        }
    }

    /// <summary>Shortest path from start to goal (both included), empty when the goal cannot be reached.</summary>
    public List<T> Dijkstra(T start, T goal)
    {
        var distance = new Dictionary<POI, float>();
        var previous = new Dictionary<POI, POI>();
        var open = new List<POI>();
        distance[start] = 0f;
        open.Add(start);

        while (open.Count > 0)
        {
            POI current = open[0];
            foreach (POI node in open)
            {
                if (distance[node] < distance[current])
                {
                    current = node;
                }
            }
            open.Remove(current);

            if (current == goal)
            {
                break;
            }

            foreach (KeyValuePair<POI, float> link in current.Links)
            {
                float newDistance = distance[current] + link.Value;
                float oldDistance;
                if (!distance.TryGetValue(link.Key, out oldDistance))
                {
                    open.Add(link.Key);
                }
                else if (newDistance >= oldDistance)
                {
                    continue;
                }
                distance[link.Key] = newDistance;
                previous[link.Key] = current;
            }
        }

        var path = new List<T>();
        if (!distance.ContainsKey(goal))
        {
            return path;
        }
        for (POI node = goal; node != null; node = previous.ContainsKey(node) ? previous[node] : null)
        {
            path.Insert(0, (T)node);
        }
        return path;
    }

    public void Dijkstra(T start, T goal, Action<List<T>> onPathComputed)
    {
        onPathComputed(Dijkstra(start, goal));
    }

    public IEnumerator<T> GetEnumerator()
    {
        return Nodes.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return Nodes.GetEnumerator();
    }

    public static byte[] ToBinary<TNode>(Graph<TNode> graph) where TNode : POI, new()
    {
        if (graph == null)
        {
            return null;
        }

        using (var stream = new MemoryStream())
        using (var writer = new BinaryWriter(stream))
        {
            List<TNode> nodes = graph.Nodes;
            writer.Write(nodes.Count);
            foreach (TNode node in nodes)
            {
                writer.Write(node.Position.x);
                writer.Write(node.Position.y);
                writer.Write(node.Position.z);
                writer.Write((int)node.Type);
                writer.Write(node.DistanceFromGoal);
            }
            foreach (TNode node in nodes)
            {
                writer.Write(node.Links.Count);
                foreach (KeyValuePair<POI, float> link in node.Links)
                {
                    writer.Write(nodes.IndexOf((TNode)link.Key));
                    writer.Write(link.Value);
                }
            }
            writer.Flush();
            return stream.ToArray();
        }
    }

    public static Graph<TNode> FromBinary<TNode>(byte[] data) where TNode : POI, new()
    {
        if (data == null || data.Length == 0)
        {
            return null;
        }

        using (var reader = new BinaryReader(new MemoryStream(data)))
        {
            var graph = new Graph<TNode>();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                var node = new TNode();
                node.Position = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
                node.Type = (POI.NodeType)reader.ReadInt32();
                node.DistanceFromGoal = reader.ReadSingle();
                graph.Add(node);
            }
            foreach (TNode node in graph.Nodes)
            {
                int links = reader.ReadInt32();
                for (int i = 0; i < links; i++)
                {
                    int target = reader.ReadInt32();
                    node.Link(graph.Nodes[target], reader.ReadSingle());
                }
            }
            return graph;
        }
    }
}

using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using UnityEngine;

/// <summary>
/// One edge of the drawing graph: a wall or paving line between two vertices.
/// </summary>
public class Edge
{
    public string id;
    public Vertex start;
    public Vertex end;

    public Edge(string id, Vertex start, Vertex end)
    {
        this.id = id;
        this.start = start;
        this.end = end;
    }
}

/// <summary>
/// Undirected weighted graph of plan vertices (adjacency lists). Vertices are told apart by id,
/// so two objects with the same id count as one vertex.
/// </summary>
public class Graph
{
    private readonly List<Vertex> vertexs = new List<Vertex>();
    private readonly List<Dictionary<int, int>> adjacency = new List<Dictionary<int, int>>();

    /// <summary>
    /// Adds the vertex unless one with the same id is already there.
    /// </summary>
    public void AddVertex(Vertex vertex)
    {
        if (IndexOf(vertex) >= 0)
        {
            return;
        }
        vertexs.Add(vertex);
        adjacency.Add(new Dictionary<int, int>());
    }

    /// <summary>
    /// Joins two vertices of the graph; an edge from a vertex to itself or to an unknown vertex is
    /// ignored. Adding an existing edge again only updates its weight.
    /// </summary>
    public void AddEdge(Vertex a, Vertex b, int weight)
    {
        int i = IndexOf(a);
        int j = IndexOf(b);
        if (i < 0 || j < 0 || i == j)
        {
            return;
        }
        adjacency[i][j] = weight;
        adjacency[j][i] = weight;
    }

    public Vertex GetVertex(int index)
    {
        return vertexs[index];
    }

    public int GetNumOfVertex()
    {
        return vertexs.Count;
    }

    public bool IsEdge(Vertex a, Vertex b)
    {
        int i = IndexOf(a);
        int j = IndexOf(b);
        return i >= 0 && j >= 0 && adjacency[i].ContainsKey(j);
    }

    public int IndexOf(Vertex vertex)
    {
        if (vertex == null)
        {
            return -1;
        }
        for (int i = 0; i < vertexs.Count; i++)
        {
            if (vertexs[i] == vertex || vertexs[i].Id == vertex.Id)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Indices of the vertices joined to the vertex at index.
    /// </summary>
    public List<int> Neighbours(int index)
    {
        return new List<int>(adjacency[index].Keys);
    }
}

/// <summary>
/// A node of a generic graph; data is the value it carries.
/// </summary>
public class GraphNode<T>
{
    public T data;
}

/// <summary>
/// Generic graph whose nodes carry values of T (RoomsManager walks its items).
/// </summary>
public class Graph<T>
{
    public List<GraphNode<T>> items = new List<GraphNode<T>>();
}

/// <summary>
/// Finds the closed rings (rooms, paving areas) of a plan graph and the paths through it.
/// </summary>
public static class GraphHelper
{
    /// <summary>
    /// The rings found: ids[i] is a new id for the ring houseDic[i], whose points run around it.
    /// </summary>
    public class RingCallBack
    {
        public string[] ids;
        public Dictionary<int, Vector2[]> houseDic;

        public RingCallBack(string[] ids, Dictionary<int, Vector2[]> houseDic)
        {
            this.ids = ids;
            this.houseDic = houseDic;
        }
    }

    private const float MinRingArea = 1e-4f;

    /// <summary>
    /// The smallest closed rings (the faces) of the drawing. Lines that close nothing are left
    /// out, and so is the outline around each separate drawing. Each ring runs counter-clockwise
    /// (as seen on the plan's X/Y), or clockwise when clockwise is set. Null when the graph is
    /// null.
    /// </summary>
    public static RingCallBack GetRings(Graph graph, bool clockwise = false)
    {
        if (graph == null)
        {
            return null;
        }
        int n = graph.GetNumOfVertex();
        var points = new Vector2[n];
        var adj = new List<HashSet<int>>();
        for (int i = 0; i < n; i++)
        {
            points[i] = graph.GetVertex(i).Data;
            adj.Add(new HashSet<int>(graph.Neighbours(i)));
        }
        // Lines ending in the open close nothing: drop them until every vertex has two neighbours.
        bool pruned = true;
        while (pruned)
        {
            pruned = false;
            for (int i = 0; i < n; i++)
            {
                if (adj[i].Count == 1)
                {
                    foreach (int j in adj[i])
                    {
                        adj[j].Remove(i);
                    }
                    adj[i].Clear();
                    pruned = true;
                }
            }
        }
        // Neighbours of each vertex, sorted counter-clockwise by direction.
        var sorted = new List<int>[n];
        for (int i = 0; i < n; i++)
        {
            var list = new List<int>(adj[i]);
            int from = i;
            list.Sort((a, b) => Direction(points[from], points[a]).CompareTo(Direction(points[from], points[b])));
            sorted[i] = list;
        }
        var used = new HashSet<long>();
        var rings = new List<Vector2[]>();
        for (int u = 0; u < n; u++)
        {
            foreach (int v0 in sorted[u])
            {
                if (used.Contains(Key(u, v0, n)))
                {
                    continue;
                }
                // Walk the face on the left of u->v0: at each vertex turn to the next line
                // clockwise from the one we came along.
                var ring = new List<int>();
                int a = u, b = v0;
                int guard = 0;
                while (!used.Contains(Key(a, b, n)) && guard++ <= 4 * n + 4)
                {
                    used.Add(Key(a, b, n));
                    ring.Add(a);
                    var around = sorted[b];
                    int back = around.IndexOf(a);
                    int next = around[(back - 1 + around.Count) % around.Count];
                    a = b;
                    b = next;
                }
                if (ring.Count < 3)
                {
                    continue;
                }
                var pts = new Vector2[ring.Count];
                for (int k = 0; k < ring.Count; k++)
                {
                    pts[k] = points[ring[k]];
                }
                // Faces on the left of a counter-clockwise walk are the enclosed ones; the outline
                // of each drawing comes out clockwise (negative area).
                if (SignedArea(pts) > MinRingArea)
                {
                    if (clockwise)
                    {
                        System.Array.Reverse(pts);
                    }
                    rings.Add(pts);
                }
            }
        }
        var ids = new string[rings.Count];
        var dic = new Dictionary<int, Vector2[]>();
        for (int i = 0; i < rings.Count; i++)
        {
            ids[i] = GUIDUtility.GUID;
            dic.Add(i, rings[i]);
        }
        return new RingCallBack(ids, dic);
    }

    /// <summary>
    /// Every simple path (as vertex indices, start first) from start to target.
    /// </summary>
    public static List<List<int>> GetAllPath(Graph graph, int start, int target)
    {
        var result = new List<List<int>>();
        if (graph == null || start < 0 || target < 0 || start >= graph.GetNumOfVertex() || target >= graph.GetNumOfVertex())
        {
            return result;
        }
        var path = new List<int> { start };
        var onPath = new HashSet<int> { start };
        FindPaths(graph, start, target, path, onPath, result);
        return result;
    }

    private static void FindPaths(Graph graph, int current, int target, List<int> path, HashSet<int> onPath, List<List<int>> result)
    {
        if (current == target)
        {
            result.Add(new List<int>(path));
            return;
        }
        foreach (int next in graph.Neighbours(current))
        {
            if (onPath.Contains(next))
            {
                continue;
            }
            path.Add(next);
            onPath.Add(next);
            FindPaths(graph, next, target, path, onPath, result);
            path.RemoveAt(path.Count - 1);
            onPath.Remove(next);
        }
    }

    /// <summary>
    /// Shoelace area, positive for a counter-clockwise ring.
    /// </summary>
    public static float SignedArea(Vector2[] pts)
    {
        float sum = 0;
        for (int i = 0; i < pts.Length; i++)
        {
            Vector2 p = pts[i];
            Vector2 q = pts[(i + 1) % pts.Length];
            sum += p.x * q.y - q.x * p.y;
        }
        return sum * 0.5f;
    }

    private static float Direction(Vector2 from, Vector2 to)
    {
        return Mathf.Atan2(to.y - from.y, to.x - from.x);
    }

    private static long Key(int a, int b, int n)
    {
        return (long)a * (n + 1) + b;
    }
}

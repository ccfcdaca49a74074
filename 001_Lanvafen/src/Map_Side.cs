using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A straight side between two points. The points are plan coordinates kept in x,y of a Vector3
/// (z = 0), as the room and wall code reads them; sideangle is the direction in degrees from the
/// plan's x axis.
/// </summary>
public class BaseSide
{
    public Vector3 vertex1;
    public Vector3 vertex2;
    public float sideangle;
    public float sidelength;
    /// <summary>
    /// Unit direction from vertex1 to vertex2, set by SetVec.
    /// </summary>
    public Vector3 sidevec;

    /// <summary>
    /// Works out the direction from the two points, and the length when none was given.
    /// </summary>
    public void SetVec()
    {
        Vector3 d = vertex2 - vertex1;
        sidevec = d.normalized;
        if (sidelength <= 0f)
        {
            sidelength = d.magnitude;
        }
    }
}

/// <summary>
/// A wall side of the 3D house graph: its WallParameter (wpm, shared with the 3D wall built from
/// it) and the two end nodes, which neighbouring sides share.
/// </summary>
public class Map_Side : BaseSide
{
    public WallParameter wpm;
    public Map_Node mapnode1;
    public Map_Node mapnode2;
    public int sideid;

    /// <summary>
    /// Middle of the side, in the same plan coordinates as the end points.
    /// </summary>
    public Vector3 MidPoint
    {
        get { return (vertex1 + vertex2) * 0.5f; }
    }

    /// <summary>
    /// A side from v1 to v2 (plan points) with the given direction angle and wall width. The
    /// WallParameter gets the length and the middle point on the ground (x, 0, y).
    /// </summary>
    public Map_Side(Vector2 v1, Vector2 v2, float angle, float width)
    {
        vertex1 = new Vector3(v1.x, v1.y, 0f);
        vertex2 = new Vector3(v2.x, v2.y, 0f);
        sideangle = angle;
        sidelength = Vector2.Distance(v1, v2);
        wpm = new WallParameter
        {
            angle = angle,
            width = width,
            length = sidelength,
            position = new Vector3((v1.x + v2.x) * 0.5f, 0f, (v1.y + v2.y) * 0.5f),
            doorways = new List<House.Wall.DoorFrame>()
        };
        mapnode1 = new Map_Node(vertex1);
        mapnode2 = new Map_Node(vertex2);
        mapnode1.belongtos.Add(this);
        mapnode2.belongtos.Add(this);
        SetVec();
    }

    /// <summary>
    /// A side rebuilt from a wall's parameters: centred on wpm.position (ground x, z), running
    /// wpm.length along wpm.angle.
    /// </summary>
    public Map_Side(WallParameter parameter)
    {
        wpm = parameter;
        if (wpm.doorways == null)
        {
            wpm.doorways = new List<House.Wall.DoorFrame>();
        }
        sideangle = wpm.angle;
        sidelength = wpm.length;
        float rad = wpm.angle * Mathf.Deg2Rad;
        Vector3 half = new Vector3(Mathf.Cos(rad), Mathf.Sin(rad), 0f) * (wpm.length * 0.5f);
        Vector3 center = new Vector3(wpm.position.x, wpm.position.z, 0f);
        vertex1 = center - half;
        vertex2 = center + half;
        mapnode1 = new Map_Node(vertex1);
        mapnode2 = new Map_Node(vertex2);
        mapnode1.belongtos.Add(this);
        mapnode2.belongtos.Add(this);
        SetVec();
    }

    /// <summary>
    /// The node at the other end from node; null when node is not an end of this side.
    /// </summary>
    public Map_Node GetNextNode(Map_Node node)
    {
        if (node == mapnode1)
        {
            return mapnode2;
        }
        if (node == mapnode2)
        {
            return mapnode1;
        }
        return null;
    }

    /// <summary>
    /// Draws the side in the scene (on the ground) for a while, to inspect it.
    /// </summary>
    public void DrawSide()
    {
        Vector3 a = new Vector3(vertex1.x, 0f, vertex1.y);
        Vector3 b = new Vector3(vertex2.x, 0f, vertex2.y);
        Debug.DrawLine(a, b, Color.red, 10f);
    }

    /// <summary>
    /// Moves the end that lies on node to the node's point and joins the node; used when sides
    /// meeting at one point are linked into a graph.
    /// </summary>
    public void Attach(Map_Node node, int end)
    {
        if (end == 1)
        {
            mapnode1.belongtos.Remove(this);
            mapnode1 = node;
            vertex1 = node.vertex;
        }
        else
        {
            mapnode2.belongtos.Remove(this);
            mapnode2 = node;
            vertex2 = node.vertex;
        }
        if (!node.belongtos.Contains(this))
        {
            node.belongtos.Add(this);
        }
    }
}

/// <summary>
/// A point of the 3D house graph (plan coordinates in x,y) and the sides meeting there.
/// </summary>
public class Map_Node
{
    public Vector3 vertex;
    public List<Map_Side> belongtos = new List<Map_Side>();
    /// <summary>
    /// Search marks: visited for a walk over the graph, front for the node it was reached from.
    /// </summary>
    public bool visited;
    public Map_Node front;
    /// <summary>
    /// Set once the corner at this node has been joined, so the second wall does not join it again.
    /// </summary>
    public bool IsT;

    public Map_Node()
    {
    }

    public Map_Node(Vector3 vertex)
    {
        this.vertex = vertex;
    }
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Joins a chain of node objects with one line, in the order they were added. Each node gets a
/// DragObj; while a node is dragged it reports its new place through UpdatePositon and the line
/// follows it.
/// </summary>
public class DrawNodes : MonoBehaviour
{
    private static DrawNodes instance;

    /// <summary>
    /// Created on first access on an object of its own. Destroying that object clears it, so the
    /// next access starts an empty chain.
    /// </summary>
    public static DrawNodes Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("DrawNodes").AddComponent<DrawNodes>();
            }
            return instance;
        }
    }

    private readonly List<GameObject> nodes = new List<GameObject>();
    private LineRenderer line;

    /// <summary>
    /// Appends node to the chain and makes it draggable. A node already in the chain is ignored.
    /// </summary>
    public void AddNode(GameObject node)
    {
        if (node == null || nodes.Contains(node))
        {
            return;
        }
        if (!node.GetComponent<DragObj>())
        {
            node.AddComponent<DragObj>();
        }
        nodes.Add(node);
        if (line == null)
        {
            line = gameObject.AddComponent<LineRenderer>();
            line.useWorldSpace = true;
        }
        line.positionCount = nodes.Count;
        line.SetPosition(nodes.Count - 1, node.transform.position);
    }

    /// <summary>
    /// Moves the line's point that belongs to node to where node now is. Objects not in the chain
    /// are ignored.
    /// </summary>
    public void UpdatePositon(GameObject node)
    {
        int index = nodes.IndexOf(node);
        if (index < 0)
        {
            return;
        }
        line.SetPosition(index, node.transform.position);
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }
}

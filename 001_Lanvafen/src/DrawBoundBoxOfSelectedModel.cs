using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The box drawn around the models selected in the model editor: one object whose mesh holds the
/// eight corners of the selection's world bounds (the toolbar is placed by them) and whose twelve
/// edges are drawn as lines of the width given to Init.
/// </summary>
public class DrawBoundBoxOfSelectedModel : Singleton<DrawBoundBoxOfSelectedModel>
{
    /// <summary>
    /// Pairs of corner indexes that make the box's edges (corner i has x from bit 0, y from bit 1,
    /// z from bit 2).
    /// </summary>
    private static readonly int[] Edges =
    {
        0, 1, 2, 3, 4, 5, 6, 7,
        0, 2, 1, 3, 4, 6, 5, 7,
        0, 4, 1, 5, 2, 6, 3, 7,
    };

    private static readonly Color BoxColor = new Color(250 / 255f, 140 / 255f, 19 / 255f, 1f);

    private GameObject box;
    private readonly List<LineRenderer> lines = new List<LineRenderer>();
    private float lineWidth = 0.05f;

    /// <summary>
    /// The box object (null before Init or after DestroyBoundBox).
    /// </summary>
    public GameObject GetBoundBox
    {
        get { return box; }
    }

    /// <summary>
    /// Shows or hides the box.
    /// </summary>
    public bool SetBoundBoxActive
    {
        set
        {
            if (box != null)
            {
                box.SetActive(value);
            }
        }
    }

    /// <summary>
    /// Makes the box (once) with edges lineWidth wide.
    /// </summary>
    public void Init(float width)
    {
        lineWidth = width;
        if (box == null)
        {
            box = new GameObject("BoundBoxOfSelectedModel", typeof(MeshFilter));
            box.layer = GlobalValue.layerToGoods;
            box.GetComponent<MeshFilter>().mesh = new Mesh { name = "BoundBox" };
            lines.Clear();
            for (int i = 0; i < Edges.Length / 2; i++)
            {
                var edge = new GameObject("Edge" + i);
                edge.transform.SetParent(box.transform, false);
                var line = edge.AddComponent<LineRenderer>();
                line.useWorldSpace = true;
                line.positionCount = 2;
                line.startColor = BoxColor;
                line.endColor = BoxColor;
                lines.Add(line);
            }
        }
        foreach (var line in lines)
        {
            line.startWidth = lineWidth;
            line.endWidth = lineWidth;
        }
        box.SetActive(true);
    }

    /// <summary>
    /// Fits the box around the objects (their world bounds together) and returns its centre; with
    /// nothing to fit the box hides and the centre is the origin.
    /// </summary>
    public Vector3 ReBuildBoundBox(List<GameObject> objects)
    {
        if (box == null)
        {
            Init(lineWidth);
        }
        bool found = false;
        Bounds bounds = new Bounds();
        if (objects != null)
        {
            foreach (var go in objects)
            {
                if (go == null)
                {
                    continue;
                }
                Bounds b = CombineMeshes.GetBounds(go);
                if (found)
                {
                    bounds.Encapsulate(b);
                }
                else
                {
                    bounds = b;
                    found = true;
                }
            }
        }
        if (!found)
        {
            box.SetActive(false);
            return Vector3.zero;
        }
        var corners = new Vector3[8];
        for (int i = 0; i < 8; i++)
        {
            corners[i] = new Vector3(
                (i & 1) == 0 ? bounds.min.x : bounds.max.x,
                (i & 2) == 0 ? bounds.min.y : bounds.max.y,
                (i & 4) == 0 ? bounds.min.z : bounds.max.z);
        }
        Mesh mesh = box.GetComponent<MeshFilter>().mesh;
        mesh.Clear();
        mesh.vertices = corners;
        mesh.RecalculateBounds();
        box.transform.position = Vector3.zero;
        box.transform.rotation = Quaternion.identity;
        box.transform.localScale = Vector3.one;
        for (int i = 0; i < lines.Count; i++)
        {
            lines[i].SetPosition(0, corners[Edges[i * 2]]);
            lines[i].SetPosition(1, corners[Edges[i * 2 + 1]]);
        }
        return bounds.center;
    }

    /// <summary>
    /// Removes the box (Init makes a new one).
    /// </summary>
    public void DestroyBoundBox()
    {
        if (box != null)
        {
            Object.Destroy(box);
        }
        box = null;
        lines.Clear();
    }
}

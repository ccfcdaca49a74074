using Lanvafen.MelvoVio.Models;
using UnityEngine;

/// <summary>
/// One edge of a paving area on the editing canvas: the LineSeg (Model), the area it belongs to
/// (whose vertices give its ends) and its strip object under AreaSidesParent/&lt;area id&gt;, which
/// shows only while the edge is selected. A LineSeg with Rad != 0 is an arc of Rad degrees around
/// Center, starting at its Start vertex (360 for a full circle).
/// </summary>
public class LineSegController : ISelect
{
    /// <summary>
    /// Width of the highlight strip.
    /// </summary>
    private const float StripWidth = 0.05f;
    /// <summary>
    /// Pieces of a full circle's strip.
    /// </summary>
    private const int CircleSegments = 64;

    public LineSeg Model;
    public PavingArea Area;
    public GameObject Obj;
    public bool selected;

    private Mesh mesh;
    private MeshRenderer renderer;
    private VertexAndLineView view;
    private float height;

    public Vector2 StartData { get; private set; }
    public Vector2 EndData { get; private set; }
    public Vector2 MidVert2 { get; private set; }
    public Vector3 MidVert3 { get; private set; }

    public LineSegController(LineSeg line, PavingArea area, GameObject obj, float height)
    {
        Model = line;
        Area = area;
        Obj = obj;
        this.height = height;
        view = obj.GetComponent<VertexAndLineView>();
        MeshFilter filter = obj.GetComponent<MeshFilter>();
        mesh = new Mesh();
        mesh.name = line.Id;
        if (filter)
        {
            filter.mesh = mesh;
        }
        renderer = obj.GetComponent<MeshRenderer>();
        if (renderer)
        {
            Material mat = Resources.Load<Material>("Line/Materials/helpline");
            if (mat)
            {
                renderer.material = new Material(mat);
            }
            renderer.enabled = false;
        }
        VertexUpdate();
    }

    /// <summary>
    /// Reads the end points again from the area's vertices (after a vertex moved) and rebuilds
    /// the strip.
    /// </summary>
    public void VertexUpdate()
    {
        StartData = VertexData(Model.Start);
        EndData = VertexData(Model.End);
        if (Model.Rad != 0)
        {
            MidVert2 = Model.Center == null ? StartData : (Vector2)Model.Center;
        }
        else
        {
            MidVert2 = (StartData + EndData) * 0.5f;
        }
        MidVert3 = new Vector3(MidVert2.x, height, MidVert2.y);
        BuildStrip();
    }

    /// <summary>
    /// Length of the edge: the straight distance, or the arc length for an arc.
    /// </summary>
    public float GetLineLength()
    {
        if (Model.Rad != 0 && Model.Center != null)
        {
            float r = Vector2.Distance(StartData, (Vector2)Model.Center);
            return 2 * Mathf.PI * r * Mathf.Abs(Model.Rad) / 360f;
        }
        return Vector2.Distance(StartData, EndData);
    }

    /// <summary>
    /// Toggles the selection, as a click on the edge does.
    /// </summary>
    public void Select()
    {
        if (selected)
        {
            OnUnSelect();
        }
        else
        {
            OnSelect();
        }
    }

    public void UnSelect()
    {
        OnUnSelect();
    }

    public void OnSelect()
    {
        SetSelected(true);
    }

    public void OnUnSelect()
    {
        SetSelected(false);
    }

    private void SetSelected(bool value)
    {
        selected = value;
        if (view)
        {
            view.selected = value;
        }
        if (renderer)
        {
            renderer.enabled = value;
        }
    }

    private Vector2 VertexData(string id)
    {
        Vertex v = Area == null || Area.Vertexs == null ? null : Area.Vertexs.Find(a => a.Id == id);
        if (v == null && HousePlanHelper.Plan != null && HousePlanHelper.Plan.PavingAreas != null)
        {
            foreach (var area in HousePlanHelper.Plan.PavingAreas)
            {
                v = area.Vertexs == null ? null : area.Vertexs.Find(a => a.Id == id);
                if (v != null) break;
            }
        }
        return v == null || v.Data == null ? Vector2.zero : (Vector2)v.Data;
    }

    /// <summary>
    /// A flat strip along the edge (or round the arc) at the canvas height.
    /// </summary>
    private void BuildStrip()
    {
        if (mesh == null)
        {
            return;
        }
        mesh.Clear();
        if (Model.Rad != 0 && Model.Center != null)
        {
            Vector2 c = Model.Center;
            float r = Vector2.Distance(StartData, c);
            if (r <= 0)
            {
                return;
            }
            float sweep = Mathf.Clamp(Mathf.Abs(Model.Rad), 0, 360) * Mathf.Deg2Rad * Mathf.Sign(Model.Rad);
            float start = Mathf.Atan2(StartData.y - c.y, StartData.x - c.x);
            int segments = Mathf.Max(2, Mathf.CeilToInt(CircleSegments * Mathf.Abs(sweep) / (2 * Mathf.PI)));
            var verts = new Vector3[(segments + 1) * 2];
            var tris = new int[segments * 6];
            for (int i = 0; i <= segments; i++)
            {
                float a = start + sweep * i / segments;
                Vector2 dir = new Vector2(Mathf.Cos(a), Mathf.Sin(a));
                Vector2 inner = c + dir * (r - StripWidth * 0.5f);
                Vector2 outer = c + dir * (r + StripWidth * 0.5f);
                verts[i * 2] = new Vector3(inner.x, height, inner.y);
                verts[i * 2 + 1] = new Vector3(outer.x, height, outer.y);
            }
            for (int i = 0; i < segments; i++)
            {
                int k = i * 2;
                tris[i * 6] = k;
                tris[i * 6 + 1] = k + 2;
                tris[i * 6 + 2] = k + 1;
                tris[i * 6 + 3] = k + 1;
                tris[i * 6 + 4] = k + 2;
                tris[i * 6 + 5] = k + 3;
            }
            mesh.vertices = verts;
            mesh.triangles = FaceUp(verts, tris);
        }
        else
        {
            if (StartData == EndData)
            {
                return;
            }
            Vector3[] verts = MyMesh.LineVertices(StartData, EndData, height, StripWidth);
            mesh.vertices = verts;
            mesh.triangles = FaceUp(verts, new int[] { 0, 1, 2, 2, 1, 3 });
        }
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        BoxCollider box = Obj ? Obj.GetComponent<BoxCollider>() : null;
        if (box)
        {
            box.center = mesh.bounds.center;
            box.size = mesh.bounds.size;
        }
    }

    /// <summary>
    /// Turns every triangle so that it faces up (seen from the canvas camera above).
    /// </summary>
    private static int[] FaceUp(Vector3[] verts, int[] tris)
    {
        for (int i = 0; i + 2 < tris.Length; i += 3)
        {
            Vector3 n = Vector3.Cross(verts[tris[i + 1]] - verts[tris[i]], verts[tris[i + 2]] - verts[tris[i]]);
            if (n.y < 0)
            {
                int t = tris[i + 1];
                tris[i + 1] = tris[i + 2];
                tris[i + 2] = t;
            }
        }
        return tris;
    }
}

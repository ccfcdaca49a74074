/*
 * Holds a wall's parameters and the indices of its mesh vertices, sorted by face. It closes the
 * joints where walls meet. InitWallParm copies size, position and angle from a Map_Side.
 * CornerProgress visits both end nodes; at each untreated node shared by exactly two sides, it
 * finds the other wall under Walls and asks both walls to shift their end vertices. Map
 * coordinates (x,y) are treated as world (x,z) throughout.
 */
using UnityEngine;
using System.Collections.Generic;

public class WALL
{
    public static int SideLength = 512;

    public const float WallHeight = 2.9f;


    //wall's width  chinese:"墙之厚度"
    public const float WallWidth = 0.2f;


    public WallParameter wpm;
    public GameObject wall;
    public Map_Side mside;
    public Map_Side inside;
    public Vector3 wallposition;
    public float walllenth;
    public float wallwidth;
    public float wallheight;
    public float angle;
    public Vector3[] vertices;
    public virtual void CreateWall()
    {
    }
    public List<int> left = new List<int>();
    public List<int> right = new List<int>();
    public List<int> top = new List<int>();
    public List<int> bottom = new List<int>();
    public List<int> front = new List<int>();
    public List<int> back = new List<int>();

    public WALL()
    {
        this.wpm = new WallParameter();
    }

    /// <summary>
    /// Destroy the wall
    /// </summary>
    public virtual void Destroy()
    {
        GameObject.DestroyImmediate(this.wall);
    }

    public void InitWallParm(Map_Side ms)
    {
        this.mside = ms;

        this.wpm = ms.wpm;
        this.wpm.type = ms.wpm.type;

        this.angle = ms.wpm.angle;
        this.wallposition = ms.wpm.position;
        this.walllenth = ms.wpm.length;
        this.wallwidth = ms.wpm.width;
        this.wallheight = ms.wpm.height;

    }
    //角度处理
    public void CornerProgress()
    {
        Map_Node[] nodes = { mside.mapnode1, mside.mapnode2 };
        for (int i = 0; i < 2; i++)
        {
            Map_Node node = nodes[i];
            if (node.IsT)
                continue;
            if (node.belongtos.Count == 2)
            {
                // Marks the node so that the neighbouring wall does not process it again.
                node.IsT = true;
                Map_Side side2 = node.belongtos[0] == mside ? node.belongtos[1] : node.belongtos[0];
                // The neighbouring wall is found by its side id under the Walls object and must
                // carry a WallItem.
                WALL wall2 = GameObject.Find("Walls/" + side2.wpm.id).GetComponent<WallItem>().wall;

                // Both vectors point from the node along their sides, so a straight run gives 180
                // degrees.
                Vector3 normal1 = GetSideVector(mside, node).normalized;
                Vector3 normal2 = GetSideVector(side2, node).normalized;

                float angle = Vector3.Angle(normal1, normal2);
                // A straight run needs no joint. This moves on to the other node.
                if (angle == 180) continue;
                AdjustWallCorner(node.vertex, normal2, wall2.wallwidth, angle);
                wall2.AdjustWallCorner(node.vertex, normal1, wallwidth, angle);
            }

        }
    }

    /// <summary>
    /// 纠正墙体交叉处不闭合问题
    /// </summary>
    public void AdjustWallCorner(Vector3 nodepoint, Vector3 normal2, float wall2width, float wallangle)
    {
        List<int> p1s = new List<int>();
        List<int> p2s = new List<int>();
        nodepoint.z = nodepoint.y;
        nodepoint.y = 0;
        // The local x sign of the node picks the wall end: right-side vertices when positive,
        // left-side otherwise. Each is split into front (p1s) and back (p2s); both lists must be
        // non-empty.
        if (wall.transform.InverseTransformPoint(nodepoint).x > 0)
        {
            for (int i = 0; i < right.Count; i++)
            {
                if (front.Contains(right[i])) p1s.Add(right[i]);
                else if (back.Contains(right[i])) p2s.Add(right[i]);
            }
        }
        else
        {
            for (int i = 0; i < left.Count; i++)
            {
                if (front.Contains(left[i])) p1s.Add(left[i]);
                else if (back.Contains(left[i])) p2s.Add(left[i]);
            }
        }

        Vector3 murlai = (VAlign(wall.transform.TransformPoint(vertices[p1s[0]])) - VAlign(wall.transform.TransformPoint(vertices[p2s[0]]))).normalized;
        float angle = Vector3.Angle(murlai, normal2);
        // The offset is half the other wall's width over tan(angle/2). At 90 degrees with width
        // 0.2 that is 0.1/1 = 0.1; at 120 degrees it is 0.1/1.732 ≈ 0.058.
        float halftan = Mathf.Tan(wallangle / 2 * Mathf.Deg2Rad);
        float offset = (wall2width / 2 / halftan);
        // Compares the back-to-front direction with the other wall's direction. Below 90 degrees,
        // front vertices move toward x=0 and back vertices away from it; otherwise the reverse.
        if (angle >= 0 && angle < 90)
        {
            foreach (int i in p1s) vertices[i].x += vertices[i].x > 0 ? -offset : offset;
            foreach (int i in p2s) vertices[i].x += vertices[i].x > 0 ? offset : -offset;
        }
        else
        {
            foreach (int i in p1s) vertices[i].x += vertices[i].x > 0 ? offset : -offset;
            foreach (int i in p2s) vertices[i].x += vertices[i].x > 0 ? -offset : offset;
        }
    }
    private Vector3 VAlign(Vector3 v3)
    {
        Vector3 v31 = v3;
        v31.y = 0;
        return v31;
    }

    private Vector3 GetSideVector(Map_Side side, Map_Node node)
    {
        Vector3 normal = Vector3.zero;
        if (side.mapnode1 == node)
            normal = side.mapnode2.vertex - node.vertex;
        else if (side.mapnode2 == node)
            normal = side.mapnode1.vertex - node.vertex;
        normal.z = normal.y;
        normal.y = 0;
        return normal;
    }

    /// <summary>
    /// 获取物体的材质
    /// </summary>
    public Material GetMaterial(GameObject hitob, string ma_name)
    {
        // Renderer.materials returns instance materials, so names carry the (Instance) suffix.
        Renderer render = hitob.GetComponent<Renderer>();
        Material[] materials = render.materials;
        foreach (Material item in materials)
        {
            if (item.name == ma_name)
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// 设置物体的材质
    /// </summary>
    public void SetMaterial(string ma_name)
    {
        Material material = GetMaterial(wall, ma_name);
        // Assumes the named material exists.
        material.shader = Shader.Find("Standard");
    }
    /// <summary>
    /// 设置墙纸
    /// </summary>
    public void SetWallpater(Vector3 size, Texture itemtex, Material wallma)
    {
        // Tiling is length/size.x and height/size.y, scaled by 90. With length 4, height 2.9 and
        // size (100,100), this gives (3.6, 2.61).
        wallma.mainTextureScale = new Vector2(walllenth / size.x, wallheight / size.y) * 100 * 0.9f;
    }
}

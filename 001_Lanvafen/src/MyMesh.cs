/*
 * Builds vertex and UV arrays for flat meshes in the XZ plane, mapping 2D y onto world z.
 * LineVertices makes the four corners of a strip around a segment at a given height. PavingUV maps
 * vertices to UVs either from world units or, for other normals, through PloygonUV's bounding box.
 * All methods are static and stateless.
 */
using UnityEngine;

public class MyMesh
{
    /// <summary>
    /// 线段立面mesh顶点坐标
    /// 防止面的的朝向 不能认为把y值调到0位置
    /// </summary>
    public static Vector3[] LineVertices(Vector2 pos1, Vector2 pos2,float height,float lineWidth)
    {
        float temp = (pos2.x - pos1.x);
        float tempy = (pos2.y - pos1.y);
        float angle;
        if (temp == 0)
        {
            angle = Mathf.PI / 2;
        }
        else
        {
            // Atan only spans -90° to 90°, which loses the sign of the travel direction; the
            // return order below restores it.
            angle = Mathf.Atan(tempy / temp);
        }
        float offestZ = Mathf.Sin(angle);
        float offestX = Mathf.Cos(angle);
        // Corners sit lineWidth/2 along the perpendicular; e.g. (0,0)→(2,0) with width 1 gives v0
        // (0,h,-0.5) and v1 (0,h,0.5).
        Vector3 v0 = new Vector3(pos1.x + lineWidth * 0.5f * offestZ, height, pos1.y - lineWidth * 0.5f * offestX);
        Vector3 v1 = new Vector3(pos1.x - lineWidth * 0.5f * offestZ, height, pos1.y + lineWidth * 0.5f * offestX);
        Vector3 v2 = new Vector3(pos2.x + lineWidth * 0.5f * offestZ, height, pos2.y - lineWidth * 0.5f * offestX);
        Vector3 v3 = new Vector3(pos2.x - lineWidth * 0.5f * offestZ, height, pos2.y + lineWidth * 0.5f * offestX);

        // Swapping the pairs keeps each pair's first vertex on the right of travel, so westward
        // and eastward strips wind alike.
        if (temp > 0) { return new Vector3[] { v0, v1, v2, v3 }; }
        else if (temp == 0)
        {
            if (tempy > 0)
                return new Vector3[] { v0, v1, v2, v3 };
            else
                return new Vector3[] { v1, v0, v3, v2 };
        }
        else
            return new Vector3[] { v1, v0, v3, v2 };
    }

    public static Vector2[] PloygonUV(Vector3[] v)
    {
        float x2, y2;
        float x1, y1;
        x1 = x2 = v[0].x;
        y1 = y2 = v[0].z;
        for (int i = 1; i < v.Length; i++)
        {
            if (v[i].x < x1)
            {
                x1 = v[i].x;
            }
            else if (v[i].x > x2)
            {
                x2 = v[i].x;
            }

            if (v[i].z < y1)
            {
                y1 = v[i].z;
            }
            else if (v[i].z > y2)
            {
                y2 = v[i].z;
            }
        }

        float dx = x2 - x1;
        float dy = y2 - y1;

        Vector2[] uv = new Vector2[v.Length];
        for (int i = 0; i < v.Length; i++)
        {
            // Scales into 0..1, e.g. x 3 within 2..6 gives u 0.25; a box of zero width or depth
            // gives NaN.
            uv[i] = new Vector2((v[i].x - x1) / dx, (v[i].z - y1) / dy);
        }
        return uv;
    }

    public static Vector2[] PavingUV(Vector3[] v,Vector3 normal)
    {
        Vector2[] uv = new Vector2[v.Length];
        // Unity's vector == allows a small tolerance; upward faces tile the texture once per world
        // unit.
        if(normal == Vector3.up)
        {
            for (int i = 0; i < v.Length; i++)
            {
                uv[i] = new Vector2(v[i].x, v[i].z);
            }
        }
        else
        {
            uv = PloygonUV(v);
        }
        return uv;
    }

    public static Vector3[] MeshVertices(Vector3[] vertices, float offset)
    {
        Vector3[] vec3s = new Vector3[vertices.Length];
        Vector3 vecOffset = new Vector3(0, offset, 0);
        for( int i = 0, length = vertices.Length; i < length; i++)
        {
            // Returns a lowered copy; the input array is not changed.
            vec3s[i] = vertices[i]- vecOffset;
        }
        return vec3s;
    }

}

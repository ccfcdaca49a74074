/*
 * Draws axis-aligned wireframe boxes with GL lines for the main camera and tracks every instance
 * in a static list. InitBound must set the centre and size, which builds the eight corners, before
 * the first render, and Start must create the line material before any drawing. StopDraw destroys
 * every tracked component and empties the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class DrawBoundBox : MonoBehaviour
{
    /// <summary>
    /// Filled in Awake and only emptied by StopDraw.
    /// </summary>
    public static List<Component> Instances = new List<Component>();

    /// <summary>
    /// Placeholder values that InitBound overwrites. Corners are only built from them if InitBound
    /// is called.
    /// </summary>
    Vector3 center = new Vector3(10, 10, 10);
    Vector3 size = new Vector3(5, 10, 5);
    public Color linecolor = Color.green;
    int linewidth = 1;

    Vector3[] V3A;

    Material lineMaterial;

    public void Awake()
    {
        Instances.Add(this);
    }

    public void Start()
    {
        CreateLineMaterial();
    }

    public void OnRenderObject()
    {
        // Only the camera whose name matches Camera.main's gets the box.
        if (UnityEngine.Camera.current.name == UnityEngine.Camera.main.name)
        {
            lineMaterial.SetPass(0);
            GL.PushMatrix();
            // Drawing happens only while linewidth is 1.
            if (linewidth == 1)
            {
                DrawBox();
            }
            GL.PopMatrix();
        }
    }

    /// <summary>
    /// 初始化值
    /// </summary>
    /// <param name="_center"></param>
    /// <param name="_size"></param>
    public void InitBound(Vector3 _center, Vector3 _size)
    {
        center = _center;
        size = _size;
        GetVectors();
    }


    /// <summary>
    /// 画线
    /// </summary>
    /// <param name="v1">第一个点</param>
    /// <param name="v2">第二个点</param>
    public void DrawLine(Vector3 v1, Vector3 v2)
    {
        lineMaterial.SetPass(0);
        GL.PushMatrix();
        if (linewidth == 1)
        {
            GL.Begin(GL.LINES);
            GL.Color(linecolor);
            GL.Vertex(v1);
            GL.Vertex(v2);
            GL.End();
        }
        GL.PopMatrix();
    }

    #region 画盒子
    void DrawBox()
    {
        GL.Begin(GL.LINES);
        GL.Color(linecolor);
        // L0-1 L2-3 L1-2 L3-0
        GL.Vertex(V3A[0]);GL.Vertex(V3A[1]);
        GL.Vertex(V3A[1]);GL.Vertex(V3A[2]);
        GL.Vertex(V3A[2]);GL.Vertex(V3A[3]);
        GL.Vertex(V3A[3]);GL.Vertex(V3A[0]);

        GL.Vertex(V3A[4]);GL.Vertex(V3A[5]);
        GL.Vertex(V3A[5]);GL.Vertex(V3A[6]);
        GL.Vertex(V3A[6]);GL.Vertex(V3A[7]);
        GL.Vertex(V3A[7]);GL.Vertex(V3A[4]);

        GL.Vertex(V3A[0]);GL.Vertex(V3A[4]); 
        GL.Vertex(V3A[1]);GL.Vertex(V3A[5]);
        GL.Vertex(V3A[2]);GL.Vertex(V3A[6]);  
        GL.Vertex(V3A[3]);GL.Vertex(V3A[7]);
        GL.End();
    }
    #endregion

    #region 赋值各顶点
    void GetVectors()
    {
        V3A = new Vector3[8];
        //x -> y -> z 逆时针一个面  x- y- z- ...  back front
        V3A[0] = new Vector3(-size.x / 2, -size.y / 2, -size.z / 2) + center;
        V3A[1] = new Vector3(size.x / 2, -size.y / 2, -size.z / 2) + center;
        V3A[2] = new Vector3(size.x / 2, size.y / 2, -size.z / 2) + center;
        V3A[3] = new Vector3(-size.x / 2, size.y / 2, -size.z / 2) + center;
        V3A[4] = new Vector3(-size.x / 2, -size.y / 2, size.z / 2) + center;
        V3A[5] = new Vector3(size.x / 2, -size.y / 2, size.z / 2) + center;
        V3A[6] = new Vector3(size.x / 2, size.y / 2, size.z / 2) + center;
        V3A[7] = new Vector3(-size.x / 2, size.y / 2, size.z / 2) + center;
    }
    #endregion

    #region 设置材料
    void CreateLineMaterial()
    {
        if (!lineMaterial)
        {
            lineMaterial = new Material(Shader.Find("Custom/Lines/Colored Blended"));
            // The hide flags keep the generated material and its shader out of the hierarchy and
            // prevent them from being saved with the scene.
            lineMaterial.hideFlags = HideFlags.HideAndDontSave;
            lineMaterial.shader.hideFlags = HideFlags.HideAndDontSave;
        }
    }
    #endregion

    #region//停止绘制
    internal static void StopDraw()
    {
        // Destroys the components but not their GameObjects, then clears the list.
        foreach (Component item in Instances)
        {
            Destroy(item);
        }
        Instances.Clear();
    }
    #endregion
}

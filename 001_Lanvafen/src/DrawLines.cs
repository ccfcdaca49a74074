/*
 * Draws a line through a stored point list with a LineRenderer on the same GameObject. RectPoints
 * turns a polygon into a closed, densely sampled outline, and RectPoints1 takes the points as
 * given. Both then add and style the renderer one frame later, and Update draws nothing until it
 * exists. Each frame, Update writes the points into the renderer, shifted by the shared static
 * offset when type is 0 and unshifted when type is 1. While the view state is VTopView, a present
 * renderer is removed together with this component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DrawLines : MonoBehaviour
{
    public int type;
    [HideInInspector]
    public Color c1 = Color.red;
    [HideInInspector]
    public Color c2 = Color.red;
    [HideInInspector]
    public int lengthOfLineRenderer = 5;
    [HideInInspector]
    public List<Vector3> rects=new List<Vector3> ();
    public float linewidth=0.1f;
    public Color linecolor = Color.white;

    /// <summary>
    /// Static, so it is shared by every DrawLines instance; changing it moves all type 0 lines on
    /// their next Update.
    /// </summary>
    public static Vector3 offset;

    // Use this for initialization
    void Start()
    {
      
    }

    // Update is called once per frame
    void Update()
    {
        if (gameObject.GetComponent<LineRenderer>())
        {
            if (type == 0)
            {
                DrawRect();
            }
            else if (type == 1)
            {
                DrawXYZ();
            }
        }
        if (Main.CurState == ViewState.VTopView&&gameObject.GetComponent<LineRenderer>())
        {
            Destroy(gameObject.GetComponent<LineRenderer>());
            Destroy(this);
        }
    }

    public void OnDestroy()
    {
        if (gameObject.GetComponent<LineRenderer>())
        {
            Destroy(gameObject.GetComponent<LineRenderer>());
        }
    }

    public void SetRect(Vector3[] _rect)
    {
        rects.Clear();
        for (int i = 0; i < _rect.Length; i++)
        {
            rects.Add(_rect[i]);
        }
    }

    IEnumerator Init()
    {
        // Waits one frame before adding the renderer; if one already exists, it keeps its current
        // material, colours and width.
        yield return null;
        if (!gameObject.GetComponent<LineRenderer>())
        {
            LineRenderer lineRenderer = gameObject.AddComponent<LineRenderer>();

            lineRenderer.material = (Material)Resources.Load("Materials/linerenderer");

            lineRenderer.startColor = c1;
            lineRenderer.endColor = c2;
            lineRenderer.startWidth = 0.01f;
            lineRenderer.endWidth = 0.01f;
        }
    }

    IEnumerator Init1()
    {
        yield return null;
        if (!gameObject.GetComponent<LineRenderer>())
        {
            LineRenderer lineRenderer = gameObject.AddComponent<LineRenderer>();
            lineRenderer.material = new Material(Shader.Find("Sprites/Default"));
            lineRenderer.material.color = linecolor;
            lineRenderer.startWidth = linewidth;
            lineRenderer.endWidth = linewidth;
        }
    }

    void DrawRect()
    {
        LineRenderer lineRenderer = GetComponent<LineRenderer>();
        //set the lineRenderer lenght
        lineRenderer.positionCount = lengthOfLineRenderer;
        // Reads rects by index, so rects must hold at least lengthOfLineRenderer points.
        for (int i = 0; i < lengthOfLineRenderer; i++)
        {
            Vector3 pos = rects[i] + offset;
            lineRenderer.SetPosition(i, pos);
        }
    }

    void DrawSin()
    {
        //Get the lineRenderer 
        LineRenderer lineRenderer = GetComponent<LineRenderer>();
        // Unlike the other draw methods it does not set positionCount, so it writes into whatever
        // count the renderer already has; x steps by 0.5 and y follows sin(i + time).
        float t = Time.time;
        for (int i = 0; i < lengthOfLineRenderer; i++)
        {
            Vector3 pos = new Vector3(i * 0.5f, Mathf.Sin(i + t), 0.0f);		// Change the y Potion depend On the Mathf.Sin.
            lineRenderer.SetPosition(i, pos);
        }
    }

    void DrawXYZ()
    {
        LineRenderer lineRenderer = GetComponent<LineRenderer>();
        //set the lineRenderer lenght
        lineRenderer.positionCount = lengthOfLineRenderer;
        for (int i = 0; i < lengthOfLineRenderer; i++)
        {
            lineRenderer.SetPosition(i, rects[i]);
        }
    }

    internal void RectPoints1(Vector3[] v3s)
    {
        SetRect(v3s);
        lengthOfLineRenderer = rects.Count;
        StartCoroutine(Init1());
    }
    //画线的站点
    internal void RectPoints(Vector3[] v3s)
    {
        rects.Clear();
        for (int i = 0; i < v3s.Length; i++)
        {
            rects.Add(v3s[i]);
            Vector3 temv3 = new Vector3();
            if (i == v3s.Length - 1)
            {
                temv3 = v3s[0];
            }
            else
            {
                temv3 = v3s[i + 1];
            }
            // Adds 199 points between each vertex and the next, with the last vertex wrapping to
            // the first, at t = 0.005 up to 0.995; with the vertex itself that is 200 points per
            // edge.
            for (int j = 0; j < 199; j++)
            {
                rects.Add(Vector3.Lerp(v3s[i], temv3, ((j + 1) * 0.005f)));
            }
        }
        // Closes the loop; for 4 corners the list ends with 4 × 200 + 1 = 801 points.
        rects.Add(v3s[0]);
        lengthOfLineRenderer = rects.Count;
        StartCoroutine(Init());
    }
}

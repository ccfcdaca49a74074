using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 外框控制器
/// Draws the outer frame ("outStruck") of the 2D editors over the scene: one thin bar per frame
/// edge. Draw lays the bars again after the camera moved.
/// </summary>
class DrawOutStruckUIController
{
    private const string OutStruckId = "outStruck";

    /// <summary>
    /// Every edge the 2D editor knows; only the frame's edges are drawn.
    /// </summary>
    private readonly List<Line> lines;
    /// <summary>
    /// The frame's points, in plan coordinates.
    /// </summary>
    private readonly List<Vector2> points;
    private readonly GameObject obj;
    private readonly List<Image> edges = new List<Image>();

    public DrawOutStruckUIController(List<Line> lines, List<Vector2> points)
    {
        this.lines = lines;
        this.points = points;
        obj = new GameObject("OutStruck");
        RectTransform rect = obj.AddComponent<RectTransform>();
        rect.SetParent(Draw2DUI.Root, false);
        // Drawn behind the length buttons and gap fields.
        rect.SetAsFirstSibling();
        Draw();
    }

    public bool Active
    {
        set { obj.SetActive(value); }
    }

    /// <summary>
    /// One bar from start point to end point of each frame edge, as the camera now sees them.
    /// </summary>
    public void Draw()
    {
        int count = 0;
        for (int i = 0; i < lines.Count; i++)
        {
            if (lines[i].strackIndex != OutStruckId)
            {
                continue;
            }
            if (count == edges.Count)
            {
                edges.Add(Draw2DUI.CreateImage("Edge", obj.transform, Color.white));
            }
            Vector2 a = Draw2DUI.PlanToUI(points[lines[i].lineStartIndex]);
            Vector2 b = Draw2DUI.PlanToUI(points[lines[i].lineEndIndex]);
            Draw2DUI.PlaceBar(edges[count].rectTransform, a, b);
            count++;
        }
        // Bars of edges that are gone are dropped.
        while (edges.Count > count)
        {
            Object.Destroy(edges[edges.Count - 1].gameObject);
            edges.RemoveAt(edges.Count - 1);
        }
    }

    public void Destroy()
    {
        Object.Destroy(obj);
    }
}

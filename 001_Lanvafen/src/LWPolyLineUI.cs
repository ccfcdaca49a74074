/*
 * Turns a lightweight polyline entity into UI images under a panel. Init copies the id, the
 * thickness and the 2D vertices, and must run before Draw. Draw then creates one stretched image
 * per pair of neighbouring vertices, all tinted with the given colour.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DXFConvert;

public class LWPolyLineUI
{
    public GameObject obj;

    public List<Vector2> Points { get; private set; }

    public string id { get; private set; }

    public float thickness { get; private set; }
    public void Init(LWPOLYLINE m_LWPolyline)
    {
        id = m_LWPolyline.C100;
        // A zero C39 thickness would give invisible images, so 10 is used instead.
        if ((float)m_LWPolyline.C39 == 0)
        {
            thickness = 10;
        }
        else
        {
            thickness = (float)m_LWPolyline.C39;
        }
        Points = new List<Vector2>();
        foreach (var p in m_LWPolyline.P2D)
        {
            Points.Add(new Vector2((float)p.X, (float)p.Y));
        }
    }

    public void Draw(Transform layer, Color color)
    {
        obj = Object.Instantiate(Resources.Load("CAD/Panel"), layer) as GameObject;
        obj.name = id;
        Image image = Resources.Load<Image>("CAD/Image");
        for (int i = 0, total = Points.Count; i < total; i++)
        {
            GameObject imageObj = Object.Instantiate(image, obj.transform).gameObject;
            Vector2 start = Points[i];
            // The modulo wraps the last vertex back to the first, so the outline is always drawn
            // closed: with 3 points, i=2 joins point 2 to point 0, and a single point gives one
            // zero-length image.
            Vector2 end = Points[(i + 1) % total];
            float distance = Vector2.Distance(start, end);
            Vector2 pos = (start + end) / 2;
            var rectTransform = imageObj.GetComponent<RectTransform>();
            rectTransform.anchoredPosition = pos;
            rectTransform.sizeDelta = new Vector2(thickness, distance);
            // The image's height carries the segment length, so it is turned 90 degrees past the
            // segment's angle from the x axis; a horizontal segment (angle 0) gets a rotation of
            // 90.
            float angle = Vector2.SignedAngle(new Vector3(1, 0), end - start);
            rectTransform.localEulerAngles = new Vector3(0, 0, angle + 90);
            imageObj.GetComponent<Image>().color = color;
        }
    }
}

/*
 * Draws one DXF LINE entity as a single UI image. Init reads the id, the thickness (10 when C39 is
 * zero), both endpoints and a vector from C210–C230. Draw must follow Init: it centres the image
 * between the endpoints, sets its height to their distance and rotates it to lie along the line.
 */
using UnityEngine;
using UnityEngine.UI;
using DXFConvert;

public class LineUI
{
    public GameObject obj;

    public Vector3 startPoint { get; private set; }

    public Vector3 endPoint { get; private set; }

    public Vector3 vec { get; private set; }

    public string id { get; private set; }

    public float thickness { get; private set; }
    public void Init(LINE line)
    {
        id = line.C100;
        if((float)line.C39==0)
        {
            thickness = 10;
        }
        else
        {
            thickness = (float)line.C39;
        }
        startPoint = new Vector3((float)line.C10, (float)line.C20, (float)line.C30);
        endPoint = new Vector3((float)line.C11, (float)line.C21, (float)line.C31);
        vec = new Vector3((float)line.C210, (float)line.C220, (float)line.C230);
    }

    public void Draw(Transform layer,Color color)
    {
        obj = Object.Instantiate(Resources.Load<Image>("CAD/Image"),layer).gameObject;
        obj.name = id;
        float distance = Vector3.Distance(startPoint,endPoint);
        Vector3 pos = (startPoint + endPoint) / 2;
        var rectTransform = obj.GetComponent<RectTransform>();
        // anchoredPosition is a Vector2, so the z of the midpoint is dropped here.
        rectTransform.anchoredPosition = pos;
        // Width is the stroke thickness and height is the line length; the rotation below lays the
        // height along the line.
        rectTransform.sizeDelta = new Vector2(thickness, distance);
        // The signed angle about the forward axis lies in -180..180; a line from (0,0) to (0,5)
        // gives 90, and with the +90 the image is rotated 180.
        float angle = Vector3.SignedAngle(new Vector3(1, 0, 0), endPoint - startPoint, Vector3.forward);
        rectTransform.localEulerAngles = new Vector3(0, 0, angle+90);
        obj.GetComponent<Image>().color = color;
    }
}

/*
 * Sorts a list of room sides into up, down, left and right lists. Sides at exactly 90 degrees are
 * split by comparing both vertices' x with center.x. All other sides are split by comparing both
 * vertices' y with center.z.
 */
using System.Collections.Generic;
using UnityEngine;

class AKeyDecorate_Mid
{
    List<BaseSide> Sides;
    Vector3 center;
    Vector3 size;

    List<BaseSide> ups = new List<BaseSide>();
    List<BaseSide> downs = new List<BaseSide>();
    List<BaseSide> lefts = new List<BaseSide>();
    List<BaseSide> rights = new List<BaseSide>();

    public AKeyDecorate_Mid()
    {

    }

    public void InitSides(List<BaseSide> bsides)
    {
        Sides = bsides;
        foreach(BaseSide item in Sides)
        {
        }
    }

    /// <summary>
    /// A side is added only when both vertices fall on the same side of the center, so a side that
    /// straddles it lands in no list. The lists are appended to and never cleared, so a second call
    /// adds every side again.
    /// </summary>
    void ClasssifySides()
    {
        for (int i = 0; i < Sides.Count; i++)
        {
            Vector3 SideV1 = Sides[i].vertex1;
            Vector3 SideV2 = Sides[i].vertex2;
            if (SideV1.y > center.z && SideV2.y > center.z && Sides[i].sideangle != 90.0f)
            {
                ups.Add(Sides[i]);
            }
            if (SideV1.y <= center.z && SideV2.y <= center.z && Sides[i].sideangle != 90.0f)
            {
                downs.Add(Sides[i]);
            }
            if (SideV1.x > center.x && SideV2.x > center.x && Sides[i].sideangle == 90f)
            {
                rights.Add(Sides[i]);
            }
            if (SideV1.x <= center.x && SideV2.x <= center.x && Sides[i].sideangle == 90f)
            {
                lefts.Add(Sides[i]);
            }
        }
    }
}

/*
 * Wires decoration components onto a doorway's box in the current plan. Init gives the bottom
 * child a FrameItem holding a DoorHeadItem and the top child a WallItem holding a WallpaperItem,
 * and SetPamrm, which needs the box Init found, labels both.
 */
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using WELDAREX.Extand;

class DoorHead
{
    private GameObject box;
    private string doorid;

    public DoorHead()
    {
    }

    public DoorHead(string id)
    {
        doorid = id;

        Init();
    }

    public void Init()
    {
        box = GameObject.Find("PlanRoot/" + Common.CurPlan.planid).FindChild("DoorwayBoxs/" + doorid + "/box");
        box.FindChild("Buttom").AddComponent<FrameItem>().decitem = new DoorHeadItem();
        box.FindChild("Top").AddComponent<WallItem>().decitem = new WallpaperItem();
    }

    internal void SetPamrm(string roomid)
    {
        box.FindChild("Buttom").GetComponent<FrameItem>().roomid = roomid;
        box.FindChild("Top").GetComponent<WallItem>().roomid = roomid;

        // The suffixes keep the two halves' item ids distinct, e.g. door 7 gives 7_b and 7_t.
        box.FindChild("Buttom").GetComponent<FrameItem>().itemid = doorid + "_b";
        box.FindChild("Top").GetComponent<WallItem>().itemid = doorid + "_t";
    }
}

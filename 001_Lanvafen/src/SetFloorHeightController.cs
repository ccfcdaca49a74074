/*
 * Shows the floor-height panel and applies a new floor height to the plan's walls and doorways.
 * Display pushes the stored height into the view. UpdateWallHeight and UpdateDoorWay first close
 * the open view, then update the controllers that WallManager and DoorwayManager hold for the
 * current plan.
 */
using UnityEngine;
using Lanvafen.MelvoVio.Models;

/// <summary>
/// 设置楼层高度
/// </summary>
public class SetFloorHeightController : UIController
{
    public SetFloorHeightController() : base(UIType.SetFloorHeightView, UILayer.Back, UIDepth.Forward)
    {
        resident = true;
    }

    public void Display(bool isDispaly)
    {
        view.gameObject.SetActive(isDispaly);
        if (isDispaly)
            (view as SetFloorHeightView).SetHeight(HousePlanHelper.FloorHeight);
    }

    public static void UpdateWallHeight(float height)
    {
        ViewHelper.Close();

        WallController wallController = null;
        WallSurfacesController wallSurfacesController = null;
        foreach (Wall item in HousePlanHelper.Plan.Walls)
        {
            // Only walls taller than the new height, or exactly at the height FloorHeight holds at
            // call time, are changed. For example, going from 2.8 to 3.0, a 2.8 wall becomes 3.0
            // and a 2.4 wall keeps its height.
            if (item.Height > height || item.Height == HousePlanHelper.FloorHeight)
            {
                if (Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id].ContainsKey(item.Id))
                {
                    wallController = Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id][item.Id];
                    wallController.UpdateHeight(height);

                    wallSurfacesController = Singleton<WallManager>.Instance.wallSurfaces[HousePlanHelper.PlanInfo.Id][item.WallFaceId];
                    wallSurfacesController.Model.Height = height;
                }
            }
        }
    }

    public static void UpdateDoorWay(float height)
    {
        ViewHelper.Close();

        DoorwayController doorwayController = null;
        for (int i = 0, j = HousePlanHelper.Plan.Doorways.Count; i < j; i++)
        {
            doorwayController = Singleton<DoorwayManager>.Instance.doorways[HousePlanHelper.PlanInfo.Id][HousePlanHelper.Plan.Doorways[i].Id];
            doorwayController.SetDockPosition(height);
            // A doorway is deleted when it is more than 0.05 taller than the new height minus 0.1.
            // At height 2.5, a 2.5 doorway (2.5 - 2.4 = 0.1) is removed. Otherwise, a doorway
            // whose Size.Y plus Distance passes 2.4 is lowered: one 2.1 high at 0.5 gets Distance
            // 0.3.
            if (HousePlanHelper.Plan.Doorways[i].Size.Y - (height - 0.1f) > 0.05f)
            {
                doorwayController.Delete();
                // Stepping back i and j revisits this index with one fewer item, as needed when
                // Delete removes the doorway from Plan.Doorways.
                i--;
                j--;
            }
            else if (HousePlanHelper.Plan.Doorways[i].Size.Y + HousePlanHelper.Plan.Doorways[i].Distance > height - 0.1f)
            {
                doorwayController.Distance(height - 0.1f - HousePlanHelper.Plan.Doorways[i].Size.Y);
            }
        }
    }
}

using System.Collections;
using System.Collections.Generic;

/// <summary>
/// State kept per open plan by plan id: the camera settings of each plan, restored when the user
/// switches back to it, and the managers' 2D tables (the controllers of its vertices, walls,
/// rooms, doorways, ...). Follows the plan through save-as and is dropped when the plan closes.
/// </summary>
public static class ManagerHelper
{
    public static readonly Dictionary<string, Dictionary<CameraBehaviour, CameraParameter>> CameraParameters =
        new Dictionary<string, Dictionary<CameraBehaviour, CameraParameter>>();

    /// <summary>
    /// Forgets what was kept for a plan that is closed.
    /// </summary>
    public static void RemovePlan(string planId)
    {
        if (planId != null)
        {
            CameraParameters.Remove(planId);
            foreach (IDictionary table in PlanTables)
            {
                table.Remove(planId);
            }
        }
    }

    /// <summary>
    /// The plan saved under a new id keeps the state of the old one.
    /// </summary>
    public static void PlanSaveAs(string oldId, string newId)
    {
        Dictionary<CameraBehaviour, CameraParameter> parameters;
        if (oldId != null && newId != null && CameraParameters.TryGetValue(oldId, out parameters))
        {
            CameraParameters[newId] = new Dictionary<CameraBehaviour, CameraParameter>(parameters);
        }
        if (oldId == null || newId == null)
        {
            return;
        }
        // The 2D tables move to the new id: the plan under the old one is not open any more.
        foreach (IDictionary table in PlanTables)
        {
            if (table.Contains(oldId))
            {
                table[newId] = table[oldId];
                table.Remove(oldId);
            }
        }
    }

    private static IEnumerable<IDictionary> PlanTables => new IDictionary[]
    {
        Singleton<OperationHandler>.Instance.HandleDic, Singleton<VertexManager>.Instance.vertexs,
        Singleton<WallManager>.Instance.walls, Singleton<WallManager>.Instance.wallSurfaces,
        Singleton<RoomManager>.Instance.rooms, Singleton<DoorwayManager>.Instance.doorways,
        Singleton<StructuralPartManager>.Instance.parts, Singleton<PavingAreaManager>.Instance.areas,
        Singleton<PavingVertexManager>.Instance.pavingVertexs, Singleton<LineSegManager>.Instance.lineSegs,
        Singleton<PavingAreaManager>.Instance.changeAreas,
    };
}

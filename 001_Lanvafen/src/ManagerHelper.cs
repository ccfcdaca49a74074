using System.Collections.Generic;

/// <summary>
/// State kept per open plan by plan id: the camera settings of each plan, restored when the user
/// switches back to it. Follows the plan through save-as and is dropped when the plan closes.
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
    }
}

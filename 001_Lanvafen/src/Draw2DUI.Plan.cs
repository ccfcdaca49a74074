using UnityEngine;

/// <summary>
/// The scene side of Draw2DUI: the UI object the plan widgets live under and where a plan point
/// shows on it.
/// </summary>
public static partial class Draw2DUI
{
    private static RectTransform root;

    /// <summary>
    /// "Draw2D" under the back UI layer, made on first use, so screens stay drawn over the widgets.
    /// </summary>
    public static RectTransform Root
    {
        get
        {
            if (root == null)
            {
                Transform back = Singleton<UIManager>.Instance.uiBack;
                Transform found = back.Find("Draw2D");
                if (found != null)
                {
                    root = found as RectTransform;
                }
                else
                {
                    GameObject go = new GameObject("Draw2D");
                    root = go.AddComponent<RectTransform>();
                    root.SetParent(back, false);
                    root.anchorMin = Vector2.zero;
                    root.anchorMax = Vector2.one;
                    root.sizeDelta = Vector2.zero;
                }
            }
            return root;
        }
    }

    /// <summary>
    /// Where plan point (x, z on the floor) shows under Root, seen by the current camera.
    /// </summary>
    public static Vector2 PlanToUI(Vector2 planPoint)
    {
        Camera camera = CameraControl.Instance.GetCamera(CameraControl.Instance.CurrentView);
        Vector3 screen = camera.WorldToScreenPoint(Helper.Vec2ToVec3(planPoint, HousePlanHelper.FloorHeight));
        Vector2 local;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(Root, screen, Singleton<UIManager>.Instance.uiCamera, out local);
        return local;
    }
}

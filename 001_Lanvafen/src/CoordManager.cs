using UnityEngine;

/// <summary>
/// Kind of transform handle shown on the picked object.
/// </summary>
public enum CoordType
{
    pos,
    rotate,
    scale,
    none
}

/// <summary>
/// The transform handles (move, turn, scale) on the picked object: which kind is shown, the
/// camera that draws them over the scene, and keeping them on the object.
/// </summary>
public static class CoordManager
{
    /// <summary>
    /// Layer the handles are drawn on.
    /// </summary>
    public const int CoordLayer = 28;

    public static CoordType selected = CoordType.pos;
    /// <summary>
    /// Camera drawing only the handles, placed like the main camera.
    /// </summary>
    public static Camera cam;

    /// <summary>
    /// Shows the handles of the given kind on the picked object.
    /// </summary>
    public static void Select(CoordType type)
    {
        selected = type;
        CoordinateAxis.Selectedor = type == CoordType.pos ? SelectType.move : type == CoordType.rotate ? SelectType.rotate : type == CoordType.scale ? SelectType.scale : SelectType.none;
        if (type != CoordType.none)
        {
            CoordinateAxis.InstantiateCoord((int)type);
            UpdataCoordinate();
        }
        else if (CoordinateAxis.xyz)
        {
            Object.Destroy(CoordinateAxis.xyz);
            CoordinateAxis.xyz = null;
        }
    }

    /// <summary>
    /// The handles go to the picked object again (after it moved).
    /// </summary>
    public static void UpdataCoordinate()
    {
        if (GameobjectManager.Instance)
        {
            CoordinateAxis.UpdataCoordinate();
        }
    }

    /// <summary>
    /// Makes the handle camera (once) and places it like the current main camera; mode 1 keeps it
    /// orthographic, anything else follows the main camera's projection.
    /// </summary>
    public static void SetCoordinateCamera(int mode)
    {
        Camera main = Camera.main;
        if (cam == null)
        {
            var go = new GameObject("CoordCamera");
            cam = go.AddComponent<Camera>();
            cam.cullingMask = 1 << CoordLayer;
            cam.clearFlags = CameraClearFlags.Depth;
        }
        if (main == null)
        {
            return;
        }
        cam.transform.position = main.transform.position;
        cam.transform.rotation = main.transform.rotation;
        cam.fieldOfView = main.fieldOfView;
        cam.orthographic = mode == 1 || main.orthographic;
        cam.orthographicSize = main.orthographicSize;
        cam.depth = main.depth + 1;
    }

    /// <summary>
    /// The view changed: the handle camera follows the main camera.
    /// </summary>
    public static void UpdateCam()
    {
        if (cam != null)
        {
            SetCoordinateCamera(cam.orthographic ? 1 : 0);
        }
    }
}

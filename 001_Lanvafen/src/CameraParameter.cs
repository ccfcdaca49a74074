using UnityEngine;

/// <summary>
/// Where a camera view stands, as CameraControl keeps it per plan: a position (for orbiting
/// views the point looked at) and two angles (yaw and pitch in degrees; the top view keeps its
/// view size in Angle.x).
/// </summary>
public class CameraParameter
{
    public Vector3 Position { get; set; }
    public Vector2 Angle { get; set; }
}

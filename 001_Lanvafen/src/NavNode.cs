using UnityEngine;

/// <summary>
/// One point of a walk-through route of the plan (a navigation way), in world coordinates.
/// </summary>
public class NavNode
{
    public Vector3 Position { get; set; }

    /// <summary>
    /// The same point on the plan (x, z).
    /// </summary>
    public Vector2 PlanPoint
    {
        get { return new Vector2(Position.x, Position.z); }
    }
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The inner face of one wall of one room, as the wires and pipes follow it: Start and End on the
/// floor (y = 0) in the room's ring order (this wall's End is the next wall's Start), Forward the
/// unit normal pointing into the room, Size = (face length, wall height, wall thickness). A wall
/// between two rooms gives one HydropowerWall in each room, each with its own id.
/// </summary>
public class HydropowerWall
{
    public HydropowerWall()
    {
        DoorHoles = new List<HydropowerDoorHole>();
    }

    public HydropowerWall(string id, string roomId, string planWallId, Vector3 start, Vector3 end, Vector3 forward, float height, float thickness)
        : this()
    {
        Id = id;
        RoomId = roomId;
        PlanWallId = planWallId;
        Start = start;
        End = end;
        Forward = forward;
        Size = new Vector3(Vector3.Distance(start, end), height, thickness);
    }

    public string Id { get; set; }

    public string RoomId { get; set; }

    /// <summary>
    /// Id of the plan wall (centre line) this face belongs to.
    /// </summary>
    public string PlanWallId { get; set; }

    public Vector3 Start { get; set; }

    public Vector3 End { get; set; }

    public Vector3 Forward { get; set; }

    public Vector3 Size { get; set; }

    /// <summary>
    /// The door holes in this face; each leads to NextRoomId or outside.
    /// </summary>
    public List<HydropowerDoorHole> DoorHoles { get; set; }

    /// <summary>
    /// Unit vector from Start to End on the floor plane.
    /// </summary>
    public Vector2 Direction
    {
        get
        {
            Vector2 d = Helper.Vec3ToVec2(End) - Helper.Vec3ToVec2(Start);
            return d.sqrMagnitude > 0f ? d.normalized : Vector2.zero;
        }
    }

    /// <summary>
    /// Distance on the floor plane from point to this face's segment.
    /// </summary>
    public float DistanceTo(Vector3 point)
    {
        return MyMathf.PointToLineSegment(Helper.Vec3ToVec2(Start), Helper.Vec3ToVec2(End), Helper.Vec3ToVec2(point));
    }

    public override string ToString()
    {
        return Id + " " + Start + "->" + End;
    }
}

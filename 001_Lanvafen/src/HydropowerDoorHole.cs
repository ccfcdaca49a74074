using UnityEngine;

/// <summary>
/// A door opening in one room's wall face, through which wires and pipes pass to the next room.
/// The same door seen from the next room is another HydropowerDoorHole with the same Id on that
/// room's face. Position is the middle of the opening on this face at floor level (y = 0); Height
/// is the height of the opening; Width its width along the wall.
/// </summary>
public class HydropowerDoorHole
{
    public HydropowerDoorHole()
    {
    }

    public HydropowerDoorHole(string id, HydropowerWall wall, Vector3 position, float width, float height, string nextRoomId)
    {
        Id = id;
        AttachedWall = wall;
        Position = position;
        Width = width;
        Height = height;
        NextRoomId = nextRoomId;
    }

    /// <summary>
    /// Id of the plan doorway.
    /// </summary>
    public string Id { get; set; }

    public HydropowerWall AttachedWall { get; set; }

    public Vector3 Position { get; set; }

    public float Width { get; set; }

    public float Height { get; set; }

    /// <summary>
    /// Room on the other side of the door; null when the door leads outside.
    /// </summary>
    public string NextRoomId { get; set; }

    public override string ToString()
    {
        return Id + " -> " + NextRoomId;
    }
}

using UnityEngine;

namespace House.Wall
{
    /// <summary>
    /// Kind of a door or window in the 3D wall. The values are those of DoorwayType, so a plan
    /// doorway's Type casts straight to it: doors below 10, windows from 10 up.
    /// </summary>
    public enum DoorType
    {
        /// <summary>单开门</summary>
        DKDoor = 0,
        /// <summary>双开门</summary>
        SKDoor = 1,
        /// <summary>移门</summary>
        YMDoor = 2,
        /// <summary>门洞 (opening without a door leaf)</summary>
        MDDoor = 3,
        /// <summary>普通窗 (casement window), the first window kind</summary>
        Casement = 10,
        /// <summary>落地窗</summary>
        LDWin = 11,
        /// <summary>飘窗</summary>
        PCWin = 12,
        /// <summary>窗洞 (opening without a window)</summary>
        CDWin = 13
    }

    /// <summary>
    /// What a wall holds: nothing, at least one door, or windows only.
    /// </summary>
    public enum WinDoorType
    {
        Wall = 0,
        WallDoor = 1,
        WallWin = 2
    }

    /// <summary>
    /// One opening of a 3D wall as the wall builder reads it: position (top middle point on the
    /// wall), size, sill height, kind, quarter turns and mirroring.
    /// </summary>
    public class DoorFrame
    {
        public string id;
        public Vector3 doorpos;
        public float doorwidth;
        public float doorheight;
        public float sillheight;
        public int doortype;
        public float doorangle;
        public bool doormirror;
    }
}

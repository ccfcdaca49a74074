// Stand-in for VRTK (VRTK_BasicTeleport, VRTK_PlayerObject): tags the player's objects and checks teleport destinations; no headset is driven.
using UnityEngine;

namespace VRTK
{
    /// <summary>Marks a GameObject as part of the player (headset, controller ...).</summary>
    public class VRTK_PlayerObject : MonoBehaviour
    {
        public enum ObjectTypes { Null, CameraRig, Headset, Controller, Pointer, Highlighter, Collider }

        public ObjectTypes objectType;

        /// <summary>Adds the marker to obj when it has none, and sets its type.</summary>
        public static void SetPlayerObject(GameObject obj, ObjectTypes objType)
        {
            VRTK_PlayerObject marker = obj.GetComponent<VRTK_PlayerObject>();
            if (marker == null) marker = obj.AddComponent<VRTK_PlayerObject>();
            marker.objectType = objType;
        }
    }

    /// <summary>Moves the play area to a chosen destination.</summary>
    public class VRTK_BasicTeleport : MonoBehaviour
    {
        /// <summary>
        /// A destination is valid when there is a target and it is not part of the player.
        /// </summary>
        public virtual bool ValidLocation(Transform target, Vector3 destinationPosition)
        {
            if (target == null) return false;
            return target.GetComponent<VRTK_PlayerObject>() == null;
        }
    }
}

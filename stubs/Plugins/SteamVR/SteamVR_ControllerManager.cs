// Stand-in for the SteamVR plugin 1.x (SteamVR_ControllerManager): the camera rig's two controller objects; with no headset no device is ever assigned to them.
using UnityEngine;

/// <summary>Holds the rig's left and right controller objects (set in the scene).</summary>
public class SteamVR_ControllerManager : MonoBehaviour
{
    public GameObject left;
    public GameObject right;
}

/*
 * Accepts teleport targets only where the base check passes and the height is below 0.1.
 */
using VRTK;
using UnityEngine;

public class VRTeleport : VRTK_BasicTeleport
{
  public override bool ValidLocation(Transform target, Vector3 destinationPosition)
  {
    return base.ValidLocation(target, destinationPosition) && destinationPosition.y < 0.1;
  }
}

/*
 * Moves the VR rig between activations. OnDisable records the headset's ground position and yaw
 * and resets the rig. OnEnable waits one frame, then offsets the rig so that the headset lands at
 * the recorded target. Setting Parameter or calling CorrectPosition only changes that target.
 */
using UnityEngine;
using System.Collections;

public class VRViewBehaviour : CameraBehaviour
{
  public Camera myCamera;

  private Vector3 target;
  private Vector3 angle;

  void OnEnable() {
   StartCoroutine(YieldCorrect());
  }

  IEnumerator YieldCorrect() {
   yield return null;
   // Subtracting the headset's position from the target cancels its offset within the rig, so the
   // head, not the rig origin, ends up over the target.
   var offset = this.target - this.myCamera.transform.position;
   this.transform.position = new Vector3(
     offset.x,
     this.transform.position.y,
     offset.z);
  }

  void OnDisable() {
    this.target = new Vector3(this.myCamera.transform.position.x, 0, this.myCamera.transform.position.z);
    // Only the yaw is kept, and it is stored in x.
    this.angle = new Vector3(this.myCamera.transform.eulerAngles.y,0, 0);
    transform.Find("VRTK_Setup/[CameraRig]").localPosition = Vector3.zero;
    transform.localPosition = Vector3.zero;
  }

  #region interface

  public override void CorrectPosition(Vector3 location, Vector3 size) {
    target = location;
  }

  public override CameraParameter Parameter {
    get {
      return new CameraParameter {
        Position = target,
        Angle = angle
      };
    }
    set {
      target = value.Position;
    }
  }
  #endregion
}

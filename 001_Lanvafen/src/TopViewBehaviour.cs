/*
 * Drives the orthographic top-down camera. LateUpdate pans when the input reports a double-move
 * drag, zooms with the scroll wheel, and eases both position and size toward their targets. Move
 * pans directly and keeps the target inside a bounds box that CorrectPosition or FixPosition set
 * around a center point. Parameter saves and restores the camera state, keeping the orthographic
 * size in Angle.x.
 */
using UnityEngine;

public class TopViewBehaviour : CameraBehaviour
{

  public float OrthographicSize {
    set {
      orthographicSize = value;
      myCamera.orthographicSize = value;
    }
  }

  public bool needDamping;

  private Vector3 targetPositon;
  private Camera myCamera;
  private Vector3 centerPt;
  /// <summary>
  /// Target zoom. The camera's actual orthographicSize moves toward this value each frame.
  /// </summary>
  private float orthographicSize;
  private Vector2 size;

  private void Awake() {
    targetPositon = transform.position;
    myCamera = GetComponent<Camera>();
    orthographicSize = myCamera.orthographicSize;
  }

  void LateUpdate() {
    var dragOffset = MJInput.GetDoubleMove();
    if (dragOffset != Vector2.zero) {
      Singleton<FurnitureEditModel>.Instance.UpdateDrawingEdgePoint();
      // World units per screen pixel, found by projecting two screen points 100 pixels apart at
      // the camera's depth, so a drag moves the view by the same distance on screen whatever the
      // zoom.
      float delta = Vector3.Distance(myCamera.ScreenToWorldPoint(new Vector3(0,0, myCamera.WorldToScreenPoint(transform.position).z)), myCamera.ScreenToWorldPoint(new Vector3(0, 100,myCamera.WorldToScreenPoint(transform.position).z))) / 100;
      var offset = transform.right * dragOffset.x + transform.up * dragOffset.y;
      targetPositon -= offset * delta;
    }
    transform.position = needDamping ? Vector3.Lerp(transform.position, targetPositon, Time.deltaTime * 15) : targetPositon;

    // Zoom changes in proportion to the current size: at size 10, a scroll value of 1 takes off
    // 1*0.02*10/10 = 0.02.
    orthographicSize -= MJInput.GetAxisScrollWheel() * 0.02f * orthographicSize / 10;
    orthographicSize = Mathf.Clamp(orthographicSize, 0.2f, 50);
    myCamera.orthographicSize = Mathf.Lerp(myCamera.orthographicSize, orthographicSize, Time.deltaTime * 15);
  }

  public override void Move(Vector2 offset) {
    targetPositon -= transform.right * offset.x + transform.up * offset.y;
    orthographicSize = myCamera.orthographicSize;
    // The allowed range is the area's extent plus half the visible width on each side. With size.x
    // 10, center 0, orthographic size 5 and aspect 2, x stays within [-15, 15]. The z range works
    // the same way, using the orthographic size.
    targetPositon.x = Mathf.Clamp(targetPositon.x, - size.x/ 2 - orthographicSize * myCamera.aspect + centerPt.x , size.x / 2 + centerPt.x  + orthographicSize * myCamera.aspect);
    targetPositon.z = Mathf.Clamp(targetPositon.z, -size.y / 2 - orthographicSize + centerPt.z, size.y / 2 + orthographicSize + centerPt.z);
    transform.position = targetPositon;
  }

  public override void CorrectPosition(Vector3 location, Vector3 size) {
    targetPositon = new Vector3(location.x, transform.position.y, location.z);
    centerPt = targetPositon;
    transform.position = targetPositon;
    this.size = size;
  }

  #region interface
  /// <summary>
  /// Updates the pan bounds without moving the camera, unlike CorrectPosition.
  /// </summary>
  public void FixPosition(Vector3 location, Vector3 size) {
    centerPt = location;
    this.size = size;
  }

  public override CameraParameter Parameter {
    get {
      return new CameraParameter {
        Position = targetPositon,
        Angle = new Vector2(GetComponent<Camera>().orthographicSize, 0)
      };
    }
    set {
      targetPositon = value.Position;
      transform.position = targetPositon;
      orthographicSize = value.Angle.x;
      this.GetComponent<Camera>().orthographicSize = orthographicSize;
    }
  }
  #endregion
}

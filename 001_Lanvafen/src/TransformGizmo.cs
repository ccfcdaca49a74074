// Stand-in for the runtime transform-gizmo asset (TransformGizmo): holds the mode, axis and target set on it; nothing is drawn or picked. Kept in the project because its Axis/TransformType enums live in RoomsManager.cs.
using UnityEngine;

/// <summary>
/// The move/rotate/scale handles on the camera. selectedAxis is the handle being dragged
/// (Axis.None when none); the project reads it and resets it.
/// </summary>
public class TransformGizmo : MonoBehaviour
{
    public TransformType type = TransformType.Move;
    public Axis selectedAxis = Axis.None;
    /// <summary>The object the handles act on.</summary>
    public Transform target;
    /// <summary>Set while the gizmo edits an uploaded model rather than the scene.</summary>
    public bool isModelOperation;

    /// <summary>No handle is being dragged once the gizmo is turned off.</summary>
    void OnDisable()
    {
        selectedAxis = Axis.None;
    }
}

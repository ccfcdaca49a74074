using UnityEngine;

/// <summary>
/// Marker component on a plan vertex or an area edge object. It holds the selection state that
/// VertexController and AreaEdgeController read and set; they switch the object's renderer
/// themselves.
/// </summary>
public class VertexAndLineView : MonoBehaviour
{
    /// <summary>
    /// True while the vertex or edge is selected. A new marker starts unselected.
    /// </summary>
    public bool selected;
}

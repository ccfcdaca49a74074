using UnityEngine.UI;

/// <summary>
/// An invisible graphic that still takes raycasts: stretched over a layer it makes a mask that
/// swallows clicks without drawing anything.
/// </summary>
public class Empty2Raycast : MaskableGraphic
{
    protected override void OnPopulateMesh(VertexHelper vh)
    {
        // No vertices: nothing is drawn, while raycastTarget keeps the rectangle clickable.
        vh.Clear();
    }
}

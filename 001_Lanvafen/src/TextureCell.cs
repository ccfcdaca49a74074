using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// One numbered slot of the picture grid (a child of TextureGroup named by its index). The slot
/// under the pointer is kept in publiNumber, where a dragged tile (DragTo) looks for the slot to
/// move to.
/// </summary>
public class TextureCell : MonoBehaviour, IPointerEnterHandler
{
    /// <summary>
    /// Index of the slot the pointer entered last.
    /// </summary>
    public static int publiNumber;

    public void OnPointerEnter(PointerEventData eventData)
    {
        int number;
        if (int.TryParse(transform.name, out number))
        {
            publiNumber = number;
        }
    }
}

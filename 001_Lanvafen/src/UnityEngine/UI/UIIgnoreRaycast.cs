/*
 * Rejects every hit location, so canvas raycasts pass through this UI element to whatever lies
 * behind it.
 */
using UnityEngine;

namespace UnityEngine.UI
{
    [AddComponentMenu("UI/Raycast Filters/Ignore Raycast Filter")]
    public class UIIgnoreRaycast : MonoBehaviour, ICanvasRaycastFilter
    {
        public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
        {
            return false;
        }
    }
}

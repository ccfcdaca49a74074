// Stand-in for the Unity engine (UnityEngine.UI.Mask): keeps its settings; nothing is clipped, as nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Mask : UIBehaviour, ICanvasRaycastFilter
    {

        public RectTransform rectTransform => transform as RectTransform ?? GetComponent<RectTransform>();

        public Graphic graphic => GetComponent<Graphic>();

        /// <summary>Children of an enabled mask can be hit only inside the mask's rectangle.</summary>
        public virtual bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
        {
            if (!isActiveAndEnabled) return true;
            return RectTransformUtility.RectangleContainsScreenPoint(rectTransform, sp, eventCamera);
        }
    }
}

// Stand-in for the Unity engine (UnityEngine.RectTransformUtility): screen/world/local point conversions computed from the
// RectTransform's plane and the camera (no camera = overlay canvas, where world units are screen pixels).
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        public static Ray ScreenPointToRay(Camera cam, Vector2 screenPos)
        {
            if (cam != null)
                return cam.ScreenPointToRay(new Vector3(screenPos.x, screenPos.y, 0f));
            return new Ray(new Vector3(screenPos.x, screenPos.y, -100f), Vector3.forward);
        }

        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null)
                return new Vector2(worldPoint.x, worldPoint.y);
            Vector3 p = cam.WorldToScreenPoint(worldPoint);
            return new Vector2(p.x, p.y);
        }

        /// <summary>Where the ray through screenPoint meets the rectangle's plane, in world space; false when it runs parallel to it.</summary>
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector3.zero;
            if (rect == null) return false;
            Ray ray = ScreenPointToRay(cam, screenPoint);
            var plane = new Plane(rect.rotation * Vector3.back, rect.position);
            float dist;
            if (!plane.Raycast(ray, out dist))
                return false;
            worldPoint = ray.GetPoint(dist);
            return true;
        }

        /// <summary>The same point in the rectangle's local space (relative to its pivot, as RectTransform.rect is).</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Vector3 world;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out world))
                return false;
            Vector3 local = rect.InverseTransformPoint(world);
            localPoint = new Vector2(local.x, local.y);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            return RectangleContainsScreenPoint(rect, screenPoint, null);
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector2 local;
            if (!ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out local))
                return false;
            return rect.rect.Contains(local);
        }

        /// <summary>No pixel snapping here: the rectangle as it is.</summary>
        public static Rect PixelAdjustRect(RectTransform rectTransform, Canvas canvas)
        {
            return rectTransform.rect;
        }
    }
}

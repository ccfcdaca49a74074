// Stand-in for the Unity engine (UnityEngine.RectTransform): anchors, pivot, size and a rect computed against the parent's rect.
using System;

namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 m_AnchoredPosition = Vector2.zero;
        private Vector2 m_SizeDelta = new Vector2(100f, 100f);
        private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        private float m_LocalZ;

        public RectTransform() { }

        public Vector2 anchorMin
        {
            get => m_AnchorMin;
            set { m_AnchorMin = value; hasChanged = true; }
        }

        public Vector2 anchorMax
        {
            get => m_AnchorMax;
            set { m_AnchorMax = value; hasChanged = true; }
        }

        public Vector2 anchoredPosition
        {
            get => m_AnchoredPosition;
            set { m_AnchoredPosition = value; hasChanged = true; }
        }

        public Vector3 anchoredPosition3D
        {
            get => new Vector3(m_AnchoredPosition.x, m_AnchoredPosition.y, m_LocalZ);
            set
            {
                m_AnchoredPosition = new Vector2(value.x, value.y);
                m_LocalZ = value.z;
                hasChanged = true;
            }
        }

        public Vector2 sizeDelta
        {
            get => m_SizeDelta;
            set { m_SizeDelta = value; hasChanged = true; }
        }

        public Vector2 pivot
        {
            get => m_Pivot;
            set { m_Pivot = value; hasChanged = true; }
        }

        public Vector2 offsetMin
        {
            get => new Vector2(m_AnchoredPosition.x - m_SizeDelta.x * m_Pivot.x, m_AnchoredPosition.y - m_SizeDelta.y * m_Pivot.y);
            set
            {
                Vector2 offset = value - offsetMin;
                m_SizeDelta -= offset;
                m_AnchoredPosition += new Vector2(offset.x * (1f - m_Pivot.x), offset.y * (1f - m_Pivot.y));
                hasChanged = true;
            }
        }

        public Vector2 offsetMax
        {
            get => new Vector2(m_AnchoredPosition.x + m_SizeDelta.x * (1f - m_Pivot.x), m_AnchoredPosition.y + m_SizeDelta.y * (1f - m_Pivot.y));
            set
            {
                Vector2 offset = value - offsetMax;
                m_SizeDelta += offset;
                m_AnchoredPosition += new Vector2(offset.x * m_Pivot.x, offset.y * m_Pivot.y);
                hasChanged = true;
            }
        }

        /// <summary>The parent's rect in its local space; a parent that is not a RectTransform counts as an empty rect at its origin.</summary>
        private Rect ParentRect => m_Parent is RectTransform p ? p.rect : new Rect(0f, 0f, 0f, 0f);

        /// <summary>Size of the rect: the parent's size times the anchor span, plus sizeDelta.</summary>
        private Vector2 Size
        {
            get
            {
                Rect pr = ParentRect;
                return new Vector2(pr.width * (m_AnchorMax.x - m_AnchorMin.x) + m_SizeDelta.x,
                                   pr.height * (m_AnchorMax.y - m_AnchorMin.y) + m_SizeDelta.y);
            }
        }

        public Rect rect
        {
            get
            {
                Vector2 size = Size;
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }

        /// <summary>Where the anchors put the pivot (before anchoredPosition), in the parent's local space.</summary>
        private Vector2 AnchorReference
        {
            get
            {
                Rect pr = ParentRect;
                float ax = m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x;
                float ay = m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y;
                return new Vector2(pr.x + ax * pr.width, pr.y + ay * pr.height);
            }
        }

        internal override Vector3 GetLocalPositionCore()
        {
            Vector2 a = AnchorReference;
            return new Vector3(a.x + m_AnchoredPosition.x, a.y + m_AnchoredPosition.y, m_LocalZ);
        }

        internal override void SetLocalPositionCore(Vector3 value)
        {
            Vector2 a = AnchorReference;
            m_AnchoredPosition = new Vector2(value.x - a.x, value.y - a.y);
            m_LocalZ = value.z;
        }

        /// <summary>Corners in local space: bottom-left, top-left, top-right, bottom-right.</summary>
        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            if (fourCornersArray == null || fourCornersArray.Length < 4)
            {
                Debug.LogError("Calling GetLocalCorners with an array that is null or has less than 4 elements.");
                return;
            }
            Rect r = rect;
            fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
            fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
            fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
            fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
        }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            if (fourCornersArray == null || fourCornersArray.Length < 4)
            {
                Debug.LogError("Calling GetWorldCorners with an array that is null or has less than 4 elements.");
                return;
            }
            GetLocalCorners(fourCornersArray);
            for (int i = 0; i < 4; i++) fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
        }

        /// <summary>Copies the layout values (used by Instantiate).</summary>
        internal void CopyRectFrom(RectTransform other)
        {
            m_AnchorMin = other.m_AnchorMin;
            m_AnchorMax = other.m_AnchorMax;
            m_AnchoredPosition = other.m_AnchoredPosition;
            m_SizeDelta = other.m_SizeDelta;
            m_Pivot = other.m_Pivot;
            m_LocalZ = other.m_LocalZ;
        }
    }
}

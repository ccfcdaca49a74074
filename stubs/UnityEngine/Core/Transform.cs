// Stand-in for the Unity engine (UnityEngine.Transform): hierarchy and local/world position, rotation and scale.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space
    {
        World = 0,
        Self = 1
    }

    public partial class Transform : Component, IEnumerable
    {
        // Root transforms of the scene, in sibling order.
        private static readonly List<Transform> s_roots = new List<Transform>();

        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        internal Vector3 m_LocalPosition = Vector3.zero;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;

        internal Transform() { }

        internal static void AddRoot(Transform t) => s_roots.Add(t);

        internal static Transform[] RootsSnapshot() => s_roots.ToArray();

        public bool hasChanged { get; set; } = true;

        // ---------------------------------------------------------------- local values

        // RectTransform keeps x/y as anchoredPosition; these two are the storage hooks.
        internal virtual Vector3 GetLocalPositionCore() => m_LocalPosition;
        internal virtual void SetLocalPositionCore(Vector3 value) => m_LocalPosition = value;

        public Vector3 localPosition
        {
            get => GetLocalPositionCore();
            set { SetLocalPositionCore(value); hasChanged = true; }
        }

        public Quaternion localRotation
        {
            get => m_LocalRotation;
            set { m_LocalRotation = value; hasChanged = true; }
        }

        public Vector3 localScale
        {
            get => m_LocalScale;
            set { m_LocalScale = value; hasChanged = true; }
        }

        public Vector3 localEulerAngles
        {
            get => m_LocalRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value);
        }

        // ---------------------------------------------------------------- world values

        public Vector3 position
        {
            get => m_Parent == null ? localPosition : m_Parent.TransformPoint(localPosition);
            set => localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
            set => localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        /// <summary>Product of the scales up the hierarchy (as Unity, exact only without skew).</summary>
        public Vector3 lossyScale
        {
            get
            {
                Vector3 s = m_LocalScale;
                for (Transform p = m_Parent; p != null; p = p.m_Parent)
                    s = Vector3.Scale(s, p.m_LocalScale);
                return s;
            }
        }

        public Vector3 right
        {
            get => rotation * Vector3.right;
            set => rotation = Quaternion.FromToRotation(Vector3.right, value);
        }

        public Vector3 up
        {
            get => rotation * Vector3.up;
            set => rotation = Quaternion.FromToRotation(Vector3.up, value);
        }

        public Vector3 forward
        {
            get => rotation * Vector3.forward;
            set => rotation = Quaternion.LookRotation(value);
        }

        // ---------------------------------------------------------------- conversions

        public Vector3 TransformPoint(Vector3 position)
        {
            Vector3 p = m_LocalRotation * Vector3.Scale(m_LocalScale, position) + localPosition;
            return m_Parent == null ? p : m_Parent.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 p = m_Parent == null ? position : m_Parent.InverseTransformPoint(position);
            return Div(Quaternion.Inverse(m_LocalRotation) * (p - localPosition), m_LocalScale);
        }

        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

        public Vector3 InverseTransformDirection(Vector3 direction) => Quaternion.Inverse(rotation) * direction;

        public Vector3 TransformVector(Vector3 vector)
        {
            Vector3 v = m_LocalRotation * Vector3.Scale(m_LocalScale, vector);
            return m_Parent == null ? v : m_Parent.TransformVector(v);
        }

        public Vector3 InverseTransformVector(Vector3 vector)
        {
            Vector3 v = m_Parent == null ? vector : m_Parent.InverseTransformVector(vector);
            return Div(Quaternion.Inverse(m_LocalRotation) * v, m_LocalScale);
        }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Vector3 c0 = TransformVector(Vector3.right), c1 = TransformVector(Vector3.up), c2 = TransformVector(Vector3.forward);
                Vector3 c3 = position;
                return new Matrix4x4(new Vector4(c0.x, c0.y, c0.z, 0f), new Vector4(c1.x, c1.y, c1.z, 0f),
                                     new Vector4(c2.x, c2.y, c2.z, 0f), new Vector4(c3.x, c3.y, c3.z, 1f));
            }
        }

        public Matrix4x4 worldToLocalMatrix
        {
            get
            {
                Vector3 c0 = InverseTransformVector(Vector3.right), c1 = InverseTransformVector(Vector3.up), c2 = InverseTransformVector(Vector3.forward);
                Vector3 c3 = InverseTransformPoint(Vector3.zero);
                return new Matrix4x4(new Vector4(c0.x, c0.y, c0.z, 0f), new Vector4(c1.x, c1.y, c1.z, 0f),
                                     new Vector4(c2.x, c2.y, c2.z, 0f), new Vector4(c3.x, c3.y, c3.z, 1f));
            }
        }

        /// <summary>a / b per component; a zero component of b gives 0.</summary>
        internal static Vector3 Div(Vector3 a, Vector3 b)
            => new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);

        // ---------------------------------------------------------------- movement

        public void Translate(Vector3 translation) => Translate(translation, Space.Self);

        public void Translate(Vector3 translation, Space relativeTo)
        {
            if (relativeTo == Space.World) position += translation;
            else position += TransformDirection(translation);
        }

        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z), Space.Self);

        public void Translate(float x, float y, float z, Transform relativeTo)
        {
            Vector3 translation = new Vector3(x, y, z);
            if (relativeTo != null) position += relativeTo.TransformDirection(translation);
            else position += translation;
        }

        public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);

        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(eulers.x, eulers.y, eulers.z);
            if (relativeTo == Space.Self) localRotation = m_LocalRotation * q;
            else rotation = q * rotation;
        }

        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo) => Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo);

        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            if (relativeTo == Space.Self) localRotation = m_LocalRotation * Quaternion.AngleAxis(angle, axis);
            else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            Vector3 pos = position;
            position = point + q * (pos - point);
            rotation = q * rotation;
        }

        public void LookAt(Transform target)
        {
            if (target != null) LookAt(target.position);
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 dir = worldPosition - position;
            if (dir.sqrMagnitude < 1e-12f) return;
            rotation = Quaternion.LookRotation(dir, Vector3.up);
        }

        // ---------------------------------------------------------------- hierarchy

        public Transform parent
        {
            get => m_Parent;
            // Unity logs a warning when a RectTransform's parent is set through this property and
            // suggests SetParent with worldPositionStays false; this stub gives no warning and
            // simply keeps the world position.
            set => SetParent(value, true);
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.m_Parent != null) t = t.m_Parent;
                return t;
            }
        }

        public int childCount => m_Children.Count;

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= m_Children.Count) throw new UnityException("Transform child out of bounds");
            return m_Children[index];
        }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, m_Parent)) return;
            if (parent != null && parent.IsChildOf(this))
            {
                Debug.LogError("Cannot set the parent of the GameObject '" + name + "' to one of its own children.");
                return;
            }
            GameObject go = m_GameObject;
            bool wasActive = go.activeInHierarchy;
            Vector3 worldPos = default, worldScale = default;
            Quaternion worldRot = default;
            if (worldPositionStays)
            {
                worldPos = position;
                worldRot = rotation;
                worldScale = lossyScale;
            }
            Unlink();
            m_Parent = parent;
            if (parent != null) parent.m_Children.Add(this);
            else s_roots.Add(this);
            if (worldPositionStays)
            {
                rotation = worldRot;
                position = worldPos;
                m_LocalScale = parent == null ? worldScale : Div(worldScale, parent.lossyScale);
            }
            hasChanged = true;
            if (wasActive != go.activeInHierarchy) Behaviours.RefreshSubtree(this);
        }

        private void Unlink()
        {
            if (m_Parent != null) m_Parent.m_Children.Remove(this);
            else s_roots.Remove(this);
        }

        internal void DetachFromParentForDestroy()
        {
            Unlink();
            m_Parent = null;
        }

        /// <summary>Puts an Instantiate copy (built outside the scene) into the scene.</summary>
        internal void LinkNew(Transform parent)
        {
            m_Parent = parent;
            if (parent != null) parent.m_Children.Add(this);
            else s_roots.Add(this);
        }

        internal void LinkChildNoScene(Transform child)
        {
            child.m_Parent = this;
            m_Children.Add(child);
        }

        public void DetachChildren()
        {
            foreach (Transform child in m_Children.ToArray())
                child.SetParent(null, true);
        }

        public Transform Find(string n)
        {
            if (n == null) throw new ArgumentNullException("name");
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                if (part == "..") next = current.m_Parent;
                else
                    foreach (Transform child in current.m_Children)
                        if (child.m_GameObject.name == part) { next = child; break; }
                if (next == null) return null;
                current = next;
            }
            return current;
        }

        [Obsolete("FindChild has been deprecated. Use Find instead (UnityUpgradable) -> Find([mscorlib] System.String)", false)]
        public Transform FindChild(string n) => Find(n);

        public bool IsChildOf(Transform parent)
        {
            if (parent == null) return false;
            for (Transform t = this; t != null; t = t.m_Parent)
                if (ReferenceEquals(t, parent)) return true;
            return false;
        }

        private List<Transform> SiblingList => m_Parent != null ? m_Parent.m_Children : s_roots;

        public int GetSiblingIndex() => SiblingList.IndexOf(this);

        /// <summary>
        /// Root transforms all share one list in this stub, so a root's sibling index counts every
        /// root as if only one scene were loaded; Unity orders root objects within each scene
        /// separately.
        /// </summary>
        public void SetSiblingIndex(int index)
        {
            List<Transform> list = SiblingList;
            list.Remove(this);
            if (index < 0) index = 0;
            if (index > list.Count) index = list.Count;
            list.Insert(index, this);
        }

        public void SetAsFirstSibling() => SetSiblingIndex(0);

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        /// <summary>Enumerates the children by index, as Unity does (removing a child while enumerating skips, never throws).</summary>
        public IEnumerator GetEnumerator() => new ChildEnumerator(this);

        private sealed class ChildEnumerator : IEnumerator
        {
            private readonly Transform m_Outer;
            private int m_Index = -1;
            public ChildEnumerator(Transform outer) { m_Outer = outer; }
            public object Current => m_Outer.GetChild(m_Index);
            public bool MoveNext() => ++m_Index < m_Outer.childCount;
            public void Reset() { m_Index = -1; }
        }

        /// <summary>This object and its descendants, pre-order; without inactive ones unless asked.</summary>
        internal IEnumerable<GameObject> SelfAndDescendants(bool includeInactive)
        {
            var stack = new Stack<Transform>();
            stack.Push(this);
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                GameObject go = t.m_GameObject;
                if (go == null || go.m_Destroyed) continue;
                if (!includeInactive && !go.activeInHierarchy) continue;
                yield return go;
                for (int i = t.m_Children.Count - 1; i >= 0; i--) stack.Push(t.m_Children[i]);
            }
        }

        /// <summary>Turns this Transform into a RectTransform in place (AddComponent&lt;RectTransform&gt;).</summary>
        internal RectTransform ReplaceWithRectTransform()
        {
            var rt = new RectTransform();
            GameObject go = m_GameObject;
            rt.m_GameObject = go;
            rt.m_LocalRotation = m_LocalRotation;
            rt.m_LocalScale = m_LocalScale;
            rt.m_Parent = m_Parent;
            List<Transform> siblings = SiblingList;
            int index = siblings.IndexOf(this);
            if (index >= 0) siblings[index] = rt;
            foreach (Transform child in m_Children)
            {
                child.m_Parent = rt;
                rt.m_Children.Add(child);
            }
            m_Children.Clear();
            rt.SetLocalPositionCore(m_LocalPosition);
            int ci = go.m_Components.IndexOf(this);
            go.m_Components[ci] = rt;
            go.m_Transform = rt;
            m_Destroyed = true;
            return rt;
        }
    }
}

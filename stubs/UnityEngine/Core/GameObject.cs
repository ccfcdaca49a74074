// Stand-in for the Unity engine (UnityEngine.GameObject): name, active state, layer, tag, components and the scene registry.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        private bool m_ActiveSelf = true;
        private int m_Layer;
        private string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, Type.EmptyTypes) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name ?? "New Game Object";
            bool rect = components != null && components.Contains(typeof(RectTransform));
            m_Transform = rect ? new RectTransform() : new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            Transform.AddRoot(m_Transform);
            if (components != null)
                foreach (Type t in components)
                    if (t != null && t != typeof(Transform) && t != typeof(RectTransform))
                        AddComponent(t);
        }

        /// <summary>Used by Instantiate: an object with its transform and nothing else, not yet in the scene.</summary>
        internal GameObject(string name, bool rectTransform, bool activeSelf)
        {
            this.name = name;
            m_ActiveSelf = activeSelf;
            m_Transform = rectTransform ? new RectTransform() : new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
        }

        public GameObject gameObject => this;

        public Transform transform => m_Transform;

        public int layer
        {
            get => m_Layer;
            set
            {
                if (value < 0 || value > 31)
                {
                    Debug.LogError("A game object can only be in one layer. The layer needs to be in the range [0...31]");
                    return;
                }
                m_Layer = value;
            }
        }

        /// <summary>Any tag is accepted (the project's tag table is not available).</summary>
        public string tag
        {
            get => m_Tag;
            set => m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value;
        }

        public bool CompareTag(string tag) => m_Tag == tag;

        public bool activeSelf => m_ActiveSelf;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                return !m_Destroyed;
            }
        }

        [Obsolete("gameObject.active is obsolete. Use GameObject.SetActive(), GameObject.activeSelf or GameObject.activeInHierarchy.")]
        public bool active
        {
            get => activeInHierarchy;
            set => SetActive(value);
        }

        public void SetActive(bool value)
        {
            // A destroyed object is skipped silently here, while Unity throws
            // MissingReferenceException when a destroyed GameObject is used.
            if (m_ActiveSelf == value || m_Destroyed) return;
            bool before = activeInHierarchy;
            m_ActiveSelf = value;
            if (before != activeInHierarchy)
                Behaviours.RefreshSubtree(m_Transform);
        }

        // ---------------------------------------------------------------- components

        internal Component[] ComponentsSnapshot() => m_Components.ToArray();

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (componentType == null) throw new ArgumentNullException(nameof(componentType));
            if (!typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract || componentType.IsInterface)
            {
                Debug.LogError("AddComponent asking for invalid type '" + componentType.Name + "'");
                return null;
            }
            if (componentType == typeof(Transform)) return null;
            if (componentType == typeof(RectTransform))
            {
                if (m_Transform is RectTransform) return null;
                return m_Transform.ReplaceWithRectTransform();
            }
            // Only m_Type0 is read, so only the first required type is added; Unity's
            // RequireComponent can also name m_Type1 and m_Type2 and adds each missing one.
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (req.m_Type0 != componentType && GetComponent(req.m_Type0) == null)
                    AddComponent(req.m_Type0);
            Component c = CreateComponentInstance(componentType);
            AttachComponent(c);
            Behaviours.Refresh(c);
            return c;
        }

        internal static Component CreateComponentInstance(Type type)
        {
            try
            {
                return (Component)Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                return (Component)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            }
            catch (System.Reflection.TargetInvocationException e) when (e.InnerException != null)
            {
                throw e.InnerException;
            }
        }

        internal void AttachComponent(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
            if (c is MonoBehaviour mb) Behaviours.Register(mb);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
                if (c is T t && IsAlive(c)) return t;
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (type.IsInstanceOfType(c) && IsAlive(c)) return c;
            return null;
        }

        public T[] GetComponents<T>() => m_Components.Where(IsAlive).OfType<T>().ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (GameObject go in m_Transform.SelfAndDescendants(includeInactive))
            {
                T t = go.GetComponent<T>();
                if (t != null) return t;
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            foreach (GameObject go in m_Transform.SelfAndDescendants(includeInactive))
                list.AddRange(go.GetComponents<T>());
            return list.ToArray();
        }

        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);

        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                if (!includeInactive && !t.m_GameObject.activeInHierarchy) continue;
                T c = t.m_GameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        // ---------------------------------------------------------------- messages

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in ComponentsSnapshot())
                if (c is MonoBehaviour mb && IsAlive(mb))
                    received |= Behaviours.SendMessage(mb, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // ---------------------------------------------------------------- find

        /// <summary>Finds an active GameObject by name, or by path "a/b" ("/a/b" starts at a root object).</summary>
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (name.Contains("/"))
            {
                bool fromRoot = name.StartsWith("/");
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string first = slash < 0 ? path : path.Substring(0, slash);
                string rest = slash < 0 ? null : path.Substring(slash + 1);
                IEnumerable<Transform> candidates = fromRoot
                    ? Transform.RootsSnapshot()
                    : Transform.RootsSnapshot().Concat(AllInHierarchyOrder().Select(g => g.m_Transform).Where(t => t.m_Parent != null));
                foreach (Transform t in candidates)
                {
                    if (t.m_GameObject.name != first) continue;
                    Transform found = rest == null ? t : t.Find(rest);
                    if (found != null && found.m_GameObject.activeInHierarchy) return found.m_GameObject;
                }
                return null;
            }
            foreach (GameObject go in AllInHierarchyOrder())
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        /// <summary>Every live GameObject, roots in order, each followed by its descendants (pre-order).</summary>
        internal static IEnumerable<GameObject> AllInHierarchyOrder()
        {
            foreach (Transform root in Transform.RootsSnapshot())
                foreach (GameObject go in root.SelfAndDescendants(true))
                    yield return go;
        }

        // ---------------------------------------------------------------- destruction

        internal void DestroyComponent(Component c)
        {
            if (!IsAlive(c)) return;
            if (c is MonoBehaviour mb) Behaviours.SendDestroy(mb);
            m_Components.Remove(c);
            c.m_Destroyed = true;
            if (c is MonoBehaviour mb2) Behaviours.Unregister(mb2);
            c.OnObjectDestroyed();
        }

        internal void DestroyGameObject()
        {
            if (m_Destroyed) return;
            List<GameObject> subtree = m_Transform.SelfAndDescendants(true).ToList();
            // OnDisable for everything that is enabled, then OnDestroy for what has woken up.
            foreach (GameObject go in subtree)
                foreach (Component c in go.ComponentsSnapshot())
                    if (c is MonoBehaviour mb && IsAlive(mb)) Behaviours.SendDisableForDestroy(mb);
            foreach (GameObject go in subtree)
                foreach (Component c in go.ComponentsSnapshot())
                    if (c is MonoBehaviour mb && IsAlive(mb)) Behaviours.SendDestroy(mb);
            m_Transform.DetachFromParentForDestroy();
            foreach (GameObject go in subtree)
            {
                foreach (Component c in go.ComponentsSnapshot())
                {
                    if (c.m_Destroyed) continue;
                    c.m_Destroyed = true;
                    if (c is MonoBehaviour mb) Behaviours.Unregister(mb);
                    c.OnObjectDestroyed();
                }
                go.m_Destroyed = true;
                go.OnObjectDestroyed();
            }
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public enum PrimitiveType
    {
        Sphere = 0,
        Capsule = 1,
        Cylinder = 2,
        Cube = 3,
        Plane = 4,
        Quad = 5
    }
}

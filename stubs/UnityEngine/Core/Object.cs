// Stand-in for the Unity engine (UnityEngine.Object): base of every engine object; destroyed objects compare equal to null.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSaveInEditor = 4,
        NotEditable = 8,
        DontSaveInBuild = 16,
        DontUnloadUnusedAsset = 32,
        DontSave = 52,
        HideAndDontSave = 61
    }

    public partial class Object
    {
        private static int s_nextInstanceId = 1;

        private readonly int m_InstanceId;
        private string m_Name = string.Empty;
        internal bool m_Destroyed;
        internal bool m_DontDestroyOnLoad;

        public Object()
        {
            m_InstanceId = s_nextInstanceId++;
        }

        public string name
        {
            get => GetNameCore();
            set => SetNameCore(value);
        }

        internal virtual string GetNameCore() => m_Name;
        internal virtual void SetNameCore(string value) => m_Name = value ?? string.Empty;

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() => m_InstanceId;

        public override string ToString() => IsAlive(this) ? name + " (" + GetType().FullName + ")" : "null";

        public override bool Equals(object other)
        {
            if (other is Object o) return this == o;
            if (other == null) return !IsAlive(this);
            return false;
        }

        public override int GetHashCode() => m_InstanceId;

        internal static bool IsAlive(Object o) => !ReferenceEquals(o, null) && !o.m_Destroyed;

        public static bool operator ==(Object x, Object y)
        {
            bool xAlive = IsAlive(x), yAlive = IsAlive(y);
            if (!xAlive && !yAlive) return true;
            if (!xAlive || !yAlive) return false;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public static implicit operator bool(Object exists) => IsAlive(exists);

        /// <summary>Called once when the object is destroyed (after OnDestroy of scripts). Stand-in parts may override it.</summary>
        internal virtual void OnObjectDestroyed() { }

        /// <summary>Copy for Instantiate of a non-scene object (material, texture, scriptable object...).</summary>
        internal virtual Object CloneForInstantiate()
        {
            return ObjectCloner.CloneStandalone(this);
        }

        // ---------------------------------------------------------------- Instantiate

        public static Object Instantiate(Object original)
        {
            CheckOriginal(original);
            return ObjectCloner.Instantiate(original, null, false, null, null);
        }

        public static Object Instantiate(Object original, Transform parent) => Instantiate(original, parent, false);

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            CheckOriginal(original);
            return ObjectCloner.Instantiate(original, parent, instantiateInWorldSpace, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            CheckOriginal(original);
            return ObjectCloner.Instantiate(original, null, true, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent, false);

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
            => (T)Instantiate((Object)original, parent, worldPositionStays);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => (T)Instantiate((Object)original, position, rotation);

        private static void CheckOriginal(Object original)
        {
            if (!IsAlive(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
        }

        // ---------------------------------------------------------------- Destroy

        /// <summary>Destroys the object at the end of the current frame (or after <paramref name="t"/> seconds).</summary>
        public static void Destroy(Object obj, float t)
        {
            if (!IsAlive(obj)) return;
            PlayerLoopHost.ScheduleDestroy(obj, t);
        }

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        /// <summary>
        /// This stub ignores allowDestroyingAssets and destroys any live object. Unity refuses to
        /// destroy an asset unless the argument is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (!IsAlive(obj)) return;
            DestroyNow(obj);
        }

        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);

        internal static void DestroyNow(Object obj)
        {
            if (!IsAlive(obj)) return;
            switch (obj)
            {
                case GameObject go:
                    go.DestroyGameObject();
                    break;
                case Transform tr:
                    Debug.LogError("Can't destroy Transform component of '" + tr.gameObject.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead. Destroying the transform component is not allowed.");
                    break;
                case Component c:
                    c.gameObject.DestroyComponent(c);
                    break;
                default:
                    obj.m_Destroyed = true;
                    if (obj is ScriptableObject so) so.SendDestroyMessages();
                    obj.OnObjectDestroyed();
                    break;
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            if (!IsAlive(target)) return;
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.m_DontDestroyOnLoad = true;
            else target.m_DontDestroyOnLoad = true;
        }

        // ---------------------------------------------------------------- Find

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in EnumerateSceneObjects(type, false))
                return o;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (Object o in EnumerateSceneObjects(typeof(T), false)) list.Add((T)o);
            return list.ToArray();
        }

        internal static IEnumerable<Object> EnumerateSceneObjects(Type type, bool includeInactive)
        {
            foreach (GameObject go in GameObject.AllInHierarchyOrder())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (type.IsAssignableFrom(typeof(GameObject)))
                    yield return go;
                foreach (Component c in go.ComponentsSnapshot())
                    if (IsAlive(c) && type.IsInstanceOfType(c))
                        yield return c;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAssignableFrom(typeof(ScriptableObject)))
            {
                foreach (ScriptableObject so in ScriptableObject.LiveInstances())
                    if (type.IsInstanceOfType(so))
                        yield return so;
            }
        }
    }
}

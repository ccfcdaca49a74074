// Stand-in for the Unity engine (Object.Instantiate): copies a GameObject hierarchy with its components; references into the copied hierarchy point at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

#pragma warning disable SYSLIB0050 // Unity's serialization rules read the [Serializable]/[NonSerialized] flags
namespace UnityEngine
{
    /// <summary>
    /// Copies what Unity would serialize. Scripts from other assemblies: public or [SerializeField] fields that are not
    /// [NonSerialized], static or readonly, of a serializable type (primitive, string, enum, engine struct, Object reference,
    /// [Serializable] class/struct, array or List of those). Engine stand-in types (this assembly) keep their state in private
    /// fields, so all their fields are copied. Delegates are never copied (the copy keeps what its constructor set).
    /// References to objects inside the copied hierarchy are remapped to the copies; other references are shared.
    /// </summary>
    internal static class ObjectCloner
    {
        private const int MaxDepth = 10;
        private static readonly Assembly s_engineAssembly = typeof(Object).Assembly;
        private static readonly Dictionary<Type, FieldInfo[]> s_fieldCache = new Dictionary<Type, FieldInfo[]>();

        private sealed class Context
        {
            public readonly Dictionary<object, object> Map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
        }

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            switch (original)
            {
                case GameObject go:
                    return CloneGameObject(go, parent, worldSpace, position, rotation);
                case Component c:
                {
                    var ctx = new Context();
                    GameObject copy = CloneGameObject(c.gameObject, parent, worldSpace, position, rotation, ctx);
                    return ctx.Map.TryGetValue(c, out object mapped) ? (Object)mapped : copy.GetComponent(c.GetType());
                }
                default:
                {
                    Object copy = original.CloneForInstantiate();
                    if (copy != null) copy.name = original.name + "(Clone)";
                    return copy;
                }
            }
        }

        private static GameObject CloneGameObject(GameObject original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
            => CloneGameObject(original, parent, worldSpace, position, rotation, new Context());

        private static GameObject CloneGameObject(GameObject original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation, Context ctx)
        {
            Transform srcT = original.transform;
            // World pose of the original, read before anything changes.
            Vector3 worldPos = srcT.position;
            Quaternion worldRot = srcT.rotation;
            Vector3 worldScale = srcT.lossyScale;

            GameObject root = BuildHierarchy(original, ctx);
            var pairs = new List<(Component src, Component dst)>();
            CollectComponents(original, root, ctx, pairs);
            foreach (var (src, dst) in pairs)
                CopyComponentState(src, dst, ctx);

            root.name = original.name + "(Clone)";
            Transform t = root.transform;
            t.LinkNew(parent);
            if (position.HasValue)
            {
                t.rotation = rotation ?? Quaternion.identity;
                t.position = position.Value;
            }
            else if (parent == null || worldSpace)
            {
                t.rotation = worldRot;
                t.position = worldPos;
                t.localScale = parent == null ? worldScale : Transform.Div(worldScale, parent.lossyScale);
            }
            // Otherwise the local values copied from the original stay, relative to the new parent.

            Behaviours.RefreshSubtree(t);
            return root;
        }

        /// <summary>Creates the copy's GameObjects and Transforms (no scripts yet), outside the scene.</summary>
        private static GameObject BuildHierarchy(GameObject src, Context ctx)
        {
            Transform st = src.transform;
            var dst = new GameObject(src.name, st is RectTransform, src.activeSelf);
            dst.layer = src.layer;
            dst.tag = src.tag;
            dst.hideFlags = src.hideFlags;
            Transform dt = dst.transform;
            dt.m_LocalRotation = st.m_LocalRotation;
            dt.m_LocalScale = st.m_LocalScale;
            if (st is RectTransform srt) ((RectTransform)dt).CopyRectFrom(srt);
            else dt.m_LocalPosition = st.m_LocalPosition;
            ctx.Map[src] = dst;
            ctx.Map[st] = dt;
            foreach (Transform child in st.m_Children)
            {
                if (!Object.IsAlive(child.m_GameObject)) continue;
                GameObject dc = BuildHierarchy(child.m_GameObject, ctx);
                dt.LinkChildNoScene(dc.transform);
            }
            return dst;
        }

        private static void CollectComponents(GameObject src, GameObject dst, Context ctx, List<(Component, Component)> pairs)
        {
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || !Object.IsAlive(c)) continue;
                Component copy = GameObject.CreateComponentInstance(c.GetType());
                copy.m_GameObject = dst;
                dst.m_Components.Add(copy);
                ctx.Map[c] = copy;
                pairs.Add((c, copy));
            }
            Transform st = src.transform, dt = dst.transform;
            for (int i = 0, j = 0; i < st.m_Children.Count; i++)
            {
                GameObject sc = st.m_Children[i].m_GameObject;
                if (!Object.IsAlive(sc)) continue;
                CollectComponents(sc, dt.m_Children[j++].m_GameObject, ctx, pairs);
            }
        }

        private static void CopyComponentState(Component src, Component dst, Context ctx)
        {
            if (src is Behaviour sb) ((Behaviour)dst).m_Enabled = sb.m_Enabled;
            dst.hideFlags = src.hideFlags;
            CopyFields(src, dst, src.GetType(), ctx, 0);
            if (dst is MonoBehaviour mb) Behaviours.Register(mb);
        }

        /// <summary>Instantiate of a non-scene object (ScriptableObject, Material, Texture...).</summary>
        internal static Object CloneStandalone(Object original)
        {
            var ctx = new Context();
            Object copy = (Object)CreateInstance(original.GetType());
            ctx.Map[original] = copy;
            copy.hideFlags = original.hideFlags;
            CopyFields(original, copy, original.GetType(), ctx, 0);
            if (copy is ScriptableObject so) so.Register();
            return copy;
        }

        private static object CreateInstance(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        private static bool IsCoreType(Type t)
            => t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
               || t == typeof(ScriptableObject) || t == typeof(object) || t == typeof(ValueType);

        /// <summary>The fields to copy for objects of this type, from the type up to (not including) the core engine classes.</summary>
        private static FieldInfo[] FieldsToCopy(Type type)
        {
            lock (s_fieldCache)
            {
                if (s_fieldCache.TryGetValue(type, out FieldInfo[] cached)) return cached;
                var list = new List<FieldInfo>();
                for (Type t = type; t != null && !IsCoreType(t); t = t.BaseType)
                {
                    bool engine = t.Assembly == s_engineAssembly;
                    foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                        if (engine) { list.Add(f); continue; }
                        if (UnitySerialization.IsSerializedField(f)) list.Add(f);
                    }
                }
                FieldInfo[] arr = list.ToArray();
                s_fieldCache[type] = arr;
                return arr;
            }
        }

        private static void CopyFields(object src, object dst, Type type, Context ctx, int depth)
        {
            foreach (FieldInfo f in FieldsToCopy(type))
            {
                try
                {
                    object value = f.GetValue(src);
                    f.SetValue(dst, CopyValue(value, ctx, depth + 1));
                }
                catch (Exception e) when (e is ArgumentException || e is FieldAccessException || e is NotSupportedException || e is MissingMethodException || e is TargetInvocationException)
                {
                    // A field that cannot be copied keeps what the copy's constructor set.
                }
            }
        }

        private static object CopyValue(object value, Context ctx, int depth)
        {
            // A null field of a [Serializable] class type stays null in the copy here. Unity's
            // serialization instead gives such a field a fresh default instance after Instantiate.
            if (value == null) return null;
            if (value is Object uo) return ctx.Map.TryGetValue(uo, out object mapped) ? mapped : uo;
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || value is decimal) return value;
            if (value is Delegate) return null;
            if (depth > MaxDepth) return value;
            if (t.IsValueType)
            {
                if (t.Assembly == s_engineAssembly || t.Namespace?.StartsWith("System") == true) return value;
                object boxed = CreateInstance(t);
                CopyFields(value, boxed, t, ctx, depth);
                return boxed;
            }
            // Here, two fields that share one [Serializable] class instance still share a single
            // copy, because the context map remembers each source object. Unity's plain
            // serialization copies such instances by value, so each field would get its own copy
            // unless the field is marked [SerializeReference].
            if (ctx.Map.TryGetValue(value, out object seen)) return seen;
            if (value is Array arr)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                ctx.Map[value] = copy;
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), ctx, depth + 1), i);
                return copy;
            }
            if (value is IDictionary dict && t.GetConstructor(Type.EmptyTypes) != null)
            {
                var copy = (IDictionary)Activator.CreateInstance(t);
                ctx.Map[value] = copy;
                foreach (DictionaryEntry e in dict)
                    copy[CopyValue(e.Key, ctx, depth + 1)] = CopyValue(e.Value, ctx, depth + 1);
                return copy;
            }
            if (value is IList list && t.IsGenericType && t.GetConstructor(Type.EmptyTypes) != null)
            {
                var copy = (IList)Activator.CreateInstance(t);
                ctx.Map[value] = copy;
                foreach (object item in list)
                {
                    if (item is Delegate) continue;
                    copy.Add(CopyValue(item, ctx, depth + 1));
                }
                return copy;
            }
            bool engineType = t.Assembly == s_engineAssembly;
            bool serializable = (t.Attributes & TypeAttributes.Serializable) != 0 && t.Namespace?.StartsWith("System") != true;
            if (engineType || serializable)
            {
                object copy = CreateInstance(t);
                ctx.Map[value] = copy;
                CopyFields(value, copy, t, ctx, depth);
                return copy;
            }
            // Other classes (collections of the framework, closures...) are shared.
            return value;
        }
    }
}

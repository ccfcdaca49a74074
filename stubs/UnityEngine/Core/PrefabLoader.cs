// Stand-in for the Unity engine (prefab assets): reads a prefab described as a JSON object tree and builds it as a
// template outside the scene; Instantiate copies it, and Awake/OnEnable/Start run on the copy only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    /// <summary>
    /// A prefab file: {"name", "active" (true), "rect" (RectTransform; default the parent's, true at the root),
    /// "layer", "tag", "primitive" (a built-in shape's mesh, renderer and collider), "components": [{"type": class name,
    /// "enabled", member: value, ...}], "children": [...]}. A member is a field or a settable property; a value for an
    /// Object member names a path inside the prefab ("" is the root), else a resource path; vectors and colours are arrays.
    /// </summary>
    internal static class PrefabLoader
    {
        private static readonly JsonSerializer s_serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            ContractResolver = UnityJson.Settings.ContractResolver,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            Converters = { new VectorArrayConverter() },
        });

        /// <summary>True for a JSON file that describes a prefab rather than a material or data.</summary>
        internal static bool IsPrefab(JObject json) => json["components"] != null || json["children"] != null || json["primitive"] != null;

        internal static GameObject Load(string file) => Load(JObject.Parse(File.ReadAllText(file)), Path.GetFileNameWithoutExtension(file));

        /// <summary>A template from a prefab description (the name when it has none).</summary>
        internal static GameObject Load(JObject json, string name)
        {
            var members = new List<(Component, JObject, GameObject)>();
            GameObject root = Build(json, name, true, members);
            foreach (var (component, spec, _) in members)
            {
                foreach (JProperty p in spec.Properties())
                {
                    // A behaviour's flag is set as it is built (no OnEnable on a template); a collider's or renderer's like any member.
                    if (p.Name == "type" || p.Name == "enabled" && component is Behaviour) continue;
                    SetMember(component, p.Name, p.Value, root);
                }
            }
            return root;
        }

        private static GameObject Build(JObject json, string defaultName, bool parentRect, List<(Component, JObject, GameObject)> members)
        {
            bool rect = (bool?)json["rect"] ?? parentRect;
            var go = new GameObject((string)json["name"] ?? defaultName, rect, (bool?)json["active"] ?? true);
            if (json["layer"] != null) go.layer = (int)json["layer"];
            if (json["tag"] != null) go.tag = (string)json["tag"];
            if (json["primitive"] != null)
            {
                GameObject shape = GameObject.CreatePrimitive(Enum.Parse<PrimitiveType>((string)json["primitive"], true));
                foreach (Component c in shape.m_Components.Where(c => !(c is Transform)))
                {
                    Attach(go, c);
                }
                shape.m_Components.RemoveAll(c => !(c is Transform));
                Object.DestroyImmediate(shape);
            }
            if (json["components"] is JArray components)
            {
                foreach (JObject spec in components.OfType<JObject>())
                {
                    string typeName = (string)spec["type"];
                    Type type = FindType(typeName) ?? throw new InvalidDataException("prefab " + go.name + ": no component type " + typeName);
                    Component c = typeof(Transform).IsAssignableFrom(type) ? go.transform : go.GetComponent(type);
                    if (c == null || c.GetType() != type && !(c is Transform))
                    {
                        c = GameObject.CreateComponentInstance(type);
                        Attach(go, c);
                    }
                    if (c is Behaviour b && spec["enabled"] != null) b.m_Enabled = (bool)spec["enabled"];
                    members.Add((c, spec, go));
                }
            }
            if (json["children"] is JArray children)
            {
                foreach (JObject child in children.OfType<JObject>())
                {
                    go.transform.LinkChildNoScene(Build(child, "GameObject", rect, members).transform);
                }
            }
            return go;
        }

        // Not AttachComponent: a template's behaviours are not registered with the player loop.
        private static void Attach(GameObject go, Component c)
        {
            c.m_GameObject = go;
            go.m_Components.Add(c);
        }

        private static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();

        /// <summary>A component class by its full or short name: the program's assemblies first, then the engine's.</summary>
        private static Type FindType(string name)
        {
            if (name == null) return null;
            lock (s_types)
            {
                if (s_types.TryGetValue(name, out Type known)) return known;
                Type found = null;
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies().OrderBy(a => a == typeof(Object).Assembly ? 1 : 0))
                {
                    Type[] types;
                    try { types = a.GetTypes(); }
                    catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                    found = types.FirstOrDefault(t => typeof(Component).IsAssignableFrom(t) && (t.FullName == name || t.Name == name));
                    if (found != null) break;
                }
                if (found != null) s_types[name] = found;
                return found;
            }
        }

        private static void SetMember(object target, string name, JToken value, GameObject root)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f != null)
                {
                    f.SetValue(target, Convert(value, f.FieldType, root));
                    return;
                }
            }
            PropertyInfo p = target.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public);
            if (p == null || !p.CanWrite) throw new InvalidDataException("prefab " + root.name + ": " + target.GetType().Name + " has no member " + name);
            p.SetValue(target, Convert(value, p.PropertyType, root));
        }

        private static object Convert(JToken value, Type type, GameObject root)
        {
            if (value == null || value.Type == JTokenType.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (typeof(Object).IsAssignableFrom(type)) return Reference((string)value, type, root);
            Type element = type.IsArray ? type.GetElementType() : type.IsGenericType && typeof(IList).IsAssignableFrom(type) ? type.GetGenericArguments()[0] : null;
            if (element != null && value is JArray array && NeedsOwnReading(element))
            {
                var items = array.Select(v => Convert(v, element, root)).ToList();
                if (type.IsArray)
                {
                    Array result = Array.CreateInstance(element, items.Count);
                    for (int i = 0; i < items.Count; i++) result.SetValue(items[i], i);
                    return result;
                }
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in items) list.Add(item);
                return list;
            }
            if (value is JObject obj && NeedsOwnReading(type))
            {
                object instance = Activator.CreateInstance(type, true);
                foreach (JProperty p in obj.Properties()) SetMember(instance, p.Name, p.Value, root);
                return instance;
            }
            return value.ToObject(type, s_serializer);
        }

        /// <summary>Object references and classes that may hold them are read here; plain data goes to the serializer.</summary>
        private static bool NeedsOwnReading(Type type)
            => typeof(Object).IsAssignableFrom(type) || (!type.IsPrimitive && !type.IsEnum && type != typeof(string)
               && type.Assembly != typeof(Object).Assembly && type.Namespace?.StartsWith("System") != true && !type.IsArray);

        /// <summary>A path inside the prefab ("" the root), else an asset from the resources.</summary>
        private static Object Reference(string path, Type type, GameObject root)
        {
            if (path == null) return null;
            Transform found = path.Length == 0 || path == "." ? root.transform : root.transform.Find(path);
            if (found != null)
            {
                if (type == typeof(GameObject) || type == typeof(Object)) return found.gameObject;
                if (typeof(Component).IsAssignableFrom(type)) return found.gameObject.GetComponent(type);
            }
            return Resources.Load(path, type);
        }

        /// <summary>Vectors, quaternions and colours written as arrays of numbers.</summary>
        private sealed class VectorArrayConverter : JsonConverter
        {
            public override bool CanConvert(Type t) => t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Vector4) || t == typeof(Color) || t == typeof(Quaternion);

            public override object ReadJson(JsonReader reader, Type t, object existing, JsonSerializer serializer)
            {
                JToken token = JToken.Load(reader);
                float[] v = token is JArray a ? a.Select(x => (float)x).ToArray() : new float[0];
                float At(int i, float d) => i < v.Length ? v[i] : d;
                if (t == typeof(Vector2)) return new Vector2(At(0, 0), At(1, 0));
                if (t == typeof(Vector3)) return new Vector3(At(0, 0), At(1, 0), At(2, 0));
                if (t == typeof(Vector4)) return new Vector4(At(0, 0), At(1, 0), At(2, 0), At(3, 0));
                if (t == typeof(Quaternion)) return Quaternion.Euler(At(0, 0), At(1, 0), At(2, 0));
                return new Color(At(0, 1), At(1, 1), At(2, 1), At(3, 1));
            }

            public override bool CanWrite => false;

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => throw new NotSupportedException();
        }
    }
}

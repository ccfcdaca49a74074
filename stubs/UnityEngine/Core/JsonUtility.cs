// Stand-in for the Unity engine (UnityEngine.JsonUtility and Unity's field serialization rules): JSON through Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

#pragma warning disable SYSLIB0050 // Unity's serialization rules read the [Serializable]/[NonSerialized] flags
namespace UnityEngine
{
    /// <summary>Which fields Unity serializes: public or [SerializeField], not static/readonly/[NonSerialized], of a serializable type.</summary>
    internal static class UnitySerialization
    {
        private static readonly Assembly s_engineAssembly = typeof(Object).Assembly;

        internal static bool IsSerializedField(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral) return false;
            if ((f.Attributes & FieldAttributes.NotSerialized) != 0) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) return false;
            return IsSerializableType(f.FieldType, true);
        }

        internal static bool IsSerializableType(Type t, bool allowCollection)
        {
            // decimal counts as serializable here, but Unity's serializer does not store decimal
            // fields.
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.IsArray)
                return allowCollection && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), false);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return allowCollection && IsSerializableType(t.GetGenericArguments()[0], false);
            if (t.IsValueType && t.Assembly == s_engineAssembly) return true;
            if (t.IsInterface || t.IsAbstract || t == typeof(object)) return false;
            if (t.Assembly == s_engineAssembly && t.IsClass) return true;
            return (t.Attributes & TypeAttributes.Serializable) != 0 && t.Namespace?.StartsWith("System") != true;
        }

        /// <summary>The serialized fields of a type, base classes first.</summary>
        internal static List<FieldInfo> SerializedFields(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(ValueType); t = t.BaseType)
                chain.Insert(0, t);
            var fields = new List<FieldInfo>();
            foreach (Type t in chain)
            {
                if (t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject)) continue;
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (IsSerializedField(f)) fields.Add(f);
            }
            return fields;
        }
    }

    /// <summary>Newtonsoft settings that see exactly the fields Unity serializes (no properties).</summary>
    internal static class UnityJson
    {
        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldResolver(),
            Formatting = Formatting.None,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            Converters = { new ObjectReferenceConverter() },
        };

        private sealed class FieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                if (objectType.IsPrimitive || objectType == typeof(string)) return base.GetSerializableMembers(objectType);
                return UnitySerialization.SerializedFields(objectType).ConvertAll(f => (MemberInfo)f);
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = true;
                p.Writable = true;
                p.Ignored = false;
                return p;
            }
        }

        /// <summary>Object references: written as {"instanceID":n} as Unity does; read from a resource path string (else null).</summary>
        private sealed class ObjectReferenceConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) => typeof(Object).IsAssignableFrom(objectType);

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                JToken token = JToken.Load(reader);
                if (token.Type == JTokenType.String) return Resources.Load((string)token, objectType);
                return null;
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("instanceID");
                writer.WriteValue(value is Object o && Object.IsAlive(o) ? o.GetInstanceID() : 0);
                writer.WriteEndObject();
            }
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// Only ToJson(object) exists here; Unity's JsonUtility also has ToJson(object, bool
        /// prettyPrint), FromJson and FromJsonOverwrite.
        /// </summary>
        public static string ToJson(object obj)
        {
            if (obj == null) return string.Empty;
            return JsonConvert.SerializeObject(obj, UnityJson.Settings);
        }
    }
}

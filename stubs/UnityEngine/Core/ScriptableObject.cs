// Stand-in for the Unity engine (UnityEngine.ScriptableObject, UnityEngine.TextAsset): data assets.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        private static readonly List<WeakReference<ScriptableObject>> s_live = new List<WeakReference<ScriptableObject>>();

        public ScriptableObject() { }

        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("Instance of " + type?.Name + " couldn't be created because it is not a ScriptableObject type.");
                return null;
            }
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.Register();
            so.SendMessageIfDefined("Awake");
            so.SendMessageIfDefined("OnEnable");
            return so;
        }

        internal void Register()
        {
            lock (s_live)
            {
                s_live.RemoveAll(w => !w.TryGetTarget(out ScriptableObject o) || o.m_Destroyed);
                s_live.Add(new WeakReference<ScriptableObject>(this));
            }
        }

        internal static List<ScriptableObject> LiveInstances()
        {
            var list = new List<ScriptableObject>();
            lock (s_live)
                foreach (var w in s_live)
                    if (w.TryGetTarget(out ScriptableObject o) && !o.m_Destroyed) list.Add(o);
            return list;
        }

        internal void SendDestroyMessages()
        {
            SendMessageIfDefined("OnDisable");
            SendMessageIfDefined("OnDestroy");
        }

        internal void SendLoadedMessages()
        {
            SendMessageIfDefined("Awake");
            SendMessageIfDefined("OnEnable");
        }

        private void SendMessageIfDefined(string name)
        {
            MethodInfo mi = Behaviours.FindMethod(GetType(), name, 0);
            if (mi != null) Behaviours.InvokeMethod(this, mi, null);
        }
    }

    public class TextAsset : Object
    {
        private readonly byte[] m_Bytes;
        private string m_Text;

        public TextAsset() : this(string.Empty) { }

        public TextAsset(string text)
        {
            m_Text = text ?? string.Empty;
            m_Bytes = Encoding.UTF8.GetBytes(m_Text);
        }

        internal TextAsset(byte[] bytes, string name)
        {
            m_Bytes = bytes ?? Array.Empty<byte>();
            this.name = name;
        }

        /// <summary>The file as text (UTF-8; a byte-order mark is dropped).</summary>
        public string text
        {
            get
            {
                if (m_Text == null)
                {
                    int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
                    m_Text = Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
                }
                return m_Text;
            }
        }

        public override string ToString() => text;
    }
}

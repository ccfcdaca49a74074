// Stand-in for the Unity engine (UnityEngine.Material): a shader plus named properties, keywords and tags kept in dictionaries; nothing is drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum MaterialGlobalIlluminationFlags
    {
        None = 0,
        RealtimeEmissive = 1,
        BakedEmissive = 2,
        AnyEmissive = 3,
        EmissiveIsBlack = 4,
    }

    public class Material : Object
    {
        private Shader m_Shader;
        private Dictionary<int, float> m_Floats = new Dictionary<int, float>();
        private Dictionary<int, Color> m_Colors = new Dictionary<int, Color>();
        private Dictionary<int, Vector4> m_Vectors = new Dictionary<int, Vector4>();
        private Dictionary<int, Texture> m_Textures = new Dictionary<int, Texture>();
        private Dictionary<int, Vector2> m_TexScales = new Dictionary<int, Vector2>();
        private Dictionary<int, Vector2> m_TexOffsets = new Dictionary<int, Vector2>();
        private HashSet<string> m_Keywords = new HashSet<string>();
        private Dictionary<string, string> m_Tags = new Dictionary<string, string>();
        private int m_RenderQueue = -1;

        private static readonly int s_Color = Shader.PropertyToID("_Color");
        private static readonly int s_MainTex = Shader.PropertyToID("_MainTex");

        public Material(Shader shader)
        {
            m_Shader = shader;
            name = string.Empty;
        }

        /// <summary>A copy of the source material: shader, properties, keywords, tags, queue and name.</summary>
        public Material(Material source)
        {
            if (source == null) throw new System.ArgumentNullException(nameof(source));
            m_Shader = source.m_Shader;
            CopyFrom(source);
            m_RenderQueue = source.m_RenderQueue;
            name = source.name;
        }

        /// <summary>Instantiate gives an independent copy (own dictionaries).</summary>
        internal override Object CloneForInstantiate() => new Material(this);

        public Shader shader
        {
            get => m_Shader;
            set => m_Shader = value;
        }

        public Color color
        {
            get => GetColor(s_Color);
            set => SetColor(s_Color, value);
        }

        public Texture mainTexture
        {
            get => GetTexture(s_MainTex);
            set => SetTexture(s_MainTex, value);
        }

        public Vector2 mainTextureScale
        {
            get => GetTextureScale(s_MainTex);
            set => SetTextureScale(s_MainTex, value);
        }

        public Vector2 mainTextureOffset
        {
            get => GetTextureOffset(s_MainTex);
            set => SetTextureOffset(s_MainTex, value);
        }

        /// <summary>The queue set on the material, or the shader's own (-1 asks for the shader's).</summary>
        public int renderQueue
        {
            get => m_RenderQueue >= 0 ? m_RenderQueue : (m_Shader != null ? m_Shader.renderQueue : 2000);
            set => m_RenderQueue = value;
        }

        public MaterialGlobalIlluminationFlags globalIlluminationFlags { get; set; } = MaterialGlobalIlluminationFlags.EmissiveIsBlack;
        public bool enableInstancing { get; set; }
        /// <summary>
        /// The count is fixed at one here, whereas Unity returns the number of passes the shader
        /// has.
        /// </summary>
        public int passCount => 1;

        // ---- colors
        public void SetColor(string name, Color value) => SetColor(Shader.PropertyToID(name), value);
        public void SetColor(int nameID, Color value) => m_Colors[nameID] = value;
        public Color GetColor(string name) => GetColor(Shader.PropertyToID(name));

        public Color GetColor(int nameID)
        {
            if (m_Colors.TryGetValue(nameID, out var c)) return c;
            if (m_Vectors.TryGetValue(nameID, out var v)) return new Color(v.x, v.y, v.z, v.w);
            if (m_Shader != null && m_Shader.DefaultColors.TryGetValue(nameID, out c)) return c;
            return new Color(0, 0, 0, 0);
        }

        // ---- vectors (shared storage with colors, as in the engine)
        public void SetVector(string name, Vector4 value) => SetVector(Shader.PropertyToID(name), value);
        public void SetVector(int nameID, Vector4 value)
        {
            m_Vectors[nameID] = value;
            m_Colors.Remove(nameID);
        }

        public Vector4 GetVector(string name) => GetVector(Shader.PropertyToID(name));

        public Vector4 GetVector(int nameID)
        {
            if (m_Vectors.TryGetValue(nameID, out var v)) return v;
            Color c = GetColor(nameID);
            return new Vector4(c.r, c.g, c.b, c.a);
        }

        // ---- floats and ints (ints are kept as floats, as the engine does)
        public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);
        public void SetFloat(int nameID, float value) => m_Floats[nameID] = value;
        public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));

        public float GetFloat(int nameID)
        {
            if (m_Floats.TryGetValue(nameID, out var f)) return f;
            if (m_Shader != null && m_Shader.DefaultFloats.TryGetValue(nameID, out f)) return f;
            return 0f;
        }

        public void SetInt(string name, int value) => SetFloat(name, value);
        public void SetInt(int nameID, int value) => SetFloat(nameID, value);
        public int GetInt(string name) => (int)GetFloat(name);
        public int GetInt(int nameID) => (int)GetFloat(nameID);

        // ---- textures
        public void SetTexture(string name, Texture value) => SetTexture(Shader.PropertyToID(name), value);
        public void SetTexture(int nameID, Texture value) => m_Textures[nameID] = value;
        public Texture GetTexture(string name) => GetTexture(Shader.PropertyToID(name));

        public Texture GetTexture(int nameID)
        {
            if (m_Textures.TryGetValue(nameID, out var t) && t != null) return t;
            return null;
        }

        public void SetTextureScale(string name, Vector2 value) => SetTextureScale(Shader.PropertyToID(name), value);
        public void SetTextureScale(int nameID, Vector2 value) => m_TexScales[nameID] = value;
        public Vector2 GetTextureScale(string name) => GetTextureScale(Shader.PropertyToID(name));
        public Vector2 GetTextureScale(int nameID) => m_TexScales.TryGetValue(nameID, out var v) ? v : new Vector2(1f, 1f);

        public void SetTextureOffset(string name, Vector2 value) => SetTextureOffset(Shader.PropertyToID(name), value);
        public void SetTextureOffset(int nameID, Vector2 value) => m_TexOffsets[nameID] = value;
        public Vector2 GetTextureOffset(string name) => GetTextureOffset(Shader.PropertyToID(name));
        public Vector2 GetTextureOffset(int nameID) => m_TexOffsets.TryGetValue(nameID, out var v) ? v : new Vector2(0f, 0f);

        /// <summary>True if the shader declares the property or a value has been set on this material.</summary>
        public bool HasProperty(string name) => HasProperty(Shader.PropertyToID(name));

        public bool HasProperty(int nameID)
        {
            return m_Floats.ContainsKey(nameID) || m_Colors.ContainsKey(nameID) || m_Vectors.ContainsKey(nameID)
                   || m_Textures.ContainsKey(nameID) || (m_Shader != null && m_Shader.HasDeclared(nameID));
        }

        // ---- keywords
        public void EnableKeyword(string keyword) => m_Keywords.Add(keyword);
        public void DisableKeyword(string keyword) => m_Keywords.Remove(keyword);
        public bool IsKeywordEnabled(string keyword) => m_Keywords.Contains(keyword);

        // ---- tags
        public void SetOverrideTag(string tag, string val)
        {
            if (string.IsNullOrEmpty(val)) m_Tags.Remove(tag);
            else m_Tags[tag] = val;
        }

        public string GetTag(string tag, bool searchFallbacks) => GetTag(tag, searchFallbacks, string.Empty);

        /// <summary>The tag set on the material, else the shader's, else the default.</summary>
        public string GetTag(string tag, bool searchFallbacks, string defaultValue)
        {
            // This stub ignores searchFallbacks and reads only the material's and the shader's own
            // tags. With that flag set, Unity also searches the shader's fallbacks.
            if (m_Tags.TryGetValue(tag, out var v)) return v;
            if (m_Shader != null && m_Shader.Tags.TryGetValue(tag, out v)) return v;
            return defaultValue;
        }

        /// <summary>
        /// This only checks the index against the single pass and activates nothing. In Unity,
        /// SetPass sets up the pass for rendering.
        /// </summary>
        public bool SetPass(int pass) => pass >= 0 && pass < passCount;

        public void CopyPropertiesFromMaterial(Material mat)
        {
            if (mat == null) throw new System.ArgumentNullException(nameof(mat));
            CopyFrom(mat);
        }

        public void Lerp(Material start, Material end, float t)
        {
            foreach (var id in start.m_Floats.Keys.Union(end.m_Floats.Keys))
                SetFloat(id, Mathf.Lerp(start.GetFloat(id), end.GetFloat(id), t));
            foreach (var id in start.m_Colors.Keys.Union(end.m_Colors.Keys))
                SetColor(id, Color.Lerp(start.GetColor(id), end.GetColor(id), t));
        }

        private void CopyFrom(Material source)
        {
            m_Floats = new Dictionary<int, float>(source.m_Floats);
            m_Colors = new Dictionary<int, Color>(source.m_Colors);
            m_Vectors = new Dictionary<int, Vector4>(source.m_Vectors);
            m_Textures = new Dictionary<int, Texture>(source.m_Textures);
            m_TexScales = new Dictionary<int, Vector2>(source.m_TexScales);
            m_TexOffsets = new Dictionary<int, Vector2>(source.m_TexOffsets);
            m_Keywords = new HashSet<string>(source.m_Keywords);
            m_Tags = new Dictionary<string, string>(source.m_Tags);
            globalIlluminationFlags = source.globalIlluminationFlags;
            enableInstancing = source.enableInstancing;
        }
    }
}

// Stand-in for the Unity engine (UnityEngine.Shader): a named shader with the property defaults the built-in shaders declare; nothing compiles or draws.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        private static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
        private static readonly List<string> s_Names = new List<string>();
        private static readonly HashSet<string> s_GlobalKeywords = new HashSet<string>();

        internal readonly Dictionary<int, float> DefaultFloats = new Dictionary<int, float>();
        internal readonly Dictionary<int, Color> DefaultColors = new Dictionary<int, Color>();
        internal readonly HashSet<int> TextureProperties = new HashSet<int>();
        internal readonly Dictionary<string, string> Tags = new Dictionary<string, string>();

        private Shader(string shaderName)
        {
            name = shaderName;
            DeclareBuiltIn();
        }

        /// <summary>The shader of that name: one object per name, so Find twice gives the same shader.</summary>
        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            // Any non-empty name yields a shader here, made on its first request. Unity's
            // Shader.Find returns null for a shader it can't find.
            if (!s_Shaders.TryGetValue(name, out var shader) || shader == null)
            {
                shader = new Shader(name);
                s_Shaders[name] = shader;
            }
            return shader;
        }

        /// <summary>A stable id per property name (the same name always gives the same id).</summary>
        public static int PropertyToID(string name)
        {
            if (name == null) name = string.Empty;
            if (!s_Ids.TryGetValue(name, out int id))
            {
                id = s_Names.Count + 1;
                s_Ids[name] = id;
                s_Names.Add(name);
            }
            return id;
        }

        public int renderQueue { get; private set; } = 2000;

        internal bool HasDeclared(int id) => DefaultFloats.ContainsKey(id) || DefaultColors.ContainsKey(id) || TextureProperties.Contains(id);

        public static void EnableKeyword(string keyword) => s_GlobalKeywords.Add(keyword);
        public static void DisableKeyword(string keyword) => s_GlobalKeywords.Remove(keyword);
        public static bool IsKeywordEnabled(string keyword) => s_GlobalKeywords.Contains(keyword);

        private void Float(string prop, float v) => DefaultFloats[PropertyToID(prop)] = v;
        private void Col(string prop, Color c) => DefaultColors[PropertyToID(prop)] = c;
        private void Tex(string prop) => TextureProperties.Add(PropertyToID(prop));

        /// <summary>The properties of the built-in shaders the project names, with their declared defaults.</summary>
        private void DeclareBuiltIn()
        {
            string n = name ?? string.Empty;
            // A name outside these families gets no declared properties, no tags and the default
            // queue of 2000. A real shader declares its own.
            if (n == "Standard" || n == "Standard (Specular setup)" || n.StartsWith("Legacy Shaders/") || n.StartsWith("Autodesk"))
            {
                Col("_Color", new Color(1, 1, 1, 1));
                Tex("_MainTex");
                Float("_Cutoff", 0.5f);
                Float("_Glossiness", 0.5f);
                Float("_GlossMapScale", 1f);
                Float("_SmoothnessTextureChannel", 0f);
                Float("_Metallic", 0f);
                Tex("_MetallicGlossMap");
                Col("_SpecColor", new Color(0.2f, 0.2f, 0.2f, 1f));
                Tex("_SpecGlossMap");
                Float("_SpecularHighlights", 1f);
                Float("_GlossyReflections", 1f);
                Float("_BumpScale", 1f);
                Tex("_BumpMap");
                Float("_Parallax", 0.02f);
                Tex("_ParallaxMap");
                Float("_OcclusionStrength", 1f);
                Tex("_OcclusionMap");
                Col("_EmissionColor", new Color(0, 0, 0, 1));
                Tex("_EmissionMap");
                Tex("_DetailMask");
                Tex("_DetailAlbedoMap");
                Float("_DetailNormalMapScale", 1f);
                Tex("_DetailNormalMap");
                Float("_UVSec", 0f);
                Float("_Mode", 0f);
                Float("_SrcBlend", 1f);
                Float("_DstBlend", 0f);
                Float("_ZWrite", 1f);
                Tags["RenderType"] = "Opaque";
            }
            else if (n.StartsWith("Sprites/") || n.StartsWith("UI/") || n.StartsWith("Unlit/"))
            {
                Col("_Color", new Color(1, 1, 1, 1));
                Tex("_MainTex");
                Tags["RenderType"] = n.StartsWith("Unlit/Color") || n.StartsWith("Unlit/Texture") ? "Opaque" : "Transparent";
                if (Tags["RenderType"] == "Transparent") renderQueue = 3000;
            }
            else if (n.StartsWith("Skybox/"))
            {
                Col("_Tint", new Color(0.5f, 0.5f, 0.5f, 0.5f));
                Float("_Exposure", 1f);
                Float("_Rotation", 0f);
                Tex("_Tex");
                Tex("_MainTex");
                Tags["RenderType"] = "Background";
                renderQueue = 1000;
            }
        }
    }
}

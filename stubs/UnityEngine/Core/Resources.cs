// Stand-in for the Unity engine (UnityEngine.Resources): loads text, JSON-described ScriptableObjects, materials and prefabs (PrefabLoader), and images from a resources folder; anything else answers null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly string[] TextExtensions = { ".txt", ".json", ".bytes", ".xml", ".csv", ".lang", ".html", ".htm", ".yaml", ".fnt" };
        /// <summary>
        /// Only these image types load as textures or sprites here, while Unity's importer also
        /// turns formats such as .tga, .psd or .bmp in a Resources folder into textures.
        /// </summary>
        private static readonly string[] ImageExtensions = { ".png", ".jpg", ".jpeg" };
        private static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();
        private static readonly HashSet<string> s_missing = new HashSet<string>();   // keys that found nothing: not looked up on disk again
        private static string s_root;

        /// <summary>The folder read as "Resources" (default: 001_Lanvafen/Resources of the repository above the program).</summary>
        internal static string Root
        {
            get => s_root ??= FindDefaultRoot();
            set
            {
                s_root = value;
                ClearCache();
            }
        }

        private static string FindDefaultRoot()
        {
            foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
            {
                for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                {
                    string candidate = Path.Combine(d.FullName, "001_Lanvafen", "Resources");
                    if (Directory.Exists(candidate)) return candidate;
                }
            }
            return Path.Combine(Directory.GetCurrentDirectory(), "001_Lanvafen", "Resources");
        }

        internal static void ClearCache()
        {
            s_cache.Clear();
            s_missing.Clear();
        }

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path) => Load(path, typeof(Object));

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            string norm = path.Replace('\\', '/').Trim().Trim('/');
            string key = norm.ToLowerInvariant() + "|" + systemTypeInstance.FullName;
            if (s_cache.TryGetValue(key, out Object cached) && Object.IsAlive(cached)) return cached;
            if (s_missing.Contains(key)) return null;
            Object asset = LoadUncached(norm, systemTypeInstance);
            if (asset != null) s_cache[key] = asset;
            else
            {
                s_missing.Add(key);
                PlayerLoopHost.MissingResources.Add(norm + " (" + systemTypeInstance.Name + ")");
            }
            return asset;
        }

        private static readonly Dictionary<string, Object> s_hosted = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Stand-in only: a host or test supplies an asset the build would hold (e.g. a prefab it
        /// built), answered for that path when the asked type fits it.
        /// </summary>
        public static void HostAsset(string path, Object asset)
        {
            s_hosted[path.Replace('\\', '/').Trim().Trim('/')] = asset;
            ClearCache();
        }

        private static Object LoadUncached(string path, Type type)
        {
            if (s_hosted.TryGetValue(path, out Object hosted) && Object.IsAlive(hosted))
            {
                if (type.IsInstanceOfType(hosted)) return hosted;
                if (hosted is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            }
            // Asking for ScriptableObject itself or for an abstract subclass answers null here,
            // and the Object case below never gives a ScriptableObject, since such a JSON file
            // comes back as a TextAsset; Unity returns a stored ScriptableObject for any type it
            // derives from, Object included.
            if (typeof(ScriptableObject).IsAssignableFrom(type) && type != typeof(ScriptableObject) && !type.IsAbstract)
            {
                string file = ResolveFile(path, new[] { ".json" });
                return file == null ? null : LoadScriptableObject(file, type);
            }
            if (type == typeof(Material))
            {
                string file = ResolveFile(path, new[] { ".json" });
                return file == null ? null : LoadMaterial(file);
            }
            if (type == typeof(TextAsset))
            {
                string file = ResolveFile(path, TextExtensions);
                return file == null ? null : LoadText(file);
            }
            if (type == typeof(Texture2D) || type == typeof(Texture))
            {
                string file = ResolveFile(path, ImageExtensions);
                return file == null ? null : LoadTexture(file);
            }
            if (type == typeof(Sprite))
            {
                string file = ResolveFile(path, ImageExtensions);
                return file == null ? null : LoadSprite(file);
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                string file = ResolveFile(path, new[] { ".json" });
                GameObject prefab = file == null ? null : LoadPrefab(file);
                return type == typeof(GameObject) ? prefab : prefab?.GetComponent(type);
            }
            if (type == typeof(Object))
            {
                string text = ResolveFile(path, TextExtensions);
                if (text != null && text.EndsWith(".json", StringComparison.OrdinalIgnoreCase))
                {
                    var json = Newtonsoft.Json.Linq.JToken.Parse(File.ReadAllText(text)) as Newtonsoft.Json.Linq.JObject;
                    if (json != null && PrefabLoader.IsPrefab(json)) return PrefabLoader.Load(text);
                    if (json?["shader"] != null) return LoadMaterial(text);
                }
                if (text != null) return LoadText(text);
                string image = ResolveFile(path, ImageExtensions);
                if (image != null) return LoadTexture(image);
            }
            // Meshes... are not in the stand-in's resources: null, as Unity answers for a missing asset.
            return null;
        }

        private static GameObject LoadPrefab(string file)
        {
            var json = Newtonsoft.Json.Linq.JToken.Parse(File.ReadAllText(file)) as Newtonsoft.Json.Linq.JObject;
            return json != null && PrefabLoader.IsPrefab(json) ? PrefabLoader.Load(file) : null;
        }

        /// <summary>
        /// A material described in JSON: {"shader": name, "floats": {prop: value}, "colors": {prop: [r, g, b, a]},
        /// "textures": {prop: resource path}}; only "shader" is required.
        /// </summary>
        private static Material LoadMaterial(string file)
        {
            var json = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(file));
            var mat = new Material(Shader.Find((string)json["shader"] ?? "Standard"));
            mat.name = Path.GetFileNameWithoutExtension(file);
            if (json["floats"] is Newtonsoft.Json.Linq.JObject floats)
            {
                foreach (var p in floats.Properties()) mat.SetFloat(p.Name, (float)p.Value);
            }
            if (json["colors"] is Newtonsoft.Json.Linq.JObject colors)
            {
                foreach (var p in colors.Properties())
                {
                    float[] c = p.Value.ToObject<float[]>();
                    mat.SetColor(p.Name, new Color(c[0], c[1], c[2], c.Length > 3 ? c[3] : 1f));
                }
            }
            if (json["textures"] is Newtonsoft.Json.Linq.JObject textures)
            {
                foreach (var p in textures.Properties()) mat.SetTexture(p.Name, Load<Texture>((string)p.Value));
            }
            return mat;
        }

        private static TextAsset LoadText(string file)
            => new TextAsset(File.ReadAllBytes(file), Path.GetFileNameWithoutExtension(file));

        private static Texture2D LoadTexture(string file)
        {
            var tex = new Texture2D(2, 2);
            if (!tex.LoadImage(File.ReadAllBytes(file))) return null;
            tex.name = Path.GetFileNameWithoutExtension(file);
            return tex;
        }

        private static Sprite LoadSprite(string file)
        {
            Texture2D tex = LoadTexture(file);
            if (tex == null) return null;
            Sprite sprite = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            sprite.name = tex.name;
            return sprite;
        }

        /// <summary>A ScriptableObject whose serialized fields come from a JSON file (Unity field rules; Object fields from resource paths).</summary>
        private static ScriptableObject LoadScriptableObject(string file, Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            JsonConvert.PopulateObject(File.ReadAllText(file), so, UnityJson.Settings);
            so.name = Path.GetFileNameWithoutExtension(file);
            so.Register();
            so.SendLoadedMessages();
            return so;
        }

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).OfType<T>().ToArray();

        /// <summary>Every asset of the type in the folder and its subfolders (or the single file at path).</summary>
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string norm = (path ?? string.Empty).Replace('\\', '/').Trim().Trim('/');
            string dir = ResolveDirectory(norm);
            var result = new List<Object>();
            if (dir != null)
            {
                foreach (string file in Directory.EnumerateFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
                {
                    string rel = Path.GetRelativePath(Root, file).Replace('\\', '/');
                    string noExt = rel.Substring(0, rel.Length - Path.GetExtension(rel).Length);
                    Object asset = Load(noExt, systemTypeInstance);
                    if (asset != null && !result.Contains(asset)) result.Add(asset);
                }
            }
            else
            {
                // A file path gives at most one asset here, and a Sprite is the whole image; Unity
                // also returns a file's sub-assets, such as each sprite sliced from one texture.
                Object single = Load(norm, systemTypeInstance);
                if (single != null) result.Add(single);
            }
            return result.ToArray();
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // The operation is already complete on return and nothing is freed, including cached
            // assets; Unity's operation finishes later and unloads assets that nothing references.
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }

        // ---------------------------------------------------------------- case-insensitive lookup (Unity's resource paths ignore case)

        private static string ResolveDirectory(string relative)
        {
            string current = Root;
            if (!Directory.Exists(current)) return null;
            if (relative.Length == 0) return current;
            foreach (string part in relative.Split('/'))
            {
                if (part.Length == 0) continue;
                string exact = Path.Combine(current, part);
                if (Directory.Exists(exact)) { current = exact; continue; }
                string match = Directory.EnumerateDirectories(current)
                    .FirstOrDefault(d => string.Equals(Path.GetFileName(d), part, StringComparison.OrdinalIgnoreCase));
                if (match == null) return null;
                current = match;
            }
            return current;
        }

        private static string ResolveFile(string relative, string[] extensions)
        {
            int slash = relative.LastIndexOf('/');
            string dir = ResolveDirectory(slash < 0 ? string.Empty : relative.Substring(0, slash));
            if (dir == null) return null;
            string name = slash < 0 ? relative : relative.Substring(slash + 1);
            foreach (string ext in extensions)
            {
                string exact = Path.Combine(dir, name + ext);
                if (File.Exists(exact)) return exact;
            }
            foreach (string ext in extensions)
            {
                string match = Directory.EnumerateFiles(dir).FirstOrDefault(f =>
                    string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase)
                    && string.Equals(Path.GetExtension(f), ext, StringComparison.OrdinalIgnoreCase));
                if (match != null) return match;
            }
            return null;
        }
    }
}

// Stand-in for the Unity engine (UnityEngine.AssetBundle, AssetBundleCreateRequest, AssetBundleRequest): a bundle is art in Unity's
// own format, which is not read; any data loads as a bundle whose assets are blank placeholders, a box (mesh and renderer, no
// collider, as an imported model has none) with its own material under the asked name (the bundle's name when all are asked
// for): the extent of a model file's vertices (an .obj's "v" lines, y up and x turned, as Unity imports an .obj and so as a bundle
// built from one holds it), or a unit cube for other data. Data that is an image
// (PNG, JPG: an uploaded texture, served as sent) loads as a bundle holding that texture, or a cubemap when the image is six
// square faces side by side (+x, -x, +y, -y, +z, -z), as Unity imports a cube texture laid out in a row.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private readonly Dictionary<string, Object> m_Assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        private static readonly List<AssetBundle> s_Loaded = new List<AssetBundle>();
        private Bounds m_Model = new Bounds(Vector3.zero, Vector3.one);

        private AssetBundle(string name) { this.name = name; }

        // ---- loading: the bundle format is Unity's own; its bytes stand for placeholder art.

        private static AssetBundle Open(string name, byte[] data, string what)
        {
            if (data.Length == 0)
            {
                Debug.LogError("Unable to read header from archive file: " + what);
                return null;
            }
            var bundle = new AssetBundle(name);
            var texture = new Texture2D(2, 2) { name = name };
            if (texture.LoadImage(data)) bundle.m_Assets[name] = texture.width == 6 * texture.height ? Cube(texture) : texture;
            else
            {
                DestroyImmediate(texture);
                bundle.m_Model = ModelExtent(data) ?? bundle.m_Model;
            }
            s_Loaded.Add(bundle);
            return bundle;
        }

        private static Object Cube(Texture2D row)
        {
            int size = row.height;
            var cube = new Cubemap(size, TextureFormat.RGBA32, false) { name = row.name };
            for (int face = 0; face < 6; face++) cube.SetPixels(row.GetPixels(face * size, 0, size, size), (CubemapFace)face);
            DestroyImmediate(row);
            return cube;
        }

        /// <summary>The extent of a model file's vertices, or null for data that holds none.</summary>
        private static Bounds? ModelExtent(byte[] data)
        {
            Bounds? extent = null;
            foreach (string line in System.Text.Encoding.UTF8.GetString(data).Split('\n'))
            {
                string[] t = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (t.Length < 4 || t[0] != "v" || !float.TryParse(t[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
                    || !float.TryParse(t[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float y)
                    || !float.TryParse(t[3], NumberStyles.Float, CultureInfo.InvariantCulture, out float z)) continue;
                Bounds b = extent ?? new Bounds(new Vector3(-x, y, z), Vector3.zero);
                b.Encapsulate(new Vector3(-x, y, z));
                extent = b;
            }
            return extent;
        }

        /// <summary>The placeholder box and its material, as the bundle's assets under the name.</summary>
        private void AddPlaceholder(string assetName)
        {
            GameObject cube = PrefabLoader.Load(new Newtonsoft.Json.Linq.JObject { ["rect"] = false, ["primitive"] = "Cube" }, assetName);
            DestroyImmediate(cube.GetComponent<BoxCollider>());
            var filter = cube.GetComponent<MeshFilter>();
            var box = new Mesh { name = assetName };
            box.CombineMeshes(new[] { new CombineInstance { mesh = filter.sharedMesh, transform = Matrix4x4.TRS(m_Model.center, Quaternion.identity, m_Model.size) } });
            filter.sharedMesh = box;
            var material = new Material(Shader.Find("Standard")) { name = assetName };
            cube.GetComponent<MeshRenderer>().sharedMaterial = material;
            m_Assets[assetName] = cube;
            m_Assets[assetName + ".mat"] = material;
        }

        private static AssetBundleCreateRequest Request(AssetBundle bundle)
        {
            var r = new AssetBundleCreateRequest(bundle);
            r.Complete();
            return r;
        }

        public static AssetBundle LoadFromFile(string path) => LoadFromFile(path, 0u, 0ul);
        public static AssetBundle LoadFromFile(string path, uint crc) => LoadFromFile(path, crc, 0ul);

        public static AssetBundle LoadFromFile(string path, uint crc, ulong offset)
        {
            if (!File.Exists(path))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            return Open(Path.GetFileNameWithoutExtension(path), File.ReadAllBytes(path), path);
        }

        public static AssetBundle LoadFromMemory(byte[] binary) => LoadFromMemory(binary, 0u);

        public static AssetBundle LoadFromMemory(byte[] binary, uint crc)
        {
            if (binary == null) throw new ArgumentNullException(nameof(binary));
            return Open("AssetBundle", binary, "memory");
        }

        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) => Request(LoadFromMemory(binary));
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary, uint crc) => Request(LoadFromMemory(binary, crc));

        public static AssetBundle LoadFromStream(Stream stream) => LoadFromStream(stream, 0u, 0u);
        public static AssetBundle LoadFromStream(Stream stream, uint crc) => LoadFromStream(stream, crc, 0u);

        public static AssetBundle LoadFromStream(Stream stream, uint crc, uint managedReadBufferSize)
        {
            if (stream == null) throw new ArgumentNullException(nameof(stream));
            if (!stream.CanRead) throw new ArgumentException("Stream must be readable", nameof(stream));
            var data = new MemoryStream();
            stream.CopyTo(data);
            return Open(stream is FileStream file ? Path.GetFileNameWithoutExtension(file.Name) : "AssetBundle", data.ToArray(), "stream");
        }

        public static AssetBundleCreateRequest LoadFromStreamAsync(Stream stream) => Request(LoadFromStream(stream));
        public static AssetBundleCreateRequest LoadFromStreamAsync(Stream stream, uint crc) => Request(LoadFromStream(stream, crc));
        public static AssetBundleCreateRequest LoadFromStreamAsync(Stream stream, uint crc, uint managedReadBufferSize) => Request(LoadFromStream(stream, crc, managedReadBufferSize));

        // ---- contents of a bundle

        public bool Contains(string name) => m_Assets.ContainsKey(name);

        public Object LoadAsset(string name) => LoadAsset(name, typeof(Object));

        public T LoadAsset<T>(string name) where T : Object => (T)LoadAsset(name, typeof(T));

        public Object LoadAsset(string name, Type type)
        {
            if (name == null) throw new NullReferenceException("The input asset name cannot be null.");
            if (!m_Assets.ContainsKey(name) && (type.IsAssignableFrom(typeof(GameObject)) || type.IsAssignableFrom(typeof(Material)))) AddPlaceholder(name);
            if (m_Assets.TryGetValue(name, out var o) && IsAlive(o) && type.IsInstanceOfType(o)) return o;
            foreach (var kv in m_Assets)
                if (IsAlive(kv.Value) && type.IsInstanceOfType(kv.Value) && Path.GetFileNameWithoutExtension(kv.Key).Equals(name, StringComparison.OrdinalIgnoreCase))
                    return kv.Value;
            return null;
        }

        public AssetBundleRequest LoadAssetAsync(string name) => LoadAssetAsync(name, typeof(Object));

        public AssetBundleRequest LoadAssetAsync<T>(string name) => LoadAssetAsync(name, typeof(T));

        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            var o = LoadAsset(name, type);
            return AssetBundleRequest.Done(o == null ? new Object[0] : new[] { o });
        }

        public Object[] LoadAllAssets() => LoadAllAssets(typeof(Object));

        public T[] LoadAllAssets<T>() where T : Object => LoadAllAssets(typeof(T)).Cast<T>().ToArray();

        public Object[] LoadAllAssets(Type type)
        {
            if (m_Assets.Count == 0) AddPlaceholder(name);
            return m_Assets.Values.Where(o => IsAlive(o) && type.IsInstanceOfType(o)).ToArray();
        }

        public AssetBundleRequest LoadAllAssetsAsync() => AssetBundleRequest.Done(LoadAllAssets());

        public AssetBundleRequest LoadAllAssetsAsync<T>() => AssetBundleRequest.Done(LoadAllAssets(typeof(T)));

        public AssetBundleRequest LoadAllAssetsAsync(Type type) => AssetBundleRequest.Done(LoadAllAssets(type));

        /// <summary>Releases the bundle; with true, the assets loaded from it are destroyed too.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
                foreach (var o in m_Assets.Values)
                    if (IsAlive(o)) DestroyImmediate(o);
            m_Assets.Clear();
            s_Loaded.Remove(this);
            DestroyImmediate(this);
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        private readonly AssetBundle m_Bundle;

        internal AssetBundleCreateRequest(AssetBundle bundle) { m_Bundle = bundle; }

        public AssetBundle assetBundle => m_Bundle;
    }

    public class AssetBundleRequest : ResourceRequest
    {
        private readonly Object[] m_All;

        internal AssetBundleRequest(Object[] all)
        {
            m_All = all ?? new Object[0];
            m_Asset = m_All.Length > 0 ? m_All[0] : null;
        }

        internal static AssetBundleRequest Done(Object[] all)
        {
            var r = new AssetBundleRequest(all);
            r.Complete();
            return r;
        }

        public new Object asset => m_Asset;

        public Object[] allAssets => (Object[])m_All.Clone();
    }
}

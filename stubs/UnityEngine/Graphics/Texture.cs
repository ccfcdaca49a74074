// Stand-in for the Unity engine (UnityEngine.Texture, Texture2D, RenderTexture, Cubemap and their enums): textures keep their pixels in memory; nothing is drawn.
using System;

namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1,
        ARGB4444 = 2,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
        RGB565 = 7,
        R16 = 9,
        DXT1 = 10,
        DXT5 = 12,
        RGBA4444 = 13,
        BGRA32 = 14,
        RHalf = 15,
        RGHalf = 16,
        RGBAHalf = 17,
        RFloat = 18,
        RGFloat = 19,
        RGBAFloat = 20,
        R8 = 63,
    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1,
        Mirror = 2,
        MirrorOnce = 3,
    }

    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2,
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        Depth = 1,
        ARGBHalf = 2,
        Default = 7,
        ARGBFloat = 11,
        DefaultHDR = 9,
    }

    /// <summary>Base of every texture: size, sampling settings.</summary>
    public class Texture : Object
    {
        protected int m_Width;
        protected int m_Height;

        public virtual int width { get => m_Width; set => m_Width = value; }
        public virtual int height { get => m_Height; set => m_Height = value; }
        public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public int anisoLevel { get; set; } = 1;
        public float mipMapBias { get; set; }
        public virtual int mipmapCount => 1;
        public virtual bool isReadable => true;

        internal static int MipCount(int w, int h)
        {
            int n = 1, s = Math.Max(w, h);
            while (s > 1) { s >>= 1; n++; }
            return n;
        }
    }

    /// <summary>A CPU-side image: pixels are kept as Color32, row 0 at the bottom (Unity's order).</summary>
    public class Texture2D : Texture
    {
        /// <summary>
        /// Every format is held as 8-bit Color32 here. Half and float formats therefore lose
        /// precision, and Color values outside 0..1 are clamped when stored. In Unity those formats
        /// keep their wider range.
        /// </summary>
        private Color32[] m_Pixels;
        private TextureFormat m_Format;
        private bool m_MipChain;
        private bool m_Readable = true;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false) { }

        /// <summary>
        /// linear is ignored here. In Unity it picks linear rather than sRGB color space for the
        /// texture's data.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            m_Format = textureFormat;
            m_MipChain = mipChain;
            Allocate(width, height);
        }

        private void Allocate(int w, int h)
        {
            if (w < 0 || h < 0) throw new ArgumentException("Texture dimensions must not be negative");
            m_Width = w;
            m_Height = h;
            m_Pixels = new Color32[w * h];
        }

        public override int width { get => m_Width; set => throw new UnityException("Texture2D.width can't be set; use Reinitialize"); }
        public override int height { get => m_Height; set => throw new UnityException("Texture2D.height can't be set; use Reinitialize"); }
        public TextureFormat format => m_Format;
        public override int mipmapCount => m_MipChain ? MipCount(m_Width, m_Height) : 1;
        public override bool isReadable => m_Readable;

        internal bool HasAlpha => m_Format != TextureFormat.RGB24 && m_Format != TextureFormat.RGB565 && m_Format != TextureFormat.DXT1
                                  && m_Format != TextureFormat.R8 && m_Format != TextureFormat.R16 && m_Format != TextureFormat.RFloat && m_Format != TextureFormat.RHalf;

        private static Texture2D s_White;
        public static Texture2D whiteTexture => s_White ?? (s_White = Solid("UnityWhite", new Color32(255, 255, 255, 255)));

        private static Texture2D Solid(string name, Color32 c)
        {
            var t = new Texture2D(4, 4, TextureFormat.RGBA32, false) { name = name };
            for (int i = 0; i < t.m_Pixels.Length; i++) t.m_Pixels[i] = c;
            return t;
        }

        private void CheckReadable()
        {
            if (!m_Readable) throw new UnityException("Texture '" + name + "' is not readable");
        }

        /// <summary>
        /// Only alpha is forced, and only for these three formats. Other limits of a format are not
        /// applied, unlike Unity: R8 and R16 keep all four channels, Alpha8 keeps its color, and
        /// RGB565 keeps full 8-bit precision instead of 5/6/5 bits.
        /// </summary>
        private static Color32 Store(TextureFormat f, Color32 c)
        {
            // Formats without alpha store full opacity, as the GPU format would.
            switch (f)
            {
                case TextureFormat.RGB24:
                case TextureFormat.RGB565:
                case TextureFormat.DXT1:
                    c.a = 255;
                    break;
            }
            return c;
        }

        private int Index(int x, int y, bool clamp)
        {
            if (m_Width == 0 || m_Height == 0) return -1;
            if (clamp || wrapMode == TextureWrapMode.Clamp)
            {
                x = Math.Clamp(x, 0, m_Width - 1);
                y = Math.Clamp(y, 0, m_Height - 1);
            }
            else
            {
                x = ((x % m_Width) + m_Width) % m_Width;
                y = ((y % m_Height) + m_Height) % m_Height;
            }
            return y * m_Width + x;
        }

        public Color GetPixel(int x, int y)
        {
            CheckReadable();
            int i = Index(x, y, false);
            return i < 0 ? new Color(0, 0, 0, 0) : (Color)m_Pixels[i];
        }

        /// <summary>
        /// mipLevel is ignored and level 0 is read, because only one level of pixels is stored.
        /// Unity reads the requested mip. The same holds for every mip-level overload of SetPixel,
        /// GetPixels, SetPixels, GetPixels32 and SetPixels32 below.
        /// </summary>
        public Color GetPixel(int x, int y, int mipLevel) => GetPixel(x, y);

        /// <summary>Bilinear sample at normalized coordinates.</summary>
        public Color GetPixelBilinear(float u, float v)
        {
            CheckReadable();
            if (m_Width == 0 || m_Height == 0) return new Color(0, 0, 0, 0);
            float fx = u * m_Width - 0.5f, fy = v * m_Height - 0.5f;
            int x0 = (int)Math.Floor(fx), y0 = (int)Math.Floor(fy);
            float tx = fx - x0, ty = fy - y0;
            Color c00 = GetPixel(x0, y0), c10 = GetPixel(x0 + 1, y0), c01 = GetPixel(x0, y0 + 1), c11 = GetPixel(x0 + 1, y0 + 1);
            return Color.Lerp(Color.Lerp(c00, c10, tx), Color.Lerp(c01, c11, tx), ty);
        }

        public void SetPixel(int x, int y, Color color)
        {
            CheckReadable();
            // Out-of-range coordinates are dropped here, where Unity clamps or repeats them by
            // wrapMode. A write at x = -1 with Repeat therefore changes nothing here, but in Unity
            // it lands on the last column.
            if (x < 0 || y < 0 || x >= m_Width || y >= m_Height) return;
            m_Pixels[y * m_Width + x] = Store(m_Format, (Color32)color);
        }

        public void SetPixel(int x, int y, Color color, int mipLevel) => SetPixel(x, y, color);

        public Color[] GetPixels() => GetPixels(0, 0, m_Width, m_Height);

        public Color[] GetPixels(int miplevel) => GetPixels();

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            CheckReadable();
            if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > m_Width || y + blockHeight > m_Height)
                throw new ArgumentException("Texture rectangle is out of bounds (" + x + "+" + blockWidth + ">" + m_Width + " or " + y + "+" + blockHeight + ">" + m_Height + ")");
            var result = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    result[j * blockWidth + i] = m_Pixels[(y + j) * m_Width + x + i];
            return result;
        }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight, int miplevel) => GetPixels(x, y, blockWidth, blockHeight);

        public void SetPixels(Color[] colors) => SetPixels(0, 0, m_Width, m_Height, colors);

        public void SetPixels(Color[] colors, int miplevel) => SetPixels(colors);

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            CheckReadable();
            if (colors == null) throw new ArgumentNullException(nameof(colors));
            if (colors.Length < blockWidth * blockHeight)
                throw new ArgumentException("Array size must be at least width*height");
            if (x < 0 || y < 0 || x + blockWidth > m_Width || y + blockHeight > m_Height)
                throw new ArgumentException("Texture rectangle is out of bounds");
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    m_Pixels[(y + j) * m_Width + x + i] = Store(m_Format, (Color32)colors[j * blockWidth + i]);
        }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors, int miplevel) => SetPixels(x, y, blockWidth, blockHeight, colors);

        public Color32[] GetPixels32()
        {
            CheckReadable();
            return (Color32[])m_Pixels.Clone();
        }

        public Color32[] GetPixels32(int miplevel) => GetPixels32();

        public void SetPixels32(Color32[] colors)
        {
            CheckReadable();
            if (colors == null) throw new ArgumentNullException(nameof(colors));
            if (colors.Length < m_Pixels.Length) throw new ArgumentException("Array size must be at least width*height");
            for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i] = Store(m_Format, colors[i]);
        }

        public void SetPixels32(Color32[] colors, int miplevel) => SetPixels32(colors);

        /// <summary>Uploads to the GPU in Unity; here the pixels are already where they are read from.</summary>
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false)
        {
            if (makeNoLongerReadable) m_Readable = false;
        }

        public bool Reinitialize(int width, int height) => Reinitialize(width, height, m_Format, m_MipChain);

        public bool Reinitialize(int width, int height, TextureFormat format, bool hasMipMap)
        {
            m_Format = format;
            m_MipChain = hasMipMap;
            Allocate(width, height);
            return true;
        }

        public bool Resize(int width, int height) => Reinitialize(width, height);

        public bool Resize(int width, int height, TextureFormat format, bool hasMipMap) => Reinitialize(width, height, format, hasMipMap);

        /// <summary>
        /// Copies a rectangle of the active render target. Nothing is rendered, so the pixels read
        /// are blank (transparent black).
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            CheckReadable();
            int w = (int)source.width, h = (int)source.height;
            for (int j = 0; j < h; j++)
            {
                int y = destY + j;
                if (y < 0 || y >= m_Height) continue;
                for (int i = 0; i < w; i++)
                {
                    int x = destX + i;
                    if (x < 0 || x >= m_Width) continue;
                    m_Pixels[y * m_Width + x] = Store(m_Format, new Color32(0, 0, 0, 0));
                }
            }
        }

        public byte[] EncodeToPNG() => ImageConversion.EncodeToPNG(this);

        public byte[] EncodeToJPG() => ImageConversion.EncodeToJPG(this, 75);

        public byte[] EncodeToJPG(int quality) => ImageConversion.EncodeToJPG(this, quality);

        public bool LoadImage(byte[] data) => ImageConversion.LoadImage(this, data, false);

        public bool LoadImage(byte[] data, bool markNonReadable) => ImageConversion.LoadImage(this, data, markNonReadable);

        internal Color32[] RawPixels => m_Pixels;

        /// <summary>Instantiate copies the pixels and settings.</summary>
        internal override Object CloneForInstantiate()
        {
            var t = new Texture2D(m_Width, m_Height, m_Format, m_MipChain);
            Array.Copy(m_Pixels, t.m_Pixels, m_Pixels.Length);
            t.m_Readable = m_Readable;
            t.wrapMode = wrapMode;
            t.filterMode = filterMode;
            t.anisoLevel = anisoLevel;
            t.mipMapBias = mipMapBias;
            return t;
        }

        internal void ReplaceWith(int w, int h, TextureFormat format, Color32[] pixels, bool markNonReadable)
        {
            m_Width = w;
            m_Height = h;
            m_Format = format;
            m_Pixels = pixels;
            m_Readable = !markNonReadable;
        }
    }

    /// <summary>PNG/JPG encoding and decoding of a Texture2D's pixels, through StbImageSharp and StbImageWriteSharp.</summary>
    public static class ImageConversion
    {
        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            if (tex == null) throw new ArgumentNullException(nameof(tex));
            bool alpha = tex.HasAlpha;
            byte[] data = TopDownBytes(tex, alpha);
            using var ms = new System.IO.MemoryStream();
            new StbImageWriteSharp.ImageWriter().WritePng(data, tex.width, tex.height,
                alpha ? StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha : StbImageWriteSharp.ColorComponents.RedGreenBlue, ms);
            return ms.ToArray();
        }

        public static byte[] EncodeToJPG(this Texture2D tex) => EncodeToJPG(tex, 75);

        public static byte[] EncodeToJPG(this Texture2D tex, int quality)
        {
            if (tex == null) throw new ArgumentNullException(nameof(tex));
            quality = Math.Clamp(quality, 1, 100);
            byte[] data = TopDownBytes(tex, false);
            using var ms = new System.IO.MemoryStream();
            new StbImageWriteSharp.ImageWriter().WriteJpg(data, tex.width, tex.height, StbImageWriteSharp.ColorComponents.RedGreenBlue, ms, quality);
            return ms.ToArray();
        }

        /// <summary>Replaces the texture's size and pixels with the decoded PNG/JPG image; false if the bytes are no image.</summary>
        public static bool LoadImage(this Texture2D tex, byte[] data) => LoadImage(tex, data, false);

        public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable)
        {
            if (tex == null) throw new ArgumentNullException(nameof(tex));
            if (data == null || data.Length == 0) return false;
            StbImageSharp.ImageResult img;
            try
            {
                img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            }
            catch (Exception)
            {
                return false;
            }
            if (img == null || img.Data == null) return false;
            int w = img.Width, h = img.Height;
            var pixels = new Color32[w * h];
            for (int y = 0; y < h; y++)
            {
                int src = (h - 1 - y) * w * 4; // image rows run top-down, texture rows bottom-up
                for (int x = 0; x < w; x++, src += 4)
                    pixels[y * w + x] = new Color32(img.Data[src], img.Data[src + 1], img.Data[src + 2], img.Data[src + 3]);
            }
            // PNG keeps its alpha (RGBA32); JPG has none (RGB24), as Unity picks.
            bool png = data.Length > 8 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G';
            tex.ReplaceWith(w, h, png ? TextureFormat.RGBA32 : TextureFormat.RGB24, pixels, markNonReadable);
            return true;
        }

        private static byte[] TopDownBytes(Texture2D tex, bool alpha)
        {
            int w = tex.width, h = tex.height, comp = alpha ? 4 : 3;
            var px = tex.RawPixels;
            var data = new byte[w * h * comp];
            int k = 0;
            for (int y = h - 1; y >= 0; y--)
                for (int x = 0; x < w; x++)
                {
                    var c = px[y * w + x];
                    data[k++] = c.r; data[k++] = c.g; data[k++] = c.b;
                    if (alpha) data[k++] = c.a;
                }
            return data;
        }
    }

    /// <summary>A render target: keeps its size and settings; cameras render nothing into it.</summary>
    public class RenderTexture : Texture
    {
        private bool m_Created;

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            m_Width = width;
            m_Height = height;
            this.depth = depth;
            this.format = format;
        }

        public RenderTexture(RenderTexture textureToCopy)
            : this(textureToCopy.width, textureToCopy.height, textureToCopy.depth, textureToCopy.format)
        {
            antiAliasing = textureToCopy.antiAliasing;
        }

        public static RenderTexture active { get; set; }

        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public int antiAliasing { get; set; } = 1;

        public bool Create() { m_Created = true; return true; }
        public void Release() { m_Created = false; }

    }

    public enum CubemapFace
    {
        Unknown = -1,
        PositiveX = 0,
        NegativeX = 1,
        PositiveY = 2,
        NegativeY = 3,
        PositiveZ = 4,
        NegativeZ = 5,
    }

    /// <summary>A six-faced texture (skyboxes); faces keep their pixels.</summary>
    public class Cubemap : Texture
    {
        private readonly Color[][] m_Faces = new Color[6][];

        /// <summary>
        /// mipChain is ignored here: mipmapCount stays 1 and only the top level is stored. When the
        /// flag is true, Unity gives the cubemap a full mip chain.
        /// </summary>
        public Cubemap(int width, TextureFormat textureFormat, bool mipChain)
        {
            m_Width = m_Height = width;
            format = textureFormat;
            for (int i = 0; i < 6; i++) m_Faces[i] = new Color[width * width];
        }

        public TextureFormat format { get; }

        public Color[] GetPixels(CubemapFace face) => (Color[])m_Faces[(int)face].Clone();

        public void SetPixels(Color[] colors, CubemapFace face)
        {
            if (colors == null || colors.Length < m_Faces[(int)face].Length) throw new ArgumentException("Array size must be at least width*width");
            Array.Copy(colors, m_Faces[(int)face], m_Faces[(int)face].Length);
        }

        public Color GetPixel(CubemapFace face, int x, int y) => m_Faces[(int)face][Math.Clamp(y, 0, m_Width - 1) * m_Width + Math.Clamp(x, 0, m_Width - 1)];

        public void SetPixel(CubemapFace face, int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= m_Width || y >= m_Width) return;
            m_Faces[(int)face][y * m_Width + x] = color;
        }

        /// <summary>
        /// Both arguments are ignored. makeNoLongerReadable leaves the faces readable here, unlike
        /// Unity and unlike Texture2D.Apply above. updateMipmaps builds no mips.
        /// </summary>
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }
    }
}

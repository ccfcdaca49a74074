// Stand-in for the Unity engine (UnityEngine.Rendering): the enums and the light-probe data the code names; nothing renders.
using System;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off = 0,
        On = 1,
        TwoSided = 2,
        ShadowsOnly = 3
    }

    /// <summary>Blend factors, as the integer values materials store in _SrcBlend/_DstBlend.</summary>
    public enum BlendMode
    {
        Zero = 0,
        One = 1,
        DstColor = 2,
        SrcColor = 3,
        OneMinusDstColor = 4,
        SrcAlpha = 5,
        OneMinusSrcColor = 6,
        DstAlpha = 7,
        OneMinusDstAlpha = 8,
        SrcAlphaSaturate = 9,
        OneMinusSrcAlpha = 10
    }

    /// <summary>Second-order spherical harmonics: 9 coefficients for each of red, green and blue.</summary>
    [Serializable]
    public struct SphericalHarmonicsL2 : IEquatable<SphericalHarmonicsL2>
    {
        [SerializeField] private float[] m_Coefficients;

        private float[] Coefficients => m_Coefficients ?? (m_Coefficients = new float[27]);

        /// <summary>rgb 0..2 (red, green, blue), coefficient 0..8.</summary>
        public float this[int rgb, int coefficient]
        {
            get
            {
                Check(rgb, coefficient);
                return m_Coefficients == null ? 0f : m_Coefficients[rgb * 9 + coefficient];
            }
            set
            {
                Check(rgb, coefficient);
                float[] copy = (float[])Coefficients.Clone(); // a struct copy must not share the array
                copy[rgb * 9 + coefficient] = value;
                m_Coefficients = copy;
            }
        }

        private static void Check(int rgb, int coefficient)
        {
            if (rgb < 0 || rgb > 2) throw new IndexOutOfRangeException("Invalid rgb index " + rgb);
            if (coefficient < 0 || coefficient > 8) throw new IndexOutOfRangeException("Invalid coefficient index " + coefficient);
        }

        public bool Equals(SphericalHarmonicsL2 other)
        {
            for (int rgb = 0; rgb < 3; rgb++)
                for (int k = 0; k < 9; k++)
                    if (this[rgb, k] != other[rgb, k]) return false;
            return true;
        }

        public override bool Equals(object obj) => obj is SphericalHarmonicsL2 other && Equals(other);

        public override int GetHashCode()
        {
            int h = 17;
            if (m_Coefficients != null)
                foreach (float f in m_Coefficients) h = h * 31 + f.GetHashCode();
            return h;
        }
    }
}

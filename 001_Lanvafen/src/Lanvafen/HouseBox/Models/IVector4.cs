/*
 * Holds the four float components of a UnityEngine Vector4 in a plain class with settable
 * properties. Implicit conversions run both ways, so a Vector4 can be assigned to an IVector4
 * field and back without explicit calls.
 */
using UnityEngine;

namespace Lanvafen.HouseBox.Models
{
    /// <summary>
    /// Serializable 4D value of the asset data (mesh tangents).
    /// </summary>
    public class IVector4
    {
        private float x;
        private float y;
        private float z;
        private float w;

        public IVector4()
        {
        }

        public IVector4(Vector4 v)
        {
            x = v.x;
            y = v.y;
            z = v.z;
            w = v.w;
        }

        public float X { get => x; set => x = value; }
        public float Y { get => y; set => y = value; }
        public float Z { get => z; set => z = value; }
        public float W { get => w; set => w = value; }

        public static implicit operator Vector4(IVector4 v)
        {
            // A null IVector4 converts to Vector4.zero instead of throwing, so a missing tangent
            // reads as all zeros.
            return v == null ? Vector4.zero : new Vector4(v.x, v.y, v.z, v.w);
        }

        public static implicit operator IVector4(Vector4 v)
        {
            return new IVector4(v);
        }
    }
}

using UnityEngine;

namespace Lanvafen.HouseBox.Models
{
    /// <summary>
    /// Serializable 2D value of the asset data (tilling, offsets, outline points); converts both
    /// ways to Vector2.
    /// </summary>
    public class IVector2
    {
        private float x;
        private float y;

        public IVector2()
        {
        }

        public IVector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public float X { get => x; set => x = value; }
        public float Y { get => y; set => y = value; }

        public static implicit operator Vector2(IVector2 v)
        {
            return v == null ? Vector2.zero : new Vector2(v.x, v.y);
        }

        public static implicit operator IVector2(Vector2 v)
        {
            return new IVector2(v.x, v.y);
        }

        /// <summary>
        /// A 2D point as a 3D one on z = 0 (a track point kept among mesh vertices).
        /// </summary>
        public static implicit operator IVector3(IVector2 v)
        {
            return v == null ? null : new IVector3(v.x, v.y, 0f);
        }

        public static IVector2 operator +(IVector2 a, Vector2 b)
        {
            return new IVector2(a.x + b.x, a.y + b.y);
        }
    }
}

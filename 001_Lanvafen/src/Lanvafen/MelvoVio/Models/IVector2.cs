using System;
using System.Globalization;
using UnityEngine;

namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// Serializable 2D point of the plan (X, Y). A class, so a vertex's Data can be changed in
    /// place; converts both ways to Vector2 so plan code can use Unity math on it.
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

        public IVector2(Vector2 v)
        {
            x = v.x;
            y = v.y;
        }

        public float X { get => x; set => x = value; }
        public float Y { get => y; set => y = value; }

        /// <summary>
        /// A null IVector2 reads as Vector2.zero.
        /// </summary>
        public static implicit operator Vector2(IVector2 v)
        {
            return v == null ? Vector2.zero : new Vector2(v.x, v.y);
        }

        public static implicit operator IVector2(Vector2 v)
        {
            return new IVector2(v.x, v.y);
        }

        /// <summary>
        /// A plan point or direction on the ground: X to x, Y to z, height 0 (as ToV3).
        /// </summary>
        public static implicit operator Vector3(IVector2 v)
        {
            return v == null ? Vector3.zero : new Vector3(v.x, 0f, v.y);
        }

        /// <summary>
        /// Equal to another IVector2 or to a Vector2 with the same coordinates.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is IVector2 other)
            {
                return x == other.x && y == other.y;
            }
            if (obj is Vector2 v)
            {
                return x == v.x && y == v.y;
            }
            return false;
        }

        public override int GetHashCode()
        {
            return x.GetHashCode() ^ (y.GetHashCode() << 2);
        }

        public override string ToString()
        {
            return "(" + x.ToString(CultureInfo.InvariantCulture) + ", " + y.ToString(CultureInfo.InvariantCulture) + ")";
        }
    }
}

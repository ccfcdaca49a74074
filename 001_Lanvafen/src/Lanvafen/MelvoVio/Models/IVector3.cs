using System;
using System.Globalization;
using UnityEngine;

namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// Serializable 3D value (position, size or angles) of the plan data; converts both ways to
    /// Vector3.
    /// </summary>
    public class IVector3
    {
        private float x;
        private float y;
        private float z;

        public IVector3()
        {
        }

        public IVector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public IVector3(Vector3 v)
        {
            x = v.x;
            y = v.y;
            z = v.z;
        }

        public float X { get => x; set => x = value; }
        public float Y { get => y; set => y = value; }
        public float Z { get => z; set => z = value; }

        /// <summary>
        /// Reads "x,y,z" as well as Vector3.ToString's "(x, y, z)"; missing parts stay 0. A null or
        /// empty text gives a zero vector.
        /// </summary>
        public static IVector3 Parse(string text)
        {
            var result = new IVector3();
            if (string.IsNullOrEmpty(text))
            {
                return result;
            }
            string[] parts = text.Trim().TrimStart('(').TrimEnd(')').Split(new[] { ',', '*' }, StringSplitOptions.RemoveEmptyEntries);
            float[] values = new float[3];
            for (int i = 0; i < parts.Length && i < 3; i++)
            {
                values[i] = float.Parse(parts[i].Trim(), CultureInfo.InvariantCulture);
            }
            result.x = values[0];
            result.y = values[1];
            result.z = values[2];
            return result;
        }

        /// <summary>
        /// A null IVector3 reads as Vector3.zero.
        /// </summary>
        public static implicit operator Vector3(IVector3 v)
        {
            return v == null ? Vector3.zero : new Vector3(v.x, v.y, v.z);
        }

        public static implicit operator IVector3(Vector3 v)
        {
            return new IVector3(v.x, v.y, v.z);
        }

        public override string ToString()
        {
            return X.ToString(CultureInfo.InvariantCulture) + "," + Y.ToString(CultureInfo.InvariantCulture) + "," + Z.ToString(CultureInfo.InvariantCulture);
        }
    }
}

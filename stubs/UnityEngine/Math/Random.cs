// Stand-in for the Unity engine (UnityEngine.Random): seeded pseudo-random numbers with Unity's ranges.
using System;

namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_Random = new System.Random();
        static int s_Seed;

        public static void InitState(int seed)
        {
            s_Seed = seed;
            s_Random = new System.Random(seed);
        }

        public static int seed
        {
            get => s_Seed;
            set => InitState(value);
        }

        /// <summary>Float in [minInclusive, maxInclusive].</summary>
        public static float Range(float minInclusive, float maxInclusive)
            => minInclusive + (maxInclusive - minInclusive) * value;

        /// <summary>Int in [minInclusive, maxExclusive); min when the range is empty.</summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive == minInclusive) return minInclusive;
            if (maxExclusive > minInclusive) return s_Random.Next(minInclusive, maxExclusive);
            return maxExclusive + 1 + s_Random.Next(0, minInclusive - maxExclusive);
        }

        /// <summary>Float in [0, 1].</summary>
        public static float value => (float)(s_Random.Next(0, 0x1000001) / (double)0x1000000);

        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = s_Random.NextDouble() * Math.PI * 2.0;
                double r = Math.Sqrt(s_Random.NextDouble());
                return new Vector2((float)(Math.Cos(angle) * r), (float)(Math.Sin(angle) * r));
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                double z = s_Random.NextDouble() * 2.0 - 1.0;
                double angle = s_Random.NextDouble() * Math.PI * 2.0;
                double rr = Math.Sqrt(1.0 - z * z);
                return new Vector3((float)(rr * Math.Cos(angle)), (float)(rr * Math.Sin(angle)), (float)z);
            }
        }

        public static Vector3 insideUnitSphere => onUnitSphere * (float)Math.Pow(s_Random.NextDouble(), 1.0 / 3.0);

        public static Quaternion rotation
            => Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f));

        public static Color ColorHSV() => ColorHSV(0f, 1f, 0f, 1f, 0f, 1f, 1f, 1f);

        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax, float alphaMin, float alphaMax)
        {
            Color c = Color.HSVToRGB(Mathf.Lerp(hueMin, hueMax, value), Mathf.Lerp(saturationMin, saturationMax, value), Mathf.Lerp(valueMin, valueMax, value), true);
            c.a = Mathf.Lerp(alphaMin, alphaMax, value);
            return c;
        }
    }
}

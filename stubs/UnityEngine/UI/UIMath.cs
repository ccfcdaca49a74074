// Stand-in for the Unity engine (UnityEngine.UI): small arithmetic the UI stand-ins share.
namespace UnityEngine.UI
{
    internal static class UIMath
    {
        /// <summary>Where value lies between a and b, as 0..1 (0 when a equals b).</summary>
        public static float InverseLerp(float a, float b, float value)
        {
            if (a == b) return 0f;
            float t = (value - a) / (b - a);
            return t < 0f ? 0f : t > 1f ? 1f : t;
        }
    }
}

// Stand-in for the Unity engine (UnityEngine.XR.XRSettings): no headset is present; the settings keep what is set on them.
namespace UnityEngine.XR
{
    public static class XRSettings
    {
        /// <summary>Whether XR rendering is asked for.</summary>
        public static bool enabled { get; set; }

        /// <summary>Name of the loaded XR device; empty, as no device is loaded (the host may set it).</summary>
        public static string loadedDeviceName { get; set; } = string.Empty;
    }
}

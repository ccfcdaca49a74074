// Stand-in for the Unity engine (UnityEngine.Screen, Resolution, Cursor, SystemInfo, DeviceType): a desktop screen the host can size.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }

        public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
    }

    public static class Screen
    {
        private static int s_width = 1920, s_height = 1080;

        /// <summary>Size of the game view in pixels (stand-in: the host may set it; default 1920x1080).</summary>
        public static int width
        {
            get => s_width;
            // Unity's Screen.width and Screen.height can only be read; in this stub the host may
            // set them, and any value below 1 is stored as 1.
            set => s_width = Math.Max(1, value);
        }

        public static int height
        {
            get => s_height;
            set => s_height = Math.Max(1, value);
        }

        public static bool fullScreen { get; set; } = true;

        /// <summary>The display's resolution (stand-in: host-settable; default 1920x1080 at 60 Hz).</summary>
        public static Resolution currentResolution { get; set; } = new Resolution { width = 1920, height = 1080, refreshRate = 60 };

        /// <summary>
        /// The change takes effect at once here and leaves currentResolution untouched, whereas
        /// Unity applies a resolution switch only when the current frame has finished.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public enum CursorMode
    {
        Auto = 0,
        ForceSoftware = 1
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;

        /// <summary>Nothing is shown.</summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
    }

    public enum DeviceType
    {
        Unknown = 0,
        Handheld = 1,
        Console = 2,
        Desktop = 3
    }

    public static class SystemInfo
    {
        private static string s_deviceId;

        /// <summary>Stable per machine and user: a hash of the machine and user names (host-settable).</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (s_deviceId != null) return s_deviceId;
                byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "|" + Environment.UserName));
                return s_deviceId = Convert.ToHexStringLower(hash);
            }
            set => s_deviceId = value;
        }

        public static string deviceModel { get; set; } = "Stand-in PC";

        /// <summary>
        /// Always Desktop in this stub, whatever machine runs it; Unity reports the kind of device
        /// actually running the player.
        /// </summary>
        public static DeviceType deviceType => DeviceType.Desktop;

        public static string operatingSystem => RuntimeInformation.OSDescription + (Environment.Is64BitOperatingSystem ? " 64bit" : "");

        public static string processorType
        {
            get
            {
                string id = Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER");
                if (!string.IsNullOrEmpty(id)) return id;
                try
                {
                    if (File.Exists("/proc/cpuinfo"))
                        foreach (string line in File.ReadLines("/proc/cpuinfo"))
                            if (line.StartsWith("model name"))
                                return line.Substring(line.IndexOf(':') + 1).Trim();
                }
                catch (IOException) { }
                return RuntimeInformation.ProcessArchitecture.ToString();
            }
        }

        public static string graphicsDeviceName => "Stand-in graphics device (nothing renders)";
    }
}

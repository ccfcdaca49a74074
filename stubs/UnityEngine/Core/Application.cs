// Stand-in for the Unity engine (UnityEngine.Application): paths under the host's working folder, version and platform, quit and log events.
using System;
using System.Globalization;
using System.IO;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
        WebGLPlayer = 17
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7,
        Danish = 8, Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15,
        Greek = 16, Hebrew = 17, Hungarian = 18, Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22,
        Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29,
        Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35, Thai = 36,
        Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42
    }

    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        private static string s_dataPath, s_persistentDataPath, s_temporaryCachePath, s_streamingAssetsPath;

        static Application()
        {
            // All four paths sit under one folder in the system temp directory, while Unity places
            // them by platform and product.
            SetFolders(Path.Combine(Path.GetTempPath(), "unity-standin-player"));
        }

        internal static void SetFolders(string working)
        {
            s_dataPath = Path.Combine(working, "Data").Replace('\\', '/');
            s_streamingAssetsPath = Path.Combine(working, "Data", "StreamingAssets").Replace('\\', '/');
            s_persistentDataPath = Path.Combine(working, "persistent").Replace('\\', '/');
            s_temporaryCachePath = Path.Combine(working, "temp").Replace('\\', '/');
        }

        public static string dataPath => s_dataPath;
        public static string persistentDataPath => s_persistentDataPath;
        public static string temporaryCachePath => s_temporaryCachePath;
        public static string streamingAssetsPath => s_streamingAssetsPath;

        /// <summary>Host-settable (stand-in only).</summary>
        public static string version { get; set; } = "1.0.0";
        /// <summary>
        /// This is a fixed string whatever the host is, while Unity reports the engine version that
        /// is actually running.
        /// </summary>
        public static string unityVersion => "2019.4.40f1";

        public static RuntimePlatform platform
        {
            get
            {
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) return RuntimePlatform.WindowsPlayer;
                if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX)) return RuntimePlatform.OSXPlayer;
                // A host that is neither Windows nor macOS reports LinuxPlayer, and no editor
                // value is ever returned, while Unity reports the real platform, editor included.
                return RuntimePlatform.LinuxPlayer;
            }
        }

        public static bool isPlaying => true;
        public static bool runInBackground { get; set; }

        private static SystemLanguage? s_language;

        /// <summary>From the current UI culture unless the host sets it.</summary>
        public static SystemLanguage systemLanguage
        {
            get => s_language ?? LanguageFromCulture(CultureInfo.CurrentUICulture);
            // Unity's systemLanguage has no setter. Here a value that has been set overrides the
            // culture lookup.
            set => s_language = value;
        }

        private static SystemLanguage LanguageFromCulture(CultureInfo culture)
        {
            string n = culture.Name;
            if (string.IsNullOrEmpty(n)) return SystemLanguage.English;
            if (n.StartsWith("zh", StringComparison.OrdinalIgnoreCase))
                return n.Contains("TW") || n.Contains("HK") || n.Contains("Hant") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
            CultureInfo neutral = culture.IsNeutralCulture || culture.Parent == null ? culture : culture.Parent;
            string english = neutral.EnglishName.Split(' ')[0];
            return Enum.TryParse(english, out SystemLanguage lang) ? lang : SystemLanguage.Unknown;
        }

        private static NetworkReachability? s_reachability;

        /// <summary>From the machine's network state unless the host sets it.</summary>
        public static NetworkReachability internetReachability
        {
            get
            {
                if (s_reachability.HasValue) return s_reachability.Value;
                // Only NotReachable or ReachableViaLocalAreaNetwork come back here, never
                // ReachableViaCarrierDataNetwork, which Unity can report on mobile data.
                try { return NetworkInterface.GetIsNetworkAvailable() ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
                catch { return NetworkReachability.ReachableViaLocalAreaNetwork; }
            }
            // Unity's internetReachability has no setter.
            set => s_reachability = value;
        }

        /// <summary>Nothing is opened.</summary>
        public static void OpenURL(string url) { }

        /// <summary>Asks the wantsToQuit handlers; if none refuses, sends OnApplicationQuit.</summary>
        public static void Quit() => PlayerLoopHost.Quit();

        public static event Func<bool> wantsToQuit;
        public static event LogCallback logMessageReceived;

        internal static bool RaiseWantsToQuit()
        {
            Func<bool> handlers = wantsToQuit;
            if (handlers == null) return true;
            foreach (Func<bool> h in handlers.GetInvocationList())
            {
                bool ok;
                try { ok = h(); }
                catch (Exception e) { PlayerLoopHost.ReportException(e, null); ok = true; }
                if (!ok) return false;
            }
            return true;
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            try { logMessageReceived?.Invoke(condition, stackTrace, type); }
            catch { /* a failing log listener must not break logging */ }
        }
    }
}

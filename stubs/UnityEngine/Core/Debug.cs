// Stand-in for the Unity engine (UnityEngine.Debug, ILogger): logging to PlayerLoopHost.LogWriter and Application.logMessageReceived, switched off through Debug.unityLogger.logEnabled.
using System;
using System.Diagnostics;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// Only logEnabled is declared here; Unity's ILogger also has logHandler, filterLogType and the
    /// Log methods, so code that calls those through Debug.unityLogger will not build against this
    /// stub.
    /// </summary>
    public interface ILogger
    {
        bool logEnabled { get; set; }
    }

    /// <summary>Writes to PlayerLoopHost.LogWriter and raises Application.logMessageReceived while enabled.</summary>
    internal sealed class DebugLogger : ILogger
    {
        public bool logEnabled { get; set; } = true;

        private static string ToText(object message) => message == null ? "Null" : message is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : message.ToString();

        internal void Log(LogType type, object message)
        {
            if (logEnabled) Emit(ToText(message), StackTraceText(), type);
        }

        internal void LogException(Exception exception)
        {
            if (logEnabled && exception != null)
                Emit(exception.GetType().FullName + ": " + exception.Message, exception.StackTrace ?? string.Empty, LogType.Exception);
        }

        private static string StackTraceText()
        {
            try { return new StackTrace(2, false).ToString(); }
            catch { return string.Empty; }
        }

        private static void Emit(string message, string stackTrace, LogType type)
        {
            var writer = PlayerLoopHost.LogWriter;
            if (writer != null)
            {
                string prefix = type == LogType.Log ? "" : "[" + type + "] ";
                lock (writer)
                {
                    writer.WriteLine(prefix + message);
                    if (type == LogType.Exception && !string.IsNullOrEmpty(stackTrace)) writer.WriteLine(stackTrace);
                }
            }
            Application.RaiseLog(message, stackTrace, type);
        }
    }

    public static class Debug
    {
        private static readonly DebugLogger s_Logger = new DebugLogger();

        public static ILogger unityLogger => s_Logger;

        public static void Log(object message) => s_Logger.Log(LogType.Log, message);
        public static void LogWarning(object message) => s_Logger.Log(LogType.Warning, message);
        public static void LogError(object message) => s_Logger.Log(LogType.Error, message);
        public static void LogException(Exception exception) => s_Logger.LogException(exception);
        /// <summary>
        /// The context object is ignored here; in Unity it links the console entry to that object
        /// in the Editor.
        /// </summary>
        public static void LogException(Exception exception, Object context) => s_Logger.LogException(exception);

        // Nothing is drawn.
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }
}

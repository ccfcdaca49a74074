using System;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Writes every message the app logs, with its time and type (and the stack for errors), to a log
/// file in the persistent data folder: Logs/yyyy-MM-dd.log, one file per day, appended.
/// </summary>
public class MJLogHandler : MonoBehaviour
{
    private string logFile;
    private readonly object fileLock = new object();

    private void Awake()
    {
        string folder = MJPath.PersistentDataFilePath + "Logs/";
        if (!Directory.Exists(folder))
        {
            Directory.CreateDirectory(folder);
        }
        logFile = folder + DateTime.Now.ToString("yyyy-MM-dd") + ".log";
    }

    private void OnEnable()
    {
        Application.logMessageReceived += OnLogMessage;
    }

    private void OnDisable()
    {
        Application.logMessageReceived -= OnLogMessage;
    }

    private void OnLogMessage(string condition, string stackTrace, LogType type)
    {
        if (string.IsNullOrEmpty(logFile))
        {
            return;
        }
        StringBuilder line = new StringBuilder();
        line.Append(DateTime.Now.ToString("HH:mm:ss.fff")).Append(" [").Append(type).Append("] ").Append(condition);
        if ((type == LogType.Error || type == LogType.Exception || type == LogType.Assert) && !string.IsNullOrEmpty(stackTrace))
        {
            line.AppendLine().Append(stackTrace.TrimEnd());
        }
        line.AppendLine();
        try
        {
            lock (fileLock)
            {
                File.AppendAllText(logFile, line.ToString(), Encoding.UTF8);
            }
        }
        catch (IOException)
        {
            // A locked or full disk must not turn logging into a new error to log.
        }
    }
}

using System.IO;
using UnityEngine;

/// <summary>
/// The app's data folders, each ending with '/', so a file name can be appended directly. The
/// folders are created on first use.
/// </summary>
public static class MJPath
{
    /// <summary>
    /// Stored settings and account data (StorageHelper).
    /// </summary>
    public static string PersistentDataFilePath
    {
        get { return EnsureFolder(Application.persistentDataPath); }
    }

    /// <summary>
    /// Downloads and copies that may be wiped at any time (bundles, update packages, pictures).
    /// </summary>
    public static string TemporaryCacheFilePath
    {
        get { return EnsureFolder(Application.temporaryCachePath); }
    }

    private static string EnsureFolder(string folder)
    {
        if (!Directory.Exists(folder))
        {
            Directory.CreateDirectory(folder);
        }
        folder = folder.Replace('\\', '/');
        return folder.EndsWith("/") ? folder : folder + "/";
    }
}

using System;
using System.IO;

/// <summary>
/// File helpers for downloaded data: existence checks, saving bytes, and the name or extension of a
/// path or URL (a query string is ignored).
/// </summary>
public static class IOHandle
{
    public static bool Exists(string path)
    {
        return File.Exists(path);
    }

    /// <summary>
    /// Writes the bytes to the path, creating its folder when needed and replacing an older file.
    /// </summary>
    public static void Save(byte[] bytes, string path)
    {
        string folder = Path.GetDirectoryName(path);
        if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder))
        {
            Directory.CreateDirectory(folder);
        }
        File.WriteAllBytes(path, bytes);
    }

    public static string GetFileName(string path)
    {
        return Path.GetFileName(StripQuery(path));
    }

    public static string GetExtension(string path)
    {
        return Path.GetExtension(StripQuery(path));
    }

    private static string StripQuery(string path)
    {
        if (string.IsNullOrEmpty(path))
        {
            return string.Empty;
        }
        int index = path.IndexOfAny(new[] { '?', '#' });
        return index >= 0 ? path.Substring(0, index) : path;
    }
}

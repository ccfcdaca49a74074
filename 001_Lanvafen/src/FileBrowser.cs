// Stand-in for the native open/save file dialog (a host service the engine does not provide): the
// host sets the path the next dialog answers with; with none set the dialog is cancelled.
using System.IO;
using UnityEngine;

/// <summary>
/// Open and save file dialogs. Filters use the "Description\0*.ext;*.ext" form. A dialog answers
/// with a full path, or with an empty string when it is cancelled.
/// </summary>
public static class FileBrowser
{
    /// <summary>
    /// The path the next dialog answers with, set by the host; it is used once. Null cancels.
    /// </summary>
    public static string NextPath;

    public static string OpenFileDialog(string filter, string title)
    {
        string path = TakeAnswer(title);
        if (string.IsNullOrEmpty(path))
        {
            return string.Empty;
        }
        if (!File.Exists(path))
        {
            Debug.LogWarning("FileBrowser: " + path + " does not exist");
            return string.Empty;
        }
        return path;
    }

    /// <param name="defaultName">the file name offered; used when the answer is a folder</param>
    public static string SaveFileDialog(string filter, string title, string defaultName)
    {
        string path = TakeAnswer(title);
        if (string.IsNullOrEmpty(path))
        {
            return string.Empty;
        }
        if (Directory.Exists(path) && !string.IsNullOrEmpty(defaultName))
        {
            path = Path.Combine(path, defaultName);
        }
        return path;
    }

    private static string TakeAnswer(string title)
    {
        string path = NextPath;
        NextPath = null;
        Debug.Log("FileBrowser: " + title + (string.IsNullOrEmpty(path) ? " cancelled" : " -> " + path));
        return path;
    }
}

using System.IO;
using UnityEngine;

/// <summary>
/// The scene's video recorder: while one is present it is Instance, and curPath is the folder its
/// recordings are written to (Recording under the data folder unless set in the scene).
/// </summary>
public class RecordManager : MonoBehaviour
{
    public static RecordManager Instance { get; private set; }

    public string curPath;

    private void Awake()
    {
        Instance = this;
        if (string.IsNullOrEmpty(curPath))
        {
            curPath = MJPath.PersistentDataFilePath + "Recording";
        }
        if (!Directory.Exists(curPath))
        {
            Directory.CreateDirectory(curPath);
        }
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }
}

/*
 * Plain container tying a loaded AssetBundle and its object to a path, a string-to-int Groups map,
 * progress, size and status; it holds no logic.
 */
using System.Collections.Generic;
using UnityEngine;

public class AssetBundleFile
{
    public string Guid { get; set; }

    public string Path { get; set; }

    public AssetBundle AssetBundle { get; set; }

    public Object AssetObject { get; set; }

    public Dictionary<string, int> Groups { get; set; }

    public float Progress { get; set; }

    public float Size { get; set; }

    public AssetStatus Status { get; set; }
}

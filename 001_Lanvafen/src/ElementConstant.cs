using UnityEngine;

/// <summary>
/// Fixed values of the interactive elements (lights, TV screens) of an uploaded model.
/// </summary>
public static class ElementConstant
{
    /// <summary>
    /// Default video of a TV screen element: the clip shipped in StreamingAssets/Video.
    /// </summary>
    public static readonly string TV_ONE = System.IO.Path.Combine(Application.streamingAssetsPath, "Video", "TV_ONE.mp4");
}

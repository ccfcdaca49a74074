/*
 * Holds baked lighting data as a ScriptableObject: the sets of lightmap textures and, for each
 * renderer, its hierarchy path, lightmap indices and scale-offsets, which LightmappingHelper
 * applies.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

public class LightmappingProfile : ScriptableObject
{
    public List<LightmapTexture> Lightmaps;
    public LightmapsMode Mode;
    public SphericalHarmonicsL2[] LightProbes;
    public List<LightmapRenderer> PlanRenderers;
    public List<LightmapRenderer> HomeRenderers;
}

[System.Serializable]
public class LightmapTexture
{
    public Texture2D lightmapColor;
    public Texture2D lightmapDir;
    public Texture2D shadowMask;
}

[System.Serializable]
public class LightmapRenderer
{
    /// <summary>
    /// Path relative to the plan or home root, passed to Transform.Find.
    /// </summary>
    public string path;
    public int lightmapIndex;
    public int realtimeLightmapIndex;
    public Vector4 lightmapScaleOffset;
    public Vector4 realtimeLightmapScaleOffset;
}

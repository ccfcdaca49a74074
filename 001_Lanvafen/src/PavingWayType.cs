/*
 * Holds shared name tables for paving setup: shader property names grouped by texture or parameter
 * slot, and pattern names grouped by how their brick size is handled. All are public static
 * fields, so each list is shared across the program and any Add or Remove is seen by every reader.
 * The pattern lists overlap: CycloneBond and HerringBone are in both sharedSize and singleBrick,
 * every combineSize name is also in angleBrick, and each floorWay name also appears in
 * singleBrick, so one name can match several groups.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Used only as a holder of static fields; nothing here needs an instance.
/// </summary>
public class PavingWayType
{
    /// <summary>
    /// Six diffuse slots; the first is Unity's standard main texture name rather than a numbered
    /// one.
    /// </summary>
    public static List<string> diffuse = new List<string>
    {
        "_MainTex", "_Diffuse2", "_Diffuse3", "_Diffuse4", "_Diffuse5", "_Diffuse6"
    };

    /// <summary>
    /// Only four template slots, fewer than the six in the texture lists.
    /// </summary>
    public static List<string> baseMap = new List<string>
    {
        "_Template1", "_Template2", "_Template3", "_Template4"
    };

    /// <summary>
    /// Six entries, the same count as diffuse, gloss and normalMaps.
    /// </summary>
    public static List<string> metallic = new List<string>
    {
        "_Metallic1", "_Metallic2", "_Metallic3", "_Metallic4", "_Metallic5", "_Metallic6"
    };

    public static List<string> gloss = new List<string>
    {
        "_Gloss1", "_Gloss2", "_Gloss3", "_Gloss4", "_Gloss5", "_Gloss6"
    };

    //多个砖使用同一的BrickSize
    public static List<string> sharedSize = new List<string>
    {
        "CycloneBond",
        "HerringBone",
        "WindmillBond",
        "TriangularBond2",
        "IntervalBond",
        "InterlaceBond",
        "TriangularBond",
        "JunctionBond",
        "InlayBond21",
        "InlayBond",
        "LadderBond3",
        "InlayBond31",
        "InlayBond32",
        "InlayBond33",
        "InlayBond34",
        "InlayTriangle",
        "FishBoneBond"
    };
    //组合体的路面类型
    public static List<string> combineSize = new List<string>
    {
        "StarlitBond",
        "WellBond31",
        "KnitBond"
    };

    //所有拼花材质
    public static List<string> angleBrick = new List<string>
    {
        "StarlitBond",
        "WellBond31",
        "KnitBond",
        "InlayBond",
        "InlayBond21",
        "InlayBond31",
        "InlayBond32",
        "InlayBond22",
        "InlayBond33",
        "InlayBond34",
        "InlayTriangle"

    };
    //单独砖使用的BrickSize
    public static List<string> singleBrick = new List<string>
    {
        "StackBond",
        "StackBondFloor",
        "StretcherBond",
        "StretcherBondFloor",
        "IncreaseBond",
        "IncreaseBondFloor",
        "CycloneBond",
        "CycloneBondFloor",
        "HerringBone",
        "HerringBoneFloor"
    };

    //有颗粒效果的砖
    public static List<string> floorWay = new List<string>
    {
        "StackBondFloor",
        "StretcherBondFloor",
        "IncreaseBondFloor",
        "CycloneBondFloor",
        "HerringBoneFloor"
    };


    /// <summary>
    /// Six normal map slots, numbered 1 to 6 like metallic and gloss.
    /// </summary>
    public static List<string> normalMaps = new List<string>
    {
        "_NormalMap1", "_NormalMap2", "_NormalMap3", "_NormalMap4", "_NormalMap5", "_NormalMap6"
    };

    /// <summary>
    /// Six pattern names numbered 1 to 6.
    /// </summary>
    public static List<string> WaterKnifes = new List<string>
    {
        "WaterKnifePattern1","WaterKnifePattern2","WaterKnifePattern3","WaterKnifePattern4","WaterKnifePattern5","WaterKnifePattern6"
    };

    /// <summary>
    /// Five wave pattern names, not numbered in sequence.
    /// </summary>
    public static List<string> Wave = new List<string>
    {
        "Wave","Wave2","Wave3","ThreeWave","TwoWave"
    };
    /// <summary>
    /// A single name, kept as a string rather than a list.
    /// </summary>
    public static string Waist = "Waist";

    /// <summary>
    /// Three clip slots per side; ClipR below has the same length.
    /// </summary>
    public static List<string> ClipL = new List<string>
    {
        "_ClipL1","_ClipL2","_ClipL3"
    };
    public static List<string> ClipR = new List<string>
    {
        "_ClipR1","_ClipR2","_ClipR3"
    };
    /// <summary>
    /// Seven entries, of which only the first four are property names; entries 4 to 6 are empty
    /// strings.
    /// </summary>
    public static List<string> AccountX = new List<string>
    {
        "_AccountOneX","_AccountTwoX","_AccountThrX","_AccountFourX",string.Empty,string.Empty,string.Empty
    };
    /// <summary>
    /// Same layout as AccountX: four names followed by three empty strings.
    /// </summary>
    public static List<string> AccountY = new List<string>
    {
        "_AccountOneY","_AccountTwoY","_AccountThrY","_AccountFourY",string.Empty,string.Empty,string.Empty
    };
}

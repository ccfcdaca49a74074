/*
 * Reshapes one hydropower asset's stored route after the layout mode changes, so that its pipe or
 * cable runs at floor height (0) or at CeilingHeight. GetVectorsForChangedLineAlignment finds the
 * asset's stored points in HydropowerHelper.HydropowerConfig.ModelVectors by ModelId. It reads
 * IsChangedLineAlignment (0 to 5) and the asset type to pick a target height. It then either
 * copies the stored X/Z with new heights, or passes the live and stored routes to
 * FromCeilingToFloor or FromFloorToCeiling. Those two walkers step a stored index and a live index
 * together, matching patterns of heights a few points ahead to decide how many points of each to
 * consume and what to emit. The result overwrites the config entry, so any later call for the same
 * asset starts from this reshaped route.
 */
using System;
using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using ProBuilder2.Common;
using UnityEngine;
using UnityEngine.UI;


public partial class ModelWaterAndElectrics : ISingleton<ModelWaterAndElectrics> {



    /// <summary>
    /// 根据方案高度改变设计图形状
    /// </summary>
    private List<Vector3> GetVectorsForChangedLineAlignment(List<Vector3> vectors, HydropowerAsset item)
    {
        // Target height handed to the walkers: 0 for the floor or CeilingHeight for the ceiling,
        // depending on the mode and, in modes 2 and 4, on whether the asset is a socket.
        float baooardheight = 0;
        // Position in ModelVectors of the entry whose ModelId matches item.Id; the write-back at
        // the end of the method targets this entry.
        int index = 0;
        List<Vector3> newVectors2 = new List<Vector3>();
        // The stored route for this asset. It supplies the X/Z of every copied point and the
        // reference shape for the walkers.
        List<IVector3> changedVectors = new List<IVector3>();
        // Mode 0 brings routes down to the floor (target height 0).
        if (HydropowerHelper.HydropowerConfig.IsChangedLineAlignment == 0)
        {
            baooardheight = 0;
            for (int i = 0; i < HydropowerHelper.HydropowerConfig.ModelVectors.Count; i++)
            {
                if (HydropowerHelper.HydropowerConfig.ModelVectors[i].ModelId == item.Id)
                {
                    index = i;
                    changedVectors = HydropowerHelper.HydropowerConfig.ModelVectors[i].ModelVectors;
                    // A WeakElectricSocket, or a route whose point count did not change, keeps its
                    // stored X/Z and takes its heights from the live route point by point; a socket
                    // whose live route has another count (the plan changed) keeps its stored heights.
                    if (item.Type == HydropowerAssetType.WeakElectricSocket || changedVectors.Count == vectors.Count)
                    {
                        for (int j = 0; j < changedVectors.Count; j++)
                        {
                            // Example: with 4 stored and 4 live points, point j takes
                            // vectors[j].y. The output always has exactly the stored count of
                            // points.
                            float height = changedVectors.Count == vectors.Count ? vectors[j].y : changedVectors[j].Y;
                            newVectors2.Add(new Vector3(changedVectors[j].X, height, changedVectors[j].Z));
                        }
                    }
                    else
                    {
                        // Reached only by a non-socket whose live point count differs from the
                        // stored one; the walker flattens it to height 0.
                        newVectors2.AddRange(FromCeilingToFloor(vectors, changedVectors, baooardheight));
                    }

                }
            }
        }
        else if (HydropowerHelper.HydropowerConfig.IsChangedLineAlignment == 1)
        {
            // Mode 1 lifts routes to CeilingHeight.
            for (int i = 0; i < HydropowerHelper.HydropowerConfig.ModelVectors.Count; i++)
            {
                if (HydropowerHelper.HydropowerConfig.ModelVectors[i].ModelId == item.Id)
                {
                    index = i;
                    baooardheight = CeilingHeight;
                    changedVectors = HydropowerHelper.HydropowerConfig.ModelVectors[i].ModelVectors;
                    // Unlike mode 0, here non-socket assets are copied point by point even when
                    // counts differ (keeping their stored heights then); only a socket with a
                    // changed count is rebuilt.
                    if (item.Type != HydropowerAssetType.WeakElectricSocket || changedVectors.Count == vectors.Count)
                    {
                        for (int j = 0; j < changedVectors.Count; j++)
                        {
                            float height = changedVectors.Count == vectors.Count ? vectors[j].y : changedVectors[j].Y;
                            newVectors2.Add(new Vector3(changedVectors[j].X, height, changedVectors[j].Z));
                        }
                    }
                    else
                    {
                        // Reached only by a socket whose point count changed; it climbs to
                        // CeilingHeight.
                        newVectors2.AddRange(FromFloorToCeiling(vectors, changedVectors, baooardheight));
                    }
                }
            }
        }
        else if (HydropowerHelper.HydropowerConfig.IsChangedLineAlignment == 2)
        {
            for (int i = 0; i < HydropowerHelper.HydropowerConfig.ModelVectors.Count; i++)
            {
                if (HydropowerHelper.HydropowerConfig.ModelVectors[i].ModelId == item.Id)
                {
                    index = i;
                    // Mode 2 picks the target height per asset type; the socket value is set here
                    // even though sockets then take the copy branch.
                    if(item.Type==HydropowerAssetType.WeakElectricSocket)
                    {
                        baooardheight = 0;
                    }
                    else
                    {
                        baooardheight = CeilingHeight;
                    }
                    changedVectors = HydropowerHelper.HydropowerConfig.ModelVectors[i].ModelVectors;
                    // A socket, already on the floor, is copied point by point as in mode 0 (keeping
                    // its stored heights when the counts differ); any other asset with a changed
                    // count is rebuilt.
                    if (item.Type == HydropowerAssetType.WeakElectricSocket || changedVectors.Count == vectors.Count)
                    {
                        for (int j = 0; j < changedVectors.Count; j++)
                        {
                            float height = changedVectors.Count == vectors.Count ? vectors[j].y : changedVectors[j].Y;
                            newVectors2.Add(new Vector3(changedVectors[j].X, height, changedVectors[j].Z));
                        }
                    }
                    else
                    {
                        
                        // Reached only by a non-socket whose count changed; it climbs to
                        // CeilingHeight.
                        newVectors2.AddRange(FromFloorToCeiling(vectors, changedVectors, baooardheight));
                    }
                }
            }
        }else if (HydropowerHelper.HydropowerConfig.IsChangedLineAlignment == 3)
        {
            for (int i = 0; i < HydropowerHelper.HydropowerConfig.ModelVectors.Count; i++)
            {
                if (HydropowerHelper.HydropowerConfig.ModelVectors[i].ModelId == item.Id)
                {
                    index = i;
                    baooardheight = CeilingHeight;
                    changedVectors = HydropowerHelper.HydropowerConfig.ModelVectors[i].ModelVectors;
                    // Mode 3 ignores the asset type. Any route with an unchanged count keeps the
                    // stored X/Z and takes its live heights; any other route climbs to
                    // CeilingHeight.
                    if (changedVectors.Count == vectors.Count)
                    {
                        for (int j = 0; j < changedVectors.Count; j++)
                        {
                            // The counts are equal here, so the live height at the same position
                            // is always used.
                            float height = vectors[j].y;
                            newVectors2.Add(new Vector3(changedVectors[j].X, height, changedVectors[j].Z));
                        }
                    }
                    else
                    {
                        // Every asset type comes here when its count changed, unlike modes 1, 2
                        // and 4.
                        newVectors2.AddRange(FromFloorToCeiling(vectors, changedVectors, baooardheight));
                    }
                }
            }
        } else if (HydropowerHelper.HydropowerConfig.IsChangedLineAlignment == 4)
        {
            for (int i = 0; i<HydropowerHelper.HydropowerConfig.ModelVectors.Count; i++)
            {
                if (HydropowerHelper.HydropowerConfig.ModelVectors[i].ModelId == item.Id)
                {
                    index = i;
                    // Same heights as mode 2, but only sockets are reshaped, floor-ward; other
                    // assets, already on the ceiling, are copied point by point as in mode 1.
                    if (item.Type == HydropowerAssetType.WeakElectricSocket)
                    {
                        // Mode 4 picks the target height per asset type, as mode 2 does.
                        baooardheight = 0;
                    }
                    else
                    {
                        baooardheight = CeilingHeight;
                    }
                    changedVectors = HydropowerHelper.HydropowerConfig.ModelVectors[i].ModelVectors;
                    if (item.Type != HydropowerAssetType.WeakElectricSocket || changedVectors.Count == vectors.Count)
                    {
                        for (int j = 0; j < changedVectors.Count; j++)
                        {
                            float height = changedVectors.Count == vectors.Count ? vectors[j].y : changedVectors[j].Y;
                            newVectors2.Add(new Vector3(changedVectors[j].X, height, changedVectors[j].Z));
                        }
                    }
                    else
                    {
                        // Reached only by a socket whose count changed; it is brought down to
                        // height 0.
                        newVectors2.AddRange(FromCeilingToFloor(vectors, changedVectors, baooardheight));
                    }
                }
            }
        }
        else if (HydropowerHelper.HydropowerConfig.IsChangedLineAlignment == 5)
        {
            // Mode 5 is mode 3 toward the floor: the type is ignored and height 0 is the target.
            baooardheight = 0;
            for (int i = 0; i < HydropowerHelper.HydropowerConfig.ModelVectors.Count; i++)
            {
                if (HydropowerHelper.HydropowerConfig.ModelVectors[i].ModelId == item.Id)
                {
                    index = i;
                    changedVectors = HydropowerHelper.HydropowerConfig.ModelVectors[i].ModelVectors;
                    if (changedVectors.Count == vectors.Count)
                    {
                        for (int j = 0; j < changedVectors.Count; j++)
                        {
                            float height = vectors[j].y;
                            newVectors2.Add(new Vector3(changedVectors[j].X, height, changedVectors[j].Z));
                        }
                    }
                    else
                    { 
                        // Any asset whose count changed is flattened to the floor here.
                        newVectors2.AddRange(FromCeilingToFloor(vectors, changedVectors, baooardheight));
                    }
                }
            }
        }
        // Converts the result to IVector3 so that it can replace the stored route.
        List<IVector3> points1 = new List<IVector3>();
        for (int i = 0; i < newVectors2.Count; i++)
        {
            points1.Add(new IVector3(newVectors2[i]));
        }
        // Overwrites the stored route, so a second call for the same asset compares the live route
        // against this output rather than the earlier stored points.
        HydropowerHelper.HydropowerConfig.ModelVectors[index].ModelVectors = points1;
        return newVectors2;
    }

    /// <summary>
    /// Walks the stored route (index i) and the live route (index j) together, emitting the stored
    /// X/Z flattened to height wherever a climb or detour is recognised. Because continue still
    /// runs the loop's i++, every "i += k; continue" advances i by k + 1. For example, "i += 5"
    /// moves i from 10 to 16. The loop ends when either list runs out, so the output count can
    /// differ from both inputs.
    /// </summary>
    public List<Vector3> FromCeilingToFloor(List<Vector3> vectors, List<IVector3> changedVectors, float height)
    {
        List<Vector3> newVectors2 = new List<Vector3>();
        int j = 0;
        // Both bounds are checked on every pass, so no branch reads past either list at its start
        // index.
        for (int i = 0; i < changedVectors.Count && j < vectors.Count; i++)
        {
            // Needs five points of lookahead (the one branch that reads changedVectors[i + 6] checks
            // for a sixth), and j > 0 so the first point is never folded into a detour.
            if (i + 5 < changedVectors.Count && j > 0)
            {
                // The live and stored heights disagree at this pair, so the branches below look
                // for a plateau or a drop ahead in the stored route and fold it away.
                if (vectors[j].y != changedVectors[i].Y)
                {
                    // Detects a stored plateau two points ahead at a height that is neither
                    // CeilingHeight nor the target. Example with target 0 and CeilingHeight 2.8:
                    // if stored Y at i+2 and i+3 are both 1.2, only stored points i and i+5 are
                    // kept, laid at 0.
                    if (changedVectors[i + 2].Y != CeilingHeight && changedVectors[i + 2].Y != height
                        && changedVectors[i + 2].Y == changedVectors[i + 3].Y)
                    {
                        newVectors2.Add(new Vector3(changedVectors[i].X, height, changedVectors[i].Z));
                        newVectors2.Add(new Vector3(changedVectors[i + 5].X, height, changedVectors[i + 5].Z));
                        // Together with the loop increment, i advances 6 (stored points i+1 to i+4
                        // are dropped) while j advances 2, one for each emitted point.
                        i += 5;
                        j += 2;
                        continue;
                    }
                    else if (i + 6 < changedVectors.Count && changedVectors[i + 3].Y != CeilingHeight && changedVectors[i + 3].Y != height
                       && changedVectors[i + 4].Y == changedVectors[i + 3].Y)
                    {
                        newVectors2.Add(new Vector3(changedVectors[i].X, height, changedVectors[i].Z));
                        newVectors2.Add(new Vector3(changedVectors[i + 1].X, height, changedVectors[i + 1].Z));
                        newVectors2.Add(new Vector3(changedVectors[i + 6].X, height, changedVectors[i + 6].Z));
                        i += 6;
                        // Emits three points, so j advances 3 while i advances 7.
                        j += 3;
                        continue;
                    }
                    else if (changedVectors[i + 3].Y == height && changedVectors[i + 4].Y == height
                        && ((Vector3)changedVectors[i + 2]).Vec3ToVec2() == ((Vector3)changedVectors[i + 3]).Vec3ToVec2())
                    {
                        newVectors2.Add(new Vector3(changedVectors[i].X, height, changedVectors[i].Z));
                        newVectors2.Add(new Vector3(changedVectors[i + 1].X, height, changedVectors[i + 1].Z));
                        i += 3;
                        j += 2;
                        continue;
                    }
                    else if (changedVectors[i + 2].Y == height && changedVectors[i + 3].Y == height
                        && ((Vector3)changedVectors[i + 1]).Vec3ToVec2() == ((Vector3)changedVectors[i + 2]).Vec3ToVec2())
                    {
                        newVectors2.Add(new Vector3(changedVectors[i].X, height, changedVectors[i].Z));
                        newVectors2.Add(new Vector3(changedVectors[i + 3].X, height, changedVectors[i + 3].Z));
                        i += 3;
                        j += 2;
                        continue;
                    }
                }
                else
                {
                    // The heights agree, the next stored point is at CeilingHeight and the
                    // previous one at the target. Stored points i+2 and i+3 are emitted in place
                    // of i and i+1. stored[i - 1] is readable because j > 0 implies this is not
                    // the first pass.
                    if (changedVectors[i+1].Y == CeilingHeight && changedVectors[i - 1].Y == height)
                    {
                        newVectors2.Add(new Vector3(changedVectors[i + 2].X, height, changedVectors[i + 2].Z));
                        newVectors2.Add(new Vector3(changedVectors[i + 3].X, height, changedVectors[i + 3].Z));
                        i += 3;
                        j += 2;
                        continue;
                    }
                }

            }
            // Requires three stored points of lookahead, though only i+1 is read.
            if (i + 3 < changedVectors.Count)
            {
                // The pair agrees in height, and the next stored point is already at the target.
                // Both are kept flat, i advances 2 and j advances 2.
                if (vectors[j].y == changedVectors[i].Y && changedVectors[i + 1].Y == height)
                {
                    newVectors2.Add(new Vector3(changedVectors[i].X, height, changedVectors[i].Z));
                    newVectors2.Add(new Vector3(changedVectors[i + 1].X, height, changedVectors[i + 1].Z));
                    i++;
                    j += 2;
                    continue;
                }
            }
            // Unity's Vector3 == tolerates tiny differences. An exact match is kept as the live
            // point only within the last three live points.
            if ((Vector3)changedVectors[i] == vectors[j] && j >= vectors.Count-3)
            {
                newVectors2.Add(vectors[j]);
            }
            else if (changedVectors[i].X.ToString("F3") == vectors[j].x.ToString("F3") &&
                changedVectors[i].Z.ToString("F3") == vectors[j].z.ToString("F3") && vectors[j].y != changedVectors[i].Y)
            {
                // Same plan position at a different height: the live point is kept unchanged.
                newVectors2.Add(vectors[j]);
            }
            else if (i + 1 < changedVectors.Count && (changedVectors[i].X.ToString("F3") != vectors[j].x.ToString("F3") ||
                changedVectors[i].Z.ToString("F3") != vectors[j].z.ToString("F3")) && vectors[j].y != changedVectors[i].Y)
            {
                // Lays the stored leg from i to i + 1 flat at height; the last stored point has no
                // such leg.
                newVectors2.Add(new Vector3(changedVectors[i].X, height, changedVectors[i].Z));
                newVectors2.Add(new Vector3(changedVectors[i + 1].X, height, changedVectors[i + 1].Z));
                i++;
                j += 2;
                continue;
            }
            // Reached after one of the two keep-live branches above, or when no branch matched, in
            // which case this pair emits nothing. Either way j and (through the loop) i each move
            // on by one.
            j++;
        }
        // The result replaces the stored route in GetVectorsForChangedLineAlignment.
        return newVectors2;
    }

    /// <summary>
    /// Mirrors FromCeilingToFloor for the climb to height. Its lookahead is guarded on both
    /// routes: five live points (j) and two stored ones (i) ahead.
    /// </summary>
    public List<Vector3> FromFloorToCeiling(List<Vector3> vectors, List<IVector3> changedVectors, float height)
    {
        List<Vector3> newVectors2 = new List<Vector3>();
        int j = 0;
        for (int i = 0; i < changedVectors.Count && j < vectors.Count; i++)
        {
            // The lookahead reads up to vectors[j + 5] and changedVectors[i + 2]. With j > 0,
            // vectors[j - 1] below is also readable.
            if (j + 5 < vectors.Count && i + 2 < changedVectors.Count && j > 0)
            {
                // Heights disagree at this pair, so the branches below copy a detour found in the
                // live route onto the stored legs.
                if (vectors[j].y != changedVectors[i].Y)
                {
                    // Detects a live plateau two points ahead at a height other than 0 and
                    // CeilingHeight. Example: live Y at j+2 and j+3 both 1.2 with CeilingHeight
                    // 2.8.
                    if (vectors[j + 2].y != CeilingHeight && vectors[j + 2].y != 0 && vectors[j + 2].y == vectors[j + 3].y)
                    {
                        newVectors2.Add(new Vector3(changedVectors[i].X, height, changedVectors[i].Z));
                        // When stored points i and i+1 share X (to three decimals), the four live
                        // detour points are pinned to that X and keep their live y and z.
                        if(changedVectors[i + 1].X.ToString("F3") == changedVectors[i].X.ToString("F3"))
                        {
                            newVectors2.Add(new Vector3(changedVectors[i].X, vectors[j+1].y, vectors[j+1].z));
                            newVectors2.Add(new Vector3(changedVectors[i].X, vectors[j + 2].y, vectors[j + 2].z));
                            newVectors2.Add(new Vector3(changedVectors[i].X, vectors[j + 3].y, vectors[j + 3].z));
                            newVectors2.Add(new Vector3(changedVectors[i].X, vectors[j + 4].y, vectors[j + 4].z));
                        }
                        else if(changedVectors[i + 1].Z.ToString("F3")==changedVectors[i].Z.ToString("F3"))
                        {
                            newVectors2.Add(new Vector3(vectors[j + 1].x, vectors[j + 1].y, changedVectors[i].Z));
                            newVectors2.Add(new Vector3(vectors[j + 2].x, vectors[j + 2].y, changedVectors[i].Z));
                            newVectors2.Add(new Vector3(vectors[j + 3].x, vectors[j + 3].y, changedVectors[i].Z));
                            newVectors2.Add(new Vector3(vectors[j + 4].x, vectors[j + 4].y, changedVectors[i].Z));
                        }
                        // Closes the leg on stored point i+1 at height. If the leg shares neither
                        // X nor Z, only these two points are emitted.
                        newVectors2.Add(new Vector3(changedVectors[i + 1].X, height, changedVectors[i + 1].Z));
                        // Six live points are consumed, and i advances 2 through the loop
                        // increment.
                        j += 6;
                        i += 1;
                        continue;
                    }
                    else if (vectors[j + 3].y != CeilingHeight && vectors[j + 3].y != 0 && vectors[j + 4].y == vectors[j + 3].y)
                    {
                        newVectors2.Add(new Vector3(changedVectors[i].X, height, changedVectors[i].Z));
                        newVectors2.Add(new Vector3(changedVectors[i + 1].X, height, changedVectors[i + 1].Z));
                        if (changedVectors[i + 1].X.ToString("F3") == changedVectors[i + 2].X.ToString("F3"))
                        {
                            newVectors2.Add(new Vector3(changedVectors[i + 1].X, vectors[j + 2].y, vectors[j + 2].z));
                            newVectors2.Add(new Vector3(changedVectors[i + 1].X, vectors[j + 3].y, vectors[j + 3].z));
                            newVectors2.Add(new Vector3(changedVectors[i + 1].X, vectors[j + 4].y, vectors[j + 4].z));
                            newVectors2.Add(new Vector3(changedVectors[i + 1].X, vectors[j + 5].y, vectors[j + 5].z));
                        }
                        else if (changedVectors[i + 2].Z.ToString("F3") == changedVectors[i + 1].Z.ToString("F3"))
                        {
                            newVectors2.Add(new Vector3(vectors[j + 2].x, vectors[j + 2].y, changedVectors[i + 1].Z));
                            newVectors2.Add(new Vector3(vectors[j + 3].x, vectors[j + 3].y, changedVectors[i + 1].Z));
                            newVectors2.Add(new Vector3(vectors[j + 4].x, vectors[j + 4].y, changedVectors[i + 1].Z));
                            newVectors2.Add(new Vector3(vectors[j + 5].x, vectors[j + 5].y, changedVectors[i + 1].Z));
                        }
                        newVectors2.Add(new Vector3(changedVectors[i + 2].X, height, changedVectors[i + 2].Z));
                        // i advances 3 with the loop increment, and j advances 7.
                        i += 2;
                        j += 7;
                        continue;
                    }
                    else if (vectors[j + 2].y == 0 && vectors[j + 3].y == 0 && ((Vector3)vectors[j + 1]).Vec3ToVec2() == ((Vector3)vectors[j + 2]).Vec3ToVec2())
                    {
                        newVectors2.Add(new Vector3(changedVectors[i].X, height, changedVectors[i].Z));
                        if (changedVectors[i].X.ToString("F3") == changedVectors[i + 1].X.ToString("F3"))
                        {
                            newVectors2.Add(new Vector3(changedVectors[i].X, vectors[j + 1].y, vectors[j + 1].z));
                            newVectors2.Add(new Vector3(changedVectors[i].X, vectors[j + 2].y, vectors[j + 2].z));
                            
                        }
                        else if (changedVectors[i].Z.ToString("F3") == changedVectors[i + 1].Z.ToString("F3"))
                        {
                            newVectors2.Add(new Vector3(vectors[j + 1].x, vectors[j + 1].y, changedVectors[i].Z));
                            newVectors2.Add(new Vector3(vectors[j + 2].x, vectors[j + 2].y, changedVectors[i].Z));

                        }
                        // i is not advanced here beyond the loop's i++, so stored point i+1 is
                        // matched again on the next pass.
                        j += 3;
                        continue;
                    }
                    else if (vectors[j + 3].y == 0 && vectors[j + 4].y == 0 && ((Vector3)vectors[j + 2]).Vec3ToVec2() == ((Vector3)vectors[j + 3]).Vec3ToVec2())
                    {
                        newVectors2.Add(new Vector3(changedVectors[i].X, height, changedVectors[i].Z));
                        newVectors2.Add(new Vector3(changedVectors[i+1].X, height, changedVectors[i+1].Z));
                        if (changedVectors[i + 1].X.ToString("F3") == changedVectors[i + 2].X.ToString("F3"))
                        {
                            newVectors2.Add(new Vector3(changedVectors[i + 1].X, vectors[j + 2].y, vectors[j + 2].z));
                            newVectors2.Add(new Vector3(changedVectors[i + 1].X, vectors[j + 3].y, vectors[j + 3].z));
                        }
                        else if (changedVectors[i + 2].Z.ToString("F3") == changedVectors[i+1].Z.ToString("F3"))
                        {
                            newVectors2.Add(new Vector3(vectors[j + 2].x, vectors[j + 2].y, changedVectors[i + 1].Z));
                            newVectors2.Add(new Vector3(vectors[j + 3].x, vectors[j + 3].y, changedVectors[i + 1].Z));
                        }
                        // i advances 2 and j advances 4.
                        i += 1;
                        j += 4;
                        continue;
                    }
                }
                else
                {
                    // The heights agree, and the live route runs along the floor for two points
                    // and then reaches CeilingHeight.
                    if (vectors[j+2].y == CeilingHeight && vectors[j+1].y == 0 && vectors[j].y == 0)
                    {
                        // Stored point i is kept at the live height, which is 0 here.
                        newVectors2.Add(new Vector3(changedVectors[i].X, vectors[j].y, changedVectors[i].Z));
                        // In this branch a shared X between stored i+1 and i+2 pins the live
                        // points' Z to stored[i+1].Z, and a shared Z pins their X to
                        // stored[i+1].X.
                        if(changedVectors[i+1].X.ToString("F3") == changedVectors[i+2].X.ToString("F3"))
                        {
                            newVectors2.Add(new Vector3(vectors[j + 1].x, vectors[j + 1].y, changedVectors[i + 1].Z));
                            newVectors2.Add(new Vector3(vectors[j + 2].x, vectors[j + 2].y, changedVectors[i + 1].Z));
                        }
                        else if (changedVectors[i + 1].Z.ToString("F3") == changedVectors[i + 2].Z.ToString("F3"))
                        {
                            newVectors2.Add(new Vector3(changedVectors[i + 1].X, vectors[j + 1].y, vectors[j + 1].z));
                            newVectors2.Add(new Vector3(changedVectors[i + 1].X, vectors[j + 2].y, vectors[j + 2].z));
                        }
                        // Ends on stored point i+1 at the height of live point j+3. i advances 2
                        // and j advances 4.
                        newVectors2.Add(new Vector3(changedVectors[i + 1].X, vectors[j + 3].y, changedVectors[i + 1].Z));
                        i += 1;
                        j += 4;
                        continue;
                    }
                    else if (vectors[j + 1].y == CeilingHeight && vectors[j - 1].y == 0)
                    {
                        if (changedVectors[i + 1].X.ToString("F3") == changedVectors[i].X.ToString("F3"))
                        {
                            newVectors2.Add(new Vector3(vectors[j].x, vectors[j].y, changedVectors[i].Z));
                            newVectors2.Add(new Vector3(vectors[j+1].x, vectors[j+1].y, changedVectors[i].Z));
                        }
                        else if (changedVectors[i + 1].Z.ToString("F3") == changedVectors[i].Z.ToString("F3"))
                        {
                            newVectors2.Add(new Vector3(changedVectors[i].X, vectors[j].y, vectors[j].z));
                            newVectors2.Add(new Vector3(changedVectors[i].X, vectors[j+1].y, vectors[j+1].z));
                        }
                        // Ends on stored point i at the height of live point j+2. Three live
                        // points are consumed while i advances only 1.
                        newVectors2.Add(new Vector3(changedVectors[i].X, vectors[j + 2].y, changedVectors[i].Z));
                        j += 3;
                        continue;
                    }
                }
            }
            // Two points of each route are read, so both bounds are needed.
            if (j + 2 < vectors.Count && i + 1 < changedVectors.Count)
            {
                // Both routes lie on the floor for these two points, so the stored pair is kept at
                // 0.
                if (vectors[j].y == changedVectors[i].Y && vectors[j].y == 0 && vectors[j+1].y==0
                  && vectors[j+1].y == changedVectors[i + 1].Y)
                {
                    newVectors2.Add(new Vector3(changedVectors[i].X, vectors[j].y, changedVectors[i].Z));
                    newVectors2.Add(new Vector3(changedVectors[i + 1].X, vectors[j+1].y, changedVectors[i + 1].Z));
                    i += 1;
                    j += 2;
                    continue;
                }
            }
            // Unlike FromCeilingToFloor, the heights here are also compared rounded to three
            // decimals, so a difference under about 0.0005 counts as equal.
            if (changedVectors[i].X.ToString("F3") == vectors[j].x.ToString("F3") &&
                changedVectors[i].Z.ToString("F3") == vectors[j].z.ToString("F3") && vectors[j].y.ToString("F3") != changedVectors[i].Y.ToString("F3"))
            {
                newVectors2.Add(vectors[j]);
                j++;
                continue;
            }
            else if (i + 1 < changedVectors.Count && j + 1 < vectors.Count && (changedVectors[i].X.ToString("F3") != vectors[j].x.ToString("F3") ||
                changedVectors[i].Z.ToString("F3") != vectors[j].z.ToString("F3")) &&
                vectors[j].y.ToString("F3") != changedVectors[i].Y.ToString("F3"))
            {
                newVectors2.Add(new Vector3(changedVectors[i].X, vectors[j].y, changedVectors[i].Z));
                newVectors2.Add(new Vector3(changedVectors[i + 1].X, vectors[j + 1].y, changedVectors[i + 1].Z));
                i += 1;
                j += 2;
                continue;
            }
            // A near-exact match (Unity's tolerant ==) is kept only within the last three live
            // points.
            if ((Vector3)changedVectors[i] == vectors[j] && j >= vectors.Count - 3)
            {
                newVectors2.Add(vectors[j]);
                // If no branch matched, nothing is emitted and only i advances, so the same live
                // point is compared against the next stored point. FromCeilingToFloor advances j
                // instead.
                j++;
            }
        }

        // The result replaces the stored route in GetVectorsForChangedLineAlignment.
        return newVectors2;
    }

}

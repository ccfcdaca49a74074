/*
 * Plain property bag describing one asset: identity, dimensions, classification and two integer
 * attribute lists, with no behavior of its own.
 */
using Lanvafen.HouseBox.Models;
using System.Collections.Generic;
using UnityEngine;

public class AssetAttribute
{
    public string Id { get; set; }

    public string Name { get; set; }

    public Vector3 Size { get; set; }

    public ResType ResType { get; set; }

    public int Category { get; set; }

    public string CategoryAlias { get; set; }

    public AttachLayer Layer { get; set; }

    public AssetType AssetType { get; set; }

    public List<int> AssetAttributes { get; set; }

    public List<int> StyleAttributes { get; set; }
}

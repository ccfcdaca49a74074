using Lanvafen.HouseBox.Models;
using UnityEngine;

/// <summary>
/// A style tile of a goods detail panel: remembers which style it shows, so hovering or clicking
/// the tile can act on that style.
/// </summary>
public class AssetStyleItem : MonoBehaviour
{
    public AssetStyle item;
}

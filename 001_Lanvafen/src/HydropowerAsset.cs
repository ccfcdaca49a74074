using Lanvafen.MelvoVio.Models;
using UnityEngine;

/// <summary>
/// One water or electricity fitting of the plan (box, socket, switch, outlet, heater, lamp) as the
/// water-and-electricity tool routes it: its plan goods id, its kind, the scene object that stands
/// for it, the room it is in and, for wall fittings, the room wall it hangs on. A new empty asset
/// (Id null, Target null) is what the tool's look-ups hand back for "not found".
/// </summary>
public class HydropowerAsset
{
    public HydropowerAsset()
    {
        Type = HydropowerAssetType.None;
    }

    public HydropowerAsset(Goods goods, HydropowerAssetType type, GameObject target)
    {
        Goods = goods;
        Id = goods.Id;
        RoomId = goods.RoomId;
        Type = type;
        Target = target;
    }

    /// <summary>
    /// Id of the plan goods (and of the decorate item built from it).
    /// </summary>
    public string Id { get; set; }

    public HydropowerAssetType Type { get; set; }

    /// <summary>
    /// Scene object of the fitting; its transform gives the points the wires and pipes start and
    /// end at.
    /// </summary>
    public GameObject Target { get; set; }

    public string RoomId { get; set; }

    /// <summary>
    /// Id of the HydropowerWall the fitting is mounted on; empty for ceiling fittings.
    /// </summary>
    public string AttachedWallId { get; set; }

    /// <summary>
    /// The plan goods the asset was made from.
    /// </summary>
    public Goods Goods { get; set; }

    /// <summary>
    /// True for fittings hung from the ceiling (lamps) rather than mounted on a wall.
    /// </summary>
    public bool IsCeiling { get { return string.IsNullOrEmpty(AttachedWallId); } }

    public override string ToString()
    {
        return Type + " " + Id;
    }
}

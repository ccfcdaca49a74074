using System.Collections.Generic;

/// <summary>
/// One room of the plan as the water-and-electricity tool sees it: its wall faces in ring order
/// (each with its door holes), the fittings hung from its ceiling, and the fittings mounted on each
/// wall face (by HydropowerWall.Id).
/// </summary>
public class HydropowerRoom
{
    public HydropowerRoom()
    {
        Walls = new List<HydropowerWall>();
        CeilingAssets = new List<HydropowerAsset>();
        WallAssets = new Dictionary<string, List<HydropowerAsset>>();
    }

    public HydropowerRoom(string id, string name) : this()
    {
        Id = id;
        Name = name;
    }

    /// <summary>
    /// Id of the plan room.
    /// </summary>
    public string Id { get; set; }

    public string Name { get; set; }

    public List<HydropowerWall> Walls { get; set; }

    public List<HydropowerAsset> CeilingAssets { get; set; }

    /// <summary>
    /// Fittings on each wall face, keyed by HydropowerWall.Id.
    /// </summary>
    public Dictionary<string, List<HydropowerAsset>> WallAssets { get; set; }

    /// <summary>
    /// Every fitting of the room: ceiling ones first, then the walls' in ring order.
    /// </summary>
    public List<HydropowerAsset> AllAssets
    {
        get
        {
            List<HydropowerAsset> all = new List<HydropowerAsset>(CeilingAssets);
            foreach (HydropowerWall wall in Walls)
            {
                List<HydropowerAsset> onWall;
                if (WallAssets.TryGetValue(wall.Id, out onWall))
                {
                    all.AddRange(onWall);
                }
            }
            return all;
        }
    }
}

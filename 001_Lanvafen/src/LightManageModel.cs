using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;

/// <summary>
/// State of the light manager screen: the lights selected in the list, the lights of each room
/// (for the "全部" view, to find a light's room) and the lights of the room shown now.
/// </summary>
public class LightManageModel : Singleton<LightManageModel>
{
    public List<Lighting> selectlightingList = new List<Lighting>();
    public List<LightingRoom> lightRoomList = new List<LightingRoom>();
    public List<Lighting> curRoomLightList = new List<Lighting>();
}

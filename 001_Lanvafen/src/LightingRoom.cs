using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;

/// <summary>
/// A room's name and all its lights, as the light manager lists them.
/// </summary>
public class LightingRoom
{
    public string roomName;
    public List<Lighting> allLight = new List<Lighting>();
}

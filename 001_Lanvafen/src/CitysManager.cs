/*
 * Resolves a city id to its name by searching the provinces held in ConfigHelper.
 */
using Lanvafen.MelvoVio.Models;
using Lanvafen.HouseBox.Models;

public class CitysManager : Singleton<CitysManager>
{
    private string jsonPath = "Configs/Countries";
    protected override void Init()
    {
    }
    /// <summary>
    /// Provinces are searched in order and the first match wins. An unknown id returns an empty
    /// string.
    /// </summary>
    public string GetCity(int id)
    {
        foreach (Lanvafen.HouseBox.Models.Province province in ConfigHelper.Provinces)
        {
            Lanvafen.HouseBox.Models.City city = province.Cities.Find(x => x.Id == id);
            if (city != null)
            {
                return city.Name;
            }
        }
        return string.Empty;
    }
}

namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// A city as estates and plans refer to it (CityId).
    /// </summary>
    public class City
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}

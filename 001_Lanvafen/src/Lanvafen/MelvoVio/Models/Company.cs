namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// A decoration company as the company list shows it.
    /// </summary>
    public class Company
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Logo { get; set; }
        public int CityId { get; set; }
    }

    /// <summary>
    /// A designer as the designer list shows it.
    /// </summary>
    public class Designer
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Avatar { get; set; }
        public int WorkingYears { get; set; }
    }
}

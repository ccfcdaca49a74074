namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// A residential estate (楼盘) whose house layouts can be browsed; Picture is its photo.
    /// </summary>
    public class Estate
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int CityId { get; set; }
        public string Picture { get; set; }
    }
}

namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// A decoration style of the category list (plans carry its id as StyleId).
    /// </summary>
    public class Style
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}

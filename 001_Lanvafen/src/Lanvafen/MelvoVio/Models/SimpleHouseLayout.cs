namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// A house layout of an estate found by name: only its id and name.
    /// </summary>
    public class SimpleHouseLayout
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}

using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// One page of show rooms; Count is the number of all matches.
    /// </summary>
    public class ModelRooms
    {
        public int Count { get; set; }
        public List<ModelRoom> Items { get; set; }
    }

    /// <summary>
    /// A decorated show room: Bundle is the asset bundle that holds it.
    /// </summary>
    public class ModelRoom
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Thumb { get; set; }
        public string Area { get; set; }
        public string Style { get; set; }
        public string Layout { get; set; }
        public string Bundle { get; set; }
    }
}

namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// One part of a goods style: the goods it is and how many of them the style holds.
    /// </summary>
    public class PartInfo
    {
        private string id;
        private int count = 1;

        /// <summary>Id of the goods the part is.</summary>
        public string Id { get => id; set => id = value; }
        public int Count { get => count; set => count = value; }
    }
}

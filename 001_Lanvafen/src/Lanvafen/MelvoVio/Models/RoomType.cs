namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// A kind of room (living room, bedroom, kitchen, ...).
    /// </summary>
    public class RoomType
    {
        private int id;
        private string name;
        private string alias;

        public RoomType()
        {
        }

        public int Id { get => id; set => id = value; }
        public string Name { get => name; set => name = value; }
        public string Alias { get => alias; set => alias = value; }
    }
}

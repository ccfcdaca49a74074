namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// How a decoration is laid or built (a construction method of a DecorAsset), with its cost.
    /// </summary>
    public class DecorMethod
    {
        private int id;
        private string name;
        private float price;

        public DecorMethod()
        {
        }

        public int Id { get => id; set => id = value; }
        public string Name { get => name; set => name = value; }
        public float Price { get => price; set => price = value; }
    }
}

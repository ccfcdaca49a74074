namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// A decoration item of the whole home rather than of one room (e.g. water and electricity
    /// work), with its quantity and price.
    /// </summary>
    public class PublicDeco
    {
        private string name;
        private string unit;
        private float quantity;
        private float price;

        public PublicDeco()
        {
        }

        public string Name { get => name; set => name = value; }
        public string Unit { get => unit; set => unit = value; }
        public float Quantity { get => quantity; set => quantity = value; }
        public float Price { get => price; set => price = value; }
    }
}

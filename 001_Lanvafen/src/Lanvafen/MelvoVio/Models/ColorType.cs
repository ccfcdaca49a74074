namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// A colour a goods style can be filtered by (goods styles carry its Id as ColorTypeId).
    /// </summary>
    public class ColorType
    {
        private int id;
        private string name;
        private IColor color;

        public ColorType()
        {
        }

        public int Id { get => id; set => id = value; }
        public string Name { get => name; set => name = value; }
        public IColor Color { get => color; set => color = value; }
    }
}

/*
 * Prism sized by length, width and height, each with a 0.2 to 10 range on its attribute; the
 * fields start at 0 and the setters don't clamp.
 */
namespace Lanvafen.HouseBox.Models
{
    public class ProPrism : LowPoly
    {
        float length = new float();
        float width = new float();
        float height = new float();
        [UIRange(0.2f, 10f)]
        public float Length { get => length; set => length = value; }
        [UIRange(0.2f, 10f)]
        public float Width { get => width; set => width = value; }
        [UIRange(0.2f, 10f)]
        public float Height { get => height; set => height = value; }
    }
}

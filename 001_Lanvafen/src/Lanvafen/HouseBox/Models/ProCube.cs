/*
 * Box dimensions as three floats, each given a 0.2 to 10 range by UIRange and starting at 0; the
 * setters don't clamp.
 */
namespace Lanvafen.HouseBox.Models
{
    public class ProCube:LowPoly
    {
        private float length = new float();
        private float width = new float();
        private float height = new float();

        [UIRange(0.2f, 10f)]
        public float Length { get => length; set => length = value; }
        [UIRange(0.2f, 10f)]
        public float Width { get => width; set => width = value; }
        [UIRange(0.2f, 10f)]
        public float Height { get => height; set => height = value; }
    }
}

/*
 * Cylinder parameters: an integer subdivision count bounded 3 to 10, plus radius and height
 * bounded 0.2 to 10; the setters store values unchecked.
 */
namespace Lanvafen.HouseBox.Models
{
    public class ProCylinder:LowPoly
    {
        private int subdiv = new int();
        private float radius = new float();
        private float height = new float();

        [UIRange(3f, 10f)]
        public int Subdiv { get => subdiv; set => subdiv = value; }
        [UIRange(0.2f, 10f)]
        public float Radius { get => radius; set => radius = value; }
        [UIRange(0.2f, 10f)]
        public float Height { get => height; set => height = value; }
    }
}

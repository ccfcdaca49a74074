/*
 * Pipe parameters: radius, height, wall thickness and subdivision count, each starting at 0.
 */
namespace Lanvafen.HouseBox.Models
{
    public class ProPipe:LowPoly
    {

        float radius = new float();
        float height = new float();
        float thickness = new float();
        int subdiv = new int();

        [UIRange(0.2f, 10f)]
        public float Radius { get => radius; set => radius = value; }
        [UIRange(0.2f, 10f)]
        public float Height { get => height; set => height = value; }
        /// <summary>
        /// Thickness has a tighter range, 0.2 to 2, than Radius and Height, which go up to 10.
        /// </summary>
        [UIRange(0.2f, 2f)]
        public float Thickness { get => thickness; set => thickness = value; }
        [UIRange(3f, 10f)]
        public int Subdiv { get => subdiv; set => subdiv = value; }
    }
}

/*
 * Parameters for a cone: radius, height and an integer subdivision count, all starting at 0.
 */
namespace Lanvafen.HouseBox.Models
{
    public class ProCone:LowPoly
    {
        private float radius = new float();
        private float height = new float();
        private int subdiv = new int();


        [UIRange(0.2f, 10f)]
        public float Radius { get => radius; set => radius = value; }
        [UIRange(0.2f, 10f)]
        public float Height { get => height; set => height = value; }
        /// <summary>
        /// Subdiv is an int, though its bounds are written as floats, 3 to 10.
        /// </summary>
        [UIRange(3f, 10f)]
        public int Subdiv { get => subdiv; set => subdiv = value; }
    }
}
